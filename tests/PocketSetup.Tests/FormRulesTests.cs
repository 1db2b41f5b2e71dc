/*
 * Tests the input rules of MainForm with a connected terminal. The Simple and Advanced panels take
 * turns, check boxes and radio buttons enable the fields that depend on them, and the OS version
 * decides whether a network name can be typed. The setup button is enabled only with a
 * configuration, an environment, a document path and a server address. The add-ins button appears
 * only when an Addins folder holds XML files.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alnotor.PocketSetup;
using Xunit;

namespace PocketSetup.Tests
{
    public class FormRulesTests
    {
        [Fact]
        public void CheckBoxesRadioButtonsAndVersionEnableTheirFields()
        {
            // The Terminal must exist before the form, because its constructor sets DEVICE_DIR and
            // creates the Windows\Startup folder that StartConnected waits for.
            using (new Terminal())
            using (MainForm form = FormTester.StartConnected())
            {
                // A preset is chosen first, since without one the settings panel and the advanced
                // button stay disabled (see PresetTests).
                FormTester.Get<ComboBox>(form, "presetsBox").SelectedIndex = 0;

                Button advOps = FormTester.Get<Button>(form, "advOpsButton");
                // The click handler is invoked directly through reflection with a null sender.
                FormTester.Call(form, "advOpsButton_Click", null, EventArgs.Empty);
                Assert.True(FormTester.Get<Panel>(form, "advPropsPanel").Visible);
                Assert.False(FormTester.Get<Panel>(form, "simplePropsPanel").Visible);
                // In advanced mode the button caption offers a way back to the ordinary settings.
                Assert.Equal("К обычным настройкам...", advOps.Text);
                FormTester.Call(form, "advOpsButton_Click", null, EventArgs.Empty);
                Assert.True(FormTester.Get<Panel>(form, "simplePropsPanel").Visible);

                // Turning online sync off disables its interval box, and turning vibration on
                // enables the vibration count.
                FormTester.Get<CheckBox>(form, "noOnlineSyncBox").Checked = true;
                Assert.False(FormTester.Get<NumericUpDown>(form, "syncOnlineBox").Enabled);
                FormTester.Get<CheckBox>(form, "vibrateBox").Checked = true;
                Assert.True(FormTester.Get<NumericUpDown>(form, "vibrateDeviceBox").Enabled);
                // Choosing "WinCE" disables the network name; going back to index 1 enables it
                // again.
                FormTester.Get<ComboBox>(form, "versionBox").SelectedItem = "WinCE";
                Assert.False(FormTester.Get<TextBox>(form, "networkNameBox").Enabled);
                FormTester.Get<ComboBox>(form, "versionBox").SelectedIndex = 1;
                Assert.True(FormTester.Get<TextBox>(form, "networkNameBox").Enabled);

                ComboBox whdocs = FormTester.Get<ComboBox>(form, "whdocsBox");
                // The document path box stays disabled until the custom path button is chosen, and
                // it then shows \Storage Card\Documents.
                Assert.False(whdocs.Enabled);
                FormTester.Get<RadioButton>(form, "modPathButton").Checked = true;
                Assert.True(whdocs.Enabled);
                Assert.Equal(@"\Storage Card\Documents", whdocs.Text);

                // Either disposing or hiding the form passes, so the test does not depend on how
                // exit closes it.
                FormTester.Call(form, "exitButton_Click", null, EventArgs.Empty);
                Assert.True(form.IsDisposed || !form.Visible);
            }
        }

        [Fact]
        public void SetupNeedsConfigurationPresetDocumentPathAndServerAddress()
        {
            using (new Terminal())
            using (MainForm form = FormTester.StartConnected())
            {
                Button setup = FormTester.Get<Button>(form, "setupButton");
                ComboBox choose = FormTester.Get<ComboBox>(form, "chooseConfigComboBox");
                FormTester.Get<ComboBox>(form, "presetsBox").SelectedIndex = 0;
                // A preset alone is not enough to enable setup.
                Assert.False(setup.Enabled);

                // a configuration and a preset allow setup
                ConfigItem item = new ConfigItem("", false, Path.GetTempPath());
                // A ConfigItem over the temporary folder is put first and selected as the
                // configuration.
                choose.Items.Insert(0, item);
                choose.SelectedItem = item;
                // The form's environment is set through reflection, which raises no event, so the
                // check at the next line is called by hand.
                form.GetType().GetField("currentEnvironment", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, new Alnotor.Warehouse.Environment());
                FormTester.Call(form, "CheckSetupAvaibility");
                Assert.True(setup.Enabled);

                ComboBox whdocs = FormTester.Get<ComboBox>(form, "whdocsBox");
                FormTester.Get<RadioButton>(form, "modPathButton").Checked = true;
                // An empty document path disables setup at once and a filled one enables it again,
                // so the check runs on each text change.
                whdocs.Text = "";
                Assert.False(setup.Enabled);
                whdocs.Text = @"\SD Card\Documents";
                Assert.True(setup.Enabled);

                ComboBox address = FormTester.Get<ComboBox>(form, "webServiceUrlTextBox");
                // The server address follows the same rule: empty text disables setup.
                address.Text = "";
                Assert.False(setup.Enabled);
                address.Text = "localhost";
                Assert.True(setup.Enabled);
            }
        }

        [Fact]
        public void AddinsButtonOnlyWithAddinsWhoseDialogListsThem()
        {
            using (new Terminal())
            {
                // With no Addins folder beside the program, the button stays hidden.
                using (MainForm form = FormTester.StartConnected())
                    Assert.False(FormTester.Get<Button>(form, "addinsButton").Visible);

                string addins = FormTester.Beside("Addins");
                Directory.CreateDirectory(addins);
                // The dialog lists each add-in by its file name without the .xml extension, as the
                // next assertions show.
                File.WriteAllText(Path.Combine(addins, "Сканер.xml"), "<config />");
                try
                {
                    using (MainForm form = FormTester.StartConnected())
                        Assert.True(FormTester.Get<Button>(form, "addinsButton").Visible);
                    using (AddinsForm dialog = new AddinsForm())
                        Assert.Equal(new[] { "Сканер" }, dialog.Controls.OfType<ListBox>().Single().Items.Cast<string>());
                }
                finally
                {
                    // The Addins folder is removed even when an assertion fails, so later tests
                    // see no add-ins.
                    Directory.Delete(addins, true);
                }
            }
        }
    }
}
