// Stand-in for System.Devices.RemoteDevice (the desktop library that reaches a Windows CE terminal
// over ActiveSync): the terminal's file system is the folder named by the environment variable DEVICE_DIR.
using System;
using System.IO;
using System.Linq;

namespace System.Devices
{
    /// <summary>
    /// A connected terminal. Device path \A\B is DEVICE_DIR/A/B; '\' and '/' both separate, and names
    /// match in any letter case, as on CE. CreateProcess and Invoke run no CE code: they append a line
    /// to DEVICE_DIR/device.log.
    /// </summary>
    public partial class RemoteDevice : IDisposable
    {
        internal RemoteDevice()
        {
        }

        /// <summary>The terminal folder, read at each call (tests change it at run time).</summary>
        internal static string DeviceDir
        {
            get { return Environment.GetEnvironmentVariable("DEVICE_DIR"); }
        }

        public DeviceRegistryKey DeviceRegistryClassesRoot
        {
            get { return new DeviceRegistryKey("HKEY_CLASSES_ROOT"); }
        }

        public DeviceRegistryKey DeviceRegistryCurrentUser
        {
            get { return new DeviceRegistryKey("HKEY_CURRENT_USER"); }
        }

        public DeviceRegistryKey DeviceRegistryLocalMachine
        {
            get { return new DeviceRegistryKey("HKEY_LOCAL_MACHINE"); }
        }

        public DeviceRegistryKey DeviceRegistryUsers
        {
            get { return new DeviceRegistryKey("HKEY_USERS"); }
        }

        /// <summary>True for an existing file or folder.</summary>
        public bool DeviceFileExists(string deviceFile)
        {
            string local = LocalPath(deviceFile);
            return File.Exists(local) || Directory.Exists(local);
        }

        public void CopyFileToDevice(string localFile, string deviceFile, bool overwrite)
        {
            File.Copy(localFile, LocalPath(deviceFile), overwrite);
        }

        public void CopyFileFromDevice(string localFile, string deviceFile, bool overwrite)
        {
            File.Copy(LocalPath(deviceFile), localFile, overwrite);
        }

        /// <summary>Copies a file within the terminal.</summary>
        public void CopyFile(string existingFile, string newFile, bool overwrite)
        {
            File.Copy(LocalPath(existingFile), LocalPath(newFile), overwrite);
        }

        public string GetFolderPath(SpecialFolder folder)
        {
            // Startup, the only folder asked for, is \Windows\Startup on CE.
            return @"\Windows\Startup";
        }

        /// <summary>Writes a CE shortcut file: the text "length of target#target".</summary>
        public void CreateShortcut(string shortcutFile, string target)
        {
            File.WriteAllText(LocalPath(shortcutFile), target.Length + "#" + target);
        }

        public void DeleteFile(string deviceFile)
        {
            File.Delete(LocalPath(deviceFile));
        }

        public void CreateDirectory(string deviceFolder)
        {
            Directory.CreateDirectory(LocalPath(deviceFolder));
        }

        /// <summary>Names (without folder) of the files and subfolders that match the pattern.</summary>
        public string[] GetFiles(string deviceFolder, string pattern)
        {
            return Directory.GetFileSystemEntries(LocalPath(deviceFolder), pattern).Select(Path.GetFileName).ToArray();
        }

        public FileAttributes GetFileAttributes(string deviceFile)
        {
            return File.GetAttributes(LocalPath(deviceFile));
        }

        public void SetFileAttributes(string deviceFile, FileAttributes attributes)
        {
            File.SetAttributes(LocalPath(deviceFile), attributes);
        }

        public ulong GetFileSize(string deviceFile)
        {
            return (ulong)new FileInfo(LocalPath(deviceFile)).Length;
        }

        public void CreateProcess(string applicationName, string commandLine, ProcessCreationFlags creationFlags, bool inheritHandles, object processInformation)
        {
            Log("CreateProcess", applicationName, commandLine);
        }

        public void Invoke(string dll, string function)
        {
            Log("Invoke", dll, function);
        }

        public void Dispose()
        {
            // Nothing is held open between calls.
        }

        /// <summary>Appends "action file argument" to DEVICE_DIR/device.log, the file with '\' only.</summary>
        internal static void Log(string action, string deviceFile, string argument)
        {
            string line = action + " " + deviceFile.Replace('/', '\\') + (string.IsNullOrEmpty(argument) ? "" : " " + argument);
            File.AppendAllText(Path.Combine(DeviceDir, "device.log"), line + "\n");
        }

        /// <summary>The local path of a device path; each name that is not there as written is
        /// looked up in any letter case.</summary>
        static string LocalPath(string devicePath)
        {
            string local = DeviceDir;
            foreach (string name in devicePath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string exact = Path.Combine(local, name);
                if (Directory.Exists(local) && !File.Exists(exact) && !Directory.Exists(exact))
                {
                    exact = Directory.GetFileSystemEntries(local).FirstOrDefault(
                        e => string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase)) ?? exact;
                }

                local = exact;
            }

            return local;
        }
    }
}
