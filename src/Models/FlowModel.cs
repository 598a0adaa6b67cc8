/*
 * Tracks the current step index over the ordered step registry and derives navigation state from
 * it.
 */
using dordaNix.Models;
using dordaNix.Services;
using dordaNix.Views;
using System.Windows.Forms;

namespace dordaNix.Models
{
    public class FlowModel : Model
    {
        public readonly StepConfRegistry StepReg = new StepConfRegistry();
        public int CurrentStepNum = 0;
        public PrereqStepState CurrentStep => StepReg.OrderedSteps[CurrentStepNum];

        /// <summary>
        /// With three steps, index 2 disables Next whatever CanContinue says.
        /// </summary>
        public bool NextEnabled => CurrentStepNum < (StepReg.StepCount - 1) && CurrentStep.CanContinue;
        public string NoNextReason => CurrentStep.NoNextReason;
        public bool BackEnabled => CurrentStepNum > 0;
    }
}
