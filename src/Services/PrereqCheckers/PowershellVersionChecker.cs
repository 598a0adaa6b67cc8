using System.Management.Automation;

namespace dordaNix.Services.PrereqCheckers
{
    class PowershellVersionChecker : PrerequisiteSubChecker
    {
        /// <summary>
        /// Used only in the expected-value text; the comparison below uses its own literal.
        /// </summary>
        private const string MIN_VALUE = "5";

        public override string GetTitle()
        {
            return "Check PowerShell version";
        }

        public override CheckStatus GetStatus()
        {
            bool checkVersion = false;

            string actual;

            using (PowerShell powershellInstance = PowerShell.Create())
            {
               powershellInstance.AddScript("$PSVersionTable.PSVersion.Major");

                actual = powershellInstance.Invoke()[0].ToString();
                // Only major version 5 passes, so a major version such as 7 is reported as an
                // error.
                checkVersion = (actual == "5");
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

        public override string GetExepected()
        {
            return $"{MIN_VALUE} and above";
        }
    }
}
