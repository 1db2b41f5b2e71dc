// Stand-in for CeAppMgr.exe, the desktop installer that ActiveSync provides: it installs the cabinets
// that its ini files name on the stand-in terminal (System.Devices), as the terminal itself would
// from each cabinet's _setup.xml.
using System;
using System.Collections.Generic;
using System.Devices;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Deployment.Compression.Cab;
using Microsoft.Win32;

namespace CeAppMgr
{
    /// <summary>
    /// CeAppMgr.exe "a.ini" ["b.ini" ...] installs every cabinet the ini files name; exit code 1 when
    /// installed, 2 when not. CeAppMgr.exe --register writes its path where ActiveSync keeps it.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "--register")
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE"))
                    key.SetValue("", typeof(Program).Assembly.Location);
                return 0;
            }

            try
            {
                RemoteDevice device = new RemoteDeviceManager().Devices.FirstConnectedDevice;
                if (device == null)
                    throw new IOException("Терминал не подключен");

                foreach (string ini in args)
                {
                    foreach (string cab in CabFiles(ini))
                        Install(device, Path.Combine(Path.GetDirectoryName(Path.GetFullPath(ini)), cab));
                }

                return 1;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("CeAppMgr: " + ex.Message);
                return 2;
            }
        }

        /// <summary>The CabFiles of the section that [CEAppManager] Component names.</summary>
        private static IEnumerable<string> CabFiles(string ini)
        {
            Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> section = null;
            foreach (string line in File.ReadAllLines(ini).Select(l => l.Trim()))
            {
                int eq = line.IndexOf('=');
                if (line.StartsWith("["))
                    sections[line.Trim('[', ']')] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                else if (eq > 0 && section != null)
                    section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }

            string component = sections["CEAppManager"]["Component"];
            return sections[component]["CabFiles"].Split(',').Select(c => c.Trim());
        }

        /// <summary>
        /// Unpacks the cabinet and carries out its _setup.xml: the FileOperation folders and their
        /// extracted files, the Registry values, InstallDir under HKLM\SOFTWARE\Apps\AppName, and an
        /// uninstall file (UTF-16, a FileOperation deleting each file) named by the value Uninstall
        /// under HKLM\Security\AppInstall\AppName.
        /// </summary>
        private static void Install(RemoteDevice device, string cab)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            new CabInfo(cab).Unpack(dir);
            try
            {
                XmlDocument setup = new XmlDocument();
                setup.Load(Path.Combine(dir, "_setup.xml"));
                string appName = setup.SelectSingleNode("//characteristic[@type='Install']/parm[@name='AppName']/@value").Value;
                string installDir = Expand(setup.SelectSingleNode("//characteristic[@type='Install']/parm[@name='InstallDir']/@value").Value);

                XmlDocument uninstall = new XmlDocument();
                XmlElement operations = Characteristic(uninstall.AppendChild(uninstall.CreateElement("wap-provisioningdoc")), "FileOperation");
                foreach (XmlElement folder in setup.SelectNodes("//characteristic[@type='FileOperation']/characteristic"))
                {
                    string folderPath = Expand(folder.GetAttribute("type"));
                    device.CreateDirectory(folderPath);
                    foreach (XmlElement file in folder.SelectNodes("characteristic[characteristic/@type='Extract']"))
                    {
                        string target = folderPath + @"\" + file.GetAttribute("type");
                        string source = file.SelectSingleNode("characteristic/parm[@name='Source']/@value").Value;
                        device.CopyFileToDevice(Path.Combine(dir, source), target, true);
                        XmlElement entry = Characteristic(operations, target);
                        entry.SetAttribute("translation", "install");
                        Characteristic(entry, "Delete");
                    }
                }

                foreach (XmlElement key in setup.SelectNodes("//characteristic[@type='Registry']/characteristic"))
                {
                    string path = key.GetAttribute("type");
                    int slash = path.IndexOf('\\');
                    using (RemoteDevice.DeviceRegistryKey regKey = Hive(device, path.Substring(0, slash)).CreateSubKey(path.Substring(slash + 1)))
                    {
                        foreach (XmlElement parm in key.SelectNodes("parm"))
                        {
                            string value = Expand(parm.GetAttribute("value"));
                            // Only the datatype "integer" becomes a number here. Windows CE setup
                            // XML also has binary and multiplestring registry values, which this
                            // stub stores as plain strings.
                            if (parm.GetAttribute("datatype") == "integer")
                                regKey.SetValue(parm.GetAttribute("name"), int.Parse(value));
                            else
                                regKey.SetValue(parm.GetAttribute("name"), value);
                        }
                    }
                }

                using (RemoteDevice.DeviceRegistryKey regKey = device.DeviceRegistryLocalMachine.CreateSubKey(@"SOFTWARE\Apps\" + appName))
                    regKey.SetValue("InstallDir", installDir);

                string local = Path.Combine(dir, "uninstall.xml");
                string remote = @"\Windows\AppMgr\" + appName + ".xml";
                XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UnicodeEncoding(false, false), OmitXmlDeclaration = true };
                using (XmlWriter writer = XmlWriter.Create(local, settings))
                    uninstall.Save(writer);
                device.CreateDirectory(@"\Windows\AppMgr");
                device.CopyFileToDevice(local, remote, true);
                using (RemoteDevice.DeviceRegistryKey regKey = device.DeviceRegistryLocalMachine.CreateSubKey(@"Security\AppInstall\" + appName))
                    regKey.SetValue("Uninstall", remote);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>The terminal's folders for the CE path macros.</summary>
        private static string Expand(string value)
        {
            // Only %CE1% and %CE2% are mapped. Windows CE setup also knows further macros, such as
            // %CE5% and %InstallDir%, which this stub leaves as written.
            return value.Replace("%CE1%", @"\Program Files").Replace("%CE2%", @"\Windows");
        }

        private static RemoteDevice.DeviceRegistryKey Hive(RemoteDevice device, string name)
        {
            switch (name)
            {
                case "HKLM": return device.DeviceRegistryLocalMachine;
                case "HKCU": return device.DeviceRegistryCurrentUser;
                case "HKCR": return device.DeviceRegistryClassesRoot;
                default: throw new InvalidDataException("Неизвестная ветка реестра " + name);
            }
        }

        private static XmlElement Characteristic(XmlNode parent, string type)
        {
            XmlElement element = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement("characteristic"));
            element.SetAttribute("type", type);
            return element;
        }
    }
}
