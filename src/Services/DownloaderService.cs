/*
 * Drives a single installer download through a small state machine kept in Model.State. Public
 * calls and WebClient completion callbacks become DownloadEvent values; Transition looks up the
 * (state, event) pair in Transitions, stores the new state, runs the paired action and notifies
 * listeners. Progress callbacks write a percentage into the model, and a finished download fills
 * in hash, version and signer details. The client and its event subscriptions are shared across
 * restarts, so StartDownload detaches its handlers before attaching them again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using dordaNix.Config;
using dordaNix.Models;
using dordaNix.Utils;
using dordaNix.i18n;

namespace dordaNix.Services
{
    public class DownloaderService
    {
        public DownloadModel Model = new DownloadModel();
        /// <summary>
        /// The same client carries every download of this service, and the CancelAsync entries in
        /// Transitions act on this instance.
        /// </summary>
        private readonly WebClient client = new WebClient();
        public Func<double, bool> OnProgress { private get;  set; }
        public int Percent { get; private set; }
        public DownloaderService() {}

        /// <summary>
        /// Built anew on every read, this maps each accepted (state, event) pair to the next state
        /// and an optional action. A pair absent here, such as Toggle while Done, is ignored by
        /// Transition. Both Started entries have no action, so the download itself starts only
        /// through Toggle or a direct StartDownload call.
        /// </summary>
        private Dictionary<(DownloadState, DownloadEvent), (DownloadState, Action)> Transitions => new
                Dictionary<(DownloadState, DownloadEvent), (DownloadState, Action)>
                    {
                        {(DownloadState.Clean, DownloadEvent.Started), (DownloadState.Downloading, null)},
                        {(DownloadState.Failed, DownloadEvent.Started), (DownloadState.Downloading, null)},
                        {(DownloadState.Clean, DownloadEvent.Toggle), (DownloadState.Downloading, StartDownload)},
                        {(DownloadState.Failed, DownloadEvent.Toggle), (DownloadState.Downloading, StartDownload)},
                        {(DownloadState.Downloading, DownloadEvent.CancelRequested), (DownloadState.Canceling, client.CancelAsync)},
                        {(DownloadState.Downloading, DownloadEvent.Toggle), (DownloadState.Canceling, client.CancelAsync)},
                        {(DownloadState.Downloading, DownloadEvent.DownloadFailed), (DownloadState.Failed, DeleteDownloadFile)},
                        {(DownloadState.Downloading, DownloadEvent.Stopped), (DownloadState.Done, PopulateFileInfo)},
                        {(DownloadState.Canceling, DownloadEvent.Stopped), (DownloadState.Clean, DeleteDownloadFile)},
                        {(DownloadState.Canceling, DownloadEvent.DownloadFailed), (DownloadState.Clean, DeleteDownloadFile)},
                    };

        /// <summary>
        /// Runs when the download completed without an error or a cancel request; fills in the
        /// file details shown to the user and enables starting the installer if it is signed.
        /// </summary>
        private void PopulateFileInfo () {
            Model.FileReady = true;
            // Hash and version are read from the path the client wrote to, so this must run only
            // after the completed event, which the Stopped transition from Downloading ensures.
            Model.Md5 = WindowsUtils.CalcFileMd5(SysInfo.InstallerDownloadDest);
            Model.FileVersion = WindowsUtils.FindFileVersion(SysInfo.InstallerDownloadDest);
            Model.SignerName = FindSignerName();
            Model.AllowStart = IsFileSigned();

        }

        /// <summary>
        /// Counts the file as signed whenever the signer lookup returns without throwing; the
        /// signer value itself is not checked.
        /// </summary>
        private bool IsFileSigned() {
            try {
                WindowsUtils.FindFileSigner(SysInfo.InstallerDownloadDest);
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Falls back to the localized unknown text when the lookup throws, so the model always
        /// gets a string.
        /// </summary>
        private string FindSignerName() {
            try {
                return WindowsUtils.FindFileSigner(SysInfo.InstallerDownloadDest);
            }
            catch {
                return English.UNKNOWN;
            }
        }

        /// <summary>
        /// A failed delete, for example of a file that was never created, is swallowed so that the
        /// progress still resets to zero.
        /// </summary>
        private void DeleteDownloadFile() {
            try {
                System.IO.File.Delete(SysInfo.InstallerDownloadDest);
            }
            catch {}
            Model.ProgressPercent = 0;
        }
        
        public void ToggleDownload()
        {
            Transition(DownloadEvent.Toggle);
        }
        public void CancelDownload()
        {
            Transition(DownloadEvent.CancelRequested);
            Model.State = DownloadState.Canceling;
            client.CancelAsync();
            Model.Notify();
        }

        /// <summary>
        /// Sets Downloading directly rather than through Transition, so a direct call bypasses the
        /// table.
        /// </summary>
        public void StartDownload()
        {
            Model.State = DownloadState.Downloading;

            // Removed first, so a restart does not subscribe the handlers to the client again.
            client.DownloadProgressChanged -= OnProgressInternal;
            client.DownloadFileCompleted -= OnCompleteInternal;
            client.DownloadProgressChanged += OnProgressInternal;
            client.DownloadFileCompleted += OnCompleteInternal;
            client.DownloadFileAsync(new Uri("https://installer-artifacts.example/artifacts/release/installer/latest/selrevoBundle-latest.exe?sp=r&st=2020-09-16T19:21:19Z&se=2022-10-01T03:21:19Z&spr=https&sv=2019-12-12&sr=b&sig=SAS_SIGNATURE_PLACEHOLDER"), SysInfo.InstallerDownloadDest);

            Model.Notify();
        }
        private void OnProgressInternal(object sender, DownloadProgressChangedEventArgs e) { 
            // Gives an integer percentage from long values; for example, 512 of 2048 bytes gives
            // 51200 / 2048 = 25.
            Model.ProgressPercent = e.BytesReceived * 100 / e.TotalBytesToReceive;
            Model.Notify();
        }

        /// <summary>
        /// A missing pair makes the dictionary lookup throw. That is caught, so the event leaves
        /// the state unchanged and sends no notification. Otherwise the new state is stored before
        /// the action runs, and listeners are notified after it.
        /// </summary>
        private void Transition(DownloadEvent evt)
        {
            DownloadState state;
            Action action;
            try
            {
                (state, action) = Transitions[(Model.State, evt)];
            }
            catch {
                return;
            }
            Model.State = state;
            action?.Invoke();
            Model.Notify();
        }

        /// <summary>
        /// Fires for success, cancel and error alike. An error that is not a cancel fails a running
        /// download; otherwise, and whenever a cancel was requested, the current state decides
        /// whether this becomes Done or Clean.
        /// </summary>
        void OnCompleteInternal(object sender, AsyncCompletedEventArgs e) {
            Transition(e.Error != null && !e.Cancelled ? DownloadEvent.DownloadFailed : DownloadEvent.Stopped);
        }
    }
}
