/*
 * Probes Active Directory by running Get-ADUser for the krbtgt account in an in-process PowerShell
 * runspace. At least one returned object gives success with the AVAILABLE text, and none gives an
 * error with UNAVAILABLE.
 */
using dordaNix.i18n;
using System;
using System.Linq;
using System.Management.Automation;

namespace dordaNix.Services.PrereqCheckers
{
    class ADUserChecker : PrerequisiteSubChecker
    {
        public override string GetTitle()
        {
            return English.CHECK_USER_IN_AD;
        }

        public override CheckStatus GetStatus()
        {
            var result = false;
            using (PowerShell powershellInstance = PowerShell.Create())
            {
                powershellInstance.AddCommand("Get-ADUser").AddParameter("Identity", "krbtgt");
                var res = powershellInstance.Invoke();
                // The returned count is echoed to the console as a trace and does not change the
                // outcome.
                Console.Write($" [krbtgt={res.Count()}] ");
                result = res.Count() > 0;
            }

            if (!result)
            {
                return new CheckStatusError
                {
                    actual = English.UNAVAILABLE
                };
            }

            return new CheckStatusSuccess
            {
                actual = GetExpected()
            };
        }

        public override string GetExpected()
        {
            return English.AVAILABLE;
        }
    }
}
