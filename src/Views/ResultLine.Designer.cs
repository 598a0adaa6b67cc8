namespace dordaNix.Views
{
    partial class ResultLine
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnFix = new System.Windows.Forms.Button();
            this.lblCheckInfo = new System.Windows.Forms.Label();
            this.lnkInfo = new System.Windows.Forms.LinkLabel();
            this.tipFixInfo = new System.Windows.Forms.ToolTip(this.components);
            this.picStatusIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picStatusIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnFix
            // 
            this.btnFix.Location = new System.Drawing.Point(528, 8);
            this.btnFix.Name = "btnFix";
            this.btnFix.Size = new System.Drawing.Size(124, 29);
            this.btnFix.TabIndex = 0;
            this.btnFix.Text = "Fix...";
            this.btnFix.UseVisualStyleBackColor = true;
            this.btnFix.Click += new System.EventHandler(this.btnFix_Click);
            // 
            // lblCheckInfo
            // 
            this.lblCheckInfo.Location = new System.Drawing.Point(46, 13);
            this.lblCheckInfo.Name = "lblCheckInfo";
            this.lblCheckInfo.Size = new System.Drawing.Size(462, 24);
            this.lblCheckInfo.TabIndex = 1;
            this.lblCheckInfo.Text = "lblCheckInfooooooooooooooooooooooooooooooooooooooooooooooo";
            // 
            // lnkInfo
            // 
            this.lnkInfo.AutoSize = true;
            this.lnkInfo.Location = new System.Drawing.Point(663, 13);
            this.lnkInfo.Name = "lnkInfo";
            this.lnkInfo.Size = new System.Drawing.Size(18, 20);
            this.lnkInfo.TabIndex = 3;
            this.lnkInfo.TabStop = true;
            this.lnkInfo.Text = "?";
            this.lnkInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkInfo_LinkClicked);
            this.lnkInfo.MouseEnter += new System.EventHandler(this.lnkInfo_MouseEnter);
            this.lnkInfo.MouseLeave += new System.EventHandler(this.lnkInfo_MouseLeave);
            // 
            // tipFixInfo
            // 
            this.tipFixInfo.Popup += new System.Windows.Forms.PopupEventHandler(this.tip_Popup);
            // 
            // picStatusIcon
            // 
            this.picStatusIcon.Location = new System.Drawing.Point(9, 12);
            this.picStatusIcon.Name = "picStatusIcon";
            this.picStatusIcon.Size = new System.Drawing.Size(25, 25);
            this.picStatusIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picStatusIcon.TabIndex = 4;
            this.picStatusIcon.TabStop = false;
            this.picStatusIcon.Click += new System.EventHandler(this.picStatusIcon_Click);
            this.picStatusIcon.Paint += new System.Windows.Forms.PaintEventHandler(this.picStatusIcon_Paint);
            // 
            // ResultLine
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.picStatusIcon);
            this.Controls.Add(this.lnkInfo);
            this.Controls.Add(this.lblCheckInfo);
            this.Controls.Add(this.btnFix);
            this.Name = "ResultLine";
            this.Size = new System.Drawing.Size(689, 48);
            this.Load += new System.EventHandler(this.ResultLine_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picStatusIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnFix;
        private System.Windows.Forms.Label lblCheckInfo;
        private System.Windows.Forms.LinkLabel lnkInfo;
        private System.Windows.Forms.ToolTip tipFixInfo;
        private System.Windows.Forms.PictureBox picStatusIcon;
    }
}
