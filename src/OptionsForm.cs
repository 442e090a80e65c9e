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
            maxHRMSLabel.Text = string.Format(Resources.MaxHRMSFormat, Map.GetShortDistUnitName());
            maxVRMSLabel.Text = string.Format(Resources.MaxVRMSFormat, Map.GetShortDistUnitName());
            maxHRMSTextBox.Text = qc.MaxHRMS.ToString();
            maxVRMSTextBox.Text = qc.MaxVRMS.ToString();
            maxPDOPTextBox.Text = qc.MaxPDOP.ToString();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Read in the current culture, the one the boxes accept keys for.
                qc = new QualityControl { MaxHRMS = (double)maxHRMSTextBox.DecimalValue, MaxVRMS = (double)maxVRMSTextBox.DecimalValue, MaxPDOP = (double)maxPDOPTextBox.DecimalValue };
                DialogResult = DialogResult.OK;
            }
            catch (Exception)
            {
                // An empty or unreadable box keeps the dialog open.
                MessageBox.Show(this, Resources.QualityLimitIsInvalid, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
