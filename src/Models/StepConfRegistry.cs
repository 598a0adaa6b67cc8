using dordaNix.Models;
using dordaNix.i18n;

namespace dordaNix.Models
{
    public class PrereqStepState
    {
        public string Name;
        public int Order;
        public bool CanContinue; // Whether or not we allow user to proceed to NEXT state
        public string NoNextReason = ""; // If user cannot go NEXT by default, provide a reason why
    }

    public class StepConfRegistry
    {
        /// <summary>
        /// Array position is the step order that FlowModel indexes by CurrentStepNum; the Order
        /// field is not consulted here.
        /// </summary>
        public PrereqStepState[] OrderedSteps =>
            new PrereqStepState[] { STEP_AUTO_CHECK, STEP_MANUAL_CHECK, STEP_DOWNLOAD_CHECK };

        /// <summary>
        /// Starts blocked so the user cannot go past the automatic checks until something sets
        /// CanContinue to true.
        /// </summary>
        public readonly PrereqStepState STEP_AUTO_CHECK = new PrereqStepState
        {
            Name = "PreqreqAutoCheck",
            CanContinue = false,
            NoNextReason = English.NO_NEXT_PLEASE_RUN_CHECK
        };

        public readonly PrereqStepState STEP_MANUAL_CHECK = new PrereqStepState
        {
            Name = "PreqreqManualCheck",
            CanContinue = true
        };

        public readonly PrereqStepState STEP_DOWNLOAD_CHECK = new PrereqStepState
        {
            Name = "Download",
            CanContinue = true
        };

        /// <summary>
        /// Three steps give valid step numbers 0 through 2.
        /// </summary>
        public int StepCount => OrderedSteps.Length;
    }
}
