/*
 * Creates the app's controllers and links prerequisite handling to the flow controller's model.
 */
namespace dordaNix.Controllers
{
    public class ControllerRegistry
    {
        public PrereqController prereqController;
        public FlowController flowController = new FlowController();
        public DownloadController downloadController = new DownloadController();

        public ControllerRegistry()
        {
            // Field initializers run first, so flowController already exists.
            prereqController = new PrereqController(flowController.Model);
        }
    }
}
