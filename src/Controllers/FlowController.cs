/*
 * Forwards wizard navigation and the current step's continue permission to a FlowService it
 * creates, exposing that service's FlowModel for views and other controllers to share.
 */
using dordaNix.Models;
using dordaNix.Services;

namespace dordaNix.Controllers
{
    public class FlowController
    {
        private readonly FlowService service = new FlowService();
        public FlowModel Model { get { return service.Model; } }

        public void SetCurrentStepCanContinue(bool allowed)
        {
            service.SetCurrentStepCanContinue(allowed);
        }

        public void StepForward()
        {
            service.StepForward();
        }

        public void StepBack()
        {
            service.StepBack();
        }
    }
}
