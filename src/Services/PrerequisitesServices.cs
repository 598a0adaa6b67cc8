/*
 * Runs the full list of prerequisite checkers and the fixes they offer. Progress, the final report
 * and the outcome are published through PrereqModel and the wizard step it belongs to.
 * UpdatePrerequisiteReport configures each checker with Username, records its status or a run
 * failure, sorts the results and decides whether the flow may continue. FixAll runs the fixes for
 * failed fixable results and then checks everything again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using dordaNix.Models;
using dordaNix.Services.PrereqCheckers;
using dordaNix.i18n;
using static dordaNix.Services.PrereqCheckers.CheckStatus;

namespace dordaNix.Services
{
    class ValidationError : Exception
    {
        private readonly string errorMessage;
        public ValidationError(string errorMessage)
        {
            this.errorMessage = errorMessage;
        }
    }

     class ValidationResult
    {
        public ValidationResult(bool isSuccessful, string errorMessage)
        {
            this.isSuccessful = isSuccessful;
            this.errorMessage = errorMessage;
        }

        public bool isSuccessful;
        public string errorMessage;
    }

    public class PrereqService
    {
        public PrereqModel Model { get; private set; }
        /// <summary>
        /// Passed to every checker through Configure just before its check runs, so it must be set
        /// before UpdatePrerequisiteReport.
        /// </summary>
        public string Username;
        
        public PrereqService(FlowModel flowModel)
        {
            Model = new PrereqModel(flowModel);
        }

        public void FixAll()
        {
            // Reads the previous report before it is cleared below, so a report must already
            // exist; the filter is the same condition as CheckResult.IsFixable.
            List<CheckResult> toBeFixed = Model.Report.checkResults.FindAll(checkResult => !checkResult.status.IsSuccessful && checkResult.checker.IsFixApplicable());

            Model.Action = PrereqAction.Fix;
            Model.IsRunning = true;
            Model.Report = null;
            int counter = 0;
            foreach (var fix in toBeFixed)
            {
                // Progress counts finished fixes: with four fixes it shows 0, 25, 50 and 75, then
                // 100 after the loop, and the label numbers start at 0. An empty list skips the
                // loop, so this division never divides by zero.
                Model.ProgressPercent = 100 * counter / toBeFixed.Count;
                Model.StateDesc = $"Fixing {counter}/{toBeFixed.Count}: {fix.checker.GetTitle()}";
                Model.Notify();

                try
                {
                    fix.checker.RunFix();
                } catch (Exception e)
                {
                    // A failed fix is shown in a message box, and the loop carries on with the
                    // next one.
                    MessageBox.Show($"Fixing {fix.checker.GetTitle()} failed. Error: {e.ToString()}");
                }

                counter++;
            }

            Model.ProgressPercent = 100;

            // Re-running all checks rebuilds the report and the continue flag for the system as it
            // is after the fixes.
            UpdatePrerequisiteReport();
        }

        /// <summary>
        /// Builds 21 new checker objects on every read, so the instance kept in a result is the one
        /// that was configured and run.
        /// </summary>
        private PrerequisiteSubChecker[] Checkers => new PrerequisiteSubChecker[] {
            new UptimeChecker(),
            new OUInheritanceChecker(),
            new WindowsFeaturesChecker(),
            new OSVersionChecker(),
            new OSBitChecker(),
            new AdministratorChecker(),
            new UserActiveChecker(),
            new LogonAsABatchPrivilegeChecker(),
            new CPUChecker(),
            new RAMChecker(),
            new DiskSpaceChecker(),
            new PowershellVersionChecker(),
            new PowershellExecutionPolicyChecker(),
            new PowershellLockdownPolicyChecker(),
            new PDCTCPChecker(),
            new PDCUDPChecker(),
            new DCsInSiteConnectivityTCPChecker(),
            new DCsInSiteConnectivityUDPChecker(),
            new GPOChecker(),
            new ADUserChecker(),
            new DisableDomainCredsChecker()
        };

        public void UpdatePrerequisiteReport() {
            List<CheckResult> checkResults = new List<CheckResult>();

            Model.IsRunning = true;
            Model.Report = null;
            Model.Action = PrereqAction.Check;
            bool areChecksSuccessful = true;

            foreach (PrerequisiteSubChecker checker in Checkers)
            {
                // Counts completed checks against the list length; at the third of 21 checks this
                // shows 100 * 2 / 21 = 9.
                Model.ProgressPercent = 100 * checkResults.Count / Checkers.Length;
                Model.StateDesc = $"Checking {checkResults.Count + 1}/{Checkers.Length}: {checker.GetTitle()}";
                Model.Notify();

                checker.Configure(Username);
                CheckStatus status;
                try
                {
                    status = checker.GetStatus();
                    // Expected text is set only when the check returns. A check that throws yields
                    // a run failure with an empty expected and the exception text in error.
                    status.expected = checker.GetExpected();
                }
                catch (Exception e)
                {
                    status = new CheckStatusRunFailure { error = e.ToString() };
                }

                // A check fails the step only when it is unsuccessful and its checker blocks on an
                // error; CanContinueWhenInvalid runs the check again to decide.
                areChecksSuccessful &= (status.IsSuccessful || checker.CanContinueWhenInvalid);
                checkResults.Add(new CheckResult { checker = checker, status = status });
            }

            checkResults.Sort();

            Model.Report = new PrerequisiteReport { checkResults = checkResults };
            Model.IsRunning = false;
            // Must come after IsRunning is cleared, since IsFixAllAvailable returns false while a
            // run is in progress.
            Model.IsFixAllAvailable = IsFixAllAvailable();
            Model.FlowStep.CanContinue = areChecksSuccessful;
            Model.FlowStep.NoNextReason = English.NO_NEXT_HAS_ERRORS;
            Model.flowModel.Notify();
            Model.Notify();
        }

        private Boolean IsFixAllAvailable()
        {
            if (Model.Report == null || Model.IsRunning)
            {
                return false;
            }

            foreach (var checkResult in Model.Report.checkResults)
            {
                if (checkResult.IsFixable())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
