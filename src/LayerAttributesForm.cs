/*
 * Edits a list of copied definitions that matches the list box row for row, and writes them back
 * to the collection only when OK finds every name non-empty and distinct. Load copies the
 * collection. Selecting a row fills the editors through ShowSelected, and each editor's change
 * handler then writes straight into the selected copy. The updating flag is raised while the form
 * sets editor values itself, so those handlers skip their writes. Choosing a predefined name or a
 * new type resets type, width and decimals, and the editors are then refilled.
 */
namespace MMO
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using MapData;
    using MMO.Properties;
    using Definition = MMO.VectorLayer.MapLayerAttributeDefinition;
    using Kind = MMO.VectorLayer.MapLayerAttributeType;

    /// <summary>
    /// Edits the attribute definitions of a layer (name, type, width, decimals, menu choices). The
    /// name box offers the predefined attributes of the layer's geometry, whose type, width and
    /// decimals are fixed. AttributeCollection changes only on OK.
    /// </summary>
    public partial class LayerAttributesForm : Form
    {
        private VectorLayer.MapLayerAttributeCollection attributeCollection;
        /// <summary>
        /// Copies, in the same order as the list box rows, so Cancel leaves the collection
        /// untouched.
        /// </summary>
        private List<Definition> definitions = new List<Definition>();
        // Set while the editors are filled from a definition, so their events leave it alone.
        private bool updating;

        public LayerAttributesForm()
        {
            InitializeComponent();
            // Item index = Kind value.
            typeComboBox.Items.AddRange(new object[] { Resources.Text, Resources.Numeric, Resources.Boolean, Resources.Menu });
        }

        public VectorLayer.MapLayerAttributeCollection AttributeCollection
        {
            get { return attributeCollection; }
            set { attributeCollection = value; }
        }

        /// <summary>
        /// Null when no row is selected, for example after the last row is removed.
        /// </summary>
        private Definition Selected
        {
            get { return attributesListBox.SelectedIndex >= 0 ? definitions[attributesListBox.SelectedIndex] : null; }
        }

        /// <summary>
        /// Setting the first row raises the selection event, which already fills the editors; the
        /// explicit ShowSelected call matters when there are no rows, where it blanks and disables
        /// the editors.
        /// </summary>
        private void LayerAttributesForm_Load(object sender, EventArgs e)
        {
            nameComboBox.Items.AddRange(PredefinedAttributes.CurrentNameList.ToArray());
            foreach (Definition definition in AttributeCollection)
            {
                definitions.Add(new Definition(definition));
                attributesListBox.Items.Add(definition.name);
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
            bool selected = Selected != null;
            Definition definition = Selected;
            // With no selection a blank definition fills the editors, and the type box shows
            // nothing (index -1).
            if (definition == null)
                definition = new Definition();
            updating = true;
            nameComboBox.Text = definition.name;
            typeComboBox.SelectedIndex = selected ? (int)definition.LayerAttributeType : -1;
            // NumericUpDown throws on a value outside its range, so stored values are clamped for
            // display only; a width of 300 shows as 254, and the definition keeps 300.
            widthNumericUpDown.Value = Math.Max(1, Math.Min(254, definition.width));
            precisionNumericUpDown.Value = Math.Min(15, definition.precision);
            menuTextBox.Text = string.Join(Environment.NewLine, definition.menuItems);
            updating = false;

            Kind type = definition.LayerAttributeType;
            // Type, width and decimals are editable only for a selected definition whose name is
            // not predefined.
            bool free = selected && PredefinedAttributes.IsPredefinedNameForCurrentLayer(definition.name) == null;
            nameComboBox.Enabled = removeButton.Enabled = selected;
            typeComboBox.Enabled = free;
            // Width is fixed for Boolean, and decimals apply to Numeric alone.
            widthNumericUpDown.Enabled = free && type != Kind.Boolean;
            precisionNumericUpDown.Enabled = free && type == Kind.Numeric;
            menuTextBox.Enabled = type == Kind.Menu;
        }

        private void attributesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!updating)
                ShowSelected();
        }

        private void nameComboBox_TextChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            Definition definition = Selected;
            // A predefined name imposes its field type, width and precision and clears the menu
            // flag.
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
            // The flag makes any selection event raised by replacing the row text leave the
            // editors alone.
            attributesListBox.Items[attributesListBox.SelectedIndex] = definition.name;
            updating = false;
            // Refilling the name box would move its caret: keep it where it was.
            int caret = nameComboBox.SelectionStart;
            ShowSelected();
            nameComboBox.SelectionStart = caret;
        }

        /// <summary>
        /// A new type starts with its usual width and decimals.
        /// </summary>
        private void typeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            int type = typeComboBox.SelectedIndex;
            Selected.isMenu = type == (int)Kind.Menu;
            // These tables are indexed by the type box index, which equals the Kind value;
            // choosing Numeric (index 1) gives Number, width 15 and 3 decimals, while Menu is
            // stored as Text, width 20, with isMenu set.
            Selected.type = new[] { AttributeType.Text, AttributeType.Number, AttributeType.Boolean, AttributeType.Text }[type];
            Selected.width = new[] { 20, 15, 1, 20 }[type];
            Selected.precision = type == (int)Kind.Numeric ? 3 : 0;
            ShowSelected();
        }

        private void widthNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Only user changes reach the definition; the clamped values shown by ShowSelected are
            // not written back.
            if (!updating)
                Selected.width = (int)widthNumericUpDown.Value;
        }

        private void precisionNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
                Selected.precision = (int)precisionNumericUpDown.Value;
        }

        private void menuTextBox_TextChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            // The choices are the trimmed non-blank lines, so the lines "a", "" and " b " give the
            // choices a and b.
            List<string> menuItems = new List<string>();
            foreach (string line in menuTextBox.Lines)
            {
                string item = line.Trim();
                if (item.Length > 0)
                    menuItems.Add(item);
            }
            Selected.menuItems = menuItems;
        }

        /// <summary>
        /// Adds a text attribute with a name not yet used and selects its name for typing.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            Definition definition = new Definition { width = 20 };
            // Numbering starts one past the count and rises until no copy has that name, compared
            // exactly with case; with two attributes, one named with number 3, the new one gets
            // number 4.
            int number = definitions.Count;
            do
                definition.name = string.Format(Resources.NewAttributeFormat, ++number);
            while (IsNameUsed(definition.name));
            definitions.Add(definition);
            attributesListBox.Items.Add(definition.name);
            // The selection event fills the editors before the name box takes focus.
            attributesListBox.SelectedIndex = definitions.Count - 1;
            nameComboBox.Focus();
            nameComboBox.SelectAll();
        }

        private bool IsNameUsed(string name)
        {
            foreach (Definition other in definitions)
            {
                if (other.name == name)
                    return true;
            }
            return false;
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            // The button is enabled only with a row selected, so index is a valid row.
            int index = attributesListBox.SelectedIndex;
            definitions.RemoveAt(index);
            updating = true;
            attributesListBox.Items.RemoveAt(index);
            // The selection stays on the same row index, or moves to the new last row; it becomes
            // -1 when the list empties. The flag mutes these events, so ShowSelected runs once.
            attributesListBox.SelectedIndex = Math.Min(index, definitions.Count - 1);
            updating = false;
            ShowSelected();
        }

        /// <summary>
        /// Refuses an empty name and a name used twice (field names are not case-sensitive).
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            List<string> names = new List<string>();
            foreach (Definition definition in definitions)
            {
                // For example, "Name" and "NAME" collide. On the first empty or repeated name the
                // method returns without setting DialogResult, so the form stays open.
                string name = definition.name.ToUpperInvariant();
                if (name.Length == 0 || names.Contains(name))
                {
                    MessageBox.Show(this, Resources.AttributeNamesInvalid, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                names.Add(name);
            }
            // The collection is replaced by the edited copies, in list order.
            AttributeCollection.Clear();
            foreach (Definition definition in definitions)
            {
                AttributeCollection.Add(definition);
            }
            DialogResult = DialogResult.OK;
        }
    }
}
