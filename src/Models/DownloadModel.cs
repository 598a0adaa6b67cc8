/*
 * Defines download states, toggle actions and events, plus the observable model holding progress,
 * file metadata and readiness flags.
 */
using dordaNix.Models;
using dordaNix.Services;
using System;
using System.Collections.Generic;

namespace dordaNix.Models
{
    public enum DownloadState { Downloading, Clean, Failed, Done, Canceling }
    public enum ToggleButtonAction { Download, CancelDownload }

    public enum DownloadEvent
    {
        Started, CancelRequested, DownloadFailed, Stopped, Toggle
    }

    public class DownloadModel : Model
    {
        public double ProgressPercent { get; set; }
        /// <summary>
        /// Metadata strings default to empty rather than null.
        /// </summary>
        public string Md5 = "";
        public string SignerName = "";
        public string FileVersion = "";
        public bool FileReady = false;
        public bool AllowStart = true;
        /// <summary>
        /// New models begin in Clean state with start allowed and no file ready.
        /// </summary>
        public DownloadState State = DownloadState.Clean;
        readonly List<Action> Observers = new List<Action>();
    }
}
