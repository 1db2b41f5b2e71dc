/*
 * Loads settings for the terminal client from its config file into the form's controls and writes
 * them back when installing. The constructor reads the default config file. It then lists the
 * configuration folders, adds a server entry and adds a folder-picker entry. LoadAppSettings
 * replaces the shared config field and copies AppSettings values into controls and string fields.
 * It also collects the config's other sections into differentSections or differentDeviceSections.
 * SaveAppSettings validates the controls, writes every value into a freshly read template, joins
 * those collected sections in and saves. FillAdressBox and FormatWebServiceAddress convert between
 * the stored web service URL and the short host[:port] text shown in the address box.
 */
namespace Alnotor.PocketSetup
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Resources;
    using System.Security.Principal;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Special.Configuration;
    using System.Devices;
    using Alnotor.WarehouseClient.CSW;
        
    /// <summary>
    /// Форма setup-а
    /// </summary>
    public partial class MainForm : Form
    {    
        #region Fields

        private Alnotor.Warehouse.Environment currentEnvironment;
        /// <summary>
        /// Holds the most recently loaded config file; LoadAppSettings replaces it on every call.
        /// SaveAppSettings builds its own local instance and does not read this field.
        /// </summary>
        private ConfigurationFile config;
        /// <summary>
        /// Non-AppSettings sections gathered by LoadAppSettings when forDevice is false.
        /// SaveAppSettings joins them into the saved file before the device sections.
        /// </summary>
        private List<ConfigurationFile.ConfigurationSettingsSection> differentSections = new List<ConfigurationFile.ConfigurationSettingsSection>();
        /// <summary>
        /// Non-AppSettings sections of the last config loaded with forDevice true; each such load
        /// clears and refills the list.
        /// </summary>
        private List<ConfigurationFile.ConfigurationSettingsSection> differentDeviceSections = new List<ConfigurationFile.ConfigurationSettingsSection>();
        private DataStorage service;
        /// <summary>
        /// Looks up localized strings from the LocalizationResources resource set embedded in this
        /// form's assembly.
        /// </summary>
        private ResourceManager LocalizationResources = new ResourceManager("Alnotor.PocketSetup.LocalizationResources", typeof(MainForm).Assembly);
        private int bytesInSec;
        /// <summary>
        /// Defaults to true on each load unless the config holds a parseable value. It is saved
        /// back as "True" or "False".
        /// </summary>
        private bool wakeuphandling;
        private bool commonShowServerPath;
        private bool installResources;
        private bool commonInstallResources;
        private bool alternativeFramework;
        private bool webServiceModified;
        private bool terminalAvaible;
        /// <summary>
        /// Port appended to every adapter address in the address list. It is only overwritten when
        /// a loaded config has a non-empty defaultPort, so a port from an earlier load stays in
        /// effect.
        /// </summary>
        private string defaultPort = "";
        /// <summary>
        /// Values with no control of their own: they are read by LoadAppSettings and written back
        /// unchanged by SaveAppSettings.
        /// </summary>
        private string folderBasedExchangeVal = "";
        private string storageMemoryAllocationVal = "";
        private string memoryWarnings = "";
        private string screenMode = "";
        private string connectionType = "";
        /// <summary>
        /// Written by SaveAppSettings only when non-empty. Otherwise the template's own value stays
        /// in the saved file.
        /// </summary>
        private string checkAfterSave = "";
        private string askAboutAutorun = "";
        /// <summary>
        /// When non-empty, SaveAppSettings asks for confirmation before saving any documents
        /// location other than this one.
        /// </summary>
        private string recommendedDocPath = "";

        #endregion

        /// <summary>
        /// Controls exist only after InitializeComponent. versionBox is set to index 0 first
        /// because LoadAppSettings changes it only when osVersion is non-empty.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            versionBox.SelectedIndex = 0;
            LoadCommonConfigXml();
            // An empty name loads the default config file; false puts its extra sections into
            // differentSections.
            LoadAppSettings("", false);

            // Каждая папка в Configurations рядом с программой - конфигурация, затем сервер и выбор папки
            string configurationsPath = Path.Combine(Application.StartupPath, "Configurations");
            if (Directory.Exists(configurationsPath))
            {
                string[] dirs = Directory.GetDirectories(configurationsPath);
                // Sorting keeps the configuration entries in name order whatever order the file
                // system returns them in.
                Array.Sort(dirs);
                foreach (string dir in dirs)
                    chooseConfigComboBox.Items.Add(new ConfigItem("", false, dir));
            }
            // The third argument is the Server folder under Files; FillEnvironmentComboBox writes
            // the downloaded environment into the selected item's folder.
            chooseConfigComboBox.Items.Add(new ConfigItem("Загрузить с сервера", true, Path.Combine(GetFilesPath(), "Server")));
            // This entry is a plain string, not a ConfigItem, so code that casts SelectedItem to
            // ConfigItem gets null while it is selected.
            chooseConfigComboBox.Items.Add("Выбрать папку...");

            addinsButton.Visible = AddinsAvaible();
            CheckSetupAvaibility();
        }

        #region Private methods 

        private void setupButton_Click(object sender, EventArgs e)
        {
            Setup();
        }

        private void exitButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Путь к установщику CeAppMgr.exe из ActiveSync; "" когда его нет.
        /// </summary>
        private string FindActiveSync()
        {
            // Reads the default value of the App Paths entry. It returns "" when the key is
            // missing, the value is empty or not a string, or the file does not exist.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE"))
            {
                if (key == null) return "";
                string path = key.GetValue("") as string;
                if (String.IsNullOrEmpty(path) || !File.Exists(path)) return "";
                return path;
            }
        }

        /// <summary>
        /// Returns false after a stop message when the process is not in the Administrators role.
        /// Under UAC an unelevated administrator also gets false here.
        /// </summary>
        private bool CheckAdminRights()
        {
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            if (principal.IsInRole(WindowsBuiltInRole.Administrator)) return true;
            MessageBox.Show("Для установки нужны права администратора. Запустите программу от имени администратора.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            return false;
        }

        /// <summary>
        /// Разрешает установку неподписанных cab-файлов на терминале без вопросов.
        /// </summary>
        private void SetSecurityFlags()
        {
            // The using blocks dispose the registry key, the device and the manager in reverse
            // order of opening.
            using (RemoteDeviceManager rapi = new RemoteDeviceManager())
            using (RemoteDevice device = rapi.Devices.FirstConnectedDevice)
            using (RemoteDevice.DeviceRegistryKey key = device.DeviceRegistryLocalMachine.CreateSubKey(@"Security\Policies\Policies"))
            {
                key.SetValue("00001001", 1);
                key.SetValue("00001005", 16);
                key.SetValue("0000101a", 1);
            }
        }

        /// <summary>
        /// Заполняет список пресетов и выбирает тот, что прошлая установка записала на терминал.
        /// </summary>
        private void FindDeviceConfig()
        {
            // Directory.GetFiles throws when the Presets folder beside the program is missing.
            // Each preset is listed by its file name without the .xml extension.
            presetsBox.Items.Clear();
            string[] presets = Directory.GetFiles(Path.Combine(Application.StartupPath, "Presets"), "*.xml");
            Array.Sort(presets);
            foreach (string preset in presets)
                presetsBox.Items.Add(Path.GetFileNameWithoutExtension(preset));

            string presetName = "";
            using (RemoteDeviceManager rapi = new RemoteDeviceManager())
            using (RemoteDevice device = rapi.Devices.FirstConnectedDevice)
            {
                // When GetRemoteAppPath returns "", the existence check is skipped and presetName
                // stays "".
                string remoteAppPath = GetRemoteAppPath(device);
                string presetRemote = Path.Combine(remoteAppPath, "MobileSMARTS.preset");
                if (remoteAppPath != "" && device.DeviceFileExists(presetRemote))
                {
                    // GetTempFileName creates an empty local file; the copy overwrites it and the
                    // file is deleted once its trimmed text is read.
                    string presetFile = Path.GetTempFileName();
                    device.CopyFileFromDevice(presetFile, presetRemote, true);
                    presetName = File.ReadAllText(presetFile).Trim();
                    File.Delete(presetFile);
                }
            }

            // IndexOf needs an exact, case-sensitive match with a preset file name. With no preset
            // file on the device, presetName is "", the index is -1, and the property panels and
            // the advanced button are disabled.
            int index = presetsBox.Items.IndexOf(presetName);
            if (index >= 0)
            {
                presetsBox.SelectedIndex = index;
            }
            else
            {
                notFoundDeviceLabel.Visible = true;
                advPropsPanel.Enabled = false;
                simplePropsPanel.Enabled = false;
                advOpsButton.Enabled = false;
            }
        }

        /// <summary>
        /// Сохраняет полученную с сервера конфигурацию в папку элемента сервера, чтобы Setup
        /// скопировал ее как конфигурацию из папки, и показывает ее.
        /// </summary>
        private void FillEnvironmentComboBox(Alnotor.Warehouse.Environment environment)
        {
            // A ConfigItem must be selected, otherwise the cast gives null and FullDirPath throws.
            // CreateDirectory does nothing when the folder exists, and the XML file is overwritten
            // on each call.
            string folder = (chooseConfigComboBox.SelectedItem as ConfigItem).FullDirPath;
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "Alnotor.Warehouse.Environment.xml");
            using (StreamWriter writer = new StreamWriter(path))
            {
                new XmlSerializer(typeof(Alnotor.Warehouse.Environment)).Serialize(writer, environment);
            }
            // The file is reloaded from disk and setup availability is re-evaluated for it.
            LoadCurrentEnvironment(path);
            CheckSetupAvaibility();
        }

        private void ClearSetupAvaibility()
        {
            // Marks all three description labels as failed to load and blocks installation until
            // availability is checked again.
            configAuthorLabel.Text = "не удалось загрузить";
            configDateLabel.Text = "не удалось загрузить";
            configDescrLabel.Text = "не удалось загрузить";
            setupButton.Enabled = false;
        }

        /// <summary>
        /// Адрес веб-сервиса из поля адреса, обратно FillAdressBox.
        /// </summary>
        private string FormatWebServiceAddress(bool forDevice)
        {
            string scheme = (forDevice && gzipBox.Checked) ? "zhttp://" : "http://";
            return scheme + webServiceUrlTextBox.Text.Trim() + "/MobileSMARTS/DataStorage.asmx";
        }

        /// <summary>
        /// The Files folder beside the executable holds the template config and the Server folder.
        /// </summary>
        private string GetFilesPath()
        {
            return Path.Combine(Application.StartupPath, "Files");
        }

        private bool SaveAppSettings(System.Devices.RemoteDevice rapi)
        {
            //загружаем файл конфигурации
            string configFile = Path.Combine(GetFilesPath(), "MobileSMARTS.exe.config");
            // Falls back to the copy beside the executable, the same order LoadAppSettings uses.
            if (!File.Exists(configFile))
                configFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "MobileSMARTS.exe.config");
            
            ConfigurationFile config = new ConfigurationFile(configFile);
            //проверяем интервал соединения
            int conn;
            // Non-numeric or empty text makes Convert.ToInt32 throw, and zero is rejected by the
            // explicit throw; negative numbers pass. Both failures focus the box and rethrow with
            // a message. Callers must handle an exception as well as a false result.
            try
            {
                conn = Convert.ToInt32(this.checkConnectionBox.Text);
                if (conn == 0)
                    throw new Exception();
            }
            catch
            {
                this.checkConnectionBox.Focus();
                this.checkConnectionBox.SelectAll();
                throw new Exception("Неверное число секунд для проверки соединения.");
            }
            //проверяем интервал онлайн синхронизации
            string syncOnlineInterval;
            // An empty interval means no online sync; LoadAppSettings treats an empty value as
            // leaving the controls unchanged.
            if (!this.noOnlineSyncBox.Checked)
                syncOnlineInterval = this.syncOnlineBox.Value.ToString();
            else
                syncOnlineInterval = ""; //не выполняем

            // forDevice is true so the gzip scheme reaches the device config.
            string newWebService = FormatWebServiceAddress(true);

            //сохраняем изменения
            config.AppSettings["webService"] = newWebService;
            try
            {
                int ind = newWebService.LastIndexOf("/");
                string newUpdService = newWebService.Substring(0, ind) + "/UpdateService.asmx";
                config.AppSettings["updateService"] = newUpdService;
            }
            catch
            { }                  
            config.AppSettings["domainUser"] = this.userTextBox.Text;
            config.AppSettings["userPassword"] = this.pswdTextBox.Text;
            config.AppSettings["domain"] = this.domainTextBox.Text;
            config.AppSettings["proxy"] = this.proxyTextBox.Text;
            config.AppSettings["documentInfoHotKey"] = this.docInfoBox.Text;
            config.AppSettings["blockWindowHotKey"] = this.blockWindowBox.Text;
            config.AppSettings["escapeKey"] = this.escComboBox.Text;
            config.AppSettings["enterKey"] = this.enterComboBox.Text;
            config.AppSettings["changeUserKey"] = this.changeUserBox.Text;
            config.AppSettings["documentInfoBarcode"] = this.barcodeDocBox.Text;
            config.AppSettings["checkConnectionInterval"] = this.checkConnectionBox.Text;
            config.AppSettings["onlineSyncInterval"] = syncOnlineInterval;
            // bool.ToString writes "True" or "False", which Convert.ToBoolean in LoadAppSettings
            // parses without regard to case.
            config.AppSettings["syncTime"] = this.syncTimeBox.Checked.ToString();
            config.AppSettings["blockMode"] = this.blockBox.Checked.ToString();
            config.AppSettings["wakeuphandling"] = this.wakeuphandling.ToString();
           
            // The default location is stored as an empty documentsPath. Answering anything but Yes
            // returns false before the file is saved.
            if (this.defaultPathButton.Checked)
            {                    
                if (!String.IsNullOrEmpty(this.recommendedDocPath))
                {
                    string mes = "Для Вашей модели терминала рекомендовано хранить документы на SD-карте! Вы выбрали \"Documents\" внутри папки установки программы! Это может привести к некорректной работе программы в случае использования большого справочника номенклатуры или крупных документов. Все равно продолжить установку?";
                    Log.Write(mes);
                    DialogResult ret = MessageBox.Show(mes, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                    if (ret != DialogResult.Yes)
                        return false;
                }
                config.AppSettings["documentsPath"] = "";
            }
            else
            {
                string path = this.whdocsBox.Text;
                if (!String.IsNullOrEmpty(this.recommendedDocPath))
                {
                    // The comparison ignores case and surrounding spaces, so " \storage card\docs"
                    // matches "\Storage Card\Docs".
                    if (path.Trim().ToLower() != this.recommendedDocPath.Trim().ToLower())
                    {                        
                        string mes = String.Format("Для Вашей модели терминала рекомендовано хранить документы на SD-карте! Вы выбрали другой путь ({0})! Это может привести к некорректной работе программы в случае использования большого справочника номенклатуры или крупных документов. Все равно продолжить установку?", path);
                        Log.Write(mes);
                        DialogResult ret = MessageBox.Show(mes, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                        if (ret != DialogResult.Yes)
                            return false;
                    }
                }
                
                // Checks that the first path component exists on the device. For "\Storage
                // Card\Docs" the parts are "", "Storage Card" and "Docs", so "\Storage Card" is
                // tested. A path with no backslash has one part and is not checked.
                string[] pathParts = path.Split('\\');              
                if (pathParts.Length > 1)
                {
                    string deviceFolder = @"\" + pathParts[1];
                    if (!rapi.DeviceFileExists(deviceFolder))
                    {
                        string message = String.Format("SD-карта памяти не установлена или корневой путь {0} не существует! Вставьте SD-карту или выберите другое место для хранения документов на ТСД.", deviceFolder);
                        Log.Write(message);
                        MessageBox.Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                
                // The text is stored untrimmed, exactly as typed.
                config.AppSettings["documentsPath"] = this.whdocsBox.Text;
            }
            config.AppSettings["folderBasedExchange"] = this.folderBasedExchangeVal;
            config.AppSettings["storageMemoryAllocation"] = this.storageMemoryAllocationVal;
            config.AppSettings["memoryWarnings"] = this.memoryWarnings;
            config.AppSettings["screenMode"] = this.screenMode;
            // Index 0 stores an empty osVersion with the network name. Index 1 stores the item
            // text with the network name. Other indexes store the item text and clear the network
            // name. LoadAppSettings maps "ce" or "wince" to index 2 and any other non-empty value
            // to 1.
            if (this.versionBox.SelectedIndex == 0)
            {
                config.AppSettings["osVersion"] = "";
                config.AppSettings["networkName"] = this.networkNameBox.Text;
            }
            else
            {
                config.AppSettings["osVersion"] = versionBox.SelectedItem.ToString();
                if (this.versionBox.SelectedIndex == 1)
                {
                    config.AppSettings["networkName"] = this.networkNameBox.Text;
                }
                else
                    config.AppSettings["networkName"] = "";
            }
            config.AppSettings["playSounds"] = this.soundsBox.Checked.ToString();
            // -1 marks vibration as off; LoadAppSettings maps a stored -1 back to an unchecked
            // box.
            if (!this.vibrateBox.Checked) config.AppSettings["vibrateNumber"] = "-1";
            else config.AppSettings["vibrateNumber"] = this.vibrateDeviceBox.Value.ToString();
            config.AppSettings["processLog"] = processLogBox.Checked.ToString();
            // These flags are written in lower case, and LoadAppSettings compares them after
            // ToLower.
            if (this.kioskBox.Checked) config.AppSettings["kiosk"] = "true";
            else config.AppSettings["kiosk"] = "false";
            if (this.nomenuBox.Checked) config.AppSettings["nomenu"] = "true";
            else config.AppSettings["nomenu"] = "false";
            if (this.autorunBox.Checked) config.AppSettings["autorun"] = "true";
            else config.AppSettings["autorun"] = "false";
            config.AppSettings["connectionType"] = connectionType;

            if (!string.IsNullOrEmpty(checkAfterSave))
                config.AppSettings["checkaftersave"] = checkAfterSave;
            if (!string.IsNullOrEmpty(askAboutAutorun))
                config.AppSettings["askAboutAutorun"] = askAboutAutorun;

            //записываем изменения в файл
            foreach (ConfigurationFile.ConfigurationSettingsSection section in differentSections)
            {
                // Sections from the default config are joined first and those from the last device
                // config after them.
                config.Join(section);
            }
            foreach (ConfigurationFile.ConfigurationSettingsSection section in differentDeviceSections)
            {
                config.Join(section);
            }
            config.SaveDocument();
            // True only after the document is saved. False means the user declined a warning or
            // the device folder is missing, and nothing was written.
            return true;
        }

        /// <summary>
        /// Creates the attribute when the node lacks it, so the call both adds and updates.
        /// </summary>
        private void AssignAttributeValue(XmlDocument xmlDoc, XmlNode node, string attrName, string attrValue)
        {
            XmlAttribute att = node.Attributes[attrName];
            if (att == null)
            {
                att = xmlDoc.CreateAttribute(attrName);
                node.Attributes.Append(att);
            }
            att.Value = attrValue;
        }

        private void FillAdressBox(ConfigurationFile config)
        {
            Hashtable usedIPportMap = new Hashtable();
            this.webServiceUrlTextBox.Items.Clear();

            if (config.AppSettings["defaultPort"] != "")
                this.defaultPort = config.AppSettings["defaultPort"];

            NetworkAdapter[] adapters = NetworkAdapter.GetNetworkAdapters(true);
            for (int i = 0; i < adapters.Length; i++)
            {
                NetworkAdapter adapter = adapters[i];
                string ipport = "";
                if (defaultPort != "")
                    ipport = String.Format("{0}:{1}", adapter.IPAddress, defaultPort);
                else
                    ipport = adapter.IPAddress;
                
                if (usedIPportMap.ContainsKey(ipport)) continue;
                
                webServiceUrlTextBox.Items.Add(ipport);
                usedIPportMap[ipport] = true;
            }
            
            if (config.AppSettings["webService"] != "")
            {
                string addr = config.AppSettings["webService"];
                addr = addr.ToLower();
                if (addr.StartsWith("zhttp://"))
                {
                    addr = addr.Replace("zhttp://", "");
                    gzipBox.Checked = true;
                }
                else
                {
                    addr = addr.Replace("http://", "");
                    gzipBox.Checked = false;
                }   
                
                addr = addr.Replace(@"/mobilesmarts/datastorage.asmx", "");
                addr = addr.Replace(@"/datastorage.asmx", "");
                // A new address goes to the top. An address already listed for an adapter keeps
                // its place, so Items[0] below may be a different entry.
                if (!usedIPportMap.ContainsKey(addr))
                {
                    this.webServiceUrlTextBox.Items.Insert(0, addr);
                    usedIPportMap[addr] = true;
                }
            }

            // With an empty list the box text is left as it was.
            if (this.webServiceUrlTextBox.Items.Count > 0)
                this.webServiceUrlTextBox.Text = this.webServiceUrlTextBox.Items[0].ToString();            
        }
        
        /// <summary>
        /// Функция загрузки настроек
        /// </summary>
        /// <param name="fileName">Имя файла конфигурации</param>
        private void LoadAppSettings(string fileName, bool forDevice)
        {
            // An empty name picks the Files template and falls back to the copy beside the
            // executable.
            if (fileName == "")
            {
                fileName = Path.Combine(GetFilesPath(), "MobileSMARTS.exe.config");
                if (!File.Exists(fileName))
                    fileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "MobileSMARTS.exe.config");
            }    
            config = new ConfigurationFile(fileName);
            // fill sections list
            if (forDevice)
            {
                // The device list is cleared first. The non-device branch below does not clear, so
                // its sections accumulate across non-device loads.
                this.differentDeviceSections.Clear();           
                foreach (ConfigurationFile.ConfigurationSettingsSection section in this.config.Sections)
                {
                    // The AppSettings section is excluded by reference because SaveAppSettings
                    // writes its keys one by one.
                    if (section == config.AppSettings) continue;
                    this.differentDeviceSections.Add(section);
                }
            }
            else
            {
                foreach (ConfigurationFile.ConfigurationSettingsSection section in this.config.Sections)
                { 
                    if (section == config.AppSettings) continue;
                    this.differentSections.Add(section);
                }
            }
            //load general settings 
            this.FillAdressBox(config);            
            // An empty value leaves the control as it was, so text from an earlier load remains.
            // The escape and enter keys are the exception and are cleared explicitly.
            if (config.AppSettings["domainUser"] != "")
                this.userTextBox.Text = config.AppSettings["domainUser"];
            if (config.AppSettings["userPassword"] != "")
                this.pswdTextBox.Text = config.AppSettings["userPassword"];
            if (config.AppSettings["domain"] != "")
                this.domainTextBox.Text = config.AppSettings["domain"];
            if (config.AppSettings["proxy"] != "")
                this.proxyTextBox.Text = config.AppSettings["proxy"];

            //load hotkey settings
            if (config.AppSettings["blockWindowHotKey"] != "")
                this.blockWindowBox.Text = config.AppSettings["blockWindowHotKey"];
            if (config.AppSettings["escapeKey"] != "")
            {                
               this.escComboBox.Text = config.AppSettings["escapeKey"];
            }
            else this.escComboBox.Text = "";
            if (config.AppSettings["enterKey"] != "")
            {
                this.enterComboBox.Text = config.AppSettings["enterKey"];
            }
            else this.enterComboBox.Text = "";
            
            if (config.AppSettings["changeUserKey"] != "")
            {
                this.changeUserBox.Text = config.AppSettings["changeUserKey"];
            }
               
            //load general device settings
            if (config.AppSettings["networkName"] != "")
                this.networkNameBox.Text = config.AppSettings["networkName"];
            
            if (config.AppSettings["checkConnectionInterval"] != "")
                this.checkConnectionBox.Text = config.AppSettings["checkConnectionInterval"];
            if (config.AppSettings["folderBasedExchange"] != "")
                this.folderBasedExchangeVal = config.AppSettings["folderBasedExchange"];
            
            if (config.AppSettings["storageMemoryAllocation"] != "")
                this.storageMemoryAllocationVal = config.AppSettings["storageMemoryAllocation"];
            else
                this.storageMemoryAllocationVal = "";

            if (config.AppSettings["memoryWarnings"] != "")
                this.memoryWarnings = config.AppSettings["memoryWarnings"];
            
            if (config.AppSettings["screenMode"] != "")
                this.screenMode = config.AppSettings["screenMode"];
            
            // A value that does not parse, or falls outside the numeric box's range, checks "no
            // online sync". A missing value changes neither control.
            if (config.AppSettings["onlineSyncInterval"] != "")
            {
                string syncOnlineInterval = config.AppSettings["onlineSyncInterval"];
                try
                {
                    this.syncOnlineBox.Value = Convert.ToDecimal(syncOnlineInterval);
                    this.noOnlineSyncBox.Checked = false;
                }
                catch
                {
                    this.noOnlineSyncBox.Checked = true;
                }
            }

            if (config.AppSettings["beginCheckConnectionDelay"] != "")
            {
                try
                {
                    // Convert or range errors are swallowed, and the box keeps its previous value.
                    this.delayConnectionBox.Value = Convert.ToDecimal(config.AppSettings["beginCheckConnectionDelay"]);
                }
                catch
                { }

            }

            if (config.AppSettings["blockMode"] != "")
            {
                try
                {
                    this.blockBox.Checked = Convert.ToBoolean(config.AppSettings["blockMode"]);
                }
                catch
                { }

            }

            // Reset to true first so a missing or unparseable value means true.
            this.wakeuphandling = true;
            if (config.AppSettings["wakeuphandling"] != "")
            {
                try
                {
                    this.wakeuphandling = Convert.ToBoolean(config.AppSettings["wakeuphandling"]);
                }
                catch
                { }
            }

            if (config.AppSettings["syncTime"] != "")
            {
                try
                {
                    this.syncTimeBox.Checked = Convert.ToBoolean(config.AppSettings["syncTime"]);
                }
                catch
                { }
            }

            //загрузка документов
            this.whdocsBox.Text = config.AppSettings["documentsPath"];
            if (this.whdocsBox.Text == "") this.defaultPathButton.Checked = true;
            else this.modPathButton.Checked = true;
            // A non-empty value equal to "ce" or "wince", ignoring case, selects index 2; any
            // other non-empty value selects index 1.
            if (this.config.AppSettings["osVersion"] != "")
            {
                string osVersion = this.config.AppSettings["osVersion"];
                if (osVersion == "")
                    this.versionBox.SelectedIndex = 0;
                else if (String.Compare(osVersion, "ce", true) == 0 || String.Compare(osVersion, "wince", true) == 0)
                    this.versionBox.SelectedIndex = 2;
                else
                    this.versionBox.SelectedIndex = 1;
            }
            
            if (config.AppSettings["playSounds"] != "")
            {
                try
                {
                    soundsBox.Checked = Convert.ToBoolean(config.AppSettings["playSounds"]);
                }
                catch
                {
                }
            }
            if (config.AppSettings["vibrateNumber"] != "")
            {
                try
                {
                    // A stored -1 unchecks vibration. If the value does not parse or is outside
                    // the box's range, the exception also leaves vibration unchecked.
                    this.vibrateDeviceBox.Value = Convert.ToDecimal(config.AppSettings["vibrateNumber"]);
                    if (this.vibrateDeviceBox.Value == -1) this.vibrateBox.Checked = false;
                    else this.vibrateBox.Checked = true;
                }
                catch
                {
                    this.vibrateBox.Checked = false;
                }
            }
            else
            {
                // A missing key turns vibration off and resets the count to the box minimum.
                this.vibrateBox.Checked = false;
                this.vibrateDeviceBox.Value = this.vibrateDeviceBox.Minimum;
            }

            if (config.AppSettings["processLog"] != "")
            {
                try
                {
                    processLogBox.Checked = Convert.ToBoolean(config.AppSettings["processLog"]);
                }
                catch
                {
                }
            }

            // Only "true" in any case checks the box; any other non-empty value unchecks it, and a
            // missing key leaves it as it was.
            if (!String.IsNullOrEmpty(config.AppSettings["kiosk"]))
            {
                if (config.AppSettings["kiosk"].ToLower() == "true") this.kioskBox.Checked = true;
                else this.kioskBox.Checked = false;
            }
            if (!String.IsNullOrEmpty(config.AppSettings["nomenu"]))
            {
                if (config.AppSettings["nomenu"].ToLower() == "true") this.nomenuBox.Checked = true;
                else this.nomenuBox.Checked = false;
            }
            if (!String.IsNullOrEmpty(config.AppSettings["autorun"]))
            {
                if (config.AppSettings["autorun"].ToLower() == "true") this.autorunBox.Checked = true;
                else this.autorunBox.Checked = false;
            }

            // connectionType is reset to "" when missing. checkAfterSave and askAboutAutorun below
            // keep their previous values instead.
            if (config.AppSettings["connectionType"] != "")
                connectionType = config.AppSettings["connectionType"];
            else
                connectionType = "";

            if (config.AppSettings["checkaftersave"] != "")
                checkAfterSave = config.AppSettings["checkaftersave"];

            if (config.AppSettings["askAboutAutorun"] != "")
                askAboutAutorun = config.AppSettings["askAboutAutorun"];            
        }
        #endregion
    }
}
