using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace MMO.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsNewMapDialogAndCreatesTheMapAndItsRawDataList()
        {
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Fentera\\MMO", false);
            string root = Ui.NewFolder();
            var mainForm = new MainForm();
            Ui.Answer(() =>
                {
                    mainForm.Show();
                    // Shown is raised from the message queue, as it is when the program starts.
                    for (int i = 0; i < 20; i++) Application.DoEvents();
                },
                Ui.Dialog<NewMapForm>(form =>
                {
                    form.RootFolderPath = root;
                    ((TextBox)Ui.Field(form, "nameTextBox")).Text = "Survey";
                    ((Button)Ui.Field(form, "okButton")).PerformClick();
                }));

            Assert.True(File.Exists(Path.Combine(root, "Survey", "Survey.map")));
            Assert.True(File.Exists(Path.Combine(root, "Survey", MainForm.RawDataFolderName, "Survey.raw")));
            Assert.EndsWith(" 1.0", mainForm.Text);

            Ui.Answer(() => Ui.Call(mainForm, "helpButton_Click", null, EventArgs.Empty),
                Ui.Dialog<AboutBox>(form => Assert.Contains("1.0", ((Label)Ui.Field(form, "versionLabel")).Text)));

            // Exit closes the window and writes the recent-file list.
            Ui.Call(mainForm, "exitButton_Click", null, EventArgs.Empty);
            Assert.True(mainForm.IsDisposed || !mainForm.Visible);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Fentera\\MMO\\MRU"))
                Assert.Equal(Path.Combine(root, "Survey", "Survey.map"), key.GetValue("file0"));
        }

        [Fact]
        public void EmptyMapNameIsRefused()
        {
            string root = Ui.NewFolder();
            var mainForm = new MainForm();
            mainForm.CreateControl();
            Ui.Answer(() => Ui.Call(mainForm, "newButton_Click", null, EventArgs.Empty),
                Ui.Dialog<NewMapForm>(form =>
                {
                    form.RootFolderPath = root;
                    ((Button)Ui.Field(form, "okButton")).PerformClick();
                    Assert.True(form.Visible);
                    form.DialogResult = DialogResult.Cancel;
                }),
                Ui.Message(DialogResult.OK, Properties.Resources.MapNameIsEmpty));
            Assert.Empty(Directory.GetFileSystemEntries(root));
        }
    }
}
