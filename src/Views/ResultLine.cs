/*
 * One row of the results list for a single CheckResult. The row shows the checker's title, an icon
 * chosen by status name and a Fix button when the result is fixable. Hovering the "?" link shows a
 * tooltip built from the status details and the checker's fix instructions. A Fix click runs the
 * checker's fix only for domain admins. On success it swaps the row's status to success in memory,
 * without checking again.
 */
using dordaNix.Config;
using dordaNix.Services;
using dordaNix.Services.PrereqCheckers;
using dordaNix.i18n;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace dordaNix.Views
{
    /// <summary>
    /// This is a usercontrol class for the result presented in the results list.
    /// </summary>
    public partial class ResultLine : UserControl
    {
        /// <summary>
        /// The row keeps this object and replaces its status after a successful fix.
        /// </summary>
        private CheckResult checkResult;

        /// <summary>
        /// Changes only Enabled, so a button already hidden stays hidden after unfreezing.
        /// </summary>
        public void SetFreeze(bool frozen)
        {
            this.btnFix.Enabled = !frozen;
        }

        /// <summary>
        /// Keyed by status Name. Any name outside these four makes SetStatus throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, Icon> STATE_TO_ICON = new Dictionary<string, Icon>()
        {
            { CheckStatus.STATUS_RUN_FAILURE,  SystemIcons.Exclamation },
            { CheckStatus.STATUS_ERROR,  SystemIcons.Error },
            { CheckStatus.STATUS_WARNING,  SystemIcons.Warning },
            { CheckStatus.STATUS_SUCCESS, SystemIcons.Shield }
        };
        public ResultLine(CheckResult checkResult)
        {
            // Must come first, because the lines after it use the controls it creates.
            InitializeComponent();
            this.checkResult = checkResult;
            lblCheckInfo.Text = checkResult.checker.GetTitle();
            SetStatus(checkResult.status.Name);
            btnFix.Visible = checkResult.IsFixable();
        }

        private void SetStatus(string status)
        {
            // Converts the system icon to a bitmap on each call. The picture box stretches it to
            // 25 by 25 pixels.
            picStatusIcon.Image = STATE_TO_ICON[status].ToBitmap();
        }

        private void btnFix_Click(object sender, EventArgs e)
        {
           
            if (!checkResult.checker.IsFixApplicable())
            {
                // Should not happen, we hide the fix button in such a case
                return;
            }

            // Checked on every click, just before the fix is tried.
            if (!SysInfo.IsDomainAdmin())
            {
                MessageBox.Show(English.ERROR_NOT_RUN_BY_DOMAIN_ADMIN);
                return;
            }
            string checkerTitle = checkResult.checker.GetTitle();
            try
            {
                // Only FixFailedError is caught. Any other exception leaves this handler uncaught.
                checkResult.checker.RunFix();
                MessageBox.Show(checkerTitle + ": Fix completed successfully");
                // On success the row shows the success status, for the icon and the tooltip alike,
                // without running the check again.
                btnFix.Visible = false;
                checkResult.status = new CheckStatusSuccess();
                SetStatus(checkResult.status.Name);
            }
            catch (FixFailedError e1)
            {
                MessageBox.Show(checkerTitle + ": Error: " + e1.Message);
            }
        }

        private void ResultLine_Load(object sender, EventArgs e)
        {

        }

        private void tip_Popup(object sender, PopupEventArgs e)
        {

        }

        private void picStatusIcon_Click(object sender, EventArgs e)
        {

        }

        private void picStatusIcon_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Sections are appended only for non-empty fields, so error, expected, actual and
        /// instructions must not be null. Example: error empty, expected 4, actual 2, instructions
        /// "Add RAM" gives "Expected: 4\nActual: 2\n\nFix tip:: \nAdd RAM\n".
        /// </summary>
        private string GetTooltipText()
        {
            string tooltipText = "";
            string fixInstructions = checkResult.checker.GetFixInstructions();
            CheckStatus checkStatus = checkResult.status;
            if (!checkStatus.error.Equals(""))
            {
                tooltipText += "Error: " + checkStatus.error + "\n";
            }
            
            if (!checkStatus.expected.Equals("") || !checkStatus.actual.Equals(""))
            {
                tooltipText += $"Expected: {checkStatus.expected}\nActual: {checkStatus.actual}\n";
            } 

            if (!fixInstructions.Equals(""))
            {
                tooltipText = tooltipText + "\nFix tip:: \n" + fixInstructions + "\n";
            }

            return tooltipText;
        }
        private void lnkInfo_MouseEnter(object sender, EventArgs e)
        {
            this.tipFixInfo.ToolTipTitle = checkResult.checker.GetTitle();
            string tooltipText = GetTooltipText();

            // Anchored to the label at offset 50,20 rather than to the link.
            this.tipFixInfo.Show(tooltipText, this.lblCheckInfo, 50, 20);
        }

        private void lnkInfo_MouseLeave(object sender, EventArgs e)
        {
            // Hides by the same control passed to Show.
            this.tipFixInfo.Hide(this.lblCheckInfo);
        }

        private void lnkInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }
    }
}
