/*
 * Reads TotalPhysicalMemory from WMI Win32_ComputerSystem and warns below MIN_RAM_GB gibibytes,
 * with both outcomes carrying the byte count.
 */
using dordaNix.Utils;
using dordaNix.i18n;

namespace dordaNix.Services.PrereqCheckers
{
    class RAMChecker : PrerequisiteSubChecker
    {
        private const int MIN_RAM_GB = 16;

        public override string GetTitle()
        {
            return English.CHECK_RAM_MINIMAL_GB;
        }

        public override CheckStatus GetStatus()
        {
            // A parse failure leaves 0 and so warns.
            ulong.TryParse(WindowsUtils.GetWmiValue("Win32_ComputerSystem", "TotalPhysicalMemory", null), out ulong totalMemory);
            string actual = totalMemory.ToString();

            // 16 × 1024³ = 17,179,869,184 bytes, computed as ulong because of the UL literal.
            if (totalMemory < (MIN_RAM_GB * 1024UL * 1024 * 1024))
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
            return $"Min {MIN_RAM_GB} GiB";
        }
    }
}
