/*
 * Drives the DownloadController end to end, with its asynchronous callbacks caught in a queued
 * synchronization context so each test chooses when the download's events run. Each test instance
 * points USERPROFILE at a new temporary folder, and an observer records the model state at every
 * notification. The tests start downloads with Toggle and pump events until the state leaves
 * Downloading or Canceling. They then check the state, file readiness and whether a file exists at
 * SysInfo.InstallerDownloadDest.
 */
using dordaNix.Config;
using dordaNix.Controllers;
using dordaNix.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace dordaNix.Tests
{
    /// <summary>
    /// Holds the download's events until the test runs them, as a window's message loop does.
    /// </summary>
    class QueuedSynchronizationContext : SynchronizationContext
    {
        /// <summary>
        /// Posts from any thread are stored here, and BlockingCollection lets the test thread wait
        /// for the next one.
        /// </summary>
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue =
            new BlockingCollection<(SendOrPostCallback callback, object state)>();

        /// <summary>
        /// Only Post is overridden, so Send keeps the base behaviour of running the callback at
        /// once on the calling thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public void RunUntil(Func<bool> done)
        {
            while (!done())
            {
                // If nothing is posted within two minutes while the condition is still false, the
                // test fails instead of hanging.
                Assert.True(queue.TryTake(out var item, TimeSpan.FromMinutes(2)));
                item.callback(item.state);
            }
        }

        /// <summary>
        /// Runs what the download posts ahead of its completion and leaves the completion queued.
        /// </summary>
        public void RunUntilCompletionQueued()
        {
            while (true)
            {
                Assert.True(queue.TryTake(out var item, TimeSpan.FromMinutes(2)));
                // A callback whose declaring type's full name starts with WebClient's, nested
                // types included, is taken to be the completion. It is put back at the end of the
                // queue so a later RunUntil runs it.
                if (item.callback.Method.DeclaringType.FullName.StartsWith(typeof(WebClient).FullName))
                {
                    queue.Add(item);
                    return;
                }
                item.callback(item.state);
            }
        }
    }

    /// <summary>
    /// Serves the installer's address from a local file while one is set, as a live server would.
    /// </summary>
    class LocalInstallerRequests : IWebRequestCreate
    {
        public static string Installer;
        /// <summary>
        /// While Installer is null, requests go out over HTTP as usual. Otherwise every URI routed
        /// to this creator is answered from the local file, whatever address was asked for.
        /// </summary>
        public WebRequest Create(Uri uri) => Installer == null ? WebRequest.CreateHttp(uri) : WebRequest.Create(new Uri(Installer));
    }

    public class DownloadTests
    {
        readonly QueuedSynchronizationContext events = new QueuedSynchronizationContext();
        readonly DownloadController controller = new DownloadController();
        readonly List<DownloadState> notified = new List<DownloadState>();

        public DownloadTests()
        {
            // Each test gets its own empty profile folder, with AppData\Local\Temp created, before
            // any download starts.
            var profile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(profile, "AppData", "Local", "Temp"));
            Environment.SetEnvironmentVariable("USERPROFILE", profile);
            // Records the state each notification saw, so the last entry of notified is the state
            // at the final notification.
            controller.Model.Observe(() => notified.Add(controller.Model.State));
        }

        [Fact]
        public void UnreachableDownloadFailsDeletesTheFileAndCanStartOver()
        {
            // xunit sets its own context for each test and restores the previous one after it.
            SynchronizationContext.SetSynchronizationContext(events);
            // From the initial state, Toggle starts a download at once: the state is already
            // Downloading before any queued event runs.
            controller.Toggle();
            Assert.Equal(DownloadState.Downloading, controller.Model.State);
            events.RunUntil(() => controller.Model.State != DownloadState.Downloading);

            Assert.Equal(DownloadState.Failed, controller.Model.State);
            Assert.Equal(DownloadState.Failed, notified[notified.Count - 1]);
            Assert.False(controller.Model.FileReady);
            Assert.False(File.Exists(SysInfo.InstallerDownloadDest));

            // A Toggle after Failed must start a new download rather than leave the model failed.
            controller.Toggle();
            Assert.Equal(DownloadState.Downloading, controller.Model.State);
            events.RunUntil(() => controller.Model.State != DownloadState.Downloading);
            Assert.Equal(DownloadState.Failed, controller.Model.State);
        }

        [Fact]
        public void UnsignedInstallerIsDownloadedButNotAllowedToStart()
        {
            // A plain text file is served as the installer, so the download succeeds but the file
            // carries no signature.
            LocalInstallerRequests.Installer = Path.GetTempFileName();
            File.WriteAllText(LocalInstallerRequests.Installer, "not a signed installer");
            // The prefix registration stays for the whole process; resetting Installer to null in
            // finally makes the creator fall back to normal HTTP requests.
            WebRequest.RegisterPrefix("https://installer-artifacts.example/", new LocalInstallerRequests());
            try
            {
                SynchronizationContext.SetSynchronizationContext(events);
                controller.Toggle();
                events.RunUntil(() => controller.Model.State != DownloadState.Downloading);
            }
            finally
            {
                LocalInstallerRequests.Installer = null;
            }

            Assert.Equal(DownloadState.Done, controller.Model.State);
            Assert.True(controller.Model.FileReady);
            // The model reports the unsigned file's signer as the text Unknown.
            Assert.Equal("Unknown", controller.Model.SignerName);
            Assert.False(controller.Model.AllowStart);
        }

        [Fact]
        public void CancelledDownloadEndsClean()
        {
            SynchronizationContext.SetSynchronizationContext(events);
            controller.Toggle();
            // A second Toggle while Downloading asks for cancellation, and the state stays
            // Canceling until the cancelled completion event is handled.
            controller.Toggle();
            Assert.Equal(DownloadState.Canceling, controller.Model.State);
            events.RunUntil(() => controller.Model.State != DownloadState.Canceling);

            Assert.Equal(DownloadState.Clean, controller.Model.State);
            Assert.False(File.Exists(SysInfo.InstallerDownloadDest));
        }

        [Fact]
        public void CancelAsTheDownloadFailsEndsCleanAndCanStartOver()
        {
            SynchronizationContext.SetSynchronizationContext(events);
            controller.Toggle();
            // Progress events run but the completion is held back, so the cancel below arrives
            // after the download has ended but before its end is handled.
            events.RunUntilCompletionQueued();
            controller.Toggle();
            Assert.Equal(DownloadState.Canceling, controller.Model.State);
            events.RunUntil(() => controller.Model.State != DownloadState.Canceling);

            // The cancel still wins: the state ends Clean rather than Failed, no file is left, and
            // a new download can start.
            Assert.Equal(DownloadState.Clean, controller.Model.State);
            Assert.False(File.Exists(SysInfo.InstallerDownloadDest));
            controller.Toggle();
            Assert.Equal(DownloadState.Downloading, controller.Model.State);
        }
    }
}
