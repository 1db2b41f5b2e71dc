/*
 * Wraps a full directory path and shows only its last segment as text, while keeping the complete
 * path available.
 */
using System.IO;

namespace Alnotor.PocketSetup
{
    public class DirItem
    {
        private string fullDirPath;

        public DirItem(string fullDirPath)
        {
            this.fullDirPath = fullDirPath;
        }

        public string FullDirPath
        {
            get { return fullDirPath; }
        }

        public override string ToString()
        {
            // Takes the text after the last separator, so C:\Apps\Tools gives Tools, and a path
            // ending in a separator gives an empty name.
            return Path.GetFileName(fullDirPath);
        }
    }
}
