// Stand-in for Microsoft.Deployment.Compression.Cab.CabInfo (the cabinet library that needs Windows'
// cabinet.dll): the work is handed to Debian's gcab command.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Microsoft.Deployment.Compression.Cab
{
    /// <summary>A cabinet file, packed and unpacked by gcab.</summary>
    public class CabInfo
    {
        readonly string path;

        public CabInfo(string path)
        {
            this.path = Path.GetFullPath(path);
        }

        /// <summary>Extracts every file into the folder (made when missing).</summary>
        public void Unpack(string destDirectory)
        {
            Gcab(null, "-x -C " + Quote(destDirectory) + " " + Quote(path));
        }

        /// <summary>
        /// Packs sourceFileNames[i] of sourceDirectory as fileNames[i], in the order given, replacing
        /// the cabinet. gcab stores a file under the name it is given, so the files are first copied
        /// under their cabinet names into a scratch folder. The progress handler is not raised: gcab
        /// packs in one run.
        /// </summary>
        public void PackFiles(string sourceDirectory, IList<string> sourceFileNames, IList<string> fileNames, CompressionLevel compLevel, EventHandler progressHandler)
        {
            string stage = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(stage);
            try
            {
                StringBuilder args = new StringBuilder(compLevel == CompressionLevel.None ? "-c " : "-c -z ").Append(Quote(path));
                for (int i = 0; i < fileNames.Count; i++)
                {
                    File.Copy(Path.Combine(sourceDirectory, sourceFileNames[i]), Path.Combine(stage, fileNames[i]));
                    args.Append(' ').Append(Quote(fileNames[i]));
                }

                Gcab(stage, args.ToString());
            }
            finally
            {
                Directory.Delete(stage, true);
            }
        }

        static string Quote(string s)
        {
            return "\"" + s + "\"";
        }

        /// <summary>Runs gcab; a failing run throws with its error output.</summary>
        static void Gcab(string workingDirectory, string arguments)
        {
            ProcessStartInfo psi = new ProcessStartInfo("gcab", arguments);
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            psi.WorkingDirectory = workingDirectory ?? "";
            using (Process p = Process.Start(psi))
            {
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new IOException("gcab " + arguments + ": " + error.Trim());
            }
        }
    }
}
