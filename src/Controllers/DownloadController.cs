/*
 * Thin controller that forwards download start and toggle requests to its own DownloaderService
 * and exposes that service's model.
 */
using dordaNix.Models;
using dordaNix.Services;

namespace dordaNix.Controllers
{
    public class DownloadController
    {
        private readonly DownloaderService service = new DownloaderService();
        public DownloadModel Model { get { return service.Model; } }

        public void Toggle() => service.ToggleDownload();
        public void StartDownload() => service.StartDownload();
    }
}
