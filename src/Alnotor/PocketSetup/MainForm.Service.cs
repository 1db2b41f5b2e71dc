/*
 * Sets up a handheld device from a desktop form over a RemoteDevice link. XML files whose root
 * element is "config" list files to copy (with progress on an optional ProcessForm) and registry
 * keys to write on the device, and an external program is started to install .NET Compact
 * Framework string resources. Choosing a preset loads its .config settings and reads its .xml
 * flags. Those flags are combined with commonShowServerPath and commonInstallResources, which
 * LoadCommonConfigXml sets from the shared file next to the executable. Choosing an environment
 * either reads a folder's environment file or starts an asynchronous web service call through the
 * service field, and the callback returns to the UI thread to fill currentEnvironment.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Threading;

using System.Management;

using System.Devices;
using MRG.Controls.UI;

using Special.Configuration;

using Alnotor.Warehouse;
using Alnotor.WarehouseClient.CSW;

namespace Alnotor.PocketSetup
{
	public partial class MainForm : System.Windows.Forms.Form
	{
        #region Service parameters

        /// <summary>
        /// Returns the attribute's text from the root "config" element. doc["config"] only finds
        /// the root if it is named "config", so any other root, a missing file, a missing attribute
        /// or XML that fails to load all give "".
        /// </summary>
        private string GetConfigAttr(string configPath, string attrName)
        {
            if (!File.Exists(configPath)) return "";

            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(configPath);

                System.Xml.XmlElement cfgelem = doc["config"];
                if (cfgelem == null) return "";

                System.Xml.XmlAttribute attr = cfgelem.Attributes[attrName];
                if (attr == null) return "";

                return attr.Value;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Falls back to defaultValue both for "" from GetConfigAttr and for text bool.Parse
        /// rejects. For example "True" gives true, while "yes" or "1" gives defaultValue.
        /// </summary>
        private bool GetConfigBoolAttr(string configPath, string attrName, bool defaultValue)
        {
            string v = GetConfigAttr(configPath, attrName);

            if (string.IsNullOrEmpty(v)) return defaultValue;

            try
            {
                return bool.Parse(v);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Reads the "reboot" attribute of the root "config" element. A missing file, another root
        /// name, a missing attribute or text that is not a boolean all give false, the same as
        /// GetConfigBoolAttr with a default of false.
        /// </summary>
        private bool NeedReboot(string configPath)
        {
            if (!File.Exists(configPath)) return false;

            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(configPath);

                System.Xml.XmlElement cfgelem = doc["config"];
                if (cfgelem == null) return false;

                System.Xml.XmlAttribute attr = cfgelem.Attributes["reboot"];
                if (attr == null) return false;

                return bool.Parse(attr.Value);
            }
            catch
            {
                return false;
            }
        }

        // Загрузка настроек из xml
        private void LoadConfigXml(string configPath, RemoteDevice rapi, string remoteAppPath, ProcessForm form)
        {
            // The sections are handled in a fixed order: alternativeframework, then files, then
            // registry. A missing file leaves alternativeFramework unchanged, because the method
            // returns before the flag is touched.
            if (!File.Exists(configPath))
            {
                return;
            }

            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(configPath);

                System.Xml.XmlElement cfgelem = doc["config"];
                if (cfgelem == null) return;

                // Альтернативные библиотеки
                System.Xml.XmlAttribute altAttr = cfgelem.Attributes["alternativeframework"];
                // An absent or empty attribute resets the flag to false. Text Boolean.Parse
                // rejects throws into the outer catch, which skips both the file copy and the
                // registry writes.
                if (altAttr == null || altAttr.Value == null || altAttr.Value == "") alternativeFramework = false;
                else alternativeFramework = Boolean.Parse(altAttr.Value);

                // Копируем дополнительные файлы
                try
                {
                    System.Xml.XmlElement filesNode = cfgelem["files"];
                    // Copy failures get their own catch, so the registry section below is still
                    // processed after a failed copy.
                    if (filesNode != null) CopyConfigFiles(filesNode, rapi, remoteAppPath, form);
                }
                catch (Exception getfileEx)
                {
                    Log.Write("Ошибка копирования дополнительных файлов", getfileEx);
                    MessageBox.Show(string.Format("Ошибка копирования дополнительных файлов: {0}", getfileEx.Message), this.Text);
                }

                // считываем настройки реестра
                System.Xml.XmlElement regNode = cfgelem["registry"];
                // Without a registry element the method ends after copying files, and
                // GetRemoteAppPath is not called.
                if (regNode == null) return;

                // путь к папке приложения
                string appPath = GetRemoteAppPath(rapi);

                // Each child element is one key. Each key has its own try, so a failure stops only
                // that key's values and the loop goes on to the next key.
                foreach (XmlElement keyNode in regNode.ChildNodes)
                {
                    // Set before the try so the catch can read it. If the failure happens before
                    // the important attribute is read, the key counts as important and a message
                    // box is shown.
                    bool important = true;
                    try
                    {
                        // смотрим атрибуты ключа
                        XmlAttribute keyName = keyNode.Attributes["key"];
                        if (keyName == null) continue;

                        string keyPath = keyName.Value;
                        // Splits at the first backslash. "HKEY_LOCAL_MACHINE\SOFTWARE\A\B" gives
                        // group "HKEY_LOCAL_MACHINE" and subpath "SOFTWARE\A\B"; a bare
                        // "HKEY_USERS" gives an empty subpath, so the root key itself is opened.
                        int rootPos = keyPath.IndexOf('\\');
                        string keyGroup;
                        string keySubPath;

                        if (rootPos == -1)
                        {
                            keyGroup = keyPath;
                            keySubPath = "";
                        }
                        else
                        {
                            keyGroup = keyPath.Substring(0, rootPos); // HKEY_LOCAL_MACHINE
                            keySubPath = keyPath.Substring(rootPos + 1); // SOFTWARE\\path\\to\\key
                        }

                        // проверим на наличие атрибута 'important=false'
                        XmlAttribute important_attr = keyNode.Attributes["important"];
                        // Only "false", in any letter case, turns the dialog off; the error is
                        // logged either way. Any other value, such as "no", keeps the key
                        // important.
                        if (important_attr != null && important_attr.Value != null && important_attr.Value.ToLower() == "false") important = false;

                        // работаем с вершиной раздела
                        RemoteDevice.DeviceRegistryKey rootKey = null;
                        // The hive name is compared case-sensitively, so "hkey_local_machine"
                        // throws the unknown-hive exception and goes to this key's catch.
                        if (keyGroup == "HKEY_CLASSES_ROOT") rootKey = rapi.DeviceRegistryClassesRoot;
                        else if (keyGroup == "HKEY_CURRENT_USER") rootKey = rapi.DeviceRegistryCurrentUser;
                        else if (keyGroup == "HKEY_LOCAL_MACHINE") rootKey = rapi.DeviceRegistryLocalMachine;
                        else if (keyGroup == "HKEY_USERS") rootKey = rapi.DeviceRegistryUsers;
                        else throw new ApplicationException(String.Format("Неизвестная ветка реестра: '{0}'.", keyGroup));

                        RemoteDevice.DeviceRegistryKey newKey = null;
                        // Exceptions from CreateSubKey are swallowed here so that a throw and a
                        // null result both end in the same "could not create key" message.
                        try
                        {
                            newKey = rootKey.CreateSubKey(keySubPath);
                        }
                        catch
                        {
                        }
                        if (newKey == null) throw new ApplicationException(String.Format("Не удалось создать ключ реестра: '{0}'.", keyPath));

                        // вбиваем пропертисы
                        using (newKey)
                        foreach (XmlElement valueNode in keyNode.ChildNodes)
                        {
                            XmlAttribute propName = valueNode.Attributes["name"];
                            XmlAttribute propValue = valueNode.Attributes["value"];

                            if (propName == null) throw new ApplicationException("Нет атрибута 'name'.");
                            if (propValue == null) throw new ApplicationException("Нет атрибута 'value'.");

                            // значение свойства
                            object oPropValue;

                            string propNameStr = propName.Value;
                            string propValueStr = propValue.Value;

                            Type propType = null;
                            XmlAttribute propTypeAttr = valueNode.Attributes["type"];
                            // Type.GetType is called with throwOnError false and ignoreCase true.
                            // "System.Int32" resolves to Int32, while a name it cannot find, such
                            // as "int", gives null and falls back to string below.
                            if (propTypeAttr != null) propType = Type.GetType(propTypeAttr.Value, false, true);

                            if (propType == null) propType = typeof(string);
                            // Throws for text that does not convert to the type, such as "abc" for
                            // System.Int32, which aborts the rest of this key; the key is disposed
                            // either way.
                            oPropValue = Convert.ChangeType(propValueStr, propType);

                            // After ChangeType, a value whose type attribute was missing or
                            // unresolved is still a string, so only those values get placeholder
                            // replacement and backtick splitting.
                            if (oPropValue is string)
                            {
                                string sPropValue = oPropValue as string;
                                // "{%INSTALL ROOT%}" is matched case-sensitively and is only
                                // replaced when GetRemoteAppPath returned a non-empty path;
                                // otherwise the placeholder text is written as it is.
                                if (appPath != null && appPath != String.Empty) sPropValue = sPropValue.Replace("{%INSTALL ROOT%}", appPath);

                                // A backtick marks a multi-string value. "a`b`c" is written as the
                                // array {"a","b","c"}, and "a`" becomes {"a",""}.
                                if (sPropValue.IndexOf("`") > -1)
                                {
                                    string[] m_buff = sPropValue.Split('`');
                                    newKey.SetValue(propNameStr, m_buff);
                                }
                                else newKey.SetValue(propNameStr, sPropValue);
                            }
                            else if (oPropValue is Int32)
                            {
                                // Int32 values are unboxed and passed as int. Every other
                                // converted type goes to SetValue as the boxed object.
                                newKey.SetValue(propNameStr, (int)oPropValue);
                            }
                            else newKey.SetValue(propNameStr, oPropValue);
                        }
                    }
                    catch (Exception inEx)
                    {
                        Log.Write("Ошибка при записи данных в реестр терминала", inEx);
                        // Logged in every case; the dialog is skipped only for keys marked
                        // important="false".
                        if (important) MessageBox.Show(string.Format("Ошибка при записи данных в реестр терминала: {0}", inEx.Message), this.Text);
                    }
                }
            }
            catch (Exception outEx)
            {
                // Reached when the XML fails to load or alternativeframework is not a boolean.
                // This path shows a dialog but writes nothing to the log.
                MessageBox.Show(string.Format("Ошибка обработки дополнительного конфигурационного файла: {0}", outEx.Message), this.Text);
            }
        }

        // Загрузка общих настроек
        private void LoadCommonConfigXml()
        {
            // Reads attributes from the document element whatever its name, unlike the "config"
            // lookups above. The file sits next to the executable.
            try
            {
                string configPath = Path.Combine(Application.StartupPath, "MobileSMARTS.exe.xml");
                if (File.Exists(configPath))
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(configPath);

                    // Показ строки пути к серверу
                    System.Xml.XmlAttribute serverPath = doc.DocumentElement.Attributes["showServerPath"];
                    if (serverPath != null)
                    {
                        // Compared case-insensitively. Only "true" sets the flag, and nothing here
                        // clears it, so an earlier true survives a later "false".
                        if (string.Compare(serverPath.Value, "true", true) == 0)
                            commonShowServerPath = true;
                    }

                    System.Xml.XmlAttribute inResAttr = doc.DocumentElement.Attributes["installResources"];
                    // installResources becomes true whenever the shared file exists. The attribute
                    // only drives commonInstallResources, which presetsBox_SelectedIndexChanged
                    // ORs into its own installResources.
                    installResources = true;
                    if (inResAttr != null)
                    {
                        if (string.Compare(inResAttr.Value, "true", true) == 0)
                            commonInstallResources = true;
                    }
                }

                // Runs even when the file is missing, applying whatever commonShowServerPath
                // already holds.
                ShowHideServerPath(commonShowServerPath);
            }
            catch (Exception ex)
            {
                // Errors are logged only when the log is ready, since this can run before it is
                // set up; otherwise they are dropped.
                if (Log.IsInitialized)
                    Log.Write("LoadCommonConfigXml", ex);
            }
        }

        // Настройки окружения
        private void SetupCommonConfigXml(RemoteDevice rapi, string remoteAppPath, ProcessForm form)
        {
            // Applies the files and registry sections of the shared file next to the executable.
            // The alternativeframework handling of LoadConfigXml does not run here.
            string configPath = Path.Combine(Application.StartupPath, "MobileSMARTS.exe.xml");
            SetupAddinConfigXml(configPath, rapi, remoteAppPath, form);
        }

        // Настройка установки для конфига
        private void SetupAddinConfigXml(string configPath, RemoteDevice rapi, string remoteAppPath, ProcessForm form)
        {
            // Follows the same flow as LoadConfigXml without the alternativeframework flag. Every
            // message includes configPath, so the failing file can be identified when several
            // add-in files are applied.
            try
            {
                if (!File.Exists(configPath))
                {
                    return;
                }

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(configPath);

                System.Xml.XmlElement cfgelem = doc["config"];
                if (cfgelem == null) return;

                // Копируем дополнительные файлы
                try
                {
                    System.Xml.XmlElement filesNode = cfgelem["files"];
                    if (filesNode != null) CopyConfigFiles(filesNode, rapi, remoteAppPath, form);
                }
                catch (Exception getfileEx)
                {
                    Log.Write(string.Format("Ошибка копирования дополнительных файлов из {0}", configPath), getfileEx);
                    MessageBox.Show(string.Format("Ошибка копирования дополнительных файлов из {0}: {1}", configPath, getfileEx.Message), this.Text);
                }

                // считываем настройки реестра
                System.Xml.XmlElement regNode = cfgelem["registry"];
                if (regNode == null) return;

                string appPath = GetRemoteAppPath(rapi);

                foreach (XmlElement keyNode in regNode.ChildNodes)
                {
                    bool important = true;
                    try
                    {
                        // смотрим атрибуты ключа
                        XmlAttribute keyName = keyNode.Attributes["key"];
                        if (keyName == null) continue;

                        string keyPath = keyName.Value;
                        int rootPos = keyPath.IndexOf('\\');
                        string keyGroup;
                        string keySubPath;

                        if (rootPos == -1)
                        {
                            keyGroup = keyPath;
                            keySubPath = "";
                        }
                        else
                        {
                            keyGroup = keyPath.Substring(0, rootPos); // HKEY_LOCAL_MACHINE
                            keySubPath = keyPath.Substring(rootPos + 1); // SOFTWARE\\path\\to\\key
                        }

                        // проверим на наличие атрибута 'important=false'
                        XmlAttribute important_attr = keyNode.Attributes["important"];
                        if (important_attr != null && important_attr.Value != null && important_attr.Value.ToLower() == "false") important = false;

                        // работаем с вершиной раздела
                        RemoteDevice.DeviceRegistryKey rootKey = null;
                        if (keyGroup == "HKEY_CLASSES_ROOT") rootKey = rapi.DeviceRegistryClassesRoot;
                        else if (keyGroup == "HKEY_CURRENT_USER") rootKey = rapi.DeviceRegistryCurrentUser;
                        else if (keyGroup == "HKEY_LOCAL_MACHINE") rootKey = rapi.DeviceRegistryLocalMachine;
                        else if (keyGroup == "HKEY_USERS") rootKey = rapi.DeviceRegistryUsers;
                        else throw new ApplicationException(String.Format("Неизвестная ветка реестра: '{0}'.", keyGroup));

                        // Unlike LoadConfigXml, a throw from CreateSubKey is not swallowed here.
                        // It reaches the key's catch with its own message rather than the "could
                        // not create key" text.
                        RemoteDevice.DeviceRegistryKey newKey = rootKey.CreateSubKey(keySubPath);
                        if (newKey == null) throw new ApplicationException(String.Format("Не удалось создать ключ реестра: '{0}'.", keyPath));

                        // вбиваем пропертисы
                        using (newKey)
                        foreach (XmlElement valueNode in keyNode.ChildNodes)
                        {
                            XmlAttribute propName = valueNode.Attributes["name"];
                            XmlAttribute propValue = valueNode.Attributes["value"];

                            if (propName == null) throw new ApplicationException("Нет атрибута 'name'.");
                            if (propValue == null) throw new ApplicationException("Нет атрибута 'value'.");

                            // значение свойства
                            object oPropValue;

                            string propNameStr = propName.Value;
                            string propValueStr = propValue.Value;

                            Type propType = null;
                            XmlAttribute propTypeAttr = valueNode.Attributes["type"];
                            if (propTypeAttr != null) propType = Type.GetType(propTypeAttr.Value, false, true);

                            if (propType == null) propType = typeof(string);
                            oPropValue = Convert.ChangeType(propValueStr, propType);

                            if (oPropValue is string)
                            {
                                string sPropValue = oPropValue as string;
                                if (appPath != null && appPath != String.Empty) sPropValue = sPropValue.Replace("{%INSTALL ROOT%}", appPath);

                                if (sPropValue.IndexOf("`") > -1)
                                {
                                    string[] m_buff = sPropValue.Split('`');
                                    newKey.SetValue(propNameStr, m_buff);
                                }
                                else newKey.SetValue(propNameStr, sPropValue);
                            }
                            else if (oPropValue is Int32)
                            {
                                newKey.SetValue(propNameStr, (int)oPropValue);
                            }
                            else newKey.SetValue(propNameStr, oPropValue);
                        }
                    }
                    catch (Exception inEx)
                    {
                        // The log entry and the dialog share one text that names the file and the
                        // error.
                        Log.Write(string.Format("Ошибка при записи данных в реестр терминала из {0}: {1}", configPath, inEx.Message), inEx);
                        if (important) MessageBox.Show(string.Format("Ошибка при записи данных в реестр терминала из {0}: {1}", configPath, inEx.Message), this.Text);
                    }
                }
            }
            catch (Exception outEx)
            {
                MessageBox.Show(string.Format("Ошибка обработки дополнительного конфигурационного файла {0}: {1}", configPath, outEx.Message), this.Text);
            }
        }

        /// <summary>
        /// Sets the advanced server panel and the server config box to the same visibility.
        /// </summary>
        private void ShowHideServerPath(bool show)
        {
            if (show == false)
            {
                advServerPropsPanel.Visible = false;
                serverConfigBox.Visible = false;
            }
            else
            {
                advServerPropsPanel.Visible = true;
                serverConfigBox.Visible = true;
            }
        }

        // Копирование из файла
        private void CopyConfigFiles(System.Xml.XmlElement filesNode, RemoteDevice rapi, string remoteAppPath, ProcessForm form)
        {
            // Only Minimum and Value are reset here. Maximum is set per entry below, because a
            // directory entry uses its file count while a single file uses 100.
            if (form != null)
            {
                form.Label.Text = "";
                form.ProgressBar.Minimum = 0;
                form.ProgressBar.Value = 0;
                Application.DoEvents();
            }

            // Each child element is one copy rule with "from" and "to" attributes. A rule missing
            // either attribute, or with an empty one, is skipped without a message.
            foreach (XmlElement node in filesNode.ChildNodes)
            {
                XmlAttribute fromAttr = node.Attributes["from"];
                if (fromAttr == null || fromAttr.Value == null || fromAttr.Value == "") continue;

                string from = fromAttr.Value;

                XmlAttribute toAttr = node.Attributes["to"];
                if (toAttr == null || toAttr.Value == null || toAttr.Value == "") continue;

                string to = toAttr.Value;
                // The whole destination is lowercased before substitution, which makes the
                // placeholder match any case. "%TargetDir%\Data\A.txt" with remoteAppPath
                // "\Program Files\App" becomes "\Program Files\App\data\a.txt"; the inserted path
                // keeps its case because it is added after lowercasing.
                to = to.ToLower().Replace("%targetdir%", remoteAppPath);
                to = to.Replace("{%install root%}", remoteAppPath);

                // The "device:" prefix is matched case-sensitively before lowercasing. from keeps
                // the prefix when passed to Copy, which uses it to copy from the device to the
                // desktop.
                if (from.StartsWith("device:"))
                {
                    from = from.ToLower().Replace("%targetdir%", remoteAppPath);
                    from = from.Replace("{%install root%}", remoteAppPath);

                    // Only used for the progress label; Copy removes the prefix itself.
                    string deviceFileName = from.Replace("device:", "");
                    // пробуем скопировать
                    if (form != null)
                    {
                        form.ProgressBar.Value = 0;   

                        form.ProgressBar.Maximum = 100;
                        form.Label.Text = Path.GetFileName(deviceFileName);
                        Application.DoEvents();
                    }

                    // The bar jumps straight to full on success. On failure it stays at 0 and the
                    // loop moves on to the next rule.
                    bool copyResult = Copy(from, to, rapi);

                    if (form != null)
                    {
                        if (copyResult)
                        {
                            form.ProgressBar.Value = form.ProgressBar.Maximum;
                            Application.DoEvents();
                        }
                    }
                }
                else
                {
                    // Local sources expand environment variables such as %ProgramFiles%, and
                    // relative paths are resolved against the application folder, not the working
                    // directory.
                    from = System.Environment.ExpandEnvironmentVariables(from);

                    // локальный файл
                    if (!Path.IsPathRooted(from)) from = Path.Combine(Application.StartupPath, from);

                    // может это директория ??
                    if (Directory.Exists(from))
                    {
                        // ок, это типа шаблон всех файлов,
                        string[] files = Directory.GetFiles(from, "*", SearchOption.AllDirectories);

                        // пробуем скопировать
                        if (form != null)
                        {
                            form.ProgressBar.Value = 0;
                            form.ProgressBar.Maximum = files.Length;
                            Application.DoEvents();
                        }

                        foreach (string file in files)
                        {
                            // The relative part is cut from the front of each file path. For from
                            // "C:\Setup\Res" and file "C:\Setup\Res\img\a.png" this gives
                            // "img\a.png", and the destination becomes to + "\img\a.png".
                            string to1 = file.Substring(from.Length);
                            if (to1.StartsWith("\\") || to1.StartsWith("/")) to1 = to1.Substring(1);

                            string to2 = Path.Combine(to, to1);

                            // пробуем скопировать
                            if (form != null)
                            {
                                form.Label.Text = Path.GetFileName(file);
                                Application.DoEvents();
                            }

                            bool copyResult = Copy(file, to2, rapi);
                            // The bar moves one step per successful file and never past Maximum,
                            // so failed files leave it short of full.
                            if ((form != null && form.ProgressBar.Maximum > form.ProgressBar.Value) && copyResult)
                            {
                                form.ProgressBar.Value += 1;

                                Application.DoEvents();
                            }
                        }
                    }
                    else
                    {
                        // пробуем скопировать
                        if (form != null)
                        {
                            form.ProgressBar.Value = 0;
                            form.ProgressBar.Maximum = 100;
                            form.Label.Text = Path.GetFileName(from);
                            Application.DoEvents();
                        }

                        // A single local file reports progress the same way as a device file: 0
                        // while copying, full on success.
                        bool copyRresult = Copy(from, to, rapi);

                        if (form != null)
                        {
                            if (copyRresult)
                            {
                                form.ProgressBar.Value = form.ProgressBar.Maximum;
                                Application.DoEvents();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds two quoted arguments: installframework.ini, then the resource ini picked by the
        /// version box ("WinCE" selects the ce file, anything else the mobile file). It runs the
        /// program at activeSyncPath from appPath and blocks the calling thread until it exits. The
        /// return value is the program's exit code.
        /// </summary>
        private int InstallFrameworkFromActiveSync(string appPath, string activeSyncPath)
        {
            string param = "";

            param += "\"" + Path.Combine(appPath, "installframework.ini") + "\"";

            if (versionBox.SelectedItem.ToString() == "WinCE") param += " \"" + Path.Combine(appPath, "installresourcesce.ini") + "\"";
            else param += " \"" + Path.Combine(appPath, "installresourcesmobile.ini") + "\"";

            ProcessStartInfo psi = new ProcessStartInfo(activeSyncPath, param);
            psi.WorkingDirectory = appPath;

            System.Diagnostics.Process p = Process.Start(psi);
            p.WaitForExit();
            return p.ExitCode;
        }

        // Установка библиотек .NET Framework
        private int InstallNetResources(RemoteDevice rapi, string appPath, string activeSyncPath)
        {
            // Returns 2 when installation is skipped, matching the inline notes. Otherwise it
            // returns the installer's exit code. Exceptions are logged and also give 2.
            try
            {
                RemoteDevice.DeviceRegistryKey hklm = rapi.DeviceRegistryLocalMachine;
                RemoteDevice.DeviceRegistryKey netInst = hklm.OpenSubKey(@"Software\Microsoft\.NETCompactFramework");
                if (netInst == null) return 2; // просто пропускаем инсталляцию
                string[] vals = netInst.GetValueNames();

                if (vals == null || vals.Length == 0) return 2; // просто пропускаем инсталляцию

                string ver = "";

                // A value counts when it is a positive int. A name starting with "2.0" sets the
                // version but the scan goes on, while "3.5" stops it, so 3.5 wins in any order.
                // For example, "2.0.7045.00"=1 plus "3.5.7283.00"=1 gives "3.5". A value that is
                // not a boxed int, including the 0L default, fails the cast and leaves r at 0.
                foreach (string val in vals)
                {
                    int r = 0;
                    try { r = (int)netInst.GetValue(val, 0L); }
                    catch { }

                    if (r > 0)
                        if (val.StartsWith("2.0")) { ver = "2.0"; }
                        else if (val.StartsWith("3.5")) { ver = "3.5"; break; }
                }

                string apps = "";

                if (ver == "2.0") apps = @"Software\Apps\Microsoft .NET CF 2.0 ENU-String Resource";
                else if (ver == "3.5") apps = @"Software\Apps\Microsoft .NET CF 3.5 EN-String Resource";
                else return 2;

                RemoteDevice.DeviceRegistryKey localeInst = hklm.OpenSubKey(apps);
                if (localeInst != null)
                {
                    // An Instl value of 1 under the matching Apps key means the resources are
                    // already present, so 2 is returned without starting the installer.
                    if ((int)localeInst.GetValue("Instl", 0) == 1) return 2;
                }

                string param = "";

                // The 3.5 files carry a "35" suffix, and the version box chooses between the ce
                // and mobile variants as in InstallFrameworkFromActiveSync.
                if (ver == "2.0")
                {
                    if (versionBox.SelectedItem.ToString() == "WinCE") param = "\"" + Path.Combine(appPath, "installresourcesce.ini") + "\"";
                    else param = "\"" + Path.Combine(appPath, "installresourcesmobile.ini") + "\"";
                }
                else if (ver == "3.5")
                {
                    if (versionBox.SelectedItem.ToString() == "WinCE") param = "\"" + Path.Combine(appPath, "installresourcesce35.ini") + "\"";
                    else param = "\"" + Path.Combine(appPath, "installresourcesmobile35.ini") + "\"";
                }
                else return 2; // просто пропускаем инсталляцию

                ProcessStartInfo psi = new ProcessStartInfo(activeSyncPath, param);
                psi.WorkingDirectory = appPath;

                // Blocks the calling thread until the installer exits.
                System.Diagnostics.Process p = Process.Start(psi);
                p.WaitForExit();

                return p.ExitCode;
            }
            catch (Exception ex)
            {
                Log.Write("Не удалось проверить и установить файлы .NET ресурсов.", ex);
            }

            return 2;
        }

        /// <summary>
        /// The "device:" prefix chooses the direction. With it, the file is copied from the device
        /// to the desktop path `to`. Without it, a desktop file is pushed to the device, and the
        /// user is asked to retry after each failure until the copy succeeds or they answer No.
        /// </summary>
        private bool Copy(string from, string to, RemoteDevice rapi)
        {
            if (from.StartsWith("device:"))
            {
                string devicePath = from.Replace("device:", "");

                try
                {
                    // A missing device file counts as success, because such files are treated as
                    // optional.
                    if (rapi.DeviceFileExists(devicePath)) // если файла нет, никакой ошибки, файл необязательный
                    {
                        rapi.CopyFile(devicePath, to, true);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Log.Write(string.Format("Не удалось скопировать файл устройства {0} в {1}", devicePath, to), ex);
                    return false;
                }
            }
            else
            {
                // A missing local source is logged and fails at once, with no retry prompt, since
                // retrying cannot help.
                if (!File.Exists(from))
                {
                    Log.Write(String.Format("Файл для копирования {0} не существует.", from));
                    return false;
                }

                while (true)
                {
                    try
                    {
                        string path = Path.GetDirectoryName(to);
                        // The parent folders on the device are created first.
                        // CreateAllDirectories' result is not checked; if it fails, the copy below
                        // fails too and leads to the retry prompt.
                        if (!rapi.DeviceFileExists(path)) CreateAllDirectories(path, rapi);

                        DateTime before = DateTime.Now;

                        rapi.CopyFileToDevice(from, to, true);

                        DateTime after = DateTime.Now;

                        
                        double time = (after - before).TotalMilliseconds;

                        // The time check keeps a copy too fast for the clock from dividing by
                        // zero. The first measurement sets bytesInSec directly, and later ones are
                        // averaged with it, so the latest copy counts for half. For example,
                        // 1,000,000 bytes in 500 ms gives 2,000,000; a next reading of 1,000,000
                        // gives (2,000,000 + 1,000,000) / 2 = 1,500,000.
                        if (time > 0)
                        {
                            if (bytesInSec == 0)
                                bytesInSec = (int)((new FileInfo(from)).Length / time * 1000);
                            else
                                bytesInSec = (bytesInSec + (int)((new FileInfo(from)).Length / time * 1000)) / 2;
                        }



                        return true;
                    }
                    catch (Exception ex)
                    {
                        Log.Write(string.Format("Не удалось скопировать файл {0} в {1}", from, to), ex);
                    }

                    // The dialog follows every failed attempt; Yes goes around the loop again and
                    // tries the whole copy once more.
                    DialogResult res = MessageBox.Show(string.Format("Не удалось скопировать файл {0} в {1}. Возможно недостаточно места. Попробовать еще раз?", from, to), "Ошибка копирования", MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
                    if (res == DialogResult.No) return false;
                }
            }
        }

        /// <summary>
        /// Creates the folders top-down by recursing to the root first. For "\Program
        /// Files\App\data" the chain is "\Program Files\App", then "\Program Files", then "\",
        /// which returns true, and the missing levels are then created on the way back down.
        /// </summary>
        private bool CreateAllDirectories(string dir, RemoteDevice rapi)
        {
            if (rapi.DeviceFileExists(dir)) return true;

            // путь не указан ??? 
            if (String.IsNullOrEmpty(dir) || dir == "\\") return true;

            string parent = Path.GetDirectoryName(dir);
            bool parentResult = CreateAllDirectories(parent, rapi);
            // If a parent cannot be created, no child can be either, so the failure is passed up
            // without trying.
            if (!parentResult) return false; // создать директорию не смогли, значит дальше ничего не пройдет

            // создаем текущую директорию
            try
            {
                rapi.CreateDirectory(dir);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(string.Format("Не удалось создать директорию {0}", dir), ex);
                return false;
            }
        }
        #endregion

        #region  Data Connection
        private void checkConnectionButton_Click(object sender, System.EventArgs e)
        {
            // The button stays disabled while the check runs, and the finally block turns it back
            // on even when the check throws.
            checkConnectionButton.Enabled = false;

            DataStorage storage = CreateServerConnection();

            this.Cursor = Cursors.WaitCursor;
            try
            {
                // The check runs synchronously on the UI thread, so the form does not respond
                // until it returns.
                storage.CheckConnection();
                MessageBox.Show("Проверка прошла успешно.");
                
            }
            catch(Exception ex)
            {
                MessageBox.Show(String.Format("Не удалось выполнить соединение с Web-сервисом. Ошибка: {0}", ex.Message));
            }
            finally
            {
                checkConnectionButton.Enabled = true;
                this.Cursor = Cursors.Default;
            }
        }
        // Создаем подключение к серверу
        private DataStorage CreateServerConnection()
        {
            DataStorage service = new DataStorage();

            // If setting Url throws, the address box is refilled from this.config and the URL is
            // rebuilt and tried once more. A second failure is only logged, and the proxy is
            // returned with whatever Url it still holds.
            string addr = FormatWebServiceAddress(false);
            try
            {
                service.Url = addr;
            }
            catch (Exception ex)
            {
                Log.Write(addr, ex);
                FillAdressBox(this.config);

                addr = FormatWebServiceAddress(false);
                try
                {
                    service.Url = addr;
                }
                catch (Exception ex2)
                {
                    Log.Write(addr, ex2);
                }
            }

            // Credentials depend on which boxes are filled. A domain gives user, password and
            // domain; a user name alone gives user and password; with both empty the process's
            // default credentials are used.
            if (!String.IsNullOrEmpty(this.domainTextBox.Text))
            {
                service.Credentials = new NetworkCredential(this.userTextBox.Text, this.pswdTextBox.Text, this.domainTextBox.Text);
            }
            else
                if (!String.IsNullOrEmpty(this.userTextBox.Text))
            {
                service.Credentials = new NetworkCredential(this.userTextBox.Text, this.pswdTextBox.Text);
            }
            else
                service.Credentials = CredentialCache.DefaultCredentials;

            // An empty proxy box gives a WebProxy with no address.
            if (!String.IsNullOrEmpty(this.proxyTextBox.Text))
                service.Proxy = new WebProxy(this.proxyTextBox.Text);
            else
                service.Proxy = new WebProxy();

            // The proxy gets the same credentials as the service itself.
            service.Proxy.Credentials = service.Credentials;

            return service;
        }
        #endregion  
 

        #region Events

        private void noOnlineSyncBox_CheckedChanged(object sender, EventArgs e)
        {
            // The online sync option can only be changed while "no online sync" is unchecked.
            if (noOnlineSyncBox.Checked) syncOnlineBox.Enabled = false;
            else syncOnlineBox.Enabled = true;
        }

        private void vibrateBox_CheckedChanged(object sender, EventArgs e)
        {
            // The vibrate device choice is enabled only while vibration is on.
            if (vibrateBox.Checked) vibrateDeviceBox.Enabled = true;
            else vibrateDeviceBox.Enabled = false;
        }

        private void versionBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The network name box is disabled only for the third entry of the version list.
            if (versionBox.SelectedIndex == 2)
            {
                networkNameBox.Enabled = false;
            }
            else
            {
                networkNameBox.Enabled = true;
            }
        }
        #endregion

        private void loadPresetButton_Click(object sender, System.EventArgs e)
        {
            // Nothing happens for an empty preset name. Otherwise Presets\<name>.config next to
            // the executable is loaded.
            if (presetsBox.Text == null || presetsBox.Text == "") return;

            string dirPath = Path.Combine(Application.StartupPath, "Presets");
            string presetPath = Path.Combine(dirPath, presetsBox.Text);
            presetPath = presetPath + ".config";

            LoadAppSettings(presetPath, true);
        }

        

        private void presetsBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Cleared first so that a preset without a recommended path does not keep the previous
            // preset's value.
            recommendedDocPath = "";

            string dirPath = Path.Combine(Application.StartupPath, "Presets");
            
            string presetPath = Path.Combine(dirPath, presetsBox.Text)+".config";
            LoadAppSettings(presetPath, true);

            // The same name with .xml holds the preset's flags. Without that file, show stays
            // false, commonShowServerPath is not consulted, and the document path list is left as
            // it was.
            presetPath = Path.Combine(dirPath, presetsBox.Text) + ".xml";
            bool show = false;
            if (File.Exists(presetPath))
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(presetPath);
                    
                System.Xml.XmlAttribute serverPath = doc.DocumentElement.Attributes["showServerPath"];
                if (serverPath != null)
                {
                    // Unlike LoadCommonConfigXml, these comparisons are case-sensitive, so "True"
                    // does not count here.
                    if (serverPath.Value == "true")
                        show = true;
                }

                show = show || commonShowServerPath;

                System.Xml.XmlAttribute inResAttr = doc.DocumentElement.Attributes["installResources"];
                // installResources is recomputed for each preset: the preset's flag ORed with the
                // shared one, so the shared file can turn it on but not off.
                installResources = false;
                if (inResAttr != null)
                {
                    if (inResAttr.Value == "true")
                        installResources = true;
                }
                installResources = installResources || commonInstallResources;
                
                System.Xml.XmlAttribute configFolderAttribute = doc.DocumentElement.Attributes["chooseConfigFolder"];
                // The folder chooser's visibility changes only when the attribute exists;
                // otherwise the previous preset's setting stays.
                if (configFolderAttribute != null)
                {
                    if (configFolderAttribute.Value == "true")
                    {
                        chooseConfigComboBox.Visible = true;
                    }
                    else
                    {
                        chooseConfigComboBox.Visible = false;
                    }
                }

                System.Xml.XmlElement docStorageElement = doc.DocumentElement["documentStorage"];
                bool enabledDocStorage = true;
                this.whdocsBox.Items.Clear();
                if (docStorageElement != null)
                {
                    System.Xml.XmlAttribute enableSelectionAttribute = docStorageElement.Attributes["enableSelection"];
                    if (enableSelectionAttribute != null)
                    {
                        try
                        {
                            // Text Boolean.Parse rejects is ignored, and selection stays enabled.
                            enabledDocStorage = Boolean.Parse(enableSelectionAttribute.Value);
                        }
                        catch
                        { }
                    } 
                    // Only "path" children are used. If several are marked selected or
                    // recommended, the last one wins for each.
                    foreach (XmlElement pathNode in docStorageElement.ChildNodes)
                    {
                        if (pathNode.Name == "path")
                        {
                            int index = this.whdocsBox.Items.Add(pathNode.InnerText);
                            XmlAttribute selectedAttribute = pathNode.Attributes["selected"];
                            if (selectedAttribute != null && selectedAttribute.Value.ToLower() == "true")
                            {
                                this.whdocsBox.SelectedIndex = index;
                                modPathButton.Checked = true;
                            }
                            XmlAttribute recommendedAttribute = pathNode.Attributes["recommended"];
                            if (recommendedAttribute != null && recommendedAttribute.Value.ToLower() == "true")
                                this.recommendedDocPath = pathNode.InnerText;
                        }
                    }
                   
                }
                // When the preset lists no paths, four default storage-card locations are offered
                // instead.
                if(this.whdocsBox.Items.Count == 0)
                {
                    this.whdocsBox.Items.Add(@"\SD Card\Documents");
                    this.whdocsBox.Items.Add(@"\Storage Card\Documents");
                    this.whdocsBox.Items.Add(@"\SD\Documents");
                    this.whdocsBox.Items.Add(@"\Flash File Store\Documents");
                }
                docStorageGroupBox.Enabled = enabledDocStorage;
            }
            ShowHideServerPath(show);
            LoadTsdImage();
            CheckSetupAvaibility();
            // SelectedItem is null when the text was typed rather than picked, so the panels stay
            // disabled for names not in the list.
            if (presetsBox.SelectedItem != null)
            {
                notFoundDeviceLabel.Visible = false;
                advPropsPanel.Enabled = true;
                simplePropsPanel.Enabled = true;
                advOpsButton.Enabled = true;
            }
            else
            {
                advPropsPanel.Enabled = false;
                simplePropsPanel.Enabled = false;
                advOpsButton.Enabled = false;
            }
        }

        private void LoadTsdImage()
        {
            // Looks for Images\<preset>.jpg next to the executable. A missing or unreadable image
            // clears the picture box rather than keeping the previous preset's image.
            if (string.IsNullOrEmpty(presetsBox.Text))
            {
                tsdPictureBox.Image = null;
                return;
            }
            string imagePath = Path.Combine(Application.StartupPath, "Images", presetsBox.Text + ".jpg");
            if(File.Exists(imagePath))
            {
                try
                {
                    tsdPictureBox.Load(imagePath);
                }
                catch
                {
                    tsdPictureBox.Image = null;
                }
            }else
                tsdPictureBox.Image = null;
        }

        private void chooseConfigComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // An entry that is not a ConfigItem opens a folder browser. New folders are inserted
            // before the last entry, so that entry stays at the end of the list.
            if (!(this.chooseConfigComboBox.SelectedItem is ConfigItem))
            {
                FolderBrowserDialog dlg = new FolderBrowserDialog();
                dlg.Description = this.LocalizationResources.GetString("Synchronizer\\Alnotor.Warehouse.CompactClient.Setup\\WebServiceSetupForm.cs:2136");
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The new entry is made with FromServer false, so selecting it loads the
                    // environment file from the chosen folder.
                    ConfigItem otherDirItem = new ConfigItem("", false, dlg.SelectedPath);
                    chooseConfigComboBox.Items.Insert(chooseConfigComboBox.Items.Count - 1, otherDirItem);
                    // Where the insert itself moves the selection onto the new item (Mono), no
                    // event follows, so the handler is run for it here.
                    if (chooseConfigComboBox.SelectedItem == otherDirItem)
                        chooseConfigComboBox_SelectedIndexChanged(sender, e);
                    else
                        chooseConfigComboBox.SelectedItem = otherDirItem;
                }
                else
                {
                    // Cancelling the dialog loads the environment from an empty path and rechecks
                    // whether setup can proceed.
                    LoadCurrentEnvironment("");
                    CheckSetupAvaibility();
                }
            }
            else
            {
                ConfigItem item = chooseConfigComboBox.SelectedItem as ConfigItem;
                // Server items load asynchronously, and LoadServerEnvironment's callback enables
                // the controls. Folder items load at once from the environment file in that
                // folder.
                if (item.FromServer)
                    LoadServerEnvironment();
                else
                {
                    LoadCurrentEnvironment(Path.Combine(item.FullDirPath, "Alnotor.Warehouse.Environment.xml"));
                    CheckSetupAvaibility();
                }
            }
        }
        
        #region Server Environment 
        private void LoadServerEnvironment()
        {
            // Cleared first so nothing uses the old environment while the request runs; the
            // callback fills it in again or leaves it null.
            currentEnvironment = null;
            loadConfigCircle.BringToFront();
            loadConfigCircle.Visible = true;
            // The combo box stays disabled until the callback runs, which prevents a second
            // request from starting while one is pending.
            chooseConfigComboBox.Enabled = false;
            // Stored in the field because the callback has to call EndGetEnvironment on the same
            // proxy that began the call.
            service = CreateServerConnection();
            service.BeginGetEnvironment(new AsyncCallback(EndLoadEnvironmentFromServerAsync), null);
        }
        /// <summary>
        /// The callback arrives on a worker thread, so controls are updated through Invoke. An
        /// exception from EndGetEnvironment is logged, and the finally block then takes the
        /// empty-environment path.
        /// </summary>
        private void EndLoadEnvironmentFromServerAsync(IAsyncResult res)
        {
            // Invoke blocks the worker thread until the delegate has run on the UI thread.
            this.Invoke(new ThreadStart(delegate{
                try
                {
                    currentEnvironment = service.EndGetEnvironment(res);
                }
                catch (Exception ex)
                {
                    Log.Write("Не удалось загрузить конфигурацию с сервера", ex);
                }
                finally
                {
                    loadConfigCircle.SendToBack();
                    loadConfigCircle.Visible = false;
                    chooseConfigComboBox.Enabled = true;

                    // A null environment, whether from an error or from an empty reply, takes the
                    // empty-environment path and ClearSetupAvaibility runs; otherwise the panels
                    // are enabled and the list is filled.
                    if (currentEnvironment != null)
                    {
                        notFoundDeviceLabel.Visible = false;
                        advPropsPanel.Enabled = true;
                        simplePropsPanel.Enabled = true;
                        advOpsButton.Enabled = true; 

                        FillEnvironmentComboBox(currentEnvironment);
                    }
                    // если пустой список конфигов
                    else
                    {
                        currentEnvironment = null;
                        ClearSetupAvaibility();
                    }
                }
            }));
        }
        #endregion
    }
}
