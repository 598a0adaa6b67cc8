/*
 * Compares the .NET Framework 4 Release number in HKLM, read through the 32-bit registry view,
 * against MIN_VERSION. Lower values are errors and others succeed, with both reporting the raw
 * number.
 */
using dordaNix.i18n;
using Microsoft.Win32;
using System;

namespace dordaNix.Services.PrereqCheckers
{
    class DotNetVersionChecker : PrerequisiteSubChecker
    {
        private const int MIN_VERSION = 461808;
        private const string MIN_VERSION_NAME = "4.7.2";

        public override string GetTitle()
        {
            return English.CHECK_COMPATIBLE_DOTNET_VER;
        }

        public override CheckStatus GetStatus()
        {
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                // Convert.ToInt32 turns a missing Release value (null) into 0, which then fails
                // the check.
                var releaseKey = Convert.ToInt32(ndpKey.GetValue("Release"));
                // For example, a Release of 460805 is below 461808 and returns an error with
                // actual "460805".
                if (releaseKey < MIN_VERSION)
                {
                    return new CheckStatusError
                    {
                        actual = releaseKey.ToString()
                    };
                }

                return new CheckStatusSuccess
                {
                    actual = releaseKey.ToString()
                };
            }
        }

        public override string GetExpected()
        {
            return $".Net framework version {MIN_VERSION} ({MIN_VERSION_NAME})";
        }
    }
}
