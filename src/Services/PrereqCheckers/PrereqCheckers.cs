/*
 * Defines the prerequisite checks run before installation. Each checker reports a CheckStatus for
 * one condition of this machine or its domain, with a title and an expected-value text for
 * display. Checks read PowerShell function output, WMI values, system uptime or directory queries.
 * Fixes are off by default; the PowerShell-fix base class turns them on and runs a named function
 * from the script module at SysInfo's path in a hidden PowerShell process, throwing FixFailedError
 * on a nonzero exit code.
 */
using System;
using dordaNix.Config;
using dordaNix.Utils;
using dordaNix.i18n;
using System.Security.Principal;
using System.Management;
using System.ServiceProcess;
using System.Collections.Generic;
using System.Linq;

namespace dordaNix.Services.PrereqCheckers
{
    public abstract class PrerequisiteSubChecker
    {

        /// <summary>
        /// Only an error status blocks continuing; run failures and warnings allow it. Each read
        /// runs the check again through GetStatusOrFailure, where any exception becomes a run
        /// failure and so does not block.
        /// </summary>
        public bool CanContinueWhenInvalid => !(GetStatusOrFailure() is CheckStatusError);

        /// <summary>
        /// Set by Configure, which the service calls before GetStatus on every run.
        /// </summary>
        protected string userName;

        public abstract string GetExpected();
        public abstract string GetTitle();

        public abstract CheckStatus GetStatus();
        public CheckStatus GetStatusOrFailure()
        {
            try
            {
                return GetStatus();
            } catch (Exception)
            {
                return new CheckStatusRunFailure();
            }
        }
        
        public void Configure(string userName)
        {
            this.userName = userName;
        }
        public virtual Boolean IsFixApplicable()
        {
            return false;
        }
        public virtual void RunFix()
        {}
        public virtual String GetFixInstructions()
        {
            return "";
        }
    }

    class FirewallStatusChecker : PrerequisiteSubChecker
    {
        private const string FW_OPEN_FUNC_NAME = "Is-FwOpen";

        public override string GetExpected()
        {
            return "OK";
        }

        public override CheckStatus GetStatus()
        {
            string results = WindowsUtils.RunPsFunc(FW_OPEN_FUNC_NAME).StandardOutput.ReadToEnd();

            // Any output beginning with error in any letter case fails the check, with the raw
            // output as actual. Every other output, empty included, counts as success.
            if (results.ToLower().StartsWith("error"))
            {
                return new CheckStatusError { actual = results };
            }
            return new CheckStatusSuccess();
        }

        public override string GetTitle()
        {
            return "Firewall should be open at ports 9090 and 9093";
        }
    }

    class BrowserChecker : PrerequisiteSubChecker
    {
        private const string CHK_BROWSER = "Check-Browser";

        public override string GetExpected()
        {
            return "A recommended browser is installed";
        }

        public override CheckStatus GetStatus()
        {
            string results = WindowsUtils.RunPsFunc(CHK_BROWSER).StandardOutput.ReadToEnd();
            // Succeeds only if the output contains OK preceded by a space, matched
            // case-sensitively. Anything else is an error carrying the output.
            if (results.Contains(" OK"))
            {
                return new CheckStatusSuccess { actual = GetExpected() };
            }
            return new CheckStatusError { actual = results };
        }

        public override string GetTitle()
        {
            return "Recommended updated version of Chrome or Edge";
        }
    }

    abstract class PrerequisiteSubCheckerWithPsFix : PrerequisiteSubChecker
    {
        protected abstract string PsFuncName { get; }
        protected virtual string PsFuncArguments => "";
        public override Boolean IsFixApplicable()
        {
            return true;
        }

