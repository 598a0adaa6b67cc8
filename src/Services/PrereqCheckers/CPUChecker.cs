/*
 * Warns when WindowsUtils.GetCores reports fewer than MIN_CORES cores and succeeds otherwise, with
 * both outcomes carrying the core count as text.
 */
using dordaNix.Utils;
using dordaNix.i18n;

namespace dordaNix.Services.PrereqCheckers
{
    class CPUChecker : PrerequisiteSubChecker
    {
        private const int MIN_CORES = 4;

        public override string GetTitle()
        {
            return English.CHECK_MIN_CPU;
        }

        public override CheckStatus GetStatus()
        {
            int cores = WindowsUtils.GetCores();
            string actual = cores.ToString();

            // For example, 2 cores return a warning with actual "2"; exactly 4 passes because the
            // test is strictly less than.
            if (cores < MIN_CORES)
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
            return $"Min {MIN_CORES} cores";
        }
    }
}
