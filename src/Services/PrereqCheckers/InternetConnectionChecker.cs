namespace dordaNix.Services.PrereqCheckers
{
    class InternetConnectionChecker : HttpPrerequisiteSubChecker
    {
        /// <summary>
        /// Uses the same endpoint as the cloud connectivity check.
        /// </summary>
        public override string Url => "https://cloud-api.example/api/v1.0/health_check";

        public override string GetTitle()
        {
            return "Check internet connection (Make http request)";
        }

        public override string GetExpected()
        {
            return "Available";
        }
    }
}
