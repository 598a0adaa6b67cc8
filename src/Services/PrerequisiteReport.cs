/*
 * Holds the outcome of one prerequisite run. CheckResult pairs a checker with the status it
 * returned and sorts by the status rank. PrerequisiteReport answers whether everything passed and
 * groups or prints the results by status name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dordaNix.Services.PrereqCheckers;

namespace dordaNix.Services
{
    public class CheckResult : IComparable
    {
        public CheckStatus status;
        public PrerequisiteSubChecker checker;
        /// <summary>
        /// A result is fixable only while unsuccessful, so a passed check whose checker offers a
        /// fix is left alone.
        /// </summary>
        public Boolean IsFixable()
        {
            return !status.IsSuccessful && checker.IsFixApplicable();
        }

        public string Pretty()
        {
            return $"Checker: {checker.GetTitle()}\r\n---------------------------------------------------------------------------\r\nResults: actual={status.Name}, error={status.error}, expected={status.expected}, actual={status.actual}";
        }

        /// <summary>
        /// Compares only the status Order, so run failures sort before errors, warnings and
        /// successes, and this result sorts after any object that is not a CheckResult. Equal ranks
        /// return 0, and because List&lt;T&gt;.Sort is unstable, results of the same rank can come
        /// out in any relative order.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is CheckResult))
            {
                return 1;
            }

            CheckResult other = (CheckResult)obj;

            if (other.status.Order < status.Order)
            {
                return 1;
            }

            if (other.status.Order > status.Order)
            {
                return -1;
            }
            return 0;
        }
    }

    public class PrerequisiteReport
    {
        public List<CheckResult> checkResults;

        public Boolean HaveAllPassed()
        {
            // An empty result list counts as all passed.
            foreach (var result in checkResults)
            {
                if (!result.status.IsSuccessful)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as any result has the error status and false otherwise.
        /// </summary>
        public Boolean HasAnyErrors()
        {
            foreach (var result in checkResults)
            {
                // Matches by name, so run failures and warnings do not count as errors.
                if (result.status.Name == new CheckStatusError().Name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each requested status must be one of the four names that GetClassified seeds, or the
        /// lookup throws. For each status it writes the list title, one checker title per line and
        /// a blank gap, so an empty group still prints its heading.
        /// </summary>
        public string GetPrettyPrint(CheckStatus[] statuses)
        {
            var classified = GetClassified();
            var prettyPrint = "";
            foreach (var checkStatus in statuses)
            {
                prettyPrint += $"{checkStatus.ListTitle}:\n";
                foreach (var report in classified[checkStatus.Name])
                {
                    prettyPrint += report.checker.GetTitle() + "\n";

                }
                prettyPrint += "\n\n";
            }
            return prettyPrint;
        }

        public Dictionary<string, List<CheckResult>> GetClassified()
            {
                var classified = new Dictionary<string, List<CheckResult>>();

                // Seeding every known name first gives each status a list, empty if unused, and
                // keeps the sorted order of the results within each group.
                foreach (var key in CheckStatus.OrderedStatusNames)
                {
                    classified[key] = new List<CheckResult>();
                }

                foreach (CheckResult checkResult in checkResults)
                {
                    classified[checkResult.status.Name].Add(checkResult);
                }

                return classified;
            }

        
    }
}
