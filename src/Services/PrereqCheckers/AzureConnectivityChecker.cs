/*
 * Defines HTTP reachability checks whose probing is done by HttpPrerequisiteSubChecker.GetStatus,
 * each class supplying only a Url and a title. CloudConnectivityChecker holds the shared AVAILABLE
 * expectation for the two regional cloud endpoints. AzureConnectivityCheck derives straight from
 * the HTTP base and repeats that expectation itself.
 */
using dordaNix.i18n;

namespace dordaNix.Services.PrereqCheckers
{
    abstract class CloudConnectivityChecker : HttpPrerequisiteSubChecker
    {
        public override string GetExpected()
        {
            return English.AVAILABLE;
        }
    }

    class CloudEuChecker : CloudConnectivityChecker
    {
        public override string Url => "https://cloud-api.example/api/v1.0/health_check";

        public override string GetTitle()
        {
            return "Cloud connectivity";
        }
    }

    class CloudUsaChecker : CloudConnectivityChecker
    {
        public override string Url => "https://cloud-api-us.example/api/v1.0/health_check";

        public override string GetTitle()
        {
            return "Usa cloud connectivity";
        }
    }

    class AzureConnectivityCheck : HttpPrerequisiteSubChecker
    {
        public override string Url => "https://admin.microsoft.com/";

        public override string GetExpected()
        {
            return English.AVAILABLE;
        }

        public override string GetTitle()
        {
            return "Azure Portal connectivity";
        }
    }
}
