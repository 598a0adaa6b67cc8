/*
 * Checks the PowerShell helper module that the program writes, and how the checkers cope with a
 * child process that produces a lot of output. Both tests point WINDIR at a new temporary folder
 * with a temp subfolder before asking SysInfo for paths. The second test replaces the PowerShell
 * executable with a shell script, so it needs a Unix-like system with sh, head, tr and chmod.
 */
using dordaNix.Config;
using dordaNix.Services.PrereqCheckers;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

// The tests share the process environment, which this one changes.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dordaNix.Tests
{
    public class FixModuleTests
    {
        [Fact]
        public void WrittenModuleDefinesTheFunctionsTheChecksAndFixesCall()
        {
            var windir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(windir, "temp"));
            Environment.SetEnvironmentVariable("WINDIR", windir);

            // The module is read from the path this call returns, under the WINDIR just set.
            var module = File.ReadAllText(SysInfo.GetPowershellScriptPath());

            foreach (var function in new[] { "Test-UserHasRight", "Install-gytWindowsFeature", "Set-LocalAdmin", "Set-LocalRightsBatch" })
            {
                // (?m) lets ^ match at the start of every line, and \b keeps a longer name that
                // shares the prefix from counting.
                Assert.Matches($@"(?m)^function {function}\b", module);
            }
        }

        [Fact]
        public void OutputLargerThanAPipeHoldsDoesNotBlockTheFixesAndChecks()
        {
            var windir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(windir, "temp"));
            Environment.SetEnvironmentVariable("WINDIR", windir);
            // Stands in for PowerShell: writes more than a pipe holds; only a feature install succeeds.
            var powershell = SysInfo.PowershellPath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(powershell)));
            // The script prints 200000 x characters, then exits 0 only when its arguments contain
            // Install-gytWindowsFeature, and 1 otherwise.
            File.WriteAllText(powershell, "#!/bin/sh\nhead -c 200000 /dev/zero | tr '\\0' x\ncase \"$*\" in *Install-gytWindowsFeature*) exit 0;; esac\nexit 1\n");
            Process.Start("chmod", "+x " + Path.GetFullPath(powershell)).WaitForExit();

            var runs = Task.Run(() =>
            {
                var fix = Assert.Throws<FixFailedError>(() => new AdministratorChecker().RunFix());
                // The failure message ends with the script's entire output, which shows all of it
                // was read.
                Assert.EndsWith(new string('x', 200000), fix.Message);
                Assert.Throws<FixFailedError>(() => new LogonAsABatchPrivilegeChecker().IsPermGranted());
                Assert.IsType<CheckStatusSuccess>(new FirewallStatusChecker().GetStatus());
            });
            // The checks run on a worker task, so a blocked pipe shows up as a one-minute timeout
            // instead of a hung test run.
            Assert.True(runs.Wait(TimeSpan.FromMinutes(1)));
        }
    }
}
