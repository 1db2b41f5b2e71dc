/*
 * Drives MainForm's configuration chooser: a folder holding Alnotor.Warehouse.Environment.xml
 * appears in chooseConfigComboBox, and choosing it fills the author, date and description labels
 * and enables setupButton. A configuration that cannot be loaded shows the not-loaded text in the
 * labels and keeps setup disabled. The last item of the combo opens a folder dialog, which
 * FolderPicker answers from a timer so the modal dialog never blocks the test. Each test writes
 * its folders before the form is started and removes them in finally, so later tests see no
 * leftovers.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Alnotor.PocketSetup;
using Xunit;

namespace PocketSetup.Tests
{
    public class ConfigurationTests
    {
        private static void WriteEnvironment(string folder, string xml)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Alnotor.Warehouse.Environment.xml"), xml);
        }

        /// <summary>
        /// Inside this class this constant hides System.Environment, so that type has to be written
        /// with its namespace here.
        /// </summary>
        private const string Environment = "<Environment><OwnerUserName>Иванов</OwnerUserName><LastUpdate>2026-12-01T10:00:00</LastUpdate><Comment>Склад 1</Comment></Environment>";

        /// <summary>
        /// A preset is chosen first; setup still stays disabled until a configuration is picked, as
        /// the first test asserts.
        /// </summary>
        private static MainForm StartWithPreset()
        {
            MainForm form = FormTester.StartConnected();
            FormTester.Get<ComboBox>(form, "presetsBox").SelectedIndex = 0;
            return form;
        }

        /// <summary>
        /// Items are matched by their ToString text; when no item matches, First throws and the
        /// test fails there.
        /// </summary>
        private static void Choose(MainForm form, string name)
        {
            ComboBox choose = FormTester.Get<ComboBox>(form, "chooseConfigComboBox");
            choose.SelectedItem = choose.Items.Cast<object>().First(item => item.ToString() == name);
        }

        [Fact]
        public void ConfigurationFolderShowsAuthorDateAndDescriptionAndAllowsSetup()
        {
            // The folder sits at the path FormTester.Beside gives for "Configurations"; each
            // configuration is a subfolder of it.
            string configurations = FormTester.Beside("Configurations");
            WriteEnvironment(Path.Combine(configurations, "Склад1"), Environment);
            try
            {
                // The form is disposed before the terminal, because nested using blocks dispose
                // the inner object first.
                using (new Terminal())
                using (MainForm form = StartWithPreset())
                {
                    Assert.False(FormTester.Get<Button>(form, "setupButton").Enabled);
                    Choose(form, "Склад1");
                    Assert.Equal("Иванов", FormTester.Get<Label>(form, "configAuthorLabel").Text);
                    // The label uses the current culture's long date, so the expected text is
                    // built the same way; the 10:00 time is not shown.
                    Assert.Equal(new System.DateTime(2026, 12, 1).ToLongDateString(), FormTester.Get<Label>(form, "configDateLabel").Text);
                    Assert.Equal("Склад 1", FormTester.Get<Label>(form, "configDescrLabel").Text);
                    Assert.True(FormTester.Get<Button>(form, "setupButton").Enabled);
                }
            }
            finally
            {
                Directory.Delete(configurations, true);
            }
        }

        [Fact]
        public void MissingOrBrokenConfigurationCanNotBeLoadedAndKeepsSetupDisabled()
        {
            string configurations = FormTester.Beside("Configurations");
            // Broken has an environment file whose LastUpdate is not a date; Empty has no
            // environment file at all.
            WriteEnvironment(Path.Combine(configurations, "Broken"), "<Environment><LastUpdate>вчера</LastUpdate></Environment>");
            Directory.CreateDirectory(Path.Combine(configurations, "Empty"));
            try
            {
                using (new Terminal())
                using (MainForm form = StartWithPreset())
                {
                    // Both folders must yield the same not-loaded text in the author and
                    // description labels.
                    foreach (string name in new[] { "Broken", "Empty" })
                    {
                        Choose(form, name);
                        Assert.Equal("не удалось загрузить", FormTester.Get<Label>(form, "configAuthorLabel").Text);
                        Assert.Equal("не удалось загрузить", FormTester.Get<Label>(form, "configDescrLabel").Text);
                        Assert.False(FormTester.Get<Button>(form, "setupButton").Enabled);
                    }
                }
            }
            finally
            {
                Directory.Delete(configurations, true);
            }
        }

        [Fact]
        public void LastItemAddsThePickedFolderOrClearsTheChoice()
        {
            // The picked folder lies outside Configurations, so it is reached only through the
            // dialog.
            string picked = Path.Combine(Path.GetTempPath(), "Склад2");
            WriteEnvironment(picked, Environment);
            try
            {
                using (new Terminal())
                using (MainForm form = StartWithPreset())
                {
                    ComboBox choose = FormTester.Get<ComboBox>(form, "chooseConfigComboBox");
                    // The count includes the last item, the one that opens the folder dialog.
                    int count = choose.Items.Count;
                    // The picker has to be running before the selection, since selecting the last
                    // item opens a modal dialog and the assignment does not return until that
                    // dialog closes.
                    using (new FolderPicker(picked))
                        choose.SelectedIndex = count - 1;
                    // The picked folder is inserted as a new item, so the count grows by one, and
                    // that item becomes the selection with its environment shown.
                    Assert.Equal(count + 1, choose.Items.Count);
                    Assert.Equal(picked, ((ConfigItem)choose.SelectedItem).FullDirPath);
                    Assert.Equal("Склад 1", FormTester.Get<Label>(form, "configDescrLabel").Text);

                    // After the insertion the dialog item has moved to index count; cancelling the
                    // dialog leaves no configuration chosen.
                    using (new FolderPicker(null))
                        choose.SelectedIndex = count;
                    Assert.Equal("не выбрана", FormTester.Get<Label>(form, "configDescrLabel").Text);
                    Assert.False(FormTester.Get<Button>(form, "setupButton").Enabled);
                }
            }
            finally
            {
                Directory.Delete(picked, true);
            }
        }

        /// <summary>
        /// Answers the folder dialog with the given folder, or cancels it with null.
        /// </summary>
        private sealed class FolderPicker : System.IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks on the UI thread, so it still fires while the dialog's
            /// modal loop runs.
            /// </summary>
            private readonly Timer timer = new Timer();

            public FolderPicker(string folder)
            {
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    // The form shown for a FolderBrowserDialog is found by the non-public instance
                    // field owner, which the code casts back to the FolderBrowserDialog.
                    foreach (Form dialog in Application.OpenForms)
                    {
                        FieldInfo owner = dialog.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
                        // Forms without that field, such as MainForm, and hidden forms are
                        // skipped.
                        if (owner == null || !dialog.Visible) continue;
                        if (folder != null) ((FolderBrowserDialog)owner.GetValue(dialog)).SelectedPath = folder;
                        // Setting DialogResult closes the modal form; one dialog is answered per
                        // tick, and the timer keeps running until Dispose.
                        dialog.DialogResult = folder != null ? DialogResult.OK : DialogResult.Cancel;
                        return;
                    }
                };
                timer.Start();
            }

            public void Dispose()
            {
                timer.Dispose();
            }
        }
    }
}
