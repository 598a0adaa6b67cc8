/*
 * Port checks against the domain's PDC role owner, using the same TCP and UDP port lists as the
 * in-site controller checks. Their titles are the two that GenericPortChecker turns into warnings
 * rather than errors.
 */
using dordaNix.Utils;
using dordaNix.i18n;
using System.DirectoryServices.ActiveDirectory;

namespace dordaNix.Services.PrereqCheckers
{
    class PDCTCPChecker : GenericPortChecker
    {
        public override int[] RequiredPorts => new int[] { 9389, 445, 464, 135, 3268, 3269 };

        public override string GetTitle()
        {
            return English.CHECK_PDC_TCP;
        }

        public override bool IsPortOpen(int port)
        {
            // The current domain and role owner are queried again for every port, and ToString
            // yields the controller's name.
            var pdcName = Domain.GetCurrentDomain().PdcRoleOwner.ToString();
            return WindowsUtils.TestRemoteComputerConnectivityTCP(pdcName, new int[] { port });
        }
    }

    class PDCUDPChecker : GenericPortChecker
    {
        public override int[] RequiredPorts => new int[] { 389, 464, 53 };

        public override string GetTitle()
        {
            return English.CHECK_PDC_UDP;
        }

        public override bool IsPortOpen(int port)
        {
            var pdcName = Domain.GetCurrentDomain().PdcRoleOwner.ToString();
            return WindowsUtils.TestRemoteComputerConnectivityUDP(pdcName, new int[] { port });
        }
    }
}
