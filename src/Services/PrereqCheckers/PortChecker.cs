/*
 * Checks that the local ports the application needs are free by inverting the probe, so a port
 * counts as "open" when nothing answers on it.
 */
using dordaNix.Utils;
using dordaNix.i18n;
using System;

namespace dordaNix.Services.PrereqCheckers
{
    class PortChecker : GenericPortChecker
    {
        public override int[] RequiredPorts => new int[] { 8082, 8083, 9090, 9093 };

        public override string GetTitle()
        {
            return English.CHECK_PORTS_NOT_OCCUPIED;
        }

        public override bool IsPortOpen(int port)
        {
            // This is 500 milliseconds, because the constructor takes days, hours, minutes,
            // seconds and milliseconds.
            var timeout = new TimeSpan(0, 0, 0, 0, 500);
            // For example, a listener on 9090 makes IsTcpPortOpen true, so 9090 is reported and
            // the check errors.
            return !WindowsUtils.IsTcpPortOpen("127.0.0.1", port, timeout);
        }
    }
}
