/*
 * Asks an in-process PowerShell runspace for its major version and errors when it is below
 * MIN_VALUE, with both outcomes reporting the major version. That is the version of the engine
 * hosted in this process, which may differ from other shells on the machine.
 */
using dordaNix.i18n;
using System.Management.Automation;

namespace dordaNix.Services.PrereqCheckers
{
    class PowershellVersionChecker : PrerequisiteSubChecker
    {
        /// <summary>
        /// The lowest major version that passes, also shown in the expected-value text.
        /// </summary>
        private const string MIN_VALUE = "5";

        public override string GetTitle()
        {
            return English.CHECK_POWERSHELL_VERSION;
        }

        public override CheckStatus GetStatus()
        {
            bool checkVersion = false;

            string actual;

            using (PowerShell powershellInstance = PowerShell.Create())
            {
               powershellInstance.AddScript("$PSVersionTable.PSVersion.Major");

                // The first result of the script is turned into text for reporting and then parsed
                // back for the comparison.
                actual = powershellInstance.Invoke()[0].ToString();
                // Major version 5 and any later one, such as 7, pass.
                checkVersion = int.Parse(actual) >= int.Parse(MIN_VALUE);
            }

            if(!checkVersion)
            {
                return new CheckStatusError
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
            return $"{MIN_VALUE} and above";
        }
    }
}
