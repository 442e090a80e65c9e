using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MMO.Tests
{
    /// <summary>
    /// Drives MainForm as its handlers run: calls private members, and answers the modal dialogs a
    /// job opens, in the order they open.
    /// </summary>
    static class Ui
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Runs the action on this thread while a timer answers each modal dialog with the next
        /// answer; a dialog left over when the answers run out is cancelled and fails the test.
        /// </summary>
        public static void Answer(Action action, params Action<Form>[] answers)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            HashSet<Form> answered = new HashSet<Form>();
            string unexpected = null;
            Exception failure = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = null;
                foreach (Form form in Application.OpenForms)
                    if (form.Modal && form.Visible && !answered.Contains(form))
                        dialog = form;
                if (dialog == null)
                    return;
                answered.Add(dialog);
                if (queue.Count == 0)
                {
                    unexpected = unexpected ?? dialog.GetType().Name + ": " + Describe(dialog);
                    dialog.DialogResult = DialogResult.Cancel;
                    return;
                }
                Action<Form> answer = queue.Dequeue();
                // The answer runs after the tick returns, so that a dialog it opens in turn (a
                // message box) is answered by a later tick.
                dialog.BeginInvoke((Action)(() =>
                {
                    try { answer(dialog); }
                    catch (Exception exception) { failure = failure ?? exception; dialog.DialogResult = DialogResult.Cancel; }
                }));
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            if (failure != null) throw new Exception("answering a dialog failed", failure);
            Assert.True(unexpected == null, "unexpected dialog " + unexpected);
            Assert.True(queue.Count == 0, queue.Count + " dialog(s) never opened");
        }

        /// <summary>
        /// Answers a file dialog as a user does: types the path(s), picks the filter and clicks
        /// Open/Save.
        /// </summary>
        public static Action<Form> File(string path, int filterIndex = 1)
        {
            return form =>
            {
                FileDialog dialog = (FileDialog)Field(form, "owner");
                ((ComboBox)Field(dialog, "fileTypeComboBox")).SelectedIndex = filterIndex - 1;
                ((ComboBox)Field(dialog, "fileNameComboBox")).Text = path;
                Call(dialog, "OnClickOpenSaveButton", null, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Answers a message box with the given button; text, when given, must be part of it.
        /// </summary>
        public static Action<Form> Message(DialogResult result, string text = null)
        {
            return form =>
            {
                if (text != null)
                    Assert.Contains(text, Describe(form));
                form.DialogResult = result;
            };
        }

        /// <summary>
        /// Answers a dialog of type T: fill sets its controls (and may click its buttons itself);
        /// unless fill closed it, it is closed with the given result.
        /// </summary>
        public static Action<Form> Dialog<T>(Action<T> fill, DialogResult result = DialogResult.OK) where T : Form
        {
            return form =>
            {
                Assert.IsType<T>(form);
                fill((T)form);
                if (form.Visible && form.DialogResult == DialogResult.None)
                    form.DialogResult = result;
            };
        }

        static string Describe(Form form)
        {
            object text = form.GetType().GetField("msgbox_text", All)?.GetValue(form);
            return form.Text + " " + text;
        }

        public static object Field(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, All);
                if (field != null) return field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static object Call(object target, string name, params object[] args)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(All | BindingFlags.DeclaredOnly))
                    if (method.Name == name && method.GetParameters().Length == args.Length)
                    {
                        try { return method.Invoke(target, args); }
                        catch (TargetInvocationException exception) { ExceptionDispatchInfo.Capture(exception.InnerException).Throw(); throw; }
                    }
            }
            throw new MissingMethodException(target.GetType().Name, name);
        }

        /// <summary>
        /// A new empty folder for one test's maps and files.
        /// </summary>
        static readonly string testsFolder = Path.Combine(Path.GetTempPath(), "mmo-tests");

        static Ui()
        {
            // The folders of an earlier run go first.
            if (Directory.Exists(testsFolder))
                Directory.Delete(testsFolder, true);
        }

        public static string NewFolder()
        {
            string path = Path.Combine(testsFolder, Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A main window (not shown, so no start-up map opens) holding a new map named name in
        /// root, created through the New button and its dialog.
        /// </summary>
        public static MainForm NewMap(string root, string name = "Test")
        {
            MainForm mainForm = new MainForm();
            mainForm.CreateControl();
            Answer(() => Call(mainForm, "newButton_Click", null, EventArgs.Empty),
                Dialog<NewMapForm>(form =>
                {
                    form.RootFolderPath = root;
                    ((TextBox)Field(form, "nameTextBox")).Text = name;
                    ((Button)Field(form, "okButton")).PerformClick();
                }));
            return mainForm;
        }
    }
}
