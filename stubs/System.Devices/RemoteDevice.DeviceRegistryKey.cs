// Stand-in for System.Devices.RemoteDevice.DeviceRegistryKey (the desktop library that reaches a
// Windows CE terminal over ActiveSync): the terminal's registry is the file DEVICE_DIR/registry.xml.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace System.Devices
{
    public partial class RemoteDevice
    {
        // A key of the terminal's registry. The whole registry is one file, DEVICE_DIR/registry.xml:
        //   <registry><key name="HKEY_LOCAL_MACHINE"><key name="Software">
        //     <value name="n" type="string|dword|binary|multi" data="..."/>
        // (a multi value holds <string data="..."/> items instead of data). Key and value names match
        // in any letter case. The installer stand-in writes the same file from its own process, so every
        // call reads it afresh and writes it back after a change; the object keeps only the key's path.
        public class DeviceRegistryKey : IDisposable
        {
            readonly string path;

            internal DeviceRegistryKey(string path)
            {
                this.path = path;
            }

            /// <summary>The subkey, or null when it is missing.</summary>
            public DeviceRegistryKey OpenSubKey(string name)
            {
                string sub = path + @"\" + name;
                return Find(Load(), sub, false) != null ? new DeviceRegistryKey(sub) : null;
            }

            /// <summary>Opens the subkey, creating it and the keys above it when missing.</summary>
            public DeviceRegistryKey CreateSubKey(string name)
            {
                string sub = path + @"\" + name;
                XmlDocument doc = Load();
                Find(doc, sub, true);
                Save(doc);
                return new DeviceRegistryKey(sub);
            }

            public object GetValue(string name, object defaultValue)
            {
                XmlElement value = Named(Find(Load(), path, false), "value", name);
                if (value == null)
                    return defaultValue;

                string data = value.GetAttribute("data");
                switch (value.GetAttribute("type"))
                {
                    case "dword":
                        return int.Parse(data, CultureInfo.InvariantCulture);
                    case "binary":
                        return Convert.FromBase64String(data);
                    case "multi":
                        return value.ChildNodes.OfType<XmlElement>().Select(e => e.GetAttribute("data")).ToArray();
                    default:
                        return data;
                }
            }

            /// <summary>Stores a string, string[], int or byte[]; any other value is stored as its
            /// ToString(), as the Windows registry does.</summary>
            public void SetValue(string name, object value)
            {
                XmlDocument doc = Load();
                XmlElement key = Find(doc, path, true);
                XmlElement element = Named(key, "value", name) ?? (XmlElement)key.AppendChild(doc.CreateElement("value"));
                element.RemoveAll();
                element.SetAttribute("name", name);
                if (value is int)
                {
                    element.SetAttribute("type", "dword");
                    element.SetAttribute("data", ((int)value).ToString(CultureInfo.InvariantCulture));
                }
                else if (value is byte[])
                {
                    element.SetAttribute("type", "binary");
                    element.SetAttribute("data", Convert.ToBase64String((byte[])value));
                }
                else if (value is string[])
                {
                    element.SetAttribute("type", "multi");
                    foreach (string item in (string[])value)
                        ((XmlElement)element.AppendChild(doc.CreateElement("string"))).SetAttribute("data", item);
                }
                else
                {
                    element.SetAttribute("type", "string");
                    element.SetAttribute("data", value.ToString());
                }

                Save(doc);
            }

            /// <summary>Deletes the value; throws when it is missing.</summary>
            public void DeleteValue(string name)
            {
                XmlDocument doc = Load();
                XmlElement element = Named(Find(doc, path, false), "value", name);
                if (element == null)
                    throw new ArgumentException(string.Format("Значение {0} не найдено в разделе {1}", name, path));

                element.ParentNode.RemoveChild(element);
                Save(doc);
            }

            public string[] GetValueNames()
            {
                XmlElement key = Find(Load(), path, false);
                if (key == null)
                    return new string[0];

                return key.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "value").Select(e => e.GetAttribute("name")).ToArray();
            }

            public void Dispose()
            {
                // Nothing is held open between calls.
            }

            static string FileName
            {
                get { return Path.Combine(DeviceDir, "registry.xml"); }
            }

            static XmlDocument Load()
            {
                XmlDocument doc = new XmlDocument();
                if (File.Exists(FileName))
                    doc.Load(FileName);
                else
                    doc.AppendChild(doc.CreateElement("registry"));
                return doc;
            }

            static void Save(XmlDocument doc)
            {
                doc.Save(FileName);
            }

            /// <summary>The element of the key at keyPath ("HIVE\A\B"), creating missing keys when
            /// create is set; otherwise null when a key is missing.</summary>
            static XmlElement Find(XmlDocument doc, string keyPath, bool create)
            {
                XmlElement key = doc.DocumentElement;
                foreach (string name in keyPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    XmlElement sub = Named(key, "key", name);
                    if (sub == null)
                    {
                        if (!create)
                            return null;
                        sub = (XmlElement)key.AppendChild(doc.CreateElement("key"));
                        sub.SetAttribute("name", name);
                    }

                    key = sub;
                }

                return key;
            }

            /// <summary>The child "key" or "value" element with the name in any letter case, or null.</summary>
            static XmlElement Named(XmlElement parent, string kind, string name)
            {
                return parent == null ? null : parent.ChildNodes.OfType<XmlElement>().FirstOrDefault(
                    e => e.Name == kind && string.Equals(e.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
