/*
 * Shows the unsuccessful checks of the latest prerequisite report in a read-only text box.
 * Configure paints once and then observes the prereq model, and each notification is routed
 * through SafeUpdate onto the UI thread.
 */
using dordaNix.Controllers;
using dordaNix.i18n;
using dordaNix.Services.PrereqCheckers;
using System.Drawing;
using System.Windows.Forms;

namespace dordaNix.Views.Steps
{
    /// <summary>
    /// Wizard step that lists what the automatic checks could not confirm, for the user to check
    /// by hand.
    /// </summary>
    public class StepManualPrereq : PrereqStep
    {
        readonly Models.PrereqModel Model;

        private Label lblFailedChecks;
        private TextBox txtFailedChecks;

        public StepManualPrereq(ControllerRegistry controllerRegistry)
        {
            InitializeComponent();
            base.controllerRegistry = controllerRegistry;
            this.Model = controllerRegistry.prereqController.Model;
        }

        public override string StepTitle { get => "Step 2: Manual checks"; }

        public override void Configure()
        {
            SafeUpdateFromModel();
            Model.Observe(SafeUpdateFromModel);
        }

        void SafeUpdateFromModel()
        {
            SafeUpdate(UpdateFromModel);
        }

        /// <summary>
        /// While a run has no report yet, the last run's text stays.
        /// </summary>
        void UpdateFromModel()
        {
            if (Model.Report != null)
            {
                // GetPrettyPrint returns a single string separated by '\n', and a multiline
                // TextBox breaks lines only at "\r\n". Splitting the text and assigning Lines puts
                // each line on its own row.
                txtFailedChecks.Lines = Model.Report.GetPrettyPrint(CheckStatus.UnsuccessfulStatuses).Split('\n');
            }
        }

        private void InitializeComponent()
        {
            this.lblFailedChecks = new Label();
            this.txtFailedChecks = new TextBox();
            this.SuspendLayout();
            // 
            // lblFailedChecks
            // 
            this.lblFailedChecks.Location = new Point(21, 17);
            this.lblFailedChecks.Name = "lblFailedChecks";
            this.lblFailedChecks.Size = new Size(740, 26);
            this.lblFailedChecks.TabIndex = 0;
            this.lblFailedChecks.Text = English.FOLLOWING_PREREQ_FAILED;
            // 
            // txtFailedChecks
            // 
            this.txtFailedChecks.Location = new Point(21, 52);
            this.txtFailedChecks.Multiline = true;
            this.txtFailedChecks.Name = "txtFailedChecks";
            this.txtFailedChecks.ReadOnly = true;
            this.txtFailedChecks.ScrollBars = ScrollBars.Vertical;
            this.txtFailedChecks.Size = new Size(740, 523);
            this.txtFailedChecks.TabIndex = 1;
            // 
            // StepManualPrereq
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblFailedChecks);
            this.Controls.Add(this.txtFailedChecks);
            this.Name = "StepManualPrereq";
            this.Size = new Size(772, 698);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
