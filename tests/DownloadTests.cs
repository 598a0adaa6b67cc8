using dordaNix.Config;
using dordaNix.Controllers;
using dordaNix.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace dordaNix.Tests
{
    /// <summary>
    /// Holds the download's events until the test runs them, as a window's message loop does.
    /// </summary>
    class QueuedSynchronizationContext : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public void RunUntil(Func<bool> done)
        {
            while (!done())
            {
                Assert.True(queue.TryTake(out var action, TimeSpan.FromMinutes(2)));
                action();
            }
        }
    }

    public class DownloadTests
    {
        readonly QueuedSynchronizationContext events = new QueuedSynchronizationContext();
        readonly DownloadController controller = new DownloadController();
        readonly List<DownloadState> notified = new List<DownloadState>();

        public DownloadTests()
        {
            var profile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(profile, "AppData", "Local", "Temp"));
            Environment.SetEnvironmentVariable("USERPROFILE", profile);
            controller.Model.Observe(() => notified.Add(controller.Model.State));
        }

        [Fact]
        public void UnreachableDownloadFailsDeletesTheFileAndCanStartOver()
        {
            // xunit sets its own context for each test and restores the previous one after it.
            SynchronizationContext.SetSynchronizationContext(events);
            controller.Toggle();
            Assert.Equal(DownloadState.Downloading, controller.Model.State);
            events.RunUntil(() => controller.Model.State != DownloadState.Downloading);

            Assert.Equal(DownloadState.Failed, controller.Model.State);
            Assert.Equal(DownloadState.Failed, notified[notified.Count - 1]);
            Assert.False(controller.Model.FileReady);
            Assert.False(File.Exists(SysInfo.InstallerDownloadDest));

            controller.Toggle();
            Assert.Equal(DownloadState.Downloading, controller.Model.State);
            events.RunUntil(() => controller.Model.State != DownloadState.Downloading);
            Assert.Equal(DownloadState.Failed, controller.Model.State);
        }

        [Fact]
        public void CancelledDownloadEndsClean()
        {
            SynchronizationContext.SetSynchronizationContext(events);
            controller.Toggle();
            controller.Toggle();
            Assert.Equal(DownloadState.Canceling, controller.Model.State);
            events.RunUntil(() => controller.Model.State != DownloadState.Canceling);

            Assert.Equal(DownloadState.Clean, controller.Model.State);
            Assert.False(File.Exists(SysInfo.InstallerDownloadDest));
        }
    }
}
