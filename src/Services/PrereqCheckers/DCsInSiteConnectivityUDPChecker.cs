/*
 * UDP counterpart of the in-site controller check, in which GenericPortChecker.GetStatus calls
 * IsPortOpen once per listed port.
 */
using dordaNix.Utils;
using dordaNix.i18n;

namespace dordaNix.Services.PrereqCheckers
{
    class DCsInSiteConnectivityUDPChecker : GenericPortChecker
    {
        public override int[] RequiredPorts => new int[] { 389, 464, 53 };

        public override string GetTitle()
        {
            return English.CHECK_DC_UDP;
        }

        public override bool IsPortOpen(int port)
        {
            // The name is fetched per port, so the three ports cost three lookups of the
            // controller name.
            string dcInSite = WindowsUtils.GetDcInSite();
            return WindowsUtils.TestRemoteComputerConnectivityUDP(dcInSite, new int[] { port });
        }
    }
}
