/*
 * Runs the setup button and its helper methods against a terminal folder on the PC. The
 * constructor registers the path of CeAppMgr.exe in the PC registry, copies the client config into
 * Files and creates a configuration folder with an environment file and three data files. Dispose
 * removes the terminal and everything the tests leave beside the program; xUnit makes a new
 * instance for each test, so each test starts from that state. Ready gives a form with a preset
 * and the first configuration chosen. MessageBoxes answers the dialogs that setup shows, in order,
 * and keeps their texts. Other tests call single helpers: the cab file order, making terminal
 * folders, registry keys and files from config XML, and finding the program folder.
 */
using System;
using System.Collections.Generic;
using System.Devices;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Alnotor;
using Alnotor.PocketSetup;
using Microsoft.Deployment.Compression.Cab;
using Microsoft.Win32;
using Special.Configuration;
using Xunit;

namespace PocketSetup.Tests
{
    public class SetupTests : IDisposable
    {
        /// <summary>
        /// The folder where setup installs the client on the terminal unless a preset names another
        /// root.
        /// </summary>
        private const string App = @"\Program Files\MobileSMARTS";
        /// <summary>
        /// Field initializers run before the constructor body, so DEVICE_DIR already names this
        /// terminal when the device is fetched.
        /// </summary>
        private readonly Terminal terminal = new Terminal();
        private readonly RemoteDevice device;

