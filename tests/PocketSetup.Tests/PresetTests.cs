/*
 * Tests how MainForm chooses and applies a preset. A preset name left on the terminal by an
 * earlier setup is picked at start, with its document paths and its picture. Without such a preset
 * the settings stay disabled until the user chooses one. The attributes in a preset's XML decide
 * whether the server box and the configuration choice are shown and which document paths are
 * offered. InstallPreset writes the terminal state through RemoteDeviceManager, while the other
 * tests write preset and image files beside the program.
 */
using System;
using System.Devices;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alnotor.PocketSetup;
using Xunit;

namespace PocketSetup.Tests
{
    public class PresetTests
    {
        /// <summary>
        /// Leaves on the terminal what an earlier Setup wrote: the program folder in the registry and
        /// the .preset file in it.
        /// </summary>
        internal static void InstallPreset(string preset)
        {
            // The preset file holds the preset name followed by CRLF.
            string presetFile = Path.GetTempFileName();
            File.WriteAllText(presetFile, preset + "\r\n");
            using (RemoteDeviceManager rapi = new RemoteDeviceManager())
            using (RemoteDevice device = rapi.Devices.FirstConnectedDevice)
            {
                // InstallDir in this registry key names the program folder where the form then
                // looks for the .preset file.
                using (RemoteDevice.DeviceRegistryKey key = device.DeviceRegistryLocalMachine.CreateSubKey(@"SOFTWARE\Apps\Alnotor MobileSMARTS"))
                    key.SetValue("InstallDir", @"\Program Files\MobileSMARTS");
                // The parent folder is created before the program folder, one level at a time.
                device.CreateDirectory(@"\Program Files");
                device.CreateDirectory(@"\Program Files\MobileSMARTS");
                // The last argument lets an older .preset file be overwritten.
                device.CopyFileToDevice(presetFile, @"\Program Files\MobileSMARTS\MobileSMARTS.preset", true);
            }
            File.Delete(presetFile);
        }

        [Fact]
        public void PresetLeftOnTerminalIsChosenWithItsSettingsAndImage()
        {
            // The picture is named after the preset so that choosing "Windows Mobile" can load it
            // into tsdPictureBox.
            string images = FormTester.Beside("Images");
            Directory.CreateDirectory(images);
            using (Bitmap bitmap = new Bitmap(4, 4))
                bitmap.Save(Path.Combine(images, "Windows Mobile.jpg"), ImageFormat.Jpeg);
            try
            {
                // InstallPreset writes into the folder that this Terminal set through DEVICE_DIR,
                // so the Terminal must come first.
                using (new Terminal())
                {
                    InstallPreset("Windows Mobile");
                    using (MainForm form = FormTester.StartConnected())
                    {
                        Assert.Equal("Windows Mobile", FormTester.Get<ComboBox>(form, "presetsBox").Text);
                        // Because a preset was found, the not-found label stays hidden and the
                        // server box is shown.
                        Assert.False(FormTester.Get<Label>(form, "notFoundDeviceLabel").Visible);
                        Assert.True(FormTester.Get<GroupBox>(form, "serverConfigBox").Visible);
                        Assert.Equal(new[] { @"\Storage Card\Documents", @"\SD Card\Documents" }, FormTester.Get<ComboBox>(form, "whdocsBox").Items.Cast<string>());
                        Assert.NotNull(FormTester.Get<PictureBox>(form, "tsdPictureBox").Image);

                        // loadPresetButton reads the preset's .config again
                        ComboBox versionBox = FormTester.Get<ComboBox>(form, "versionBox");
                        // Index 1 comes from the preset's settings; the test moves it to 2, and
                        // the button must bring back 1.
                        Assert.Equal(1, versionBox.SelectedIndex);
                        versionBox.SelectedIndex = 2;
                        FormTester.Call(form, "loadPresetButton_Click", null, EventArgs.Empty);
                        Assert.Equal(1, versionBox.SelectedIndex);
                    }
                }
            }
            finally
            {
                Directory.Delete(images, true);
            }
        }

        [Fact]
        public void WithoutPresetOnTerminalSettingsWaitForAChoice()
        {
            using (new Terminal())
            using (MainForm form = FormTester.StartConnected())
            {
                // With no .preset on the terminal, the label shows and the settings panel and
                // advanced button wait disabled.
                Assert.True(FormTester.Get<Label>(form, "notFoundDeviceLabel").Visible);
                Assert.False(FormTester.Get<Panel>(form, "simplePropsPanel").Enabled);
                Assert.False(FormTester.Get<Button>(form, "advOpsButton").Enabled);

                // Choosing any preset hides the label and enables both controls.
                FormTester.Get<ComboBox>(form, "presetsBox").SelectedIndex = 0;
                Assert.False(FormTester.Get<Label>(form, "notFoundDeviceLabel").Visible);
                Assert.True(FormTester.Get<Panel>(form, "simplePropsPanel").Enabled);
                Assert.True(FormTester.Get<Button>(form, "advOpsButton").Enabled);
            }
        }

        [Fact]
        public void PresetXmlDecidesServerBoxConfigurationChoiceAndDocumentPaths()
        {
            // Own.xml hides the server box and the configuration choice, locks document storage
            // and marks \SD Card\Docs as selected and recommended. Bare.xml sets nothing.
            string own = FormTester.Beside(Path.Combine("Presets", "Own.xml"));
            string bare = FormTester.Beside(Path.Combine("Presets", "Bare.xml"));
            File.WriteAllText(own, @"<config showServerPath=""false"" chooseConfigFolder=""false"">
  <documentStorage enableSelection=""false"">
    <path>\Flash\Docs</path>
    <path selected=""true"" recommended=""true"">\SD Card\Docs</path>
  </documentStorage>
</config>");
            File.WriteAllText(bare, "<config />");
            try
            {
                using (new Terminal())
                using (MainForm form = FormTester.StartConnected())
                {
                    ComboBox presets = FormTester.Get<ComboBox>(form, "presetsBox");
                    // Presets are listed by file name without the .xml extension.
                    presets.SelectedItem = "Own";
                    Assert.False(FormTester.Get<GroupBox>(form, "serverConfigBox").Visible);
                    Assert.False(FormTester.Get<ComboBox>(form, "chooseConfigComboBox").Visible);
                    Assert.False(FormTester.Get<GroupBox>(form, "docStorageGroupBox").Enabled);
                    // A path marked selected turns on the custom path button and fills the box;
                    // recommended fills recommendedDocPath.
                    Assert.True(FormTester.Get<RadioButton>(form, "modPathButton").Checked);
                    Assert.Equal(@"\SD Card\Docs", FormTester.Get<ComboBox>(form, "whdocsBox").Text);
                    Assert.Equal(@"\SD Card\Docs", FormTester.Get<string>(form, "recommendedDocPath"));

                    presets.SelectedItem = "Bare";
                    // Switching to a preset without paths clears the recommended path, lists four
                    // paths and unlocks the group again, so nothing carries over from Own.
                    Assert.Equal("", FormTester.Get<string>(form, "recommendedDocPath"));
                    Assert.Equal(4, FormTester.Get<ComboBox>(form, "whdocsBox").Items.Count);
                    Assert.True(FormTester.Get<GroupBox>(form, "docStorageGroupBox").Enabled);
                }
            }
            finally
            {
                // Both preset files are removed even when an assertion fails.
                File.Delete(own);
                File.Delete(bare);
            }
        }
    }
}
