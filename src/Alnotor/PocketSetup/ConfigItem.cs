/*
 * A list entry over a directory path that also holds a display name and a flag for whether it came
 * from a server.
 */
namespace Alnotor.PocketSetup
{
    /// <summary>
    /// Элемент списка конфигураций: папка с конфигурацией или сервер.
    /// </summary>
    public class ConfigItem : DirItem
    {
        private string name;
        private bool fromServer;

        public ConfigItem(string name, bool fromServer, string fullDirPath)
            : base(fullDirPath)
        {
            this.name = name;
            this.fromServer = fromServer;
        }

        public bool FromServer
        {
            get { return fromServer; }
        }

        public override string ToString()
        {
            // A null or empty name falls back to the base class text.
            if (!string.IsNullOrEmpty(name)) return name;
            return base.ToString();
        }
    }
}
