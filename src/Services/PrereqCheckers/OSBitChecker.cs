/*
 * Errors on 32-bit Windows and succeeds on 64-bit Windows, using fixed descriptive strings as the
 * actual values.
 */
using dordaNix.i18n;
using System;

namespace dordaNix.Services.PrereqCheckers
{
    class OSBitChecker : PrerequisiteSubChecker
    {
        private const string WINDOWS_32_BIT = "Windows 32 bit";
        private const string WINDOWS_64_BIT = "Windows 64 bit";

        public override string GetTitle()
        {
            return English.CHECK_64BIT;
        }

        public override CheckStatus GetStatus()
        {
            // Is64BitOperatingSystem reflects the OS, so a 32-bit process on 64-bit Windows still
            // passes.
            if(!Environment.Is64BitOperatingSystem)
            {
                return new CheckStatusError
                {
                    actual = WINDOWS_32_BIT
                };
            }
            return new CheckStatusSuccess
            {
                actual = GetExpected()
            };
        }

        public override string GetExpected()
        {
            return WINDOWS_64_BIT;
        }
    }
}
