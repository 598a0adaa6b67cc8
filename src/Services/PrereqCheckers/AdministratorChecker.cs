/*
 * Reports success when WindowsUtils.IsLocalAdministrator says userName is a local administrator
 * and an error otherwise, and supplies Set-LocalAdmin as the PowerShell fix function name.
 */
using dordaNix.Utils;
using dordaNix.i18n;

namespace dordaNix.Services.PrereqCheckers
{
    class AdministratorChecker : PrerequisiteSubCheckerWithPsFix
    {
        protected override string PsFuncName => "Set-LocalAdmin";

        public override string GetTitle()
        {
            return English.CHECK_LOCAL_ADMIN;
        }

        public override CheckStatus GetStatus()
        {
            if(!WindowsUtils.IsLocalAdministrator(userName))
            {
                return new CheckStatusError
                {
                    actual = "The given user is not an administrator"
                };
            }
            return new CheckStatusSuccess
            {
                actual = GetExpected()
            };
        }

        public override string GetExpected()
        {
            // Also used as the actual text on success, so both columns match when the check
            // passes.
            return $"User {userName} is local administrator on the selrevo app machine";
        }
    }
}
