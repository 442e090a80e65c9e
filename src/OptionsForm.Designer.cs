namespace MMO
{
    partial class OptionsForm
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

        private void InitializeComponent()
        {
            this.qualityGroupBox = new System.Windows.Forms.GroupBox();
            this.maxHRMSLabel = new System.Windows.Forms.Label();
            this.maxHRMSTextBox = new MMO.NumericTextBox();
            this.maxVRMSLabel = new System.Windows.Forms.Label();
            this.maxVRMSTextBox = new MMO.NumericTextBox();
            this.maxPDOPLabel = new System.Windows.Forms.Label();
            this.maxPDOPTextBox = new MMO.NumericTextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.qualityGroupBox.SuspendLayout();
            this.SuspendLayout();
            this.qualityGroupBox.Controls.Add(this.maxHRMSLabel);
            this.qualityGroupBox.Controls.Add(this.maxHRMSTextBox);
            this.qualityGroupBox.Controls.Add(this.maxVRMSLabel);
            this.qualityGroupBox.Controls.Add(this.maxVRMSTextBox);
            this.qualityGroupBox.Controls.Add(this.maxPDOPLabel);
            this.qualityGroupBox.Controls.Add(this.maxPDOPTextBox);
            this.qualityGroupBox.Location = new System.Drawing.Point(12, 12);
            this.qualityGroupBox.Size = new System.Drawing.Size(300, 110);
            this.qualityGroupBox.Text = global::MMO.Properties.Resources.QualityControl;
            this.maxHRMSLabel.AutoSize = true;
            this.maxHRMSLabel.Location = new System.Drawing.Point(10, 25);
            this.maxHRMSTextBox.Location = new System.Drawing.Point(190, 22);
            this.maxVRMSLabel.AutoSize = true;
            this.maxVRMSLabel.Location = new System.Drawing.Point(10, 53);
            this.maxVRMSTextBox.Location = new System.Drawing.Point(190, 50);
            this.maxPDOPLabel.AutoSize = true;
            this.maxPDOPLabel.Location = new System.Drawing.Point(10, 81);
            this.maxPDOPLabel.Text = global::MMO.Properties.Resources.MaxPDOP;
            this.maxPDOPTextBox.Location = new System.Drawing.Point(190, 78);
            this.okButton.Location = new System.Drawing.Point(156, 134);
            this.okButton.Text = global::MMO.Properties.Resources.OK;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(237, 134);
            this.cancelButton.Text = global::MMO.Properties.Resources.Cancel;
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(324, 169);
            this.Controls.Add(this.qualityGroupBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::MMO.Properties.Resources.Options;
            this.Load += new System.EventHandler(this.OptionsForm_Load);
            this.qualityGroupBox.ResumeLayout(false);
            this.qualityGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox qualityGroupBox;
        private System.Windows.Forms.Label maxHRMSLabel;
        private MMO.NumericTextBox maxHRMSTextBox;
        private System.Windows.Forms.Label maxVRMSLabel;
        private MMO.NumericTextBox maxVRMSTextBox;
        private System.Windows.Forms.Label maxPDOPLabel;
        private MMO.NumericTextBox maxPDOPTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
