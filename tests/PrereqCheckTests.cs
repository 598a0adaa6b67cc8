/*
 * Tests the prerequisite checks and their report. One test runs the full check set through the
 * controller on the machine running the tests, then inspects the result order, the flow updates
 * and two particular results. The other tests build checkers and reports with fixed statuses or
 * open ports. They cover which statuses block continuing, how closed ports are listed, the CNAME
 * lookup, the TCP connect timeout, and how reports are classified and printed.
 */
using dordaNix.Controllers;
using dordaNix.Services;
using dordaNix.Services.PrereqCheckers;
using dordaNix.Utils;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace dordaNix.Tests
{
    /// <summary>
    /// A checker whose status comes from the test; it throws when given none.
    /// </summary>
    class TestChecker : PrerequisiteSubChecker
    {
        readonly string title;
        readonly Func<CheckStatus> status;
        public TestChecker(string title, Func<CheckStatus> status) { this.title = title; this.status = status; }
        public override string GetTitle() => title;
        public override string GetExpected() => "";
        public override CheckStatus GetStatus() => status();
    }

    /// <summary>
    /// A port checker for which only the given ports are open.
    /// </summary>
    class TestPortChecker : GenericPortChecker
    {
        readonly string title;
        readonly int[] openPorts;
        public TestPortChecker(string title, params int[] openPorts) { this.title = title; this.openPorts = openPorts; }
        /// <summary>
        /// Every instance requires ports 1, 2 and 3; the constructor only decides which of them
        /// count as open.
        /// </summary>
        public override int[] RequiredPorts => new[] { 1, 2, 3 };
        public override string GetTitle() => title;
        public override bool IsPortOpen(int port) => openPorts.Contains(port);
    }

    public class PrereqCheckTests
    {
        [Fact]
        public void CheckAllReportsEveryCheckWorstFirstAndBlocksOnErrors()
        {
            var registry = new ControllerRegistry();
            var model = registry.prereqController.Model;
            var done = new ManualResetEventSlim();
            int flowNotified = 0;
            model.flowModel.Observe(() => flowNotified++);
            // The model may notify several times during a run; done is set only once a report
            // exists.
            model.Observe(() => { if (model.Report != null) done.Set(); });

            registry.prereqController.CheckAll();
            // The wait gives the checks up to three minutes to finish on another thread.
            Assert.True(done.Wait(TimeSpan.FromMinutes(3)));

            var results = model.Report.checkResults;
            Assert.Equal(21, results.Count);
            // Comparing the Order values with a sorted copy of themselves proves the results are
            // already in ascending Order.
            Assert.Equal(results.Select(r => r.status.Order).OrderBy(o => o), results.Select(r => r.status.Order));
            // The flow model is notified exactly once for the whole run.
            Assert.Equal(1, flowNotified);
            Assert.False(model.IsRunning);
            bool hasError = results.Any(r => r.status is CheckStatusError);
            Assert.True(hasError);
            // Any CheckStatusError result leaves Next disabled with this reason.
            Assert.False(registry.flowController.Model.NextEnabled);
            Assert.Equal("Please fix the errors to continue", registry.flowController.Model.NoNextReason);

            // No domain controller is found here, so every port of the DC in site is listed.
            var dcTcp = results.Single(r => r.checker.GetTitle() == "Check DC in site TCP Connectivity");
            Assert.Equal("The following ports are not open: 9389, 445, 464, 135, 3268, 3269", dcTcp.status.actual);
            // A checker that throws is a run failure carrying the exception; PowerShell is not
            // shipped with the program.
            var gpo = results.Single(r => r.checker.GetTitle() == "Check GPO retrieval");
            Assert.IsType<CheckStatusRunFailure>(gpo.status);
            // The run failure's error text carries the name of the PowerShell automation assembly.
            Assert.Contains("System.Management.Automation", gpo.status.error);
        }

        [Fact]
        public void OnlyAnErrorBlocksContinuing()
        {
            // An error blocks continuing; a warning and a run failure both let the flow go on.
            Assert.False(new TestChecker("", () => new CheckStatusError()).CanContinueWhenInvalid);
            Assert.True(new TestChecker("", () => new CheckStatusWarning()).CanContinueWhenInvalid);
            var throwing = new TestChecker("", () => throw new InvalidOperationException());
            // GetStatusOrFailure turns an exception thrown by GetStatus into a run failure instead
            // of letting it propagate.
            Assert.IsType<CheckStatusRunFailure>(throwing.GetStatusOrFailure());
            Assert.True(throwing.CanContinueWhenInvalid);
        }

        [Fact]
        public void PortCheckerListsEveryClosedPort()
        {
            var status = new TestPortChecker("Check open ports", 2).GetStatus();
            Assert.IsType<CheckStatusError>(status);
            // Closed ports are listed in RequiredPorts order, separated by commas; port 2 is open,
            // so 1 and 3 remain.
            Assert.Equal("The following ports are not open: 1, 3", status.actual);
            // The PDC checks only warn.
            Assert.IsType<CheckStatusWarning>(new TestPortChecker("Check PDC availability - UDP").GetStatus());
            Assert.IsType<CheckStatusSuccess>(new TestPortChecker("Check open ports", 1, 2, 3).GetStatus());
        }

        [Fact]
        public void UnresolvedCNameRecordIsNotFound()
        {
            var status = new CNRecordChecker().GetStatus();
            Assert.IsType<CheckStatusWarning>(status);
            // With no resolvable record, the check warns and reports the actual value Not found.
            Assert.Equal("Not found", status.actual);
        }

        [Fact]
        public void PortThatDropsConnectionsIsClosedWithinTheTimeout()
        {
            // Nothing accepts, so once the backlog is full the port drops further attempts.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Backlog 1 with nothing calling Accept, so pending connections pile up until new
            // attempts are refused or dropped.
            listener.Start(1);
            var host = IPAddress.Loopback.ToString();
            var port = new[] { ((IPEndPoint)listener.LocalEndpoint).Port };
            // Keeps connecting until the first failure, which shows the backlog is full.
            while (WindowsUtils.TestRemoteComputerConnectivityTCP(host, port)) { }

            var watch = Stopwatch.StartNew();
            // Once the backlog is full, another check must fail in under five seconds, so the TCP
            // check's own timeout bounds the wait.
            Assert.False(WindowsUtils.TestRemoteComputerConnectivityTCP(host, port));
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5), watch.Elapsed.ToString());
            listener.Stop();
        }

        /// <summary>
        /// Builds a report whose checkers are titled check 0, check 1 and so on by position. Their
        /// status delegates are null, since only the recorded statuses are read.
        /// </summary>
        static PrerequisiteReport Report(params CheckStatus[] statuses)
        {
            return new PrerequisiteReport
            {
                checkResults = statuses.Select((status, i) => new CheckResult { status = status, checker = new TestChecker("check " + i, null) }).ToList()
            };
        }

        [Fact]
        public void ReportClassifiesByStatus()
        {
            var report = Report(new CheckStatusError(), new CheckStatusSuccess(), new CheckStatusError());

            var classified = report.GetClassified();
            // Every known status name is a key, in OrderedStatusNames order, even when no result
            // has that status.
            Assert.Equal(CheckStatus.OrderedStatusNames, classified.Keys);
            Assert.Equal(new[] { "check 0", "check 2" }, classified[CheckStatus.STATUS_ERROR].Select(r => r.checker.GetTitle()));
            Assert.Empty(classified[CheckStatus.STATUS_WARNING]);
        }

        [Fact]
        public void ReportHasErrorsOnlyWithAnErrorResult()
        {
            Assert.True(Report(new CheckStatusSuccess(), new CheckStatusError()).HasAnyErrors());
            // A run failure is unsuccessful but does not count as an error.
            Assert.False(Report(new CheckStatusRunFailure(), new CheckStatusWarning(), new CheckStatusSuccess()).HasAnyErrors());
        }

        [Fact]
        public void ManualReviewListsTheChecksThatDidNotPass()
        {
            var report = Report(new CheckStatusWarning(), new CheckStatusError(), new CheckStatusSuccess(), new CheckStatusError());

            // Trace: a warning at 0, errors at 1 and 3 and a success at 2. Sections follow status
            // order, starting with Failed to check, which is printed even though it is empty. Each
            // section is its heading line, then one line per title, then two blank lines. The
            // success is left out because it is not in UnsuccessfulStatuses.
            Assert.Equal("Failed to check:\n\n\nErrors:\ncheck 1\ncheck 3\n\n\nWarnings:\ncheck 0\n\n\n",
                report.GetPrettyPrint(CheckStatus.UnsuccessfulStatuses));
        }
    }
}
