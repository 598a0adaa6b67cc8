/*
 * Reads the machine-level __PSLockdownPolicy environment variable and errors when it equals one of
 * the forbidden strings, while any other value passes.
 */
using dordaNix.i18n;
using System;
using System.Linq;

namespace dordaNix.Services.PrereqCheckers
{
    class PowershellLockdownPolicyChecker : PrerequisiteSubChecker
    {
        private readonly string[] POWERSHELL_LOCKDOWN_POLICY_FORBIDDEN_VALUES = new string[] { "4", "5", "6", "7" };
        public override string GetTitle()
        {
            return English.CHECK_POWERSHELL_LOCKDOWN_POLICY;
        }

        public override CheckStatus GetStatus()
        {
            string psLockdownPolicyValue = Environment.GetEnvironmentVariable("__PSLockdownPolicy", EnvironmentVariableTarget.Machine);

            // This is an exact string match, so an unset variable is null and passes with a null
            // actual, and a value such as " 4" also passes.
            if (POWERSHELL_LOCKDOWN_POLICY_FORBIDDEN_VALUES.Contains(psLockdownPolicyValue))
            {
                return new CheckStatusError()
                {
                    actual = psLockdownPolicyValue
                };
            }

            return new CheckStatusSuccess
            {
                actual = psLockdownPolicyValue
            };
        }

        public override string GetExpected()
        {
            // The expected column lists the forbidden values rather than an allowed one.
            return $"Forbidden values: {string.Join(", ", POWERSHELL_LOCKDOWN_POLICY_FORBIDDEN_VALUES)}";
        }
    }
}
