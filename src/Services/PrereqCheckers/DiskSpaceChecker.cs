/*
 * Reads the free bytes of the system drive from WMI Win32_LogicalDisk and warns below MIN_FREE_GIB
 * gibibytes, with both outcomes carrying the raw byte count.
 */
using dordaNix.Utils;
using dordaNix.i18n;
using System;

namespace dordaNix.Services.PrereqCheckers
{
    class DiskSpaceChecker : PrerequisiteSubChecker
    {
        private const int MIN_FREE_GIB = 60;

        public override string GetTitle()
        {
            return English.CHECK_MIN_DISK_GB;
        }

        public override CheckStatus GetStatus()
        {
            // The SystemDrive variable gives a device id such as C:, which is quoted into the WMI
            // filter.
            string whereClause = $"DeviceId='{Environment.GetEnvironmentVariable("SystemDrive")}'";
            // A value that fails to parse leaves freeSpaceBytes at 0, which falls into the warning
            // branch.
            ulong.TryParse(WindowsUtils.GetWmiValue("Win32_LogicalDisk", "FreeSpace", whereClause), out ulong freeSpaceBytes);
            string actual = freeSpaceBytes.ToString();

            // The UL literal makes the product ulong, since 60 × 1024³ = 64,424,509,440 would
            // overflow int.
            if (freeSpaceBytes < (MIN_FREE_GIB * 1024UL * 1024 * 1024))
            {
                return new CheckStatusWarning
                {
                    actual = actual
                };
            }

            return new CheckStatusSuccess
            {
                actual = actual
            };
        }

        public override string GetExpected()
        {
            return $"{MIN_FREE_GIB}";
        }
    }
}
