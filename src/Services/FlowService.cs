/*
 * Moves a linear wizard through its steps by index and notifies the shared FlowModel after each
 * move. It refuses to step past either end, or forward from a step that has not allowed
 * continuing.
 */
using System;
using System.CodeDom;
using dordaNix.Models;
using dordaNix.Utils;

namespace dordaNix.Services
{
    public class FlowService
    {
        public readonly FlowModel Model = new FlowModel();

        public void StepForward()
        {
            // The last valid index is StepCount - 1; with three steps, a forward move from index 2
            // throws FlowError.
            if (!Model.CurrentStep.CanContinue || Model.CurrentStepNum == Model.StepReg.StepCount - 1)
            {
                throw new FlowError();
            }
            SetStepNum(Model.CurrentStepNum + 1);
        }

        public void SetCurrentStepCanContinue(bool allowed)
        {
            Model.CurrentStep.CanContinue = allowed;
        }

        public void StepBack()
        {
            if (Model.CurrentStepNum == 0)
            {
                throw new FlowError();
            }
            SetStepNum(Model.CurrentStepNum - 1);
        }

        private void SetStepNum(int num)
        {
            Model.CurrentStepNum = num;
            Model.Notify();
        }
    }

    public class FlowError : Exception {}
}
