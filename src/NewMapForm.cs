namespace MMO
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using MMO.Properties;

    /// <summary>
    /// Asks for the name of a new map. Each map lives in its own folder under the root folder, so
    /// the name gives both the folder and the map file inside it.
    /// </summary>
    public partial class NewMapForm : Form
    {
        private string rootFolderPath = "";
        private string mapFolderPath = "";
        private string mapFilePath = "";

        public NewMapForm()
        {
            InitializeComponent();
        }

        public string RootFolderPath
        {
            get { return rootFolderPath; }
            set { rootFolderPath = value; }
        }

        public string MapFolderPath { get { return mapFolderPath; } }

        public string MapFilePath { get { return mapFilePath; } }

        private void NewMapForm_Load(object sender, EventArgs e)
        {
            folderLabel.Text = rootFolderPath;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            string name = nameTextBox.Text.Trim();
            if (name.Length == 0)
            {
                // The dialog stays open until a new name is given or it is cancelled.
                MessageBox.Show(this, Resources.MapNameIsEmpty, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            mapFolderPath = Path.Combine(rootFolderPath, name);
            mapFilePath = Path.Combine(mapFolderPath, name + ".map");
            // Saving a new map over an existing one would empty it.
            if (File.Exists(mapFilePath))
            {
                MessageBox.Show(this, string.Format(Resources.MapExistsFormat, name), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