        public SetupTests()
        {
            device = new RemoteDeviceManager().Devices.FirstConnectedDevice;
            // Points the App Paths entry for CEAPPMGR.EXE in the PC registry at CeAppMgr.exe
            // beside the program.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE"))
                key.SetValue("", FormTester.Beside("CeAppMgr.exe"));
            Directory.CreateDirectory(FormTester.Beside("Files"));
            // File.Copy does not overwrite, so it fails if an earlier test left Files behind;
            // Dispose deletes that folder for this reason.
            File.Copy(FormTester.Beside("MobileSMARTS.exe.config"), FormTester.Beside("Files/MobileSMARTS.exe.config"));
            string config = FormTester.Beside("Configurations/Склад");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "Alnotor.Warehouse.Environment.xml"),
                "<Environment><OwnerUserName>Иванов</OwnerUserName><LastUpdate>2026-12-01T10:00:00</LastUpdate><Comment>Склад 1</Comment></Environment>");
            // Each data file holds only its own name.
            foreach (string name in new[] { "d_Docs.xml", "Docs.xml", "Goods.xml" })
                File.WriteAllText(Path.Combine(config, name), name);
        }

        public void Dispose()
        {
            terminal.Dispose();
            foreach (string dir in new[] { "Configurations", "Files", "Addins" })
                if (Directory.Exists(FormTester.Beside(dir))) Directory.Delete(FormTester.Beside(dir), true);
            // File.Delete does not throw for a missing file, so every name can be listed whether
            // or not the test created it.
            foreach (string file in new[] { "MobileSMARTS.exe.xml", "Presets/X.xml", "Alnotor20X.x86.cab", "install20.X.ini", "itsutils.dl_", "Y.cab", "Y.ini" })
                File.Delete(FormTester.Beside(file));
        }

        /// <summary>
        /// FindDeviceConfig is called directly instead of showing the form and waiting for the
        /// timer.
        /// </summary>
        private static MainForm Ready(string preset)
        {
            MainForm form = new MainForm();
            FormTester.Call(form, "FindDeviceConfig");
            FormTester.Get<ComboBox>(form, "presetsBox").SelectedItem = preset;
            FormTester.Get<ComboBox>(form, "chooseConfigComboBox").SelectedIndex = 0;
            return form;
        }

        /// <summary>
        /// Reads a terminal file by its device path mapped into the terminal folder.
        /// </summary>
        private string Read(string devicePath)
        {
            return File.ReadAllText(terminal.File(devicePath));
        }

        [Fact]
        public void SetupInstallsTheClientWithSettingsConfigurationAndFiles()
        {
            // Two libraries already sit in the program folder; after setup only the CashRegister
            // one remains, as the listing below shows.
            Directory.CreateDirectory(terminal.File(App));
            File.WriteAllText(terminal.File(App + @"\Alnotor.Compact.Core.Old.dll"), "");
            File.WriteAllText(terminal.File(App + @"\Alnotor.Compact.Core.CashRegister.dll"), "");
            // A DeviceId already in the terminal registry must appear in the device code box after
            // setup.
            device.DeviceRegistryLocalMachine.CreateSubKey(@"SOFTWARE\Apps\Alnotor MobileSMARTS").SetValue("DeviceId", "0042-17");
            // The client's XML copies the config to common.config in the target folder and writes
            // the install root into a registry value.
            File.WriteAllText(FormTester.Beside("MobileSMARTS.exe.xml"), @"<config><files><file from='MobileSMARTS.exe.config' to='%TARGETDIR%\common.config'/></files>
                <registry><key key='HKEY_LOCAL_MACHINE\SOFTWARE\Common'><value name='Dir' value='{%INSTALL ROOT%}'/></key></registry></config>");
            Directory.CreateDirectory(FormTester.Beside("Addins"));
            // An add-in's registry value of type System.Int32 must arrive on the terminal as the
            // integer 1.
            File.WriteAllText(FormTester.Beside("Addins/a.xml"), @"<config><registry><key key='HKEY_CURRENT_USER\Addin'><value name='On' value='1' type='System.Int32'/></key></registry></config>");

            using (MainForm form = Ready("Windows Mobile"))
            using (MessageBoxes boxes = new MessageBoxes(DialogResult.OK, DialogResult.OK, DialogResult.OK, DialogResult.Yes))
            {
                // A check interval of "0" seconds is rejected with the first message.
                FormTester.Get<TextBox>(form, "checkConnectionBox").Text = "0";
                FormTester.Call(form, "setupButton_Click", null, EventArgs.Empty);
                FormTester.Get<TextBox>(form, "checkConnectionBox").Text = "45";
                // With a valid interval, the custom path under \Storage Card fails next because
                // that root folder is missing.
                FormTester.Get<RadioButton>(form, "modPathButton").Checked = true;
                FormTester.Get<ComboBox>(form, "whdocsBox").Text = @"\Storage Card\Documents";
                FormTester.Call(form, "setupButton_Click", null, EventArgs.Empty);
                // Once the root exists, the third click installs.
                Directory.CreateDirectory(terminal.File(@"\Storage Card"));
                FormTester.Call(form, "setupButton_Click", null, EventArgs.Empty);

                Assert.Equal(new[] { "Ошибка установки: Неверное число секунд для проверки соединения.",
                    @"SD-карта памяти не установлена или корневой путь \Storage Card не существует! Вставьте SD-карту или выберите другое место для хранения документов на ТСД.",
                    "Программа установлена на терминал.", "Запустить программу на терминале?" }, boxes.Texts);
                Assert.Equal("0042-17", FormTester.Get<TextBox>(form, "deviceCodeTextBox").Text);
            }

            ConfigurationFile saved = new ConfigurationFile(FormTester.Beside("Files/MobileSMARTS.exe.config"));
            Assert.Equal("45", saved.AppSettings["checkConnectionInterval"]);
            Assert.Equal(@"\Storage Card\Documents", saved.AppSettings["documentsPath"]);
            Assert.Equal(File.ReadAllText(FormTester.Beside("Files/MobileSMARTS.exe.config")), Read(App + @"\MobileSMARTS.exe.config"));
            // Old files are removed except the CashRegister library; the listing is sorted
            // ordinally so the order is fixed.
            Assert.Equal(new[] { "Alnotor.Compact.Core.CashRegister.dll", "Configuration", "MobileSMARTS.exe", "MobileSMARTS.exe.config", "MobileSMARTS.preset", "common.config" },
                Directory.GetFileSystemEntries(terminal.File(App)).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal("Windows Mobile", Read(App + @"\MobileSMARTS.preset").Trim());
            // The startup shortcut ends with # and the quoted path of the client executable.
            Assert.EndsWith("#\"" + App + "\\MobileSMARTS.exe\"", Read(@"\Windows\Startup\MobileSMARTS.lnk").Replace('/', '\\'));
            // The Uninstall value names a UTF-16 provisioning file on the terminal whose last
            // entry deletes the startup shortcut.
            string uninstall = (string)device.DeviceRegistryLocalMachine.OpenSubKey(@"Security\AppInstall\Alnotor MobileSMARTS").GetValue("Uninstall", null);
            Assert.EndsWith(@"<characteristic type=""\Windows\Startup\MobileSMARTS.lnk"" translation=""install""><characteristic type=""Delete"" /></characteristic></characteristic></wap-provisioningdoc>",
                File.ReadAllText(terminal.File(uninstall), Encoding.Unicode));
            Assert.True(File.Exists(terminal.File(App + @"\Configuration\Alnotor.Warehouse.Environment.xml")));
            // Of the three data files, only Goods.xml is copied into the documents folder.
            Assert.Equal(new[] { "Goods.xml" }, Directory.GetFiles(terminal.File(@"\Storage Card\Documents")).Select(Path.GetFileName));
            // {%INSTALL ROOT%} in the client's XML is replaced with the program folder.
            Assert.Equal(App, device.DeviceRegistryLocalMachine.OpenSubKey(@"SOFTWARE\Common").GetValue("Dir", null));
            Assert.Equal(1, device.DeviceRegistryCurrentUser.OpenSubKey("Addin").GetValue("On", null));
            // Answering Yes starts the client, and device.log records the CreateProcess call.
            Assert.Equal("CreateProcess " + App + "\\MobileSMARTS.exe\n", Read("device.log"));
        }

        [Fact]
        public void PresetWithRootInstallsItsOwnCabinetMadeFromOtherAndRestarts()
        {
            // root='X' installs into \Program Files\X, and reboot='true' makes setup offer to
            // restart instead of starting the program.
            File.WriteAllText(FormTester.Beside("Presets/X.xml"), @"<config root='X' reboot='true'><registry><key key='HKEY_LOCAL_MACHINE\SOFTWARE\X'><value name='N' value='5' type='System.Int32'/></key></registry></config>");
            // An existing startup shortcut must be removed because autorun is turned off.
            File.WriteAllText(terminal.File(@"\Windows\Startup\MobileSMARTS.lnk"), "");

            using (MainForm form = Ready("X"))
            using (MessageBoxes boxes = new MessageBoxes())
            {
                FormTester.Get<CheckBox>(form, "autorunBox").Checked = false;
                FormTester.Call(form, "setupButton_Click", null, EventArgs.Empty);
                // The only dialog is the restart question; it takes the default OK because no
                // answers were queued.
                Assert.Equal(new[] { "Программа установлена. Перезагрузить терминал сейчас?" }, boxes.Texts);
            }

            Assert.True(File.Exists(terminal.File(@"\Program Files\X\MobileSMARTS.exe")));
            Assert.Equal(@"\Program Files\X", device.DeviceRegistryLocalMachine.OpenSubKey(@"SOFTWARE\Alnotor\MobileSMARTS").GetValue("Path", null));
            Assert.Equal(5, device.DeviceRegistryLocalMachine.OpenSubKey(@"SOFTWARE\X").GetValue("N", null));
            Assert.False(File.Exists(terminal.File(@"\Windows\Startup\MobileSMARTS.lnk")));
            // For the restart, ItsUtils.dll is copied from itsutils.dl_ beside the program and its
            // ITReboot function is invoked.
            Assert.StartsWith("Stand-in for itsutils.dl_", Read(@"\Windows\ItsUtils.dll"));
            Assert.Equal("Invoke \\Windows\\ItsUtils.dll ITReboot\n", Read("device.log"));

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The cabinet that setup built for root X is unpacked, and its .000 descriptor is read
            // with File000.
            new CabInfo(FormTester.Beside("Alnotor20X.x86.cab")).Unpack(dir);
            File000 descriptor = new File000(Directory.GetFiles(dir, "*.000").Single());
            Directory.Delete(dir, true);
            // The descriptor holds the %CE1% folder macro, the root X and the parts of the
            // registry path.
            Assert.Equal(new[] { "%CE1%", "X", "SOFTWARE", "Alnotor", "MobileSMARTS" }, descriptor.Strings.Select(s => s.Data));
            Assert.Equal(new object[] { @"%CE1%\X", 20 }, descriptor.Keys.Select(k => k.Data.Values.Single()));
        }

        [Fact]
        public void SetupInstallsTheStringResourcesOfTheTerminalsCompactFramework()
        {
            // A Compact Framework version registered on the terminal makes setup install that
            // version's string resources.
            device.DeviceRegistryLocalMachine.CreateSubKey(@"Software\Microsoft\.NETCompactFramework").SetValue("2.0.7045.00", 1);

            using (MainForm form = Ready("Windows Mobile"))
            using (MessageBoxes boxes = new MessageBoxes(DialogResult.OK, DialogResult.No))
            {
                FormTester.Call(form, "setupButton_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "Программа установлена на терминал.", "Запустить программу на терминале?" }, boxes.Texts);
            }

            Assert.Equal(1, device.DeviceRegistryLocalMachine.OpenSubKey(@"Software\Apps\Microsoft .NET CF 2.0 ENU-String Resource").GetValue("Instl", null));
        }

        [Fact]
        public void SetupAsksAgainWhileTheFolderThatTheInstallerNamesIsMissing()
        {
            // Builds Y.cab containing only a _setup.xml that names \Missing as the install folder,
            // plus Y.ini pointing at it, and makes preset X use that ini.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "_setup.xml"), @"<wap-provisioningdoc><characteristic type='Install'>
                <parm name='AppName' value='Alnotor MobileSMARTS'/><parm name='InstallDir' value='\Missing'/></characteristic></wap-provisioningdoc>");
            new CabInfo(FormTester.Beside("Y.cab")).PackFiles(dir, new[] { "_setup.xml" }, new[] { "_setup.xml" }, Microsoft.Deployment.Compression.CompressionLevel.None, null);
            Directory.Delete(dir, true);
            File.WriteAllText(FormTester.Beside("Y.ini"), "[CEAppManager]\nComponent=Y\n[Y]\nCabFiles=Y.cab\n");
            File.WriteAllText(FormTester.Beside("Presets/X.xml"), "<config ini='Y.ini'/>");

            using (MainForm form = Ready("X"))
            using (MessageBoxes boxes = new MessageBoxes(DialogResult.OK, DialogResult.Cancel))
            {
                FormTester.Call(form, "setupButton_Click", null, EventArgs.Empty);
                // \Missing never appears, so the first answer OK asks again and the second answer
                // Cancel ends setup after two identical messages.
                string missing = "Папка программы на терминале не найдена. Нажмите OK, чтобы проверить еще раз, или Отмена, чтобы прервать установку.";
                Assert.Equal(new[] { missing, missing }, boxes.Texts);
            }
        }

        [Fact]
        public void CabFilesSortNamesFirstThenNumbersDescending()
        {
            // Binds the private static comparer so it can sort a plain list.
            Comparison<string> compare = (Comparison<string>)Delegate.CreateDelegate(typeof(Comparison<string>), typeof(MainForm), "CompareFilesByExtension");
            List<string> files = new List<string> { "a.002", "_setup.xml", "c.000", "b.010" };
            files.Sort(compare);
            // Names without a numeric extension come first, then numeric extensions in descending
            // order: 010, 002, 000.
            Assert.Equal(new[] { "_setup.xml", "b.010", "a.002", "c.000" }, files);
            // A name without an extension throws rather than sorting.
            Assert.Throws<ArgumentOutOfRangeException>(() => compare("noext", "a.000"));
        }

        [Fact]
        public void TerminalPathIsMadeFolderByFolderFromTheRoot()
        {
            // A file named F blocks creating the folder \F\G.
            File.WriteAllText(terminal.File(@"\F"), "");
            using (MainForm form = new MainForm())
            {
                // Spaces around the path and its parts are trimmed and the empty part is dropped,
                // so " \A\\ B " becomes \A\B and both folders are created.
                Assert.Equal(@"\A\B", FormTester.Call(form, "CreateTerminalPath", @" \A\\ B ", device));
                Assert.True(Directory.Exists(terminal.File(@"\A\B")));
                // Call rethrows the inner exception, so the exact Exception type and message can
                // be checked; a path without a leading backslash is rejected.
                Assert.Equal(@"Неверный путь для хранения данных: A\B", Assert.Throws<Exception>(() => FormTester.Call(form, "CreateTerminalPath", @"A\B", device)).Message);
                Assert.Equal(@"Не удалось создать папку \F\G на терминале", Assert.Throws<Exception>(() => FormTester.Call(form, "CreateTerminalPath", @"\F\G", device)).Message);
            }
        }

        [Fact]
        public void RegistryKeysOfAConfigXmlAreWrittenOneByOneWithTheirTypes()
        {
            string xml = FormTester.Beside("Presets/X.xml");
            // HKLM\T holds a path with the install root, a backtick-separated string array, an int
            // with a lower-case type name and a boolean. HKEY_FOO and the value without a value
            // attribute each give an error. The unimportant HKCU\T key with a bad int gives no
            // message and no value.
            File.WriteAllText(xml, @"<config><registry>
                <key key='HKEY_LOCAL_MACHINE\T'><value name='S' value='{%INSTALL ROOT%}\a'/><value name='M' value='a`b'/><value name='I' value='7' type='system.int32'/><value name='B' value='true' type='System.Boolean'/></key>
                <key key='HKEY_FOO\T'/>
                <key key='HKEY_CURRENT_USER\T' important='false'><value name='I' value='x' type='System.Int32'/></key>
                <key key='HKEY_CURRENT_USER\U'><value name='N'/></key></registry></config>");
            // The install root is read from InstallDir, so {%INSTALL ROOT%} becomes \App.
            device.DeviceRegistryLocalMachine.CreateSubKey(@"SOFTWARE\Apps\Alnotor MobileSMARTS").SetValue("InstallDir", @"\App");

            using (MainForm form = new MainForm())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                FormTester.Call(form, "LoadConfigXml", xml, device, @"\App", null);
                Assert.Equal(new[] { "Ошибка при записи данных в реестр терминала: Неизвестная ветка реестра: 'HKEY_FOO'.",
                    "Ошибка при записи данных в реестр терминала: Нет атрибута 'value'." }, boxes.Texts);
            }

            RemoteDevice.DeviceRegistryKey key = device.DeviceRegistryLocalMachine.OpenSubKey("T");
            // The backtick splits "a`b" into two strings, and the boolean is stored as the string
            // "True".
            Assert.Equal(new object[] { @"\App\a", new[] { "a", "b" }, 7, "True" }, new[] { "S", "M", "I", "B" }.Select(n => key.GetValue(n, null)));
            Assert.Empty(device.DeviceRegistryCurrentUser.OpenSubKey("T").GetValueNames());
        }

        [Fact]
        public void ConfigFilesGoToTheAppFolderFromThePcOrTheTerminal()
        {
            XmlDocument doc = new XmlDocument();
            // A PC folder is copied into %TargetDir%\P, and the macro matches whatever its case.
            // The device: prefix copies a file already on the terminal. A missing device source or
            // an entry without from writes nothing.
            doc.LoadXml(@"<files><file from='Presets' to='%TargetDir%\P'/><file from='device:%TARGETDIR%\P\Windows Mobile.xml' to='{%Install Root%}\copy.xml'/>
                <file from='device:\missing' to='\x'/><file to='\y'/></files>");
            Directory.CreateDirectory(terminal.File(@"\App\P"));

            using (MainForm form = new MainForm())
                FormTester.Call(form, "CopyConfigFiles", doc.DocumentElement, device, @"\App", null);

            Assert.Equal(new[] { "Windows Mobile.config", "Windows Mobile.xml" }, Directory.GetFiles(terminal.File(@"\App\P")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(File.ReadAllText(FormTester.Beside("Presets/Windows Mobile.xml")), Read(@"\App\copy.xml"));
            // Only App and Windows exist at the terminal root, so the two failing entries created
            // neither \x nor \y.
            Assert.Equal(new[] { "App", "Windows" }, Directory.GetFileSystemEntries(terminal.Dir).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void AppFolderIsProgDirElseInstallDir()
        {
            using (MainForm form = new MainForm())
            {
                // Without the registry key the result is an empty string.
                Assert.Equal("", FormTester.Call(form, "GetRemoteAppPath", device));
                RemoteDevice.DeviceRegistryKey key = device.DeviceRegistryLocalMachine.CreateSubKey(@"SOFTWARE\Apps\Alnotor MobileSMARTS");
                key.SetValue("ProgDir", "");
                key.SetValue("InstallDir", @"\I");
                // An empty ProgDir falls back to InstallDir, and a non-empty ProgDir wins.
                Assert.Equal(@"\I", FormTester.Call(form, "GetRemoteAppPath", device));
                key.SetValue("ProgDir", @"\P");
                Assert.Equal(@"\P", FormTester.Call(form, "GetRemoteAppPath", device));
            }
        }
    }
}
