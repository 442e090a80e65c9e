namespace MMO
{
    partial class CoordinateSystemForm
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
            this.geographicRadioButton = new System.Windows.Forms.RadioButton();
            this.utmRadioButton = new System.Windows.Forms.RadioButton();
            this.zoneLabel = new System.Windows.Forms.Label();
            this.zoneNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.hemisphereComboBox = new System.Windows.Forms.ComboBox();
            this.fileRadioButton = new System.Windows.Forms.RadioButton();
            this.fileTextBox = new System.Windows.Forms.TextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.unitLabel = new System.Windows.Forms.Label();
            this.unitComboBox = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.geographicRadioButton.AutoSize = true;
            this.geographicRadioButton.Location = new System.Drawing.Point(12, 12);
            this.geographicRadioButton.Text = global::MMO.Properties.Resources.GeographicWgs84;
            this.geographicRadioButton.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);

            this.utmRadioButton.AutoSize = true;
            this.utmRadioButton.Location = new System.Drawing.Point(12, 40);
            this.utmRadioButton.Text = global::MMO.Properties.Resources.UtmWgs84;
            this.utmRadioButton.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);

            this.zoneLabel.AutoSize = true;
            this.zoneLabel.Location = new System.Drawing.Point(32, 68);
            this.zoneLabel.Text = global::MMO.Properties.Resources.Zone;

            this.zoneNumericUpDown.Location = new System.Drawing.Point(110, 66);
            this.zoneNumericUpDown.Maximum = 60;
            this.zoneNumericUpDown.Minimum = 1;
            this.zoneNumericUpDown.Size = new System.Drawing.Size(50, 20);

            this.hemisphereComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.hemisphereComboBox.Location = new System.Drawing.Point(170, 66);
            this.hemisphereComboBox.Size = new System.Drawing.Size(90, 21);

            this.fileRadioButton.AutoSize = true;
            this.fileRadioButton.Location = new System.Drawing.Point(12, 100);
            this.fileRadioButton.Text = global::MMO.Properties.Resources.ProjectionFile;
            this.fileRadioButton.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);

            this.fileTextBox.Location = new System.Drawing.Point(32, 126);
            this.fileTextBox.ReadOnly = true;
            this.fileTextBox.Size = new System.Drawing.Size(290, 20);

            this.browseButton.Location = new System.Drawing.Point(328, 124);
            this.browseButton.Size = new System.Drawing.Size(80, 23);
            this.browseButton.Text = global::MMO.Properties.Resources.Browse;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);

            this.unitLabel.AutoSize = true;
            this.unitLabel.Location = new System.Drawing.Point(12, 164);
            this.unitLabel.Text = global::MMO.Properties.Resources.LinearUnit;

            this.unitComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.unitComboBox.Location = new System.Drawing.Point(110, 161);
            this.unitComboBox.Size = new System.Drawing.Size(150, 21);

            this.okButton.Location = new System.Drawing.Point(252, 200);
            this.okButton.Text = global::MMO.Properties.Resources.OK;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);

            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(333, 200);
            this.cancelButton.Text = global::MMO.Properties.Resources.Cancel;

            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(420, 235);
            this.Controls.Add(this.geographicRadioButton);
            this.Controls.Add(this.utmRadioButton);
            this.Controls.Add(this.zoneLabel);
            this.Controls.Add(this.zoneNumericUpDown);
            this.Controls.Add(this.hemisphereComboBox);
            this.Controls.Add(this.fileRadioButton);
            this.Controls.Add(this.fileTextBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.unitLabel);
            this.Controls.Add(this.unitComboBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::MMO.Properties.Resources.CoordinateSystem;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton geographicRadioButton;
        private System.Windows.Forms.RadioButton utmRadioButton;
        private System.Windows.Forms.Label zoneLabel;
        private System.Windows.Forms.NumericUpDown zoneNumericUpDown;
        private System.Windows.Forms.ComboBox hemisphereComboBox;
        private System.Windows.Forms.RadioButton fileRadioButton;
        private System.Windows.Forms.TextBox fileTextBox;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.Label unitLabel;
        private System.Windows.Forms.ComboBox unitComboBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
