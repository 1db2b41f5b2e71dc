/*
 * Tests how client settings are loaded and saved. LoadAppSettings reads each kind of appSettings
 * value into the form's controls. SaveAppSettings writes preset sections and form values into the
 * client config in the Files folder beside the program. The address box offers the configured
 * server and this machine's adapters and turns the chosen entry back into service URLs. Each test
 * writes a small configuration file to the temporary folder and deletes it at the end.
 */
using System.Devices;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alnotor;
using Alnotor.PocketSetup;
using Special.Configuration;
using Xunit;

namespace PocketSetup.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Wraps the given appSettings entries and any extra sections in a configuration element.
        /// The caller deletes the returned file.
        /// </summary>
        private static string WriteConfig(string appSettings, string otherSections = "")
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<configuration><appSettings>" + appSettings + "</appSettings>" + otherSections + "</configuration>");
            return path;
        }

        [Fact]
        public void PresetSectionsAndFormValuesAreSavedIntoTheClientConfig()
        {
            string files = FormTester.Beside("Files");
            Directory.CreateDirectory(files);
            // The client config is copied into Files, and SaveAppSettings must write into this
            // copy, as the reads after the using block show.
            string clientConfig = Path.Combine(files, "MobileSMARTS.exe.config");
            File.Copy(FormTester.Beside("MobileSMARTS.exe.config"), clientConfig);
            // The preset adds an appSettings value and a whole scanner section, and both must
            // reach the client config.
            string preset = WriteConfig("<add key=\"escapeKey\" value=\"F1\" />", "<scanner><add key=\"port\" value=\"COM3\" /></scanner>");
            try
            {
                using (new Terminal())
                using (MainForm form = FormTester.StartConnected())
                using (RemoteDeviceManager rapi = new RemoteDeviceManager())
                {
                    FormTester.Call(form, "LoadAppSettings", preset, true);
                    FormTester.Get<ComboBox>(form, "webServiceUrlTextBox").Text = " server:8080 ";
                    // SaveAppSettings reports success as a bool and writes to the terminal's first
                    // connected device.
                    Assert.True((bool)FormTester.Call(form, "SaveAppSettings", rapi.Devices.FirstConnectedDevice));
                }
                ConfigurationFile saved = new ConfigurationFile(clientConfig);
                Assert.Equal("F1", saved.AppSettings["escapeKey"]);
                Assert.Equal("http://server:8080/MobileSMARTS/DataStorage.asmx", saved.AppSettings["webService"]);
                Assert.Equal("http://server:8080/MobileSMARTS/UpdateService.asmx", saved.AppSettings["updateService"]);
                Assert.Equal("COM3", saved.Sections.Single(s => s.Name == "scanner")["port"]);
            }
            finally
            {
                Directory.Delete(files, true);
                File.Delete(preset);
            }
        }

        [Fact]
        public void LoadAppSettingsReadsEachKindOfValue()
        {
            string first = WriteConfig("<add key=\"onlineSyncInterval\" value=\"never\" /><add key=\"vibrateNumber\" value=\"3\" /><add key=\"osVersion\" value=\"CE\" /><add key=\"kiosk\" value=\"TRUE\" /><add key=\"blockMode\" value=\"yes\" /><add key=\"documentsPath\" value=\"\\SD\" />");
            string second = WriteConfig("<add key=\"onlineSyncInterval\" value=\"15\" /><add key=\"vibrateNumber\" value=\"-1\" /><add key=\"osVersion\" value=\"Windows Mobile 6\" /><add key=\"kiosk\" value=\"false\" />");
            try
            {
                // The form is neither shown nor connected, since LoadAppSettings needs only the
                // file.
                using (MainForm form = new MainForm())
                {
                    FormTester.Call(form, "LoadAppSettings", first, true);
                    // "never" turns online sync off, and vibrateNumber 3 turns vibration on with a
                    // count of 3.
                    Assert.True(FormTester.Get<CheckBox>(form, "noOnlineSyncBox").Checked);
                    Assert.True(FormTester.Get<CheckBox>(form, "vibrateBox").Checked);
                    Assert.Equal(3, FormTester.Get<NumericUpDown>(form, "vibrateDeviceBox").Value);
                    // osVersion "CE" selects index 2, while "Windows Mobile 6" in the second file
                    // selects 1.
                    Assert.Equal(2, FormTester.Get<ComboBox>(form, "versionBox").SelectedIndex);
                    // "TRUE" reads as true regardless of case, but "yes" does not enable block
                    // mode.
                    Assert.True(FormTester.Get<CheckBox>(form, "kioskBox").Checked);
                    Assert.False(FormTester.Get<CheckBox>(form, "blockBox").Checked);
                    // A documentsPath value selects the custom path button; the second file has
                    // none and gets the default path button.
                    Assert.True(FormTester.Get<RadioButton>(form, "modPathButton").Checked);

                    // Each control is set again from the second file rather than keeping what the
                    // first file set.
                    FormTester.Call(form, "LoadAppSettings", second, true);
                    Assert.False(FormTester.Get<CheckBox>(form, "noOnlineSyncBox").Checked);
                    Assert.Equal(15, FormTester.Get<NumericUpDown>(form, "syncOnlineBox").Value);
                    Assert.False(FormTester.Get<CheckBox>(form, "vibrateBox").Checked);
                    Assert.Equal(1, FormTester.Get<ComboBox>(form, "versionBox").SelectedIndex);
                    Assert.False(FormTester.Get<CheckBox>(form, "kioskBox").Checked);
                    Assert.True(FormTester.Get<RadioButton>(form, "defaultPathButton").Checked);
                }
            }
            finally
            {
                File.Delete(first);
                File.Delete(second);
            }
        }

        [Fact]
        public void AddressBoxOffersThisMachineAndTheConfiguredServiceAndFormatsItBack()
        {
            // The service address has a leading "z", an upper-case host and port 81, while
            // defaultPort is 8080.
            string config = WriteConfig("<add key=\"defaultPort\" value=\"8080\" /><add key=\"webService\" value=\"zhttp://Server:81/MobileSMARTS/DataStorage.asmx\" />");
            try
            {
                using (MainForm form = new MainForm())
                {
                    FormTester.Call(form, "LoadAppSettings", config, true);
                    ComboBox address = FormTester.Get<ComboBox>(form, "webServiceUrlTextBox");
                    // The list starts with the configured host and port in lower case
                    // ("server:81"), then each local adapter with the default port 8080, with
                    // duplicates removed.
                    string[] expected = new[] { "server:81" }.Concat(NetworkAdapter.GetNetworkAdapters(true).Select(a => a.IPAddress + ":8080")).Distinct().ToArray();
                    Assert.Equal(expected, address.Items.Cast<string>());
                    Assert.Equal("server:81", address.Text);
                    // The leading "z" of the address turns on gzipBox.
                    Assert.True(FormTester.Get<CheckBox>(form, "gzipBox").Checked);
                    // Passing true puts the "z" prefix back, and false gives the plain http
                    // address.
                    Assert.Equal("zhttp://server:81/MobileSMARTS/DataStorage.asmx", FormTester.Call(form, "FormatWebServiceAddress", true));
                    Assert.Equal("http://server:81/MobileSMARTS/DataStorage.asmx", FormTester.Call(form, "FormatWebServiceAddress", false));
                }
            }
            finally
            {
                File.Delete(config);
            }
        }
    }
}
