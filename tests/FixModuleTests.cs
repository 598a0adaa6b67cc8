using dordaNix.Config;
using System;
using System.IO;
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

            var module = File.ReadAllText(SysInfo.GetPowershellScriptPath());

            foreach (var function in new[] { "Test-UserHasRight", "Install-gytWindowsFeature", "Set-LocalAdmin", "Set-LocalRightsBatch" })
            {
                Assert.Matches($@"(?m)^function {function}\b", module);
            }
        }
    }
}
