namespace MMO
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using MMO.Properties;
    using TransfoProxy;

    /// <summary>
    /// Picks a coordinate system: geographic WGS 84, a WGS 84 UTM zone in a created linear unit,
    /// or a projection file's. The instance's system is preselected; OK sets the choice on it.
    /// </summary>
    public partial class CoordinateSystemForm : Form
    {
        private MCoordSystemEx coordSystem;
        // The file choice: the file last read, or the instance's system if not WGS 84 or UTM.
        private string fileWkt = "";

        public CoordinateSystemForm(MCoordSystemEx coordSystem)
        {
            InitializeComponent();
            this.coordSystem = coordSystem;

            hemisphereComboBox.Items.AddRange(new object[] { Resources.North, Resources.South });
            hemisphereComboBox.SelectedIndex = 0;
            foreach (KeyValuePair<string, double> unit in MCoordSystemEx.LinearUnits)
            {
                unitComboBox.Items.Add(unit.Key);
            }
            // The system's unit, when offered: a UTM zone is recognised in it.
            int unitIndex = 0;
            for (int i = 0; i < MCoordSystemEx.LinearUnits.Count; i++)
            {
                if (Math.Abs(MCoordSystemEx.LinearUnits[i].Value - coordSystem.GetDefaultUnitsPerUnit()) < 1e-9)
                {
                    unitIndex = i;
                    break;
                }
            }
            unitComboBox.SelectedIndex = unitIndex;

            if (coordSystem.Compare(MCoordSystemEx.GeographicWkt) || coordSystem.GetWkt().Length == 0)
            {
                geographicRadioButton.Checked = true;
            }
            else if (!SelectUtmZone())
            {
                fileWkt = coordSystem.GetWkt();
                fileTextBox.Text = coordSystem.GetSystemName();
                fileRadioButton.Checked = true;
            }
            UpdateControls();
        }

        /// <summary>
        /// Selects the UTM zone and hemisphere of the instance's system; false when it is no
        /// WGS 84 UTM zone in the selected unit.
        /// </summary>
        private bool SelectUtmZone()
        {
            for (int i = 0; i < 120; i++)
            {
                if (coordSystem.Compare(MCoordSystemEx.CreateUtmWkt(i / 2 + 1, i % 2 == 0, unitComboBox.SelectedIndex)))
                {
                    zoneNumericUpDown.Value = i / 2 + 1;
                    hemisphereComboBox.SelectedIndex = i % 2;
                    utmRadioButton.Checked = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Enables the controls of the chosen kind of system. The unit is chosen for a UTM zone
        /// only: a projection file brings its own.
        /// </summary>
        private void UpdateControls()
        {
            zoneNumericUpDown.Enabled = hemisphereComboBox.Enabled = unitComboBox.Enabled = utmRadioButton.Checked;
            okButton.Enabled = !fileRadioButton.Checked || fileWkt.Length > 0;
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Resources.ProjectionFilesFilter.TrimEnd('|');
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            string wkt = File.ReadAllText(openFileDialog.FileName).Trim();
            if (!new MCoordSystemEx().SetFromWKT(wkt, true))
            {
                MessageBox.Show(this, string.Format(Resources.InvalidProjectionFileFormat, openFileDialog.FileName), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            fileWkt = wkt;
            fileTextBox.Text = openFileDialog.FileName;
            fileRadioButton.Checked = true;
            UpdateControls();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (geographicRadioButton.Checked)
                coordSystem.SetFromWKT(MCoordSystemEx.GeographicWkt);
            else if (utmRadioButton.Checked)
                coordSystem.SetFromWKT(MCoordSystemEx.CreateUtmWkt((int)zoneNumericUpDown.Value, hemisphereComboBox.SelectedIndex == 0, unitComboBox.SelectedIndex));
            else
                coordSystem.SetFromWKT(fileWkt, true);
            DialogResult = DialogResult.OK;
        }
    }
}
