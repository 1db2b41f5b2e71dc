/*
 * Loads an application configuration XML file, or starts an empty <configuration> root when no
 * file exists at the path, and wraps each element child of the root as a section of key/value
 * <add> entries. Sections are views over the one live XmlDocument, so setting an entry through a
 * section's indexer edits that document at once. Nothing reaches disk until SaveDocument writes
 * the whole document back to the same path. Join copies the entries of a section, possibly one
 * from another instance, into the section of the same name here.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Special.Configuration
{
    /// <summary>
    /// Файл конфигурации (.exe.config): секции из элементов &lt;add key value/&gt;
    /// под &lt;configuration&gt;. Остальной XML файла сохраняется как был.
    /// </summary>
    public class ConfigurationFile
    {
        private readonly string path;
        private readonly XmlDocument document = new XmlDocument();

        public ConfigurationFile(string path)
        {
            this.path = path;
            if (File.Exists(path))
                document.Load(path);
            else
                document.AppendChild(document.CreateElement("configuration"));

            Sections = new List<ConfigurationSettingsSection>();
            // Every element child of the root becomes a section, whatever it holds; comments and
            // text nodes are skipped.
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node is XmlElement)
                    Sections.Add(new ConfigurationSettingsSection((XmlElement)node));
            }
            // GetSection adds an empty appSettings element to the document when the file has none,
            // so AppSettings is never null. That element is written to disk only on SaveDocument.
            AppSettings = GetSection("appSettings");
        }

        public List<ConfigurationSettingsSection> Sections { get; }

        public ConfigurationSettingsSection AppSettings { get; }

        /// <summary>
        /// Sets every key of the given section (which may come from another file) into this
        /// file's section of the same name.
        /// </summary>
        public void Join(ConfigurationSettingsSection section)
        {
            // Keys missing here are appended and keys present here take the other section's value.
            // Keys found only here stay. When the source repeats a key, its last value wins.
            ConfigurationSettingsSection own = GetSection(section.Name);
            foreach (XmlElement add in section.Entries())
                own[add.GetAttribute("key")] = add.GetAttribute("value");
        }

        public void SaveDocument()
        {
            document.Save(path);
        }

        private ConfigurationSettingsSection GetSection(string name)
        {
            // Names are compared case-sensitively, and the first section with the name is taken. A
            // later element of the same name is never reached through here.
            ConfigurationSettingsSection section = Sections.Find(s => s.Name == name);
            if (section == null)
            {
                XmlElement element = document.CreateElement(name);
                document.DocumentElement.AppendChild(element);
                section = new ConfigurationSettingsSection(element);
                Sections.Add(section);
            }
            return section;
        }

        public class ConfigurationSettingsSection
        {
            private readonly XmlElement element;

            internal ConfigurationSettingsSection(XmlElement element)
            {
                this.element = element;
            }

            public string Name
            {
                get { return element.Name; }
            }

            /// <summary>
            /// Value of the key, "" when missing; setting adds the key or updates it.
            /// </summary>
            public string this[string key]
            {
                get
                {
                    XmlElement add = Find(key);
                    // A key with no value attribute also reads as "", because GetAttribute gives
                    // "" for a missing attribute. The two cases can't be told apart.
                    return add == null ? "" : add.GetAttribute("value");
                }
                set
                {
                    XmlElement add = Find(key);
                    if (add == null)
                    {
                        add = element.OwnerDocument.CreateElement("add");
                        add.SetAttribute("key", key);
                        element.AppendChild(add);
                    }
                    add.SetAttribute("value", value);
                }
            }

            internal IEnumerable<XmlElement> Entries()
            {
                foreach (XmlNode node in element.ChildNodes)
                {
                    XmlElement add = node as XmlElement;
                    // Only <add> children count; any other element, such as <remove> or <clear>,
                    // stays in place and is ignored.
                    if (add != null && add.Name == "add")
                        yield return add;
                }
            }

            private XmlElement Find(string key)
            {
                foreach (XmlElement add in Entries())
                {
                    // Keys match case-sensitively and the first matching <add> wins. A later
                    // duplicate of the key is neither read nor updated.
                    if (add.GetAttribute("key") == key)
                        return add;
                }
                return null;
            }
        }
    }
}
