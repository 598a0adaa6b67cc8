/*
 * Paints the download model's state into this step's controls and passes button clicks to the
 * download controller. Configure paints once from the current model and then subscribes, so every
 * later model notification repaints through SafeUpdate on the UI thread. The toggle button starts
 * or cancels through Controller.Toggle. The start button opens the file at
 * SysInfo.InstallerDownloadDest, and it is only enabled once the model reports that file as ready
 * and allowed to start.
 */
using dordaNix.Config;
using dordaNix.Controllers;
using dordaNix.i18n;
using dordaNix.Models;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace dordaNix.Views.Steps
{
    /// <summary>
    /// Wizard step that downloads the installer and starts it. The UI is driven from the download
    /// model's notifications.
    /// </summary>
    public class StepDownload : PrereqStep
    {
        readonly DownloadController Controller;
        readonly DownloadModel Model;

        private Label lblStatus;
        private Button btnToggle;
        private ProgressBar progDownload;
        private Label lblFileInfo;
        private Button btnStartInstaller;

        public StepDownload(ControllerRegistry controllerRegistry)
        {
            InitializeComponent();
            base.controllerRegistry = controllerRegistry;
            this.Controller = controllerRegistry.downloadController;
            this.Model = Controller.Model;
        }

        public override string StepTitle { get => "Step 3: Download"; }

        public override void Configure()
        {
            // Painting before subscribing shows the current state even if no notification ever
            // follows.
            SafeUpdateFromModel();
            Model.Observe(SafeUpdateFromModel);
        }

        void SafeUpdateFromModel()
        {
            SafeUpdate(UpdateFromModel);
        }

        void UpdateFromModel()
        {
            lblStatus.Text = GetStatusText();
            // The caption reads Cancel only while Downloading and Download in every other state,
            // so the same click reaches Controller.Toggle whether it means start or cancel.
            btnToggle.Text = Model.State == DownloadState.Downloading ? English.CANCEL : English.DOWNLOAD;
            // Nothing moves on from Canceling until the download stops, nor from Done.
            btnToggle.Enabled = Model.State != DownloadState.Canceling && Model.State != DownloadState.Done;
            // ProgressBar.Value throws outside Minimum..Maximum, which default to 0 and 100, so
            // the truncated percent is clamped first: 104.7 becomes 104 and then 100, and -1
            // becomes 0.
            progDownload.Value = Math.Max(0, Math.Min(100, (int)Model.ProgressPercent));

            lblFileInfo.Visible = Model.FileReady;
            string signer = Model.SignerName == "" ? English.UNKNOWN : Model.SignerName;
            lblFileInfo.Text = $"MD5: {Model.Md5}\nVersion: {Model.FileVersion}\nSigner: {signer}";
            // Both must hold, so a downloaded file whose AllowStart is false, such as an unsigned
            // one, has its details shown but cannot be launched.
            btnStartInstaller.Enabled = Model.FileReady && Model.AllowStart;
        }

        string GetStatusText()
        {
            switch (Model.State)
            {
                case DownloadState.Downloading:
                    // The int cast truncates, so 99.9 percent shows as 99.
                    return string.Format(English.TPL_DOWNLOADING, (int)Model.ProgressPercent);
                case DownloadState.Canceling:
                    return English.CANCELING;
                case DownloadState.Done:
                    return English.DOWNLOAD_COMPLETE;
                case DownloadState.Failed:
                    return English.DOWNLOAD_FAILED;
                default:
                    return English.READY_TO_START_DOWNLOAD;
            }
        }

        void btnToggle_Click(object sender, EventArgs e)
        {
            Controller.Toggle();
        }

        void btnStartInstaller_Click(object sender, EventArgs e)
        {
            // Opens the same path the download is written to. The button is enabled only when
            // UpdateFromModel last saw FileReady and AllowStart.
            Process.Start(SysInfo.InstallerDownloadDest);
        }

        private void InitializeComponent()
        {
            this.lblStatus = new Label();
            this.btnToggle = new Button();
            this.progDownload = new ProgressBar();
            this.lblFileInfo = new Label();
            this.btnStartInstaller = new Button();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new Point(21, 29);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(560, 26);
            this.lblStatus.TabIndex = 0;
            // 
            // btnToggle
            // 
            this.btnToggle.Location = new Point(603, 24);
            this.btnToggle.Name = "btnToggle";
            this.btnToggle.Size = new Size(124, 35);
            this.btnToggle.TabIndex = 1;
            this.btnToggle.UseVisualStyleBackColor = true;
            this.btnToggle.Click += new EventHandler(this.btnToggle_Click);
            // 
            // progDownload
            // 
            this.progDownload.Location = new Point(21, 75);
            this.progDownload.Name = "progDownload";
            this.progDownload.Size = new Size(706, 22);
            this.progDownload.TabIndex = 2;
            // 
            // lblFileInfo
            // 
            this.lblFileInfo.Location = new Point(21, 117);
            this.lblFileInfo.Name = "lblFileInfo";
            this.lblFileInfo.Size = new Size(706, 80);
            this.lblFileInfo.TabIndex = 3;
            this.lblFileInfo.Visible = false;
            // 
            // btnStartInstaller
            // 
            this.btnStartInstaller.Enabled = false;
            this.btnStartInstaller.Location = new Point(21, 207);
            this.btnStartInstaller.Name = "btnStartInstaller";
            this.btnStartInstaller.Size = new Size(180, 35);
            this.btnStartInstaller.TabIndex = 4;
            this.btnStartInstaller.Text = "Start installer";
            this.btnStartInstaller.UseVisualStyleBackColor = true;
            this.btnStartInstaller.Click += new EventHandler(this.btnStartInstaller_Click);
            // 
            // StepDownload
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnToggle);
            this.Controls.Add(this.progDownload);
            this.Controls.Add(this.lblFileInfo);
            this.Controls.Add(this.btnStartInstaller);
            this.Name = "StepDownload";
            this.Size = new Size(772, 698);
            this.ResumeLayout(false);
        }
    }
}
