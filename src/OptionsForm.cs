namespace MMO
{
    using System;
    using System.Windows.Forms;
    using MMO.Properties;

    /// <summary>
    /// Edits the quality-control limits. The caller sets qc before ShowDialog; OK replaces it with
    /// a new QualityControl holding the typed limits, Cancel leaves it as it was.
    /// </summary>
    public partial class OptionsForm : Form
    {
        public QualityControl qc;

        public OptionsForm()
        {
            InitializeComponent();
        }

        private void OptionsForm_Load(object sender, EventArgs e)
        {
            // HRMS and VRMS are compared in the map's short distance units.
            maxHRMSLabel.Text = string.Format(Resources.MaxHRMSFormat, Map.GetShortDistUnitName());
            maxVRMSLabel.Text = string.Format(Resources.MaxVRMSFormat, Map.GetShortDistUnitName());
            maxHRMSTextBox.Text = qc.MaxHRMS.ToString();
            maxVRMSTextBox.Text = qc.MaxVRMS.ToString();
            maxPDOPTextBox.Text = qc.MaxPDOP.ToString();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            QualityControl newQc = new QualityControl();
            try
            {
                // The values are read in the current culture, the one the boxes accept keys for.
                newQc.MaxHRMS = (double)maxHRMSTextBox.DecimalValue;
                newQc.MaxVRMS = (double)maxVRMSTextBox.DecimalValue;
                newQc.MaxPDOP = (double)maxPDOPTextBox.DecimalValue;
            }
            catch (Exception)
            {
                // An empty or unreadable box keeps the dialog open.
                MessageBox.Show(this, Resources.QualityLimitIsInvalid, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            qc = newQc;
            DialogResult = DialogResult.OK;
        }
    }
}
