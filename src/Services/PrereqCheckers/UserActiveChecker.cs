/*
 * Finds userName in the current user's domain and errors only when the account is locked out, so
 * other account states pass. A failure to open the domain context becomes a run failure, while
 * lookup exceptions leave the method.
 */
using dordaNix.i18n;
using System;
using System.DirectoryServices.AccountManagement;

namespace dordaNix.Services.PrereqCheckers
{
    class UserActiveChecker : PrerequisiteSubChecker
    {
        public override string GetTitle()
        {
            return English.CHECK_ACCOUNT_ACTIVE;
        }

        public override CheckStatus GetStatus()
        {
            PrincipalContext domainContext;
            
            try
            {
                // Kept apart from the lookup so that only this step maps its exceptions to a run
                // failure.
                domainContext = new PrincipalContext(ContextType.Domain, Environment.UserDomainName);
            }
            catch (Exception ex)
            {
                return new CheckStatusRunFailure
                {
                    actual = English.ERROR,
                    error= ex.ToString()
                };
            }

            // The stacked using blocks dispose the principal first and then the context.
            using (domainContext)
            using (UserPrincipal u = UserPrincipal.FindByIdentity(domainContext, IdentityType.SamAccountName, userName))
            {
                if (u.IsAccountLockedOut())
                {
                    return new CheckStatusError
                    {
                        actual = $"User {userName} is locked out"
                    };
                }
                return new CheckStatusSuccess
                {
                    actual = GetExpected()
                };
            }
        }

        public override string GetExpected()
        {
            return $"User {userName} is active";
        }
    }
}
