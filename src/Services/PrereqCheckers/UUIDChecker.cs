/*
 * Warns with UNAVAILABLE when WindowsUtils.GetUUID returns null or an empty string and succeeds
 * otherwise, and the returned value itself is never shown.
 */
using dordaNix.Utils;
using dordaNix.i18n;

namespace dordaNix.Services.PrereqCheckers
{
    class UUIDChecker : PrerequisiteSubChecker
    {
        public override string GetTitle()
        {
            return English.CHECK_TELEMETRY_SUBSCRIPTION;
        }

        public override CheckStatus GetStatus()
        {
            if (string.IsNullOrEmpty(WindowsUtils.GetUUID()))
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
