/*
 * Checks that the Windows features in REQUIRED_FEATURES are installed and can install them as a
 * fix. Keys are feature names passed to the installer function. Values are display names, which
 * GetStatus matches against WindowsUtils.GetInstalledWindowsFeatures and which both status texts
 * show. RunFix tries every key through InstallWindowsFeature, one PowerShell process per feature,
 * and reports all failures together at the end.
 */
using dordaNix.Utils;
using dordaNix.i18n;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace dordaNix.Services.PrereqCheckers
{
    class WindowsFeaturesChecker : PrerequisiteSubChecker
    {
        /// <summary>
        /// Adding a feature needs both parts: a key that the install function accepts and a value
        /// spelled exactly as the installed-features list reports it.
        /// </summary>
        private static readonly Dictionary<string, string>
        REQUIRED_FEATURES = new Dictionary<string, string>{
            {"RSAT-AD-PowerShell", "Active Directory module for Windows PowerShell"},
            {"GPMC", "Group Policy Management"},
            {"RSAT-AD-AdminCenter", "Active Directory Administrative Center"},
            {"RSAT-ADDS-Tools", "AD DS Snap-Ins and Command-Line Tools"},
            {"RSAT-ADLDS", "AD LDS Snap-Ins and Command-Line Tools"},
        };

        public override string GetTitle()
        {
            return English.CHECK_REQUIRED_WINDOWS_FEATURES;
        }
        public override bool IsFixApplicable()
        {
            return true;
        }

        public override void RunFix()
        {
            List<string> failingFeatures = new List<string>();
            // Each feature is attempted even after an earlier one fails.
            foreach (var featureName in REQUIRED_FEATURES.Keys)
            {

                try
                {
                    InstallWindowsFeature(featureName);
                }
                catch (Exception)
                {
                    // The exception's message with the script output is dropped, and only the
                    // feature key is kept for the summary.
                    failingFeatures.Add(featureName);
                }
            }

            if (failingFeatures.Count > 0)
            {
                // For example, if GPMC and RSAT-ADLDS fail, the message ends with
                // "GPMC,RSAT-ADLDS".
                throw new FixFailedError("The following features failed: " + string.Join(",", failingFeatures));
            }
        }

        private void InstallWindowsFeature(string featureName)
        {
            using Process process = WindowsUtils.RunPsFunc("Install-gytWindowsFeature", featureName);
            // Output is read to its end before the wait, so a large amount of output cannot block
            // it; it is reported only when the process fails.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            // A non-zero exit code is the only failure signal, and the captured output goes into
            // the message.
            if (process.ExitCode != 0)
            {
                throw new FixFailedError($"{GetTitle()}: Error: {output}");
            }
        }

        public override CheckStatus GetStatus()
        {
            List<string> installedFeatures;

            try
            {
                installedFeatures = WindowsUtils.GetInstalledWindowsFeatures();
            }
            catch (Exception ex)
            {
                return new CheckStatusRunFailure
                {
                    actual = English.ERROR,
                    error = ex.ToString()
                };
            }

            List<string> missingPrerequisites = new List<string>();
            foreach (var featureName in REQUIRED_FEATURES.Values)
            {
                // List.Contains uses ordinary string equality, so any difference in case or
                // spacing counts as missing.
                if (!installedFeatures.Contains(featureName))
                {
                    missingPrerequisites.Add(featureName);
                }
            }

            if (missingPrerequisites.Count() > 0)
            {
                // Missing items are listed by display name, for example "Missing: Group Policy
                // Management".
                return new CheckStatusError
                {
                    actual = "Missing: " + string.Join(", ", missingPrerequisites),
                };
            }

            return new CheckStatusSuccess
            {
                actual = GetExpected()
            };
        }

        public override string GetExpected()
        {
            return string.Join(", ", REQUIRED_FEATURES.Values);
        }
    }
}
