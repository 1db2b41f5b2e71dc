/*
 * Installs a mobile client onto the first connected mobile terminal through the remote device API,
 * driven from this form. Setup checks the form's choices and reads attributes from the selected
 * preset XML. It may build a custom cab and ini through CreateNewCab, then runs an external
 * desktop installer on the ini. After that it finishes on the device: it finds the install folder
 * in the device registry, clears old core DLLs, copies the config, preset, configuration and
 * document files, edits the device's uninstall XML, and may install the framework and reboot. The
 * private helpers share only the RemoteDevice passed to them and files under the application's
 * startup folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

using Alnotor.Warehouse;

using Microsoft.Win32;
using System.Devices;
using System.Xml.XPath;

using CabInfo = Microsoft.Deployment.Compression.Cab.CabInfo;

namespace Alnotor.PocketSetup {
    /// <summary>
    /// Форма установки мобильного приложения
    /// </summary>
    public partial class MainForm : Form {

        /// <summary>
        /// Основной метод установки
        /// </summary>
        
        private void Setup() {
            // This return comes before the buttons are disabled, so nothing needs restoring. Every
            // later return sits inside the try and reaches the finally that re-enables them.
            if (currentEnvironment == null)
                return;
                      
            // Both buttons stay disabled until the finally block, so the user cannot start a
            // second setup or close the form while a step runs.
            setupButton.Enabled = false;
            exitButton.Enabled = false;

            // These are declared outside the try so the finally block can dispose whichever was
            // created, even when a check returns early.
            RemoteDeviceManager rapi = null;
            RemoteDevice device = null;

            try {
                //Проверяю выбор конфигурации
                if (chooseConfigComboBox.SelectedItem as ConfigItem == null) {
                    // No is the default button. Answering Yes goes on without a configuration, and
                    // the configuration-copy step further down then does nothing because it checks
                    // SelectedItem again.
                    DialogResult dr = MessageBox.Show(LocalizationResources.GetString("Synchronizer\\Alnotor.Warehouse.CompactClient.Setup\\WebServiceSetupForm.cs:1233"), LocalizationResources.GetString("Synchronizer\\Alnotor.Warehouse.CompactClient.Setup\\WebServiceSetupForm.cs:1233:1"), MessageBoxButtons.YesNo, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button2);
                    if (dr != DialogResult.Yes)
                        return;
                }
                    
                
                //Проверяю наличие подключеного терминала                
                if (presetsBox.SelectedItem == null || String.IsNullOrEmpty(presetsBox.Text))
                {
                    // Both a selected item and non-empty text are needed, because the text is
                    // later used as the preset file name and is written to the device.
                    MessageBox.Show("Не выбран мобильный терминал.");
                    return;
                }
                    
                //Ищу программу для подключения по устройству
                string rapiUtil = FindActiveSync();
                // The path of the desktop utility is required. Later it is started with the quoted
                // ini path as its only argument.
                if (String.IsNullOrEmpty(rapiUtil)) {
                    MessageBox.Show(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1185"), this.Text);
                    return;
                }
                //Проверяю права админа на ПК
                if (!CheckAdminRights())
                    return;

                //Создаю подключение к устройству                
                rapi = new RemoteDeviceManager();
                // Only the first connected device is used, and any others are ignored. A null here
                // means no device is connected.
                device = rapi.Devices.FirstConnectedDevice;


                //Проверяю подключение
                if (device == null) {
                    MessageBox.Show(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1202"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                
                // The setup stops when SaveAppSettings reports failure, before anything is
                // installed.
                if (!SaveAppSettings(device))
                    return;

                //Определяю фреймворк
                string PresetPath = Path.Combine(Application.StartupPath, "Presets");
                // The preset in presetsBox names an XML file in the Presets folder beside the
                // executable; for example, preset "Store" reads Presets\Store.xml. Every later
                // preset attribute comes from this file.
                string selectedFile = Path.Combine(PresetPath, presetsBox.Text + ".xml");
                
                // A missing framework attribute counts as "2.0".
                string NetFramework = GetConfigAttr(selectedFile, "framework");
                if (String.IsNullOrEmpty(NetFramework))
                    NetFramework = "2.0";

                // An explicit ini attribute wins. Otherwise a root attribute gives a per-root ini,
                // with spaces turned into underscores: root "Main Shop" gives
                // install20.Main_Shop.ini. Without a root, the framework picks install35.ini,
                // install20.ini, or install.ini for any other value.
                string iniName = GetConfigAttr(selectedFile, "ini");
                string cabDir = Path.GetDirectoryName(Application.ExecutablePath);
                string cabRoot = "";
                if (String.IsNullOrEmpty(iniName))
                {
                    cabRoot = GetConfigAttr(selectedFile, "root");
                    if (!String.IsNullOrEmpty(cabRoot))
                    {
                        iniName = "install20." + cabRoot.Replace(" ", "_") + ".ini";
                    }
                    else
                    {
                        if (NetFramework == "3.5") iniName = "install35.ini";
                        else if (NetFramework == "2.0") iniName = "install20.ini";
                        else iniName = "install.ini";
                    }
                }

                // cabRoot is set only when the preset had no ini attribute, so only then is a
                // custom cab and ini built from the "Other" templates. CreateNewCab writes the
                // same install20.<root>.ini name chosen above.
                if (!String.IsNullOrEmpty(cabRoot))
                {
                    bool created = CreateNewCab("Other", cabRoot);
                    if (!created)
                    {
                        MessageBox.Show("Не удалось создать cab или ini файл " + iniName + " для установки. Установка невозможна!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return;
                    }
                }
                
                //Запускаю установку
                string cmdLine = "\"" + Path.Combine(cabDir, iniName) + "\"";
                // The ini path is quoted so a path with spaces stays one argument. It points into
                // cabDir, the executable's folder.
                ProcessStartInfo psi = new ProcessStartInfo(rapiUtil, cmdLine);
                // ProgDir and InstallDir are removed from the device registry before installing,
                // so a path read after the installer finishes cannot be left over from an earlier
                // install.
                EmptyRemoteAppPath(device);
                psi.WorkingDirectory = cabDir;
                // With UseShellExecute false, rapiUtil is started directly as an executable, and
                // WorkingDirectory sets the folder it runs in.
                psi.UseShellExecute = false;
                Process installer = Process.Start(psi);
                // This blocks the UI thread until the installer exits.
                installer.WaitForExit();
                
                //Установщик создал ветку реестра? сработала успешно?
                int res = installer.ExitCode;
                // Only exit code 1 counts as success. Any other value leads to the failure message
                // at the end.
                if (res == 1) {
                    //Узнаю путь к программе
                    string remoteAppPath = "";
                    // This loop repeats until the registry yields a path that exists on the device.
                    // Cancel ends the setup. OK re-reads the registry, so the user can fix the
                    // device and retry without reinstalling.
                    while (remoteAppPath == "" || remoteAppPath == null) {
                        remoteAppPath = GetRemoteAppPath(device);
                        // A path is accepted only when it is non-empty and DeviceFileExists
                        // confirms it on the device.
                        if (remoteAppPath == null || remoteAppPath == string.Empty || !device.DeviceFileExists(remoteAppPath)) {
                            DialogResult help = MessageBox.Show(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1331"), this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            if (help == DialogResult.Cancel)
                                return;
                            remoteAppPath = "";
                        }
                    }

                    // The old per-solution core DLLs in the install folder are deleted before the
                    // new files are copied.
                    RemoveUnnecessaryFiles(device, remoteAppPath);
                    //Загружаю конфиг
                    string appConfigLocal = Path.Combine(GetFilesPath(), "MobileSMARTS.exe.config");

                    if (!File.Exists(appConfigLocal))
                        appConfigLocal = Path.Combine(cabDir, "MobileSMARTS.exe.config");

                    string appConfigRemote = Path.Combine(remoteAppPath, "MobileSMARTS.exe.config");

                    try {
                        // The copy overwrites. The existence check afterwards turns a silent
                        // failure into an exception, so the catch shows one message with both
                        // paths and the reason.
                        device.CopyFileToDevice(appConfigLocal, appConfigRemote, true);
                        if (!device.DeviceFileExists(appConfigRemote))
                            throw new ApplicationException(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1360"));
                    } catch (Exception ereee) {
                        MessageBox.Show(String.Format(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1364"), appConfigLocal, appConfigRemote, ereee.Message), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return;
                    }

                    //Загружаю файл пресета
                    string presetFile = Path.Combine(Path.GetTempPath(), "MobileSMARTS.preset");
                    string presetRemote = Path.Combine(remoteAppPath, "MobileSMARTS.preset");

                    try {
                        using (StreamWriter sw = new StreamWriter(presetFile, false)) {
                            sw.WriteLine(presetsBox.Text);
                        }

                        device.CopyFileToDevice(presetFile, presetRemote, true);
                        if (!device.DeviceFileExists(presetRemote))
                            throw new ApplicationException("Не удалось скопировать информацию о выбранном пресете на терминал!");

                    } catch (Exception) {
                        // The exception text is not shown; the message names both paths.
                        MessageBox.Show(String.Format("Не удалось скопировать информацию о выбранном пресете на терминал из {0} в {1}!", presetFile, presetRemote), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return;
                    }

                    //Создаю ярлык в автозагрузке
                    string appPathRemote = Path.Combine(device.GetFolderPath(SpecialFolder.Startup), "MobileSMARTS.lnk");
                    if (autorunBox.Checked) {
                        try {
                            string pathToShortcutFile = "\"" + Path.Combine(remoteAppPath, "MobileSMARTS.exe") + "\"";
                            if(!device.DeviceFileExists(appPathRemote))
                                device.CreateShortcut(appPathRemote, pathToShortcutFile);
                        } catch (Exception eeee) {
                            MessageBox.Show(String.Format(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1386"), eeee.Message), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            return;
                        }
                    } else {
                        try {
                            if (device.DeviceFileExists(appPathRemote))
                                device.DeleteFile(appPathRemote);
                        } catch (Exception eeee) {
                            MessageBox.Show(String.Format(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1400"), eeee.Message), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            return;
                        }
                    }

                    //Вношу изменения в файл удаления
                    string tempFile = Path.GetTempFileName();
                    try {
                        string uninstallFile = null;
                        // The Uninstall value under the application's AppInstall key holds the
                        // device path of the uninstall XML. Without that value this step is
                        // skipped.
                        using (RemoteDevice.DeviceRegistryKey key = device.DeviceRegistryLocalMachine.OpenSubKey(@"Security\AppInstall\Alnotor MobileSMARTS")) {
                            if (key != null)
                                uninstallFile = (string)key.GetValue("Uninstall", null);
                        }

                        if (!String.IsNullOrEmpty(uninstallFile)) {
                            device.CopyFileFromDevice(tempFile, uninstallFile, true);
                            XmlDocument xmlDoc = new XmlDocument();
                            // The file is read as UTF-16 little-endian. It is written back below
                            // in the same encoding, without a byte order mark or XML declaration
                            // and unindented.
                            using (StreamReader rdr = new StreamReader(tempFile, Encoding.Unicode, false)) {
                                xmlDoc.Load(rdr);
                            }

                            // The new element goes under the first characteristic of type
                            // FileOperation. If the document has none, nothing is written back.
                            XmlNode characteristic = xmlDoc.SelectSingleNode(".//characteristic[@type='FileOperation']");
                            if (characteristic != null) {
                                XmlElement c2 = CreateUninstallElement(xmlDoc, @"\Windows\Startup\MobileSMARTS.lnk");
                                if (c2 != null) {
                                    characteristic.AppendChild(c2);
                                    XmlWriterSettings xws = new XmlWriterSettings();
                                    xws.OmitXmlDeclaration = true;
                                    xws.Encoding = new UnicodeEncoding(false, false);
                                    xws.Indent = false;

                                    using (XmlWriter xw = XmlWriter.Create(tempFile, xws)) {
                                        xmlDoc.Save(xw);
                                    }

                                    device.CopyFileToDevice(tempFile, uninstallFile, true);
                                    // The rewritten file is copied over the original on the device
                                    // and given the System attribute.
                                    device.SetFileAttributes(uninstallFile, FileAttributes.System);
                                }
                            }
                        }
                    } catch (Exception eee) {
                        Log.Write("Modify uninstall file failed", eee);
                    } finally {
                        File.Delete(tempFile);
                    }

                    if (currentEnvironment != null) {
                        if (chooseConfigComboBox.SelectedItem as ConfigItem != null) {

                            // FullDirPath is a desktop folder whose top-level files are copied;
                            // subfolders are not walked.
                            string whSource = (chooseConfigComboBox.SelectedItem as ConfigItem).FullDirPath;

                            string remConfigfolder = Path.Combine(remoteAppPath, "Configuration");
                            string remMetasfolder = "";

                            // Documents go to a Documents folder under the install path when the
                            // default option is checked or the custom box is blank. Otherwise the
                            // custom path is used as typed.
                            if (defaultPathButton.Checked || whdocsBox.Text.Trim() == "")
                                remMetasfolder = Path.Combine(remoteAppPath, "Documents");
                            else
                                remMetasfolder = whdocsBox.Text;

                            // Both folders are created level by level on the device and replaced
                            // by their normalized form; " \Storage Card\Docs\ " becomes \Storage
                            // Card\Docs. A path not starting with a backslash throws, and the
                            // outer catch handles it.
                            remMetasfolder = CreateTerminalPath(remMetasfolder, device);
                            remConfigfolder = CreateTerminalPath(remConfigfolder, device);
                                          

                            string[] files = Directory.GetFiles(whSource, "*.*");
                            List<string> metanames = new List<string>();

                            // The first pass collects the name behind every d_ prefix; d_Order.xml
                            // adds Order.xml.
                            foreach (string file in files) {
                                string filename = Path.GetFileName(file);
                                if (filename.StartsWith("d_"))
                                    metanames.Add(filename.Substring(2));
                            }

                            // The three named environment and book files go to Configuration.
                            // Every other file goes to the documents folder, except d_ files and
                            // files that have a d_ counterpart. With d_Order.xml and Order.xml
                            // both present, neither is copied.
                            foreach (string file in files) {
                                string filename = Path.GetFileName(file);

                                if (filename == "Alnotor.Warehouse.Environment.xml" ||
                                    filename == "Alnotor.Warehouse.ClassificatorsBook.xml" ||
                                    filename == "Alnotor.Warehouse.PalletsBook.xml") {
                                      device.CopyFileToDevice(file, Path.Combine(remConfigfolder, filename), true);
                                } else {
                                    if (filename.StartsWith("d_") || metanames.Contains(filename))
                                        continue;

                                    device.CopyFileToDevice(file, Path.Combine(remMetasfolder, filename), true);
                                }
                            }
                        }
                    }
                    #region Config.xml
                   
                    // ProcessForm serves as a progress window for the three steps below, which run
                    // in this order on the same install path. It is closed once they return.
                    ProcessForm pform = new ProcessForm();
                    pform.Show();
                    
                    SetupCommonConfigXml(device, remoteAppPath, pform);
                    
                    LoadConfigXml(selectedFile, device, remoteAppPath, pform);
                    
                    SetupCommonAddins(device, remoteAppPath, pform);
                    
                    pform.Close();
                    
                    UpdateDeviceCode(false);
                       
                    #endregion
                    //Установка фреймворка

                    res = 2;
                    
                    
                    // res was set to 2 just before this, so the final success message still
                    // appears when no framework or resource install runs. Those installs replace
                    // it with their own result.
                    bool install = GetConfigBoolAttr(selectedFile, "installFramework", false);
                    if (install) {
                        DialogResult result = DialogResult.Yes;
                        // For 2.0 or 2.0 SP2 the user is asked only when \Windows\cgacutil.exe
                        // exists on the device; otherwise result stays Yes and the install runs
                        // without asking. Any other version only gets a warning, and nothing is
                        // installed.
                        if (NetFramework == "2.0" || NetFramework == "2.0 SP2") {
                            if(device.DeviceFileExists(@"\Windows\cgacutil.exe"))
                                result = MessageBox.Show("Установить .NET Compact Framework 2.0 SP2 и файлы ресурсов?", "Установка Compact Framework", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        }
                        else {
                            MessageBox.Show(String.Format("На ТСД должен быть установлен .NET Compact Framework {0}. Не забудьте установить это приложение.", NetFramework), "Предупреждение", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            result = DialogResult.No;
                        }

                        if (result == DialogResult.Yes) {
                            
                            res = InstallFrameworkFromActiveSync(cabDir, rapiUtil);
                        }
                    } else {
                        // Without installFramework, the resources install runs unless the preset
                        // sets installNETResources to false.
                        bool installResources = GetConfigBoolAttr(selectedFile, "installNETResources", true);
                        if (installResources) res = InstallNetResources(device, cabDir, rapiUtil);
                    }

                    // When a reboot is needed, the success and launch prompts below are skipped
                    // and a reboot is offered instead.
                    bool needReboot = NeedReboot(selectedFile);
                                        
                    if (needReboot) {
                        
                        DialogResult rb = MessageBox.Show(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1458"), this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        if (rb == DialogResult.OK) {

                            setupButton.Enabled = false;
                            // CopyItsUtils returns the device path the helper DLL was copied to,
                            // and ITReboot in that DLL is called through the remote API.
                            string reboot = CopyItsUtils(device);
                            try {
                                device.Invoke(reboot, "ITReboot");
                            } catch (Exception eee) {
                                // A COM failure whose ErrorCode equals that one constant produces
                                // no message. Any other COM or non-COM failure asks the user to
                                // reboot by hand.
                                Type exceptionType = eee.GetBaseException().GetType();
                                if (exceptionType == typeof(COMException)) {
                                    ExternalException rebootException = (ExternalException)eee.GetBaseException();
                                    if (rebootException.ErrorCode != -2147014843) {
                                        MessageBox.Show("Не удалось автоматически перегрузить терминал. Сделайте это вручную.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                    }
                                } else {
                                    MessageBox.Show("Не удалось автоматически перегрузить терминал. Сделайте это вручную.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                }
                            }
                        }
                    } else {
                        // The success message appears for 2, the value kept when no extra install
                        // ran, or for 1. Launching is offered in either case and starts the
                        // executable only if it exists on the device.
                        if (res == 1 || res == 2)
                            MessageBox.Show(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1477"), this.Text);

                        DialogResult rs = MessageBox.Show(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1479"), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        if (rs == DialogResult.Yes) {
                            string exeFile = Path.Combine(remoteAppPath, "MobileSMARTS.exe");
                            if (device.DeviceFileExists(exeFile))
                                device.CreateProcess(exeFile, "", ProcessCreationFlags.None, false, null);
                        }
                    }
                } else {
                    // This is reached when the installer's exit code was not 1.
                    MessageBox.Show(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1493"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }

            } catch (Exception eeee) {
                // Any exception not handled above is logged and shown with its message appended to
                // the localized text.
                Log.Write("Неизвестная ошибка установки", eeee);
                MessageBox.Show(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1500") + eeee.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            } finally {
                setupButton.Enabled = true;
                exitButton.Enabled = true;


                // Disposal errors are swallowed, so one failing Dispose cannot stop the other or
                // replace the outcome already shown.
                try {
                    if (rapi != null) {
                        rapi.Dispose();
                        rapi = null;
                    }
                } catch {
                }

                try {
                    if (device != null) {
                        device.Dispose();
                        device = null;
                    }
                } catch {
                }

            }
        }

        /// <summary>
        /// Создание элемента удаления файла в настройках удаления
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="strPath"></param>
        /// <returns></returns>
        private XmlElement CreateUninstallElement(XmlDocument xmlDoc, string strPath) {
            // Builds an outer characteristic element that carries strPath and a translation
            // attribute of install, wrapping an inner characteristic of type Delete. On any XML
            // failure it logs and returns null, which makes Setup skip writing the file.
            try {
                XmlElement characeristic = xmlDoc.CreateElement("characteristic");
                XmlAttribute type = xmlDoc.CreateAttribute("type");
                type.Value = "Delete";
                characeristic.Attributes.Append(type);

                XmlAttribute value = xmlDoc.CreateAttribute("type");
                value.Value = strPath;

                XmlAttribute value2 = xmlDoc.CreateAttribute("translation");
                value2.Value = "install";

                XmlElement toAdd = xmlDoc.CreateElement("characteristic");
                toAdd.Attributes.Append(value);
                toAdd.Attributes.Append(value2);
                toAdd.AppendChild(characeristic);

                return toAdd;
            } catch (Exception eee) {
                Log.Write("CreateUninstallElement failed", eee);
                return null;
            }
        }

        private void RemoveUnnecessaryFiles(RemoteDevice rapi, string remoteAppPath) {
            
            //удалять только dll решений, кроме кассовых
            
            string[] dll = rapi.GetFiles(remoteAppPath, "Alnotor.Compact.Core.*.dll");
            // Each returned name is joined with remoteAppPath. Names containing CashRegister are
            // kept. Every other match is set to Normal first, since a read-only or system
            // attribute would block the delete, and a failed delete is logged without stopping the
            // loop.
            foreach (string file in dll) {
                if (file.Contains("CashRegister")) continue;
                string fullfile = Path.Combine(remoteAppPath, file);
                try {
                    rapi.SetFileAttributes(fullfile, FileAttributes.Normal);
                    rapi.DeleteFile(fullfile);
                } catch (Exception eee) {
                    Log.Write(String.Format("Не удалось удалить файл {0} перед новой установкой клиента.", fullfile), eee);
                }
            }
        }

        /// <summary>
        /// Orders file names for List.Sort by extension, after stripping the leading dot.
        /// Non-numeric extensions come before numeric ones and tie with each other, and numeric
        /// ones go from highest to lowest: .xml, .002, .001, .000.
        /// </summary>
        private static int CompareFilesByExtension(string file1, string file2) {
            string ext1 = Path.GetExtension(file1);
            ext1 = ext1.Substring(1);

            string ext2 = Path.GetExtension(file2);
            ext2 = ext2.Substring(1);

            bool ext1_alpha = false;
            bool ext2_alpha = false;

            int ext1_value = 0;
            int ext2_value = 0;

            if (!int.TryParse(ext1, out ext1_value))
                ext1_alpha = true;
            if (!int.TryParse(ext2, out ext2_value))
                ext2_alpha = true;

            if (ext1_alpha && ext2_alpha) {
                return 0;   //если обе не-цифры, то расширение одинаково
            } else if (ext1_alpha) {
                return -1;  //первая не-цифра выше любой цифры
            } else if (ext2_alpha) {
                return 1;   //вторая не-цифра выше любой цифры
            } else {
                if (ext1_value == ext2_value) {
                    return 0;
                } else if (ext1_value > ext2_value) {
                    return -1;
                } else {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Makes a cab and ini for strTo from the templates named after strFrom in the startup
        /// folder. The template cab is unpacked to a fresh temporary folder, strFrom is replaced by
        /// strTo in _setup.xml and in the .000 file's strings and registry values, and the files
        /// are repacked into a copy named after strTo. Spaces in strTo become underscores only in
        /// file names. Any failure is logged and gives false.
        /// </summary>
        private bool CreateNewCab(string strFrom, string strTo) {
            
            try {
                string strToP = strTo.Replace(" ", "_");
                
                string otherCab = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Alnotor20" + strFrom + ".x86.cab");
                string desCab = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Alnotor20" + strToP + ".x86.cab");
                // The copy is made first so desCab exists under the new name; PackFiles below
                // writes the rewritten content into it.
                System.IO.File.Copy(otherCab, desCab, true);

                Microsoft.Deployment.Compression.Cab.CabInfo ci = new Microsoft.Deployment.Compression.Cab.CabInfo(otherCab);

                string dirWithFiles = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
                ci.Unpack(dirWithFiles);

                string settingsFile = System.IO.Path.Combine(dirWithFiles, "_setup.xml"); //XML
                if (!System.IO.File.Exists(settingsFile))
                    throw new Exception("Не распаковалось!");

                string text = "";
                using (System.IO.StreamReader sr = new System.IO.StreamReader(settingsFile, System.Text.Encoding.ASCII)) {
                    text = sr.ReadToEnd();
                }

                if (String.IsNullOrEmpty(text))
                    throw new Exception("_setup.xml не загрузился!");

                // Only occurrences right after a backslash are rewritten here; \Other\ becomes
                // \Main Shop\ for strTo "Main Shop", and the spaces stay.
                text = text.Replace("\\" + strFrom, "\\" + strTo);

                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(settingsFile, false, System.Text.Encoding.ASCII)) {
                    sw.Write(text);
                }

                try {
                    // The first *.000 file found is loaded with File000. Each non-empty string
                    // entry is rewritten wherever strFrom occurs, not only after a backslash.
                    string[] dot000 = System.IO.Directory.GetFiles(dirWithFiles, "*.000");
                    if (dot000.Length < 1)
                        throw new System.Exception("Файл *.000 не найден");

                    File000 conf = new File000(dot000[0]);

                    foreach (CabCEString str in conf.Strings) {
                        string val = str.Data;
                        if (!String.IsNullOrEmpty(val)) {
                            string newVal = val.Replace(strFrom, strTo);
                            str.Data = newVal;

                        }
                    }

                    // Each registry key is rebuilt into a new dictionary. Only non-empty string
                    // values are rewritten; other values are carried over unchanged. Value names
                    // are not rewritten, so they keep strFrom.
                    foreach (CabCERegKey key in conf.Keys) {
                        Dictionary<string, object> data = new Dictionary<string, object>();
                        foreach (KeyValuePair<string, object> kvp in key.Data) {
                            string name = kvp.Key;
                            string value = null;
                            if (kvp.Value is string) {
                                value = (string)kvp.Value;
                            }

                            if (!String.IsNullOrEmpty(value)) {
                                string newValue = value.Replace(strFrom, strTo);
                                data.Add(name, newValue);
                            } else {
                                data.Add(name, kvp.Value);
                            }
                            
                            key.Data = data;
                        }
                    }

                    if (!conf.Save(dot000[0]))
                        throw new Exception("Не удалось записать файл" + dot000[0]);

                } catch (Exception eee8) {
                    // Any failure while editing the .000 file is wrapped and rethrown, so the
                    // outer catch logs it and returns false.
                    throw new Exception("Ошибка при изменении .000 файла", eee8);
                }
                #region Component Sort

                List<string> files = new List<string>();
                string[] localFiles = System.IO.Directory.GetFiles(dirWithFiles);
                foreach (string fullfile in localFiles) {
                    files.Add(Path.GetFileName(fullfile));
                }

                // Starting from _setup.xml, x.000, y.001 and z.002, the sort gives _setup.xml,
                // z.002, y.001, x.000. Moving the last entry to the front gives x.000, _setup.xml,
                // z.002, y.001. Moving _setup.xml to the end gives x.000, z.002, y.001,
                // _setup.xml. The list cannot be empty, because _setup.xml and a .000 file were
                // both found above.
                files.Sort(CompareFilesByExtension);

                files.Insert(0, files[files.Count - 1]);
                files.RemoveAt(files.Count - 1);
                files.Remove("_setup.xml");
                files.Add("_setup.xml");


                ci = new Microsoft.Deployment.Compression.Cab.CabInfo(desCab);
                // Each file is stored uncompressed under its own name, in the list's order, and
                // the temporary folder is then removed.
                ci.PackFiles(dirWithFiles, files, files, Microsoft.Deployment.Compression.CompressionLevel.None, null);
                System.IO.Directory.Delete(dirWithFiles, true);

                #endregion

                // The ini template for strFrom is copied to the name Setup expects,
                // install20.<strTo with underscores>.ini. It is read and written as ASCII.
                string iniFile = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "install20." + strToP + ".ini");
                System.IO.File.Copy(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "install20." + strFrom + ".ini"), iniFile, true);
                string settingsFileI = "";

                using (System.IO.StreamReader sr = new System.IO.StreamReader(iniFile, System.Text.Encoding.ASCII)) {
                    settingsFileI = sr.ReadToEnd();
                }

                // The template ini names the cab literally as "Alnotor20Other.x86.cab", so this
                // only redirects it when strFrom is "Other", as it is in Setup.
                settingsFileI = settingsFileI.Replace("Alnotor20Other.x86.cab", "Alnotor20" + strToP + ".x86.cab");

                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(iniFile, false, System.Text.Encoding.ASCII)) {
                    sw.Write(settingsFileI);
                }

                return true;
            } catch (Exception er) {
                Log.Write("НЕ удалось создать установщик для " + strTo, er);
                return false;
            }
        }

        /// <summary>
        /// Runs SetupAddinConfigXml for each *.xml in the Addins folder beside the executable. A
        /// failing addin is skipped, and a missing folder skips all of them, with no message.
        /// </summary>
        private void SetupCommonAddins(RemoteDevice rapi, string remoteAppPath, ProcessForm pform) {
            try {

                string addinsFolder = Path.Combine(Application.StartupPath, "Addins");
                string[] addinNames = Directory.GetFiles(addinsFolder, "*.xml");
                foreach (string addinConfigXmlPath in addinNames) {
                    try {
                        SetupAddinConfigXml(addinConfigXmlPath, rapi, remoteAppPath, pform);
                    } catch {
                    }
                }
            } catch {
            }
        }

        /// <summary>
        /// Normalizes an absolute device path and creates each missing level. Segments are trimmed
        /// and empty ones dropped: "\Storage Card\\ Docs\" gives \Storage Card, then \Storage
        /// Card\Docs, which is returned. A path without a leading backslash throws, and "\" alone
        /// passes the checks and returns an empty string.
        /// </summary>
        private string CreateTerminalPath(string path, RemoteDevice rapi) {
            string full = path.Trim();
            if (!full.StartsWith(@"\"))
                throw new Exception(String.Format("Неверный путь для хранения данных: {0}", full));

            string[] parts = full.Split('\\');
            if (parts.Length < 2)
                throw new Exception(String.Format("Неверный путь для хранения данных: {0}", full));
            if (parts[0] != "")
                throw new Exception(String.Format("Неверный путь для хранения данных: {0}", full));

            string objectname = "";
                        
            for (int i = 1; i < parts.Length; i++) {
                string cur = parts[i];
                if (cur.Trim() == "")
                    continue;

                objectname = objectname + @"\" + cur.Trim();
                // DeviceFileExists is used to test folders too. An existing folder is left as is,
                // and a failed create is rethrown with the folder named.
                if (!rapi.DeviceFileExists(objectname)) {
                    try {
                        rapi.CreateDirectory(objectname);
                    } catch (Exception eee) {
                        throw new Exception(String.Format("Не удалось создать папку {0} на терминале", objectname), eee);
                    }
                }
            }

            return objectname;
        }

        /// <summary>
        /// Поиск ветки в реестре удалённого терминала
        /// </summary>
        /// <param name="rapi"></param>
        /// <returns></returns>
        private string GetRemoteAppPath(RemoteDevice rapi) {
            try {
                // The key path comes from a resource string. ProgDir is read first, and InstallDir
                // only when that is empty; a non-string value becomes null through the as cast. A
                // missing key or any failure gives an empty string, which makes Setup's loop
                // prompt again.
                RemoteDevice.DeviceRegistryKey regKey = rapi.DeviceRegistryLocalMachine.OpenSubKey(LocalizationResources.GetString("ClientSetup\\AppPath"));
                if (regKey == null)
                    return "";

                string appPathRemote = "";

                try {
                    appPathRemote = regKey.GetValue("ProgDir", "") as string;
                } catch {
                }

                if (String.IsNullOrEmpty(appPathRemote))
                    appPathRemote = regKey.GetValue("InstallDir", "") as string;

                regKey.Dispose();
                return appPathRemote;
            } catch {
                return "";
            }
        }

        /// <summary>
        /// Each value is deleted in its own try, so a missing one does not stop the other. All
        /// errors are ignored.
        /// </summary>
        private void EmptyRemoteAppPath(RemoteDevice rapi) {
            try {
                RemoteDevice.DeviceRegistryKey regKey = rapi.DeviceRegistryLocalMachine.OpenSubKey(LocalizationResources.GetString("ClientSetup\\AppPath"));
                if (regKey == null)
                    return;

                try {
                    regKey.DeleteValue("ProgDir");
                } catch { }

                try {
                    regKey.DeleteValue("InstallDir");
                } catch { }

                regKey.Dispose();
            } catch {
            }
        }

        /// <summary>
        /// Walks the device folder recursively and maps each file's size to its name. Files of
        /// equal size overwrite each other, so the last one walked is kept for that size.
        /// </summary>
        private void FillSizeTable(RemoteDevice rapi, IDictionary table, string folder) {
            string[] files = rapi.GetFiles(folder, "*.*");
            foreach (string file in files) {
                string devFile = Path.Combine(folder, file);
                FileAttributes fileAttrs = rapi.GetFileAttributes(devFile);
                if ((fileAttrs & FileAttributes.Directory) == FileAttributes.Directory) {
                    FillSizeTable(rapi, table, devFile);
                } else {
                    ulong size = rapi.GetFileSize(devFile);
                    table[size] = file;
                }
            }
        }

        /// <summary>
        /// Walks the desktop folder and puts each file into goodFiles or badFiles, depending on
        /// whether a device file of exactly the same byte length is in sizes. Files whose first
        /// four bytes read MSCE in ASCII are skipped and go into neither list.
        /// </summary>
        private void CheckExtractedFiles(IDictionary sizes, ArrayList badFiles, ArrayList goodFiles, string cabOutputDir) {
            string[] files = Directory.GetFiles(cabOutputDir, "*.*");
            foreach (string file in files) {
                FileInfo fileInfo = new FileInfo(file);
                if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory) {
                    CheckExtractedFiles(sizes, badFiles, goodFiles, fileInfo.FullName);
                } else {
                    // Начало файла
                    byte[] start = new byte[4];
                    FileStream fs = new FileStream(file, FileMode.Open);
                    try {
                        fs.Read(start, 0, 4);
                    } finally {
                        fs.Close();
                    }

                    string startStr = Encoding.ASCII.GetString(start);
                    if (startStr == "MSCE") {
                        continue;//LZX
                    }

                    // The length is cast to ulong so the boxed key matches ulong keys such as
                    // those FillSizeTable stores; an int or long key would not match them.
                    if (!sizes.Contains((ulong)fileInfo.Length)) {
                        badFiles.Add(String.Format(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1567"), fileInfo.Name, fileInfo.Length));
                    } else {
                        string originalFile = sizes[(ulong)fileInfo.Length] as string;
                        goodFiles.Add(String.Format(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1572"), originalFile, fileInfo.Length));
                    }
                }
            }
        }

        /// <summary>
        /// Calls ITReboot in \Windows\ItsUtils.dll through a new RemoteDeviceManager, with no input
        /// data, so the DLL must already be at that path. Errors are reported the same way as in
        /// Setup.
        /// </summary>
        private void Reboot() {
            try {
                using (RemoteDeviceManager rapi = new RemoteDeviceManager()) {
                    IntPtr taskToken;
                    rapi.Invoke(@"\Windows\ItsUtils.dll", "ITReboot", new byte[0], out taskToken);
                }
            } catch (Exception eea) {
                Type exceptionType = eea.GetBaseException().GetType();
                if (exceptionType == typeof(COMException)) {
                    ExternalException rebootException = (ExternalException)eea.GetBaseException();
                    if (rebootException.ErrorCode != -2147014843) {
                        MessageBox.Show("Не удалось автоматически перегрузить терминал. Сделайте это вручную.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                } else {
                    MessageBox.Show("Не удалось автоматически перегрузить терминал. Сделайте это вручную.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
        }

        /// <summary>
        /// Matches the AsyncCallback signature and only re-enables the setup button.
        /// </summary>
        private void OnRebootFinished(IAsyncResult result) {
            setupButton.Enabled = true;
        }

        /// <summary>
        /// Returns the device path of the helper DLL. When \Windows\ItsUtils.dll already exists,
        /// the copy goes to \ItsUtils.dll in the root instead, and that path is returned. A failure
        /// is only logged, and the target path is still returned.
        /// </summary>
        private string CopyItsUtils(RemoteDevice dev) {
            string targetPath = @"\Windows\ItsUtils.dll";
            try {
                if (dev.DeviceFileExists(targetPath))
                    targetPath = @"\ItsUtils.dll";
                                            
                string currentDir = this.GetType().Assembly.CodeBase;
                // The CodeBase URI is turned into a local path. The embedded resource is
                // extracted only once, next to the executable.
                if (currentDir.StartsWith("file:///")) {
                    currentDir = new Uri(currentDir).LocalPath;                    
                }

                currentDir = Path.GetDirectoryName(currentDir);
                string tempPath = Path.Combine(currentDir, @"itsutils.dl_");

                // The half-second pause runs only when the file has just been written; later calls
                // reuse the file already on disk.
                if (!File.Exists(tempPath)) {
                    Stream stream = this.GetType().Assembly.GetManifestResourceStream("Alnotor.PocketSetup.DeviceFiles.itsutils.dl_");
                    byte[] Buffer = new byte[stream.Length];
                    stream.Read(Buffer, 0, (int)stream.Length);
                    stream.Close();


                    using (FileStream fsdst = new FileStream(tempPath, FileMode.Create)) {
                        fsdst.Write(Buffer, 0, Buffer.Length);
                        fsdst.Close();
                    }

                    System.Threading.Thread.Sleep(500);
                }
                
                // Any file already at the target on the device is overwritten.
                dev.CopyFileToDevice(tempPath, targetPath, true);
            } catch(Exception eee) {                
                Log.Write("CopyItsUtils failed", eee);
            }

            return targetPath;
        }
    }
}
