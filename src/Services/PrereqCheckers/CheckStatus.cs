/*
 * Models the outcome kinds of a prerequisite check as subclasses that fix a name, rank, list title
 * and success flag. Each instance also carries the expected, actual and error texts of one check
 * run. Ranks run from 0 for run failure through 3 for success, so sorting by Order puts the worst
 * outcomes first, and the static lists expose the kinds in that same order.
 */
using dordaNix.i18n;
using System;
using System.Linq;

namespace dordaNix.Services.PrereqCheckers
{
    public class CheckStatus
    {
        public const string STATUS_RUN_FAILURE = "run-failure";
        public const string STATUS_ERROR = "error";
        public const string STATUS_WARNING = "warning";
        public const string STATUS_SUCCESS = "success";
        /// <summary>
        /// Creates fresh instances on every read, so callers never share the per-run text fields
        /// through this list.
        /// </summary>
        public static CheckStatus[] OrderedStatuses => new CheckStatus[] {
            new CheckStatusRunFailure(),
            new CheckStatusError(),
            new CheckStatusWarning(),
            new CheckStatusSuccess(),
        };

        /// <summary>
        /// Keeps run failure, error and warning, the three kinds whose IsSuccessful is false.
        /// </summary>
        public static CheckStatus[] UnsuccessfulStatuses => Array.FindAll(OrderedStatuses, status => !status.IsSuccessful);
        public static string[] OrderedStatusNames => OrderedStatuses.Select(status => status.Name).ToArray();
        public virtual string Name => "";
        public virtual int Order => 0;
        public virtual string ListTitle => "";
        public virtual Boolean IsSuccessful => false;

        public string expected = "";
        public string actual = "";
        public string error = "";

        /// <summary>
        /// Ranks by Order and compares names (culture-sensitively) only when the ranks match; for
        /// example, a warning (2) against an error (1) returns 1.
        /// </summary>
        public int CompareTo(CheckStatus other)
        {
            if (other.Order != Order)
            {
                return Order > other.Order ? 1 : -1;
            }
            return string.Compare(Name, other.Name);
        }
    }

    public class CheckStatusRunFailure : CheckStatus
    {
        public override string Name => STATUS_RUN_FAILURE;
        public override Boolean IsSuccessful => false;
        public override string ListTitle => English.RUN_FAILURE;
        public override int Order => 0;
    }

    public class CheckStatusError : CheckStatus
    {
        public override string Name => STATUS_ERROR;
        public override Boolean IsSuccessful => false;
        public override string ListTitle => English.ERRORS;
        public override int Order => 1;

    }

    public class CheckStatusWarning : CheckStatus
    {
        public override string Name => STATUS_WARNING;
        public override Boolean IsSuccessful => false;
        public override string ListTitle => English.WARNINGS;
        public override int Order => 2;
    }

    public class CheckStatusSuccess : CheckStatus
    {
        public override string Name => STATUS_SUCCESS;
        public override Boolean IsSuccessful => true;
        public override string ListTitle => English.PASSED;
        public override int Order => 3;
    }
}
