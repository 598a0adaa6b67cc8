/*
 * Checks whether Windows allows storing domain passwords and credentials by reading the
 * DisableDomainCreds value under the LSA registry key, reporting success only when it is present
 * and zero.
 */
using dordaNix.i18n;
using Microsoft.Win32;
using System;

namespace dordaNix.Services.PrereqCheckers
{
    class DisableDomainCredsChecker : PrerequisiteSubChecker
    {
        public override string GetTitle()
        {
            return English.ALLOW_STORAGE_PWD_AND_CREDS;
        }

        public override CheckStatus GetStatus()
        {
            using
            (
                var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
            )
            using
            (
                var key = hklm.OpenSubKey(@"System\CurrentControlSet\Control\Lsa")
            )
            {
                var value = key.GetValue("DisableDomainCreds");
                // Missing or nonzero, e.g. 1, falls to the warning reporting Disabled.
                if (value != null && Convert.ToInt32(value) == 0)
                {
                    // Actual echoes the expected text so both display the same.
                    return new CheckStatusSuccess { actual = GetExpected() };
                }
                else
                {
                    return new CheckStatusWarning { actual = English.DISABLED };
                }
            }
        }

        public override string GetExpected()
        {
            return English.ENABLED;
        }
    }
}
