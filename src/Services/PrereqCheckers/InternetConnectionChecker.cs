/*
 * Reuses the HTTP probe of HttpPrerequisiteSubChecker against the same health-check Url as
 * CloudEuChecker, titled as an internet connection test.
 */
using dordaNix.i18n;

namespace dordaNix.Services.PrereqCheckers
{
    class InternetConnectionChecker : HttpPrerequisiteSubChecker
    {
        public override string Url => "https://cloud-api.example/api/v1.0/health_check";

        public override string GetTitle()
        {
            return English.CHECK_INTERNET_CONNECTION;
        }

        public override string GetExpected()
        {
            return English.AVAILABLE;
        }
    }
}