        public override void RunFix()
        {
            // The Windows features fix runs first on every fix; if it throws, this checker's own
            // function never runs.
            new WindowsFeaturesChecker().RunFix();
            // Imports the module by path with -Force so it is reloaded, then calls the function
            // with any arguments on the same command line.
            string args = $"Import-Module -Force -DisableNameChecking -Name {SysInfo.GetPowershellScriptPath()}; {PsFuncName} {PsFuncArguments}";
            using var process = new System.Diagnostics.Process();
            process.StartInfo.FileName = SysInfo.PowershellPath;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.Arguments = args;
            process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            // The server user name reaches the script through an environment variable rather than
            // the argument line.
            process.StartInfo.EnvironmentVariables["SELREVO_SERVER_USERNAME"] = SysInfo.FullSelrevoServerUser;

            process.Start();
            // Output is read to its end before the wait, so a full pipe cannot block the exit; a
            // nonzero exit code is raised with that output as the message.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            if (process.ExitCode != 0)
            {
                // The message joins the checker title and the captured output, and FixAll shows it
                // to the user.
                throw new FixFailedError(GetTitle() + ": Error: " + output);
            }
        }
    }

    public class FixFailedError : Exception
    {
        public FixFailedError(string message) : base(message)
        {
        }
    }

    class OSVersionChecker : PrerequisiteSubChecker
    {
        public readonly Dictionary<string, string> ALLOWED_VERSIONS = new Dictionary<string, string>
        {
            { "6.3.", "Windows Server 2012 R2" },
            { "10.", "Windows Server 2016, Windows Server 2019" },
        };

        public override string GetTitle()
        {
            return English.CHECK_SUPPORTED_OS_VERSION;
        }

        /// <summary>
        /// Joins the keys and the values separately; with the entries above, this gives 6.3., 10.
        /// (Windows Server 2012 R2, Windows Server 2016, Windows Server 2019).
        /// </summary>
        public override string GetExpected()
        {
            string allowedOSVersions = string.Join(", ", ALLOWED_VERSIONS.Keys);
            string plainTextVersions = string.Join(", ", ALLOWED_VERSIONS.Values);
            return $"{allowedOSVersions} ({plainTextVersions})";
        }

        public override CheckStatus GetStatus()
        {
            string osInstalledVersion = WindowsUtils.GetWmiValue("Win32_OperatingSystem", "Version");

            foreach (var key in ALLOWED_VERSIONS.Keys)
            {
                // Matches by prefix on the WMI version string, so 10.0.17763 matches the 10. key.
                // The trailing dot keeps 6.30 from matching 6.3.
                if (osInstalledVersion.StartsWith(key))
                {
                    return new CheckStatusSuccess { actual = osInstalledVersion };
                }
            }

            return new CheckStatusError { actual = osInstalledVersion };
        }
    }

    class UptimeChecker : PrerequisiteSubChecker
    {
        const int MAX_UPTIME_HOURS = 24;

        public override string GetExpected()
        {
            return $"Max {MAX_UPTIME_HOURS} hours";
        }

        public override CheckStatus GetStatus()
        {
            var uptime = WindowsUtils.GetSystemUptime();
            string uptimeStr = $"{(int)uptime.TotalHours} hours";
            // The display truncates while the comparison uses the exact value, so 24.5 hours shows
            // as 24 hours yet is a warning; exactly 24 hours passes.
            if (uptime.TotalHours > MAX_UPTIME_HOURS)
            {
                return new CheckStatusWarning { actual = uptimeStr };
            }

            return new CheckStatusSuccess { actual = uptimeStr };
        }


        public override string GetTitle()
        {
            return English.CHECK_SYSTEM_UPTIME;
        }
    }

    class OUInheritanceChecker : PrerequisiteSubChecker

    {
        public override string GetExpected()
        {
            return "All OU allow ineritance";
        }

        public override CheckStatus GetStatus()
        {
            string[] ouNames = ActiveDirectoryUtils.GetAllDomainOUsWithDisabledInheritance();
            // A non-empty list only warns, listing the OU strings joined with commas, so this
            // check never blocks the flow on its own.
            if (ouNames.Count() > 0)
            {
                return new CheckStatusWarning { actual = "Inheritance disabled in the following OUs: " + string.Join(", ", ouNames) };
            } 
            else
            {
                return new CheckStatusSuccess { actual = "Inheritance allowed in all OUs" }; 
            }
        }

        public override string GetTitle()
        {
            return English.CHECK_OU_INHERITANCE;
        }
    }
}
