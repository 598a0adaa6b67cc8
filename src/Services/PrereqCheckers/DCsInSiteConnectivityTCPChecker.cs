/*
 * Supplies the TCP port list and the per-port probe that GenericPortChecker.GetStatus loops over,
 * targeting the domain controller named by WindowsUtils.GetDcInSite.
 */
using dordaNix.Utils;
using dordaNix.i18n;

namespace dordaNix.Services.PrereqCheckers
{
    class DCsInSiteConnectivityTCPChecker : GenericPortChecker
    {
        public override int[] RequiredPorts => new int[] { 9389, 445, 464, 135, 3268, 3269 };

        public override string GetTitle()
        {
            return English.CHECK_DC_TCP;
        }

        public override bool IsPortOpen(int port)
        {
            // The controller is looked up again on every call, so six ports mean six lookups.
            string dcInSite = WindowsUtils.GetDcInSite();
            return WindowsUtils.TestRemoteComputerConnectivityTCP(dcInSite, new int[] { port });
        }
    }
}
