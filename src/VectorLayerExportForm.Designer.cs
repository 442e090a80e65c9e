namespace MMO
{
    partial class VectorLayerExportForm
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
            this.formatLabel = new System.Windows.Forms.Label();
            this.layersListView = new System.Windows.Forms.ListView();
            this.layerColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.featuresColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.fileColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.formatLabel.AutoSize = true;
            this.formatLabel.Location = new System.Drawing.Point(12, 12);

            this.layersListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.layersListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.layerColumnHeader,
            this.featuresColumnHeader,
            this.fileColumnHeader});
            this.layersListView.FullRowSelect = true;
            this.layersListView.Location = new System.Drawing.Point(12, 36);
            this.layersListView.Size = new System.Drawing.Size(496, 180);
            this.layersListView.View = System.Windows.Forms.View.Details;

            this.layerColumnHeader.Text = global::MMO.Properties.Resources.Layer;
            this.layerColumnHeader.Width = 130;

            this.featuresColumnHeader.Text = global::MMO.Properties.Resources.Features;
            this.featuresColumnHeader.Width = 70;

            this.fileColumnHeader.Text = global::MMO.Properties.Resources.File;
            this.fileColumnHeader.Width = 290;

            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.okButton.Location = new System.Drawing.Point(352, 228);
            this.okButton.Text = global::MMO.Properties.Resources.OK;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);

            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(433, 228);
            this.cancelButton.Text = global::MMO.Properties.Resources.Cancel;

            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(520, 263);
            this.Controls.Add(this.formatLabel);
            this.Controls.Add(this.layersListView);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::MMO.Properties.Resources.ExportLayers;
            this.Load += new System.EventHandler(this.VectorLayerExportForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label formatLabel;
        private System.Windows.Forms.ListView layersListView;
        private System.Windows.Forms.ColumnHeader layerColumnHeader;
        private System.Windows.Forms.ColumnHeader featuresColumnHeader;
        private System.Windows.Forms.ColumnHeader fileColumnHeader;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
