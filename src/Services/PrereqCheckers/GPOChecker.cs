/*
 * Runs Get-GPO -All in an in-process PowerShell runspace and succeeds when at least one group
 * policy object comes back. An empty result is only a warning here, unlike the error ADUserChecker
 * gives for its empty query.
 */
using dordaNix.i18n;
using System;
using System.Linq;
using System.Management.Automation;

namespace dordaNix.Services.PrereqCheckers
{
    class GPOChecker : PrerequisiteSubChecker
    {
        public override string GetTitle()
        {
            return English.CHECK_GPO_RETRIEVAL;
        }

        public override CheckStatus GetStatus()
        {
            //Test GPO - we should get a few GPOs
            bool result = false;

            using (PowerShell powershellInstance = PowerShell.Create())
            {
                powershellInstance.AddCommand("Get-GPO").AddParameter("All");
                var res = powershellInstance.Invoke();
                // The count is written to the console for tracing only.
                Console.Write($" [GPOsCount={res.Count()}] ");
                result = res.Count() > 0;
            }

            if (!result)
            {
                return new CheckStatusWarning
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
