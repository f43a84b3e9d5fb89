namespace TelnoVo
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.cmbAction1 = new System.Windows.Forms.ComboBox();
            this.cmbAction2 = new System.Windows.Forms.ComboBox();
            this.lstButtons = new System.Windows.Forms.ListBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbAction1
            // 
            this.cmbAction1.DisplayMember = "Name";
            this.cmbAction1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAction1.Location = new System.Drawing.Point(12, 12);
            this.cmbAction1.Name = "cmbAction1";
            this.cmbAction1.Size = new System.Drawing.Size(200, 21);
            this.cmbAction1.TabIndex = 0;
            this.cmbAction1.ValueMember = "Id";
            // 
            // cmbAction2
            // 
            this.cmbAction2.DisplayMember = "Name";
            this.cmbAction2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAction2.Location = new System.Drawing.Point(224, 12);
            this.cmbAction2.Name = "cmbAction2";
            this.cmbAction2.Size = new System.Drawing.Size(200, 21);
            this.cmbAction2.TabIndex = 1;
            this.cmbAction2.ValueMember = "Id";
            // 
            // lstButtons
            // 
            this.lstButtons.Location = new System.Drawing.Point(12, 45);
            this.lstButtons.Name = "lstButtons";
            this.lstButtons.Size = new System.Drawing.Size(536, 394);
            this.lstButtons.TabIndex = 2;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 451);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(560, 22);
            this.statusStrip1.TabIndex = 3;
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 473);
            this.Controls.Add(this.cmbAction1);
            this.Controls.Add(this.cmbAction2);
            this.Controls.Add(this.lstButtons);
            this.Controls.Add(this.statusStrip1);
            this.Name = "frmMain";
            this.Text = "TelnoVo";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        internal System.Windows.Forms.ComboBox cmbAction1;
        internal System.Windows.Forms.ComboBox cmbAction2;
        internal System.Windows.Forms.ListBox lstButtons;
        private System.Windows.Forms.StatusStrip statusStrip1;
        internal System.Windows.Forms.ToolStripStatusLabel lblStatus;
    }
}
