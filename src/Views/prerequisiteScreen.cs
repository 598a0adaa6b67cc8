/*
 * Hosts one view per wizard step in a panel and shows only the view at the FlowModel's current
 * step number. The constructor builds all the views and hides them. On Shown, the window paints
 * from the model, subscribes to it and configures every view. Back and Next only call the flow
 * controller; the visible view, title, buttons and reason text change when the model notifies.
 */
using dordaNix.Controllers;
using dordaNix.i18n;
using dordaNix.Models;
using dordaNix.Views.Steps;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace dordaNix.Views
{
    /// <summary>
    /// The wizard's main window: shows the current step's view with its title, and moves between
    /// the steps with Back and Next as the FlowModel allows.
    /// </summary>
    public class prerequisiteScreen : Form
    {
        readonly ControllerRegistry controllerRegistry = new ControllerRegistry();
        readonly FlowModel flowModel;
        /// <summary>
        /// One view per step, at the step's position in StepReg.OrderedSteps.
        /// </summary>
        readonly PrereqStep[] stepViews;

        private Label lblStepTitle;
        private Panel pnlStep;
        private Label lblNoNextReason;
        private Button btnBack;
        private Button btnNext;

        public prerequisiteScreen()
        {
            InitializeComponent();
            flowModel = controllerRegistry.flowController.Model;
            // Views are created in step order, so stepViews[CurrentStepNum] in UpdateFromModel
            // picks the matching view.
            stepViews = flowModel.StepReg.OrderedSteps.Select(CreateStepView).ToArray();
            foreach (var view in stepViews)
            {
                // Every view stays hidden until the first UpdateFromModel picks the current one.
                view.Visible = false;
                pnlStep.Controls.Add(view);
            }
        }

        PrereqStep CreateStepView(PrereqStepState step)
        {
            // Any step that is neither the manual check step nor the download step gets a
            // StepAutoPrereq view.
            if (step == flowModel.StepReg.STEP_MANUAL_CHECK)
            {
                return new StepManualPrereq(controllerRegistry);
            }
            if (step == flowModel.StepReg.STEP_DOWNLOAD_CHECK)
            {
                return new StepDownload(controllerRegistry);
            }
            return new StepAutoPrereq(controllerRegistry);
        }

        /// <summary>
        /// Configure runs once the message loop is up, so a view that calls Application.Exit ends
        /// the program.
        /// </summary>
        void prerequisiteScreen_Shown(object sender, EventArgs e)
        {
            // The window is painted before subscribing, so it matches the model even if no
            // notification follows; the views are configured only after that.
            SafeUpdateFromModel();
            flowModel.Observe(SafeUpdateFromModel);
            foreach (var view in stepViews)
            {
                view.Configure();
            }
        }

        /// <summary>
        /// The FlowModel is notified from the checks' worker thread, so the update is marshalled
        /// onto the UI thread.
        /// </summary>
        void SafeUpdateFromModel()
        {
            try
            {
                this.Invoke((MethodInvoker)delegate {
                    UpdateFromModel();
                });
            }
            catch { } // in case its disposed
        }

        void UpdateFromModel()
        {
            // CurrentStepNum must be a valid index here, from 0 up to one less than the number of
            // ordered steps, or this line throws.
            var currentView = stepViews[flowModel.CurrentStepNum];
            foreach (var view in stepViews)
            {
                view.Visible = view == currentView;
            }
            lblStepTitle.Text = currentView.StepTitle;
            btnBack.Enabled = flowModel.BackEnabled;
            btnNext.Enabled = flowModel.NextEnabled;
            // The reason is cleared whenever Next is enabled, so text left over from an earlier
            // step does not linger.
            lblNoNextReason.Text = flowModel.NextEnabled ? "" : flowModel.NoNextReason;
        }

        void btnBack_Click(object sender, EventArgs e)
        {
            controllerRegistry.flowController.StepBack();
        }

        void btnNext_Click(object sender, EventArgs e)
        {
            controllerRegistry.flowController.StepForward();
        }

        /// <summary>
        /// Closing by the user is confirmed first; Application.Exit is not asked about.
        /// </summary>
        void prerequisiteScreen_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.ApplicationExitCall)
            {
                return;
            }
            // Answering No cancels the close; Yes lets it go ahead.
            e.Cancel = MessageBox.Show(English.REALLY_EXIT, English.SELREVO_PREREQ_TOOL, MessageBoxButtons.YesNo) == DialogResult.No;
        }

        private void InitializeComponent()
        {
            this.lblStepTitle = new Label();
            this.pnlStep = new Panel();
            this.lblNoNextReason = new Label();
            this.btnBack = new Button();
            this.btnNext = new Button();
            this.SuspendLayout();
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
            this.lblStepTitle.Location = new Point(21, 14);
            this.lblStepTitle.Name = "lblStepTitle";
            this.lblStepTitle.Size = new Size(740, 32);
            this.lblStepTitle.TabIndex = 0;
            this.lblStepTitle.Text = "lblStepTitle";
            // 
            // pnlStep
            // 
            this.pnlStep.Location = new Point(0, 52);
            this.pnlStep.Name = "pnlStep";
            this.pnlStep.Size = new Size(800, 860);
            this.pnlStep.TabIndex = 1;
            // 
            // lblNoNextReason
            // 
            this.lblNoNextReason.Location = new Point(21, 926);
            this.lblNoNextReason.Name = "lblNoNextReason";
            this.lblNoNextReason.Size = new Size(470, 40);
            this.lblNoNextReason.TabIndex = 2;
            this.lblNoNextReason.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnBack
            // 
            this.btnBack.Enabled = false;
            this.btnBack.Location = new Point(504, 926);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(124, 40);
            this.btnBack.TabIndex = 3;
            this.btnBack.Text = "< Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Enabled = false;
            this.btnNext.Location = new Point(637, 926);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(124, 40);
            this.btnNext.TabIndex = 4;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // prerequisiteScreen
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 984);
            this.Controls.Add(this.lblStepTitle);
            this.Controls.Add(this.pnlStep);
            this.Controls.Add(this.lblNoNextReason);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnNext);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "prerequisiteScreen";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = English.SELREVO_PREREQ_TOOL;
            this.FormClosing += new FormClosingEventHandler(this.prerequisiteScreen_FormClosing);
            this.Shown += new EventHandler(this.prerequisiteScreen_Shown);
            this.ResumeLayout(false);
        }
    }
}
