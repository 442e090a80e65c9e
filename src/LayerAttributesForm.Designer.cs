namespace MMO
{
    partial class LayerAttributesForm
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
            this.attributesListBox = new System.Windows.Forms.ListBox();
            this.addButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.nameLabel = new System.Windows.Forms.Label();
            this.nameComboBox = new System.Windows.Forms.ComboBox();
            this.typeLabel = new System.Windows.Forms.Label();
            this.typeComboBox = new System.Windows.Forms.ComboBox();
            this.widthLabel = new System.Windows.Forms.Label();
            this.widthNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.precisionLabel = new System.Windows.Forms.Label();
            this.precisionNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.menuLabel = new System.Windows.Forms.Label();
            this.menuTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.widthNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.precisionNumericUpDown)).BeginInit();
            this.SuspendLayout();
            this.attributesListBox.Location = new System.Drawing.Point(12, 12);
            this.attributesListBox.Size = new System.Drawing.Size(150, 250);
            this.attributesListBox.SelectedIndexChanged += new System.EventHandler(this.attributesListBox_SelectedIndexChanged);
            this.addButton.Location = new System.Drawing.Point(12, 270);
            this.addButton.Size = new System.Drawing.Size(72, 23);
            this.addButton.Text = global::MMO.Properties.Resources.AddAttribute;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            this.removeButton.Location = new System.Drawing.Point(90, 270);
            this.removeButton.Size = new System.Drawing.Size(72, 23);
            this.removeButton.Text = global::MMO.Properties.Resources.RemoveAttribute;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            this.nameLabel.Location = new System.Drawing.Point(175, 15);
            this.nameLabel.AutoSize = true;
            this.nameLabel.Text = global::MMO.Properties.Resources.AttributeNameLabel;
            this.nameComboBox.Location = new System.Drawing.Point(260, 12);
            this.nameComboBox.Size = new System.Drawing.Size(180, 21);
            this.nameComboBox.MaxLength = 10;
            this.nameComboBox.TextChanged += new System.EventHandler(this.nameComboBox_TextChanged);
            this.typeLabel.Location = new System.Drawing.Point(175, 44);
            this.typeLabel.AutoSize = true;
            this.typeLabel.Text = global::MMO.Properties.Resources.AttributeTypeLabel;
            this.typeComboBox.Location = new System.Drawing.Point(260, 41);
            this.typeComboBox.Size = new System.Drawing.Size(180, 21);
            this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeComboBox.SelectedIndexChanged += new System.EventHandler(this.typeComboBox_SelectedIndexChanged);
            this.widthLabel.Location = new System.Drawing.Point(175, 73);
            this.widthLabel.AutoSize = true;
            this.widthLabel.Text = global::MMO.Properties.Resources.AttributeWidthLabel;
            this.widthNumericUpDown.Location = new System.Drawing.Point(260, 71);
            this.widthNumericUpDown.Size = new System.Drawing.Size(70, 20);
            this.widthNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.widthNumericUpDown.Maximum = new decimal(new int[] { 254, 0, 0, 0 });
            this.widthNumericUpDown.ValueChanged += new System.EventHandler(this.widthNumericUpDown_ValueChanged);
            this.precisionLabel.Location = new System.Drawing.Point(175, 102);
            this.precisionLabel.AutoSize = true;
            this.precisionLabel.Text = global::MMO.Properties.Resources.AttributePrecisionLabel;
            this.precisionNumericUpDown.Location = new System.Drawing.Point(260, 100);
            this.precisionNumericUpDown.Size = new System.Drawing.Size(70, 20);
            this.precisionNumericUpDown.Maximum = new decimal(new int[] { 15, 0, 0, 0 });
            this.precisionNumericUpDown.ValueChanged += new System.EventHandler(this.precisionNumericUpDown_ValueChanged);
            this.menuLabel.Location = new System.Drawing.Point(175, 131);
            this.menuLabel.AutoSize = true;
            this.menuLabel.Text = global::MMO.Properties.Resources.MenuChoicesLabel;
            this.menuTextBox.Location = new System.Drawing.Point(175, 150);
            this.menuTextBox.Size = new System.Drawing.Size(265, 112);
            this.menuTextBox.AcceptsReturn = true;
            this.menuTextBox.Multiline = true;
            this.menuTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.menuTextBox.TextChanged += new System.EventHandler(this.menuTextBox_TextChanged);
            this.okButton.Location = new System.Drawing.Point(284, 270);
            this.okButton.Text = global::MMO.Properties.Resources.OK;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.cancelButton.Location = new System.Drawing.Point(365, 270);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Text = global::MMO.Properties.Resources.Cancel;
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(452, 305);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.attributesListBox,
                this.addButton,
                this.removeButton,
                this.nameLabel,
                this.nameComboBox,
                this.typeLabel,
                this.typeComboBox,
                this.widthLabel,
                this.widthNumericUpDown,
                this.precisionLabel,
                this.precisionNumericUpDown,
                this.menuLabel,
                this.menuTextBox,
                this.okButton,
                this.cancelButton });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::MMO.Properties.Resources.LayerAttributes;
            this.Load += new System.EventHandler(this.LayerAttributesForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.widthNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.precisionNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListBox attributesListBox;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.ComboBox nameComboBox;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.ComboBox typeComboBox;
        private System.Windows.Forms.Label widthLabel;
        private System.Windows.Forms.NumericUpDown widthNumericUpDown;
        private System.Windows.Forms.Label precisionLabel;
        private System.Windows.Forms.NumericUpDown precisionNumericUpDown;
        private System.Windows.Forms.Label menuLabel;
        private System.Windows.Forms.TextBox menuTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
