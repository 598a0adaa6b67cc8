/*
 * Fails when the effective execution policy, ignoring the Process scope, is Restricted, and
 * reports that policy as the actual value.
 */
using dordaNix.i18n;
using System.Management.Automation;

namespace dordaNix.Services.PrereqCheckers
{
    class PowershellExecutionPolicyChecker : PrerequisiteSubChecker
    {
        public override string GetTitle()
        {
            return English.CHECK_POWERSHELL_SECURITY_POLICY;
        }

        public override CheckStatus GetStatus()
        {
            bool checkPolicy = false;

            string actual = string.Empty;

            using (PowerShell powershellInstance = PowerShell.Create())
            {
                powershellInstance.AddCommand("Get-ExecutionPolicy").AddParameter("-List");
                var result = powershellInstance.Invoke();
                // Walking from last to first means the earliest list entry with a defined policy
                // is written last and wins; with CurrentUser RemoteSigned and LocalMachine
                // Restricted, actual ends as RemoteSigned and the check passes.
                for (int i = result.Count - 1; i >= 0; i--)
                {
                    //		Instance Result,Scope,ExecutionPolicy
                    if (result[i].Members["Scope"].Value.ToString() != "Process" && result[i].Members["ExecutionPolicy"].Value.ToString() != "Undefined")
                    {
                        actual = result[i].Members["ExecutionPolicy"].Value.ToString();
                    }
                }

                // If every scope is Undefined, actual stays empty, which is not "Restricted", so
                // the check passes with an empty value.
                checkPolicy = actual != "Restricted";
            }

            if (!checkPolicy)
            {
                return new CheckStatusError
                {
                    actual = actual
                };
            }

            return new CheckStatusSuccess
            {
                actual = actual
            };
        }

        public override string GetExpected()
        {
            return English.NOT_RESTRICTED;
        }
    }
}
