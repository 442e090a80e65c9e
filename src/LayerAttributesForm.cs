namespace MMO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using MapData;
    using MMO.Properties;

    /// <summary>
    /// Edits the attribute definitions of a layer: the fields in order, each with its name, type
    /// (text, number, yes/no or menu), width, decimals and, for a menu, its choices. The name box
    /// offers the predefined attributes of the layer's geometry; a predefined name fixes the
    /// type, width and decimals. The edits reach AttributeCollection only on OK (the caller then
    /// saves it).
    /// </summary>
    public partial class LayerAttributesForm : Form
    {
        private List<VectorLayer.MapLayerAttributeDefinition> definitions = new List<VectorLayer.MapLayerAttributeDefinition>();
        // Set while the editors are filled from a definition, so their events leave it alone.
        private bool updating;

        public LayerAttributesForm()
        {
            InitializeComponent();
            // Item index = VectorLayer.MapLayerAttributeType value.
            typeComboBox.Items.AddRange(new object[] { Resources.Text, Resources.Numeric, Resources.Boolean, Resources.Menu });
        }

        public VectorLayer.MapLayerAttributeCollection AttributeCollection { get; set; }

        private VectorLayer.MapLayerAttributeDefinition Selected
        {
            get { return attributesListBox.SelectedIndex >= 0 ? definitions[attributesListBox.SelectedIndex] : null; }
        }

        private void LayerAttributesForm_Load(object sender, EventArgs e)
        {
            nameComboBox.Items.AddRange(PredefinedAttributes.CurrentNameList.ToArray());
            if (AttributeCollection != null)
            {
                foreach (VectorLayer.MapLayerAttributeDefinition definition in AttributeCollection)
                {
                    definitions.Add(new VectorLayer.MapLayerAttributeDefinition(definition));
                    attributesListBox.Items.Add(definition.name);
                }
            }
            if (definitions.Count > 0)
                attributesListBox.SelectedIndex = 0;
            ShowSelected();
        }

        /// <summary>
        /// Fills the editors from the selected definition and enables those that apply.
        /// </summary>
        private void ShowSelected()
        {
            VectorLayer.MapLayerAttributeDefinition definition = Selected;
            updating = true;
            nameComboBox.Text = definition != null ? definition.name : "";
            typeComboBox.SelectedIndex = definition != null ? (int)definition.LayerAttributeType : -1;
            widthNumericUpDown.Value = definition != null ? Math.Max(widthNumericUpDown.Minimum, Math.Min(widthNumericUpDown.Maximum, definition.width)) : widthNumericUpDown.Minimum;
            precisionNumericUpDown.Value = definition != null ? Math.Min(precisionNumericUpDown.Maximum, definition.precision) : 0;
            menuTextBox.Text = definition != null ? string.Join(Environment.NewLine, definition.menuItems) : "";
            updating = false;

            VectorLayer.MapLayerAttributeType type = definition != null ? definition.LayerAttributeType : VectorLayer.MapLayerAttributeType.Text;
            bool free = definition != null && PredefinedAttributes.IsPredefinedNameForCurrentLayer(definition.name) == null;
            nameComboBox.Enabled = removeButton.Enabled = definition != null;
            typeComboBox.Enabled = free;
            widthNumericUpDown.Enabled = free && type != VectorLayer.MapLayerAttributeType.Boolean;
            precisionNumericUpDown.Enabled = free && type == VectorLayer.MapLayerAttributeType.Numeric;
            menuTextBox.Enabled = definition != null && type == VectorLayer.MapLayerAttributeType.Menu;
        }

        private void attributesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!updating)
                ShowSelected();
        }

        private void nameComboBox_TextChanged(object sender, EventArgs e)
        {
            VectorLayer.MapLayerAttributeDefinition definition = Selected;
            if (updating || definition == null)
                return;
            definition.name = nameComboBox.Text.Trim();
            PredefinedAttributeDefinition predefined = PredefinedAttributes.IsPredefinedNameForCurrentLayer(definition.name);
            if (predefined != null)
            {
                definition.type = predefined.FieldType;
                definition.width = predefined.FieldWidth;
                definition.precision = predefined.FieldPrecision;
                definition.isMenu = false;
            }
            updating = true;
            attributesListBox.Items[attributesListBox.SelectedIndex] = definition.name;
            updating = false;
            // Refilling the name box would move its caret: keep the text as typed.
            int caret = nameComboBox.SelectionStart;
            ShowSelected();
            nameComboBox.SelectionStart = caret;
        }

        /// <summary>
        /// A new type starts with its usual width and decimals.
        /// </summary>
        private void typeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            VectorLayer.MapLayerAttributeDefinition definition = Selected;
            if (updating || definition == null)
                return;
            VectorLayer.MapLayerAttributeType type = (VectorLayer.MapLayerAttributeType)typeComboBox.SelectedIndex;
            definition.isMenu = type == VectorLayer.MapLayerAttributeType.Menu;
            definition.type = type == VectorLayer.MapLayerAttributeType.Numeric ? AttributeType.Number : type == VectorLayer.MapLayerAttributeType.Boolean ? AttributeType.Boolean : AttributeType.Text;
            definition.width = type == VectorLayer.MapLayerAttributeType.Numeric ? 15 : type == VectorLayer.MapLayerAttributeType.Boolean ? 1 : 20;
            definition.precision = type == VectorLayer.MapLayerAttributeType.Numeric ? 3 : 0;
            ShowSelected();
        }

        private void widthNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating && Selected != null)
                Selected.width = (int)widthNumericUpDown.Value;
        }

        private void precisionNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating && Selected != null)
                Selected.precision = (int)precisionNumericUpDown.Value;
        }

        private void menuTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!updating && Selected != null)
                Selected.menuItems = menuTextBox.Lines.Select(line => line.Trim()).Where(line => line.Length > 0).ToList();
        }

        /// <summary>
        /// Adds a text attribute with a name not yet used and selects its name for typing.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            VectorLayer.MapLayerAttributeDefinition definition = new VectorLayer.MapLayerAttributeDefinition();
            definition.width = 20;
            int number = definitions.Count + 1;
            while (definitions.Any(other => other.name == string.Format(Resources.NewAttributeFormat, number)))
                number++;
            definition.name = string.Format(Resources.NewAttributeFormat, number);
            definitions.Add(definition);
            attributesListBox.Items.Add(definition.name);
            attributesListBox.SelectedIndex = definitions.Count - 1;
            nameComboBox.Focus();
            nameComboBox.SelectAll();
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            int index = attributesListBox.SelectedIndex;
            if (index < 0)
                return;
            definitions.RemoveAt(index);
            updating = true;
            attributesListBox.Items.RemoveAt(index);
            attributesListBox.SelectedIndex = Math.Min(index, definitions.Count - 1);
            updating = false;
            ShowSelected();
        }

        /// <summary>
        /// Refuses an empty name and a name used twice (a field name is not case-sensitive).
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (definitions.Any(definition => definition.name.Length == 0) ||
                definitions.Select(definition => definition.name.ToUpperInvariant()).Distinct().Count() < definitions.Count)
            {
                MessageBox.Show(this, Resources.AttributeNamesInvalid, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            AttributeCollection.Clear();
            foreach (VectorLayer.MapLayerAttributeDefinition definition in definitions)
                AttributeCollection.Add(definition);
            DialogResult = DialogResult.OK;
        }
    }
}
