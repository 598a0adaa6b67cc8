/*
 * Runs prerequisite checks and fixes on new threads through a PrereqService bound to the shared
 * FlowModel.
 */
using dordaNix.Config;
using dordaNix.Models;
using dordaNix.Services;
using System.Threading;

namespace dordaNix.Controllers
{
    public class PrereqController
    {
        private readonly PrereqService service;
        public PrereqController(FlowModel flowModel)
        {
            service = new PrereqService(flowModel);
        }
        public PrereqModel Model { get { return service.Model; } }

        public void CheckAll()
        {
            // Set before starting the thread, so the run uses it.
            service.Username = SysInfo.FullSelrevoServerUser;
            // Each call starts a new thread and returns without waiting for it.
            var thread = new Thread(service.UpdatePrerequisiteReport);
            thread.Start();
        }

        public void FixAll()
        {
            service.Username = SysInfo.FullSelrevoServerUser;
            var thread = new Thread(service.FixAll);
            thread.Start();
        }
    }
}
