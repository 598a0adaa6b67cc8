/*
 * Walks a new FlowController through its steps, checking which moves are allowed, the reason shown
 * while Next is disabled, and how often observers are notified.
 */
using dordaNix.Controllers;
using dordaNix.i18n;
using dordaNix.Services;
using Xunit;

namespace dordaNix.Tests
{
    public class FlowTests
    {
        [Fact]
        public void BackAndNextMoveThroughTheSteps()
        {
            var flow = new FlowController();
            int notified = 0;
            flow.Model.Observe(() => notified++);

            Assert.False(flow.Model.BackEnabled);
            Assert.False(flow.Model.NextEnabled);
            Assert.Equal(English.NO_NEXT_PLEASE_RUN_CHECK, flow.Model.NoNextReason);
            Assert.Throws<FlowError>(() => flow.StepForward());
            Assert.Throws<FlowError>(() => flow.StepBack());

            // The second StepForward below succeeds without this flag being set again.
            flow.SetCurrentStepCanContinue(true);
            Assert.True(flow.Model.NextEnabled);
            flow.StepForward();
            flow.StepForward();
            Assert.Equal(2, flow.Model.CurrentStepNum);
            // This count covers the flag change and both forward moves together.
            Assert.Equal(2, notified);
            // The last step offers no Next even though it may continue.
            Assert.False(flow.Model.NextEnabled);
            Assert.Throws<FlowError>(() => flow.StepForward());

            flow.StepBack();
            flow.StepBack();
            // Step numbers start at zero, so the three steps run from 0 to 2.
            Assert.Equal(0, flow.Model.CurrentStepNum);
            Assert.False(flow.Model.BackEnabled);
        }
    }
}
