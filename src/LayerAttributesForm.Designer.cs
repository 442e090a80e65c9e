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
            // 
            // attributesListBox
            // 
            this.attributesListBox.Location = new System.Drawing.Point(12, 12);
            this.attributesListBox.Name = "attributesListBox";
            this.attributesListBox.Size = new System.Drawing.Size(150, 250);
            this.attributesListBox.IntegralHeight = false;
            this.attributesListBox.TabIndex = 0;
            this.attributesListBox.SelectedIndexChanged += new System.EventHandler(this.attributesListBox_SelectedIndexChanged);
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(12, 270);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(72, 23);
            this.addButton.TabIndex = 1;
            this.addButton.Text = global::MMO.Properties.Resources.AddAttribute;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.Location = new System.Drawing.Point(90, 270);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(72, 23);
            this.removeButton.TabIndex = 2;
            this.removeButton.Text = global::MMO.Properties.Resources.RemoveAttribute;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // nameLabel
            // 
            this.nameLabel.Location = new System.Drawing.Point(175, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.AutoSize = true;
            this.nameLabel.Text = global::MMO.Properties.Resources.AttributeNameLabel;
            // 
            // nameComboBox
            // 
            this.nameComboBox.Location = new System.Drawing.Point(260, 12);
            this.nameComboBox.Name = "nameComboBox";
            this.nameComboBox.Size = new System.Drawing.Size(180, 21);
            this.nameComboBox.MaxLength = 10;
            this.nameComboBox.TabIndex = 3;
            this.nameComboBox.TextChanged += new System.EventHandler(this.nameComboBox_TextChanged);
            // 
            // typeLabel
            // 
            this.typeLabel.Location = new System.Drawing.Point(175, 44);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.AutoSize = true;
            this.typeLabel.Text = global::MMO.Properties.Resources.AttributeTypeLabel;
            // 
            // typeComboBox
            // 
            this.typeComboBox.Location = new System.Drawing.Point(260, 41);
            this.typeComboBox.Name = "typeComboBox";
            this.typeComboBox.Size = new System.Drawing.Size(180, 21);
            this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeComboBox.TabIndex = 4;
            this.typeComboBox.SelectedIndexChanged += new System.EventHandler(this.typeComboBox_SelectedIndexChanged);
            // 
            // widthLabel
            // 
            this.widthLabel.Location = new System.Drawing.Point(175, 73);
            this.widthLabel.Name = "widthLabel";
            this.widthLabel.AutoSize = true;
            this.widthLabel.Text = global::MMO.Properties.Resources.AttributeWidthLabel;
            // 
            // widthNumericUpDown
            // 
            this.widthNumericUpDown.Location = new System.Drawing.Point(260, 71);
            this.widthNumericUpDown.Name = "widthNumericUpDown";
            this.widthNumericUpDown.Size = new System.Drawing.Size(70, 20);
            this.widthNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.widthNumericUpDown.Maximum = new decimal(new int[] { 254, 0, 0, 0 });
            this.widthNumericUpDown.Value = new decimal(new int[] { 20, 0, 0, 0 });
            this.widthNumericUpDown.TabIndex = 5;
            this.widthNumericUpDown.ValueChanged += new System.EventHandler(this.widthNumericUpDown_ValueChanged);
            // 
            // precisionLabel
            // 
            this.precisionLabel.Location = new System.Drawing.Point(175, 102);
            this.precisionLabel.Name = "precisionLabel";
            this.precisionLabel.AutoSize = true;
            this.precisionLabel.Text = global::MMO.Properties.Resources.AttributePrecisionLabel;
            // 
            // precisionNumericUpDown
            // 
            this.precisionNumericUpDown.Location = new System.Drawing.Point(260, 100);
            this.precisionNumericUpDown.Name = "precisionNumericUpDown";
            this.precisionNumericUpDown.Size = new System.Drawing.Size(70, 20);
            this.precisionNumericUpDown.Maximum = new decimal(new int[] { 15, 0, 0, 0 });
            this.precisionNumericUpDown.TabIndex = 6;
            this.precisionNumericUpDown.ValueChanged += new System.EventHandler(this.precisionNumericUpDown_ValueChanged);
            // 
            // menuLabel
            // 
            this.menuLabel.Location = new System.Drawing.Point(175, 131);
            this.menuLabel.Name = "menuLabel";
            this.menuLabel.AutoSize = true;
            this.menuLabel.Text = global::MMO.Properties.Resources.MenuChoicesLabel;
            // 
            // menuTextBox
            // 
            this.menuTextBox.Location = new System.Drawing.Point(175, 150);
            this.menuTextBox.Name = "menuTextBox";
            this.menuTextBox.Size = new System.Drawing.Size(265, 112);
            this.menuTextBox.AcceptsReturn = true;
            this.menuTextBox.Multiline = true;
            this.menuTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.menuTextBox.TabIndex = 7;
            this.menuTextBox.TextChanged += new System.EventHandler(this.menuTextBox_TextChanged);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(284, 270);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 8;
            this.okButton.Text = global::MMO.Properties.Resources.OK;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(365, 270);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.TabIndex = 9;
            this.cancelButton.Text = global::MMO.Properties.Resources.Cancel;
            // 
            // LayerAttributesForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(452, 305);
            this.Controls.Add(this.attributesListBox);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameComboBox);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.typeComboBox);
            this.Controls.Add(this.widthLabel);
            this.Controls.Add(this.widthNumericUpDown);
            this.Controls.Add(this.precisionLabel);
            this.Controls.Add(this.precisionNumericUpDown);
            this.Controls.Add(this.menuLabel);
            this.Controls.Add(this.menuTextBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayerAttributesForm";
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
