namespace MMO
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using MMO.Properties;
    using TransfoProxy;

    /// <summary>
    /// Picks a map's coordinate system: geographic WGS 84, a WGS 84 UTM zone in one of the
    /// linear units the program created, or the system of a projection file. The system the
    /// given instance holds is preselected; OK sets the choice on it, Cancel leaves it as it was.
    /// </summary>
    public partial class CoordinateSystemForm : Form
    {
        private MCoordSystemEx coordSystem;
        // The WKT of the file choice: the file last read, or the instance's own system when it
        // is neither geographic WGS 84 nor a UTM zone.
        private string fileWkt = "";

        public CoordinateSystemForm(MCoordSystemEx coordSystem)
        {
            InitializeComponent();
            this.coordSystem = coordSystem;

            foreach (KeyValuePair<string, double> unit in MCoordSystemEx.LinearUnits)
            {
                unitComboBox.Items.Add(unit.Key);
            }
            hemisphereComboBox.Items.AddRange(new object[] { Resources.North, Resources.South });
            hemisphereComboBox.SelectedIndex = 0;
            unitComboBox.SelectedIndex = unitComboBox.Items.Count > 0 ? 0 : -1;

            // The unit of a projected system is looked up among the offered ones; a UTM zone can
            // only be recognised in one of them.
            if (!coordSystem.IsLatLon())
            {
                for (int i = 0; i < MCoordSystemEx.LinearUnits.Count; i++)
                {
                    if (Math.Abs(MCoordSystemEx.LinearUnits[i].Value - coordSystem.GetDefaultUnitsPerUnit()) < 1e-9)
                        unitComboBox.SelectedIndex = i;
                }
            }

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
            for (int zone = 1; zone <= 60 && unitComboBox.SelectedIndex >= 0; zone++)
            {
                for (int hemisphere = 0; hemisphere < 2; hemisphere++)
                {
                    if (coordSystem.Compare(MCoordSystemEx.CreateUtmWkt(zone, hemisphere == 0, unitComboBox.SelectedIndex)))
                    {
                        zoneNumericUpDown.Value = zone;
                        hemisphereComboBox.SelectedIndex = hemisphere;
                        utmRadioButton.Checked = true;
                        return true;
                    }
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
            openFileDialog.Filter = Resources.ProjectionFilesFilter.TrimEnd(new char[] { '|' });
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            string wkt = File.ReadAllText(openFileDialog.FileName).Trim();
            using (MCoordSystemEx fileSystem = new MCoordSystemEx())
            {
                if (!fileSystem.SetFromWKT(wkt, true))
                {
                    MessageBox.Show(this, string.Format(Resources.InvalidProjectionFileFormat, openFileDialog.FileName), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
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
