using dordaNix.Utils;

namespace dordaNix.Services.PrereqCheckers
{
    class UUIDChecker : PrerequisiteSubChecker
    {
        public override string GetTitle()
        {
            return "Check telemetry subscription";
        }

        public override CheckStatus GetStatus()
        {
            // An empty or null UUID only warns, because telemetry is optional.
            if (string.IsNullOrEmpty(WindowsUtils.GetUUID()))
            {
                return new CheckStatusWarning
                {
                    actual = "Unavailable"
                };
            }

            return new CheckStatusSuccess
            {
                actual = GetExpected()
            };
        }

        public override string GetExpected()
        {
            return "Available";
        }
    }
}
