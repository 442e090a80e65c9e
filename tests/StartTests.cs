/*
 * Runs the program's start with no saved settings, where the shown main window asks for a new map;
 * then Help and Exit are used, and a second window reads what Exit kept. Settings live under the
 * user's registry key Key, so the first test saves that key's values and its MRU subkey's, clears
 * the key, and writes them back afterwards. The second test checks that the new-map dialog stays
 * open on an empty or existing name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Rendering;
using Microsoft.Win32;
using Xunit;

namespace MMO.Tests
{
    public class StartTests
    {
        const string Key = "Software\\Fentera\\MMO";

        /// <summary>
        /// Copies every value under the key; a missing key gives an empty dictionary, so restoring
        /// writes no values.
        /// </summary>
        static Dictionary<string, object> Read(string path)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                return key?.GetValueNames().ToDictionary(name => name, name => key.GetValue(name)) ?? new Dictionary<string, object>();
        }

        static void Write(string path, Dictionary<string, object> values)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
                foreach (KeyValuePair<string, object> value in values)
                    key.SetValue(value.Key, value.Value);
        }

        [Fact]
        public void StartShowsNewMapDialogAndCreatesTheMapAndItsRawDataList()
        {
            // The start reads, and Exit writes, the user's settings: they are put back afterwards.
            Dictionary<string, object> settings = Read(Key), recentFiles = Read(Key + "\\MRU");
            // The false argument avoids an exception when the key is absent; without it the start
            // finds no saved style or recent files.
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            try { StartNewMapAboutAndExit(); }
            finally
            {
                // Clears what the test wrote before the saved values go back.
                Registry.CurrentUser.DeleteSubKeyTree(Key, false);
                Write(Key, settings);
                Write(Key + "\\MRU", recentFiles);
            }
        }

        static void StartNewMapAboutAndExit()
        {
            string root = Ui.NewFolder();
            MainForm mainForm = new MainForm();
            Ui.Answer(() =>
                {
                    mainForm.Show();
                    // Shown is raised from the message queue, as it is when the program starts.
                    for (int i = 0; i < 20; i++) Application.DoEvents();
                },
                Ui.Dialog<NewMapForm>(form =>
                {
                    // The map lands in root\Survey.
                    form.RootFolderPath = root;
                    ((TextBox)Ui.Field(form, "nameTextBox")).Text = "Survey";
                    ((Button)Ui.Field(form, "okButton")).PerformClick();
                }));

            // Both the map and its raw data list, named after the map, are created.
            Assert.True(File.Exists(Path.Combine(root, "Survey", "Survey.map")));
            Assert.True(File.Exists(Path.Combine(root, "Survey", MainForm.RawDataFolderName, "Survey.raw")));
            Assert.EndsWith(" 1.0", mainForm.Text);

            Ui.Answer(() => Ui.Call(mainForm, "helpButton_Click", null, EventArgs.Empty),
                Ui.Dialog<AboutBox>(form => Assert.Contains("1.0", ((Label)Ui.Field(form, "versionLabel")).Text)));

            // The Black style is kept at Exit, and Exit closes the window and writes the recent-file list.
            Ui.Call(Ui.Field(mainForm, "buttonStyleOffice2007Black"), "OnItemClick");
            Ui.Call(mainForm, "exitButton_Click", null, EventArgs.Empty);
            // Exit may dispose the window or only hide it; either counts as closed.
            Assert.True(mainForm.IsDisposed || !mainForm.Visible);
            // The new map heads the recent-file list.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Key + "\\MRU"))
                Assert.Equal(Path.Combine(root, "Survey", "Survey.map"), key.GetValue("file0"));

            // The next start checks the Black button and takes the Black colour table.
            ((RibbonControl)Ui.Field(mainForm, "ribbonControl")).Office2007ColorTable = eOffice2007ColorScheme.Blue;
            using (MainForm next = new MainForm())
            {
                RibbonControl ribbon = (RibbonControl)Ui.Field(next, "ribbonControl");
                Assert.True(((ButtonItem)Ui.Field(next, "buttonStyleOffice2007Black")).Checked);
                Assert.False(((ButtonItem)Ui.Field(next, "buttonStyleOffice2007Blue")).Checked);
                Assert.Equal(eOffice2007ColorScheme.Black, ribbon.Office2007ColorTable);
                // Leaves the colour table Blue, as it was set before this window opened.
                ribbon.Office2007ColorTable = eOffice2007ColorScheme.Blue;
            }
        }

        [Fact]
        public void EmptyOrExistingMapNameIsRefused()
        {
            string root = Ui.NewFolder();
            // The map file's text is kept to show refused attempts leave it unchanged.
            MainForm mainForm = Ui.NewMap(root, "Survey");
            string map = File.ReadAllText(Path.Combine(root, "Survey", "Survey.map"));
            // Each name must bring its message box, answered by a later timer tick while the OK
            // click still runs; the dialog must then still be open, and is cancelled.
            foreach (string name in new[] { "", "Survey" })
                Ui.Answer(() => Ui.Call(mainForm, "newButton_Click", null, EventArgs.Empty),
                    Ui.Dialog<NewMapForm>(form =>
                    {
                        form.RootFolderPath = root;
                        ((TextBox)Ui.Field(form, "nameTextBox")).Text = name;
                        ((Button)Ui.Field(form, "okButton")).PerformClick();
                        Assert.True(form.Visible);
                        form.DialogResult = DialogResult.Cancel;
                    }),
                    Ui.Message(DialogResult.OK, name == "" ? Properties.Resources.MapNameIsEmpty : string.Format(Properties.Resources.MapExistsFormat, name)));
            // Only the Survey folder exists, so no map folder was made.
            Assert.Single(Directory.GetFileSystemEntries(root));
            Assert.Equal(map, File.ReadAllText(Path.Combine(root, "Survey", "Survey.map")));
        }
    }
}
