/*
 * Runs the prerequisite-check step: Configure locks the control's size, requires an administrator
 * process on a domain account and fills in the domain and user name. The Check and Fix all buttons
 * copy the typed user name into SysInfo and hand the work to the PrereqController. The view
 * redraws from the PrereqModel through an Observe callback, rebuilding one ResultLine per check
 * result. Export writes a summary and each result's details to the prerequisite log and opens it
 * in Notepad.
 */
using dordaNix.Config;
using dordaNix.Controllers;
using dordaNix.Services;
using dordaNix.Services.PrereqCheckers;
using dordaNix.Utils;
using dordaNix.i18n;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace dordaNix.Views.Steps
{
    public class StepAutoPrereq : PrereqStep
    {
        readonly PrereqController Controller;
        readonly Models.PrereqModel Model;
        string reportText;

        private System.ComponentModel.IContainer components;
        private Button btnExportResults;
        private Panel pnlResults;
        private GroupBox grpResults;
        private Button btnFixAll;
        private Label label1;
        private Label domainName;
        private Label label2;
        private TextBox usernameTextbox;
        private Button checkButton;
        private GroupBox groupBox1;
        private ProgressBar progPreqCheck;
        private Label lblProgressText;

        public StepAutoPrereq(ControllerRegistry controllerRegistry)
        {
            InitializeComponent();
            base.controllerRegistry = controllerRegistry;
            this.Controller = controllerRegistry.prereqController;
            this.Model = Controller.Model;

        }


        public override string StepTitle { get => "Step 1: Prerequisite checks"; }

        /// <summary>
        /// A UserError shows its own message, and any other exception shows a generic template;
        /// both then call Application.Exit. Application.Exit returns to this method, so the first
        /// model sync and the Observe subscription below still run. Subscribing after the first
        /// sync means each later model change redraws the screen through SafeUpdate.
        /// </summary>
        public override void Configure()
        {
            try
            {
                ConfigureScreen();			    
            } catch (UserError e)
            {
                MessageBox.Show(e.Message);
                Application.Exit();
            } catch (Exception e)
            {
                MessageBox.Show(String.Format(English.TPL_UNEXPECTED_EXCEPTION, e.Message));
                Application.Exit();
            }

            SafeUpdateFromModel();
            Model.Observe(SafeUpdateFromModel);
        }

        void SafeUpdateFromModel()
        {
            SafeUpdate(UpdateFromModel);
        }

        void UpdateFromModel()
        {
            lblProgressText.Text = Model.StateDesc;
            // The assignment throws unless the value lies in the bar's range, 0 to 100 by default,
            // so ProgressPercent is expected to stay in that range.
            progPreqCheck.Value = Model.ProgressPercent;
            progPreqCheck.Visible = Model.IsRunning;
            lblProgressText.Visible = Model.IsRunning;

            // ShowResults runs before SetFreeze, so the ResultLine widgets it rebuilds are frozen
            // too while the checks or fixes run.
            ShowResults();

            SetFreeze(Model.IsRunning);
            grpResults.Visible = Model.Report != null;
        }

        void ConfigureScreen()
        {
            SetModalDimensions(530, 570);
            usernameTextbox.Text = SysInfo.selrevoServerUsername;
            domainName.Text = GetDomainName() + " \\";
        }

        /// <summary>
        /// Setting minimum, maximum and current size to one value stops the control from being
        /// resized, e.g. 530 by 570 from ConfigureScreen.
        /// </summary>
        void SetModalDimensions(int width, int height)
        {
            var newDimensions = new Size(width, height);
            this.MinimumSize = newDimensions;
            this.MaximumSize = newDimensions;
            this.Size = newDimensions;
        }

        /// <summary>
        /// Throws UserError when the process is not an administrator, or when the domain equals the
        /// computer name compared case-insensitively, as it does for a local account: domain WS01
        /// on host ws01 fails. The administrator check runs first, so a non-admin on a local
        /// account sees the administrator message.
        /// </summary>
        string GetDomainName()
        {
            string domain = SysInfo.UserDomain;

            string hostName = SysInfo.ComputerName;

            if (!WindowsUtils.IsAdministrator())
            {
                throw new UserError(English.MUST_RUN_AS_ADMIN);
            }

            if (domain.ToLower() == hostName.ToLower())
                throw new UserError(English.MUST_DOMAIN_USER);

            return domain;
        }

        void checkButton_Click(object sender, EventArgs e)
        {
            RunCheck();
        }

        void SetUsername()
        {
            SysInfo.selrevoServerUsername = usernameTextbox.Text;
        }


        /// <summary>
        /// Freezes the controls and stores the user name before CheckAll; the finally block
        /// restores the button text and unfreezes even when CheckAll throws.
        /// </summary>
        void RunCheck()
        {
            SetFreeze(true);
            SetUsername();

            try
            {
                checkButton.Text = "Checking...";
                Controller.CheckAll();
            }
            finally
            {
                checkButton.Text = "Run Checks";
                SetFreeze(false);
            }
        }

        /// <summary>
        /// Rebuilds the result list from scratch on every Model update, disposing the rows it
        /// removes. Rows are stacked by index times row height, e.g. the third row (line 2) with
        /// height 40 sits at Top = 80.
        /// </summary>
        void ShowResults()
        {
            // The rows are collected before Clear, because Clear removes controls from the panel
            // without disposing them.
            var removedLines = pnlResults.Controls.OfType<ResultLine>().ToList();
            pnlResults.Controls.Clear();
            removedLines.ForEach(removedLine => removedLine.Dispose());
            if (Model.Report == null)
                return;

            int line = 0;
            foreach (var result in Model.Report.checkResults)
            {
                var resultWidget = new ResultLine(result);
                resultWidget.Top = line * resultWidget.Height;
                pnlResults.Controls.Add(resultWidget);
                line++;
            }
        }

        void detailsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var outputPath = WindowsUtils.GetRandomFileName("txt");
            File.WriteAllText(outputPath, reportText);
            Process.Start("notepad", outputPath);
        }

        void label3_Click(object sender, EventArgs e)
        {

        }

        void label4_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fix all is enabled only while not frozen and while the model reports it available. The
        /// loop casts each panel control to ResultLine, which holds because ShowResults adds
        /// nothing else to pnlResults.
        /// </summary>
        void SetFreeze(bool frozen)
        {
            btnExportResults.Enabled = !frozen;
            btnFixAll.Enabled = !frozen && Model.IsFixAllAvailable;
            checkButton.Enabled = !frozen;
            foreach (ResultLine result in pnlResults.Controls)
            {
                result.SetFreeze(frozen);
            }
        }

        void btnFixAll_Click(object sender, EventArgs e)
        {
            // The typed name is stored first, as in RunCheck. The run stops unless the current
            // user is a domain administrator and the warning prompt is answered Yes.
            SetUsername();

            if (!SysInfo.IsDomainAdmin())
            {
                MessageBox.Show(English.ERROR_NOT_RUN_BY_DOMAIN_ADMIN);
                return;
            }

            if (MessageBox.Show(English.PRE_FIX_ALL_WARNING,
               English.TITLE_FIX_ALL, MessageBoxButtons.YesNo) == DialogResult.No)
                return;

            Controller.FixAll();
        }

        /// <summary>
        /// Assumes Model.Report is not null. The Export button sits inside grpResults, which is
        /// shown only when a report exists. The file at PrereqLogPath is overwritten on each
        /// export.
        /// </summary>
        void ExportResults()
        {
            // The summary comes first, then a separator, then each result's Pretty text with a
            // blank line after it; all line ends are CRLF so Notepad shows them as separate lines.
            var report = GetSummary() + "\r\n\r\n---------------------------------------------------------------------------\r\n\r\n";
            foreach (var result in Model.Report.checkResults)
            {
                report += result.Pretty() + "\r\n\r\n";
            }

            File.WriteAllText(SysInfo.PrereqLogPath, report);

            Process.Start(SysInfo.NotepadPath, SysInfo.PrereqLogPath);
        }

        /// <summary>
        /// Lists under Errors the titles of results with status error or run failure, and under
        /// Warnings those with a warning, one title per line, or [] when there are none. A result
        /// titled exactly Cloud connectivity also adds a line with its success flag. E.g. one error
        /// titled Ports gives Errors: [ then Ports then ] on separate lines.
        /// </summary>
        string GetSummary()
        {            
            var summary = $"Summary:\r\n--------\r\n\r\nFQDN: {SysInfo.FQDN}\r\n\r\n";

            List<string> errors = new List<string>();
            List<string> warnings = new List<string>();

            foreach (var result in Model.Report.checkResults)
            {
                if (result.checker.GetTitle() == "Cloud connectivity")
                {
                    summary += $"Cloud connectivity: {result.status.IsSuccessful}" + "\r\n\r\n";
                }

                if (result.status.Name == CheckStatus.STATUS_RUN_FAILURE || result.status.Name == CheckStatus.STATUS_ERROR)
                {
                    errors.Add(result.checker.GetTitle());
                }

                if (result.status.Name == CheckStatus.STATUS_WARNING)
                {
                    warnings.Add(result.checker.GetTitle());
                }
            }

            if (errors.Count > 0)
            {
                summary += "Errors: [\r\n";
                foreach (var error in errors)
                {
                    summary += error + "\r\n";
                }

                summary += "]\r\n\r\n";
            }
            else
            {
                summary += "Errors: []\r\n\r\n";
            }

            if (warnings.Count > 0)
            {
                summary += "Warnings: [\r\n";
                foreach (var warning in warnings)
                {
                    summary += warning + "\r\n";
                }

                summary += "]\r\n\r\n";
            } else
            {
                summary += "Warnings: []\r\n\r\n";
            }

            return summary;
        }

        void btnExportResults_Click(object sender, EventArgs e)
        {
            ExportResults();
        }

        void label5_Click(object sender, EventArgs e)
        {

        }

        void groupBox3_Enter(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Export and Fix all start disabled until SetFreeze enables them. The progress bar and the
        /// results group share location 21,147, and UpdateFromModel sets the visibility of each.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnExportResults = new Button();
            this.pnlResults = new Panel();
            this.progPreqCheck = new ProgressBar();
            this.grpResults = new GroupBox();
            this.btnFixAll = new Button();
            this.label1 = new Label();
            this.domainName = new Label();
            this.label2 = new Label();
            this.usernameTextbox = new TextBox();
            this.checkButton = new Button();
            this.groupBox1 = new GroupBox();
            this.lblProgressText = new Label();
            this.grpResults.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnExportResults
            // 
            this.btnExportResults.Enabled = false;
            this.btnExportResults.Location = new Point(591, 380);
            this.btnExportResults.Name = "btnExportResults";
            this.btnExportResults.Size = new Size(136, 31);
            this.btnExportResults.TabIndex = 3;
            this.btnExportResults.Text = "Export results";
            this.btnExportResults.UseVisualStyleBackColor = true;
            this.btnExportResults.Click += new EventHandler(this.btnExportResults_Click);
            // 
            // pnlResults
            // 
            this.pnlResults.AutoScroll = true;
            this.pnlResults.Location = new Point(6, 25);
            this.pnlResults.Name = "pnlResults";
            this.pnlResults.Size = new Size(728, 349);
            this.pnlResults.TabIndex = 2;
            // 
            // progPreqCheck
            // 
            this.progPreqCheck.ForeColor = Color.Lime;
            this.progPreqCheck.Location = new Point(21, 147);
            this.progPreqCheck.Name = "progPreqCheck";
            this.progPreqCheck.Size = new Size(726, 22);
            this.progPreqCheck.TabIndex = 0;
            this.progPreqCheck.Value = 50;
            this.progPreqCheck.Visible = false;
            // 
            // grpResults
            // 
            this.grpResults.Controls.Add(this.btnExportResults);
            this.grpResults.Controls.Add(this.pnlResults);
            this.grpResults.Location = new Point(21, 147);
            this.grpResults.Name = "grpResults";
            this.grpResults.Size = new Size(740, 428);
            this.grpResults.TabIndex = 7;
            this.grpResults.TabStop = false;
            this.grpResults.Text = "Results";
            this.grpResults.Visible = false;
            // 
            // btnFixAll
            // 
            this.btnFixAll.Enabled = false;
            this.btnFixAll.Location = new Point(627, 77);
            this.btnFixAll.Name = "btnFixAll";
            this.btnFixAll.Size = new Size(99, 32);
            this.btnFixAll.TabIndex = 5;
            this.btnFixAll.Text = "Fix all";
            this.btnFixAll.UseVisualStyleBackColor = true;
            this.btnFixAll.Click += new EventHandler(this.btnFixAll_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(387, 66);
            this.label1.Name = "label1";
            this.label1.Size = new Size(192, 20);
            this.label1.TabIndex = 4;
            this.label1.Text = "e.g:   contoso \\   selrevoSvc";
            // 
            // domainName
            // 
            this.domainName.AutoSize = true;
            this.domainName.Location = new Point(266, 35);
            this.domainName.MaximumSize = new Size(240, 0);
            this.domainName.MinimumSize = new Size(240, 0);
            this.domainName.Name = "domainName";
            this.domainName.Size = new Size(240, 20);
            this.domainName.TabIndex = 3;
            this.domainName.Text = "domainName \\";
            this.domainName.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(14, 35);
            this.label2.Name = "label2";
            this.label2.Size = new Size(232, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "Username to run selrevo system:";
            // 
            // usernameTextbox
            // 
            this.usernameTextbox.Location = new Point(512, 32);
            this.usernameTextbox.Name = "usernameTextbox";
            this.usernameTextbox.Size = new Size(109, 26);
            this.usernameTextbox.TabIndex = 1;
            this.usernameTextbox.Text = "selrevoSvc";
            // 
            // checkButton
            // 
            this.checkButton.Location = new Point(627, 29);
            this.checkButton.Name = "checkButton";
            this.checkButton.Size = new Size(99, 35);
            this.checkButton.TabIndex = 0;
            this.checkButton.Text = "Check";
            this.checkButton.UseVisualStyleBackColor = true;
            this.checkButton.Click += new EventHandler(this.checkButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnFixAll);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.domainName);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.usernameTextbox);
            this.groupBox1.Controls.Add(this.checkButton);
            this.groupBox1.Location = new Point(21, 17);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(732, 115);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "User info";
            // 
            // lblProgressText
            // 
            this.lblProgressText.AutoSize = true;
            this.lblProgressText.Location = new Point(23, 176);
            this.lblProgressText.Name = "lblProgressText";
            this.lblProgressText.Size = new Size(117, 20);
            this.lblProgressText.TabIndex = 8;
            this.lblProgressText.Text = "lblProgressText";
            this.lblProgressText.Visible = false;
            // 
            // StepAutoPrereq
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblProgressText);
            this.Controls.Add(this.progPreqCheck);
            this.Controls.Add(this.grpResults);
            this.Controls.Add(this.groupBox1);
            this.Margin = new Padding(4, 5, 4, 5);
            this.Name = "StepAutoPrereq";
            this.Size = new Size(772, 698);
            this.grpResults.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
