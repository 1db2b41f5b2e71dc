/*
 * Appends one timestamped line per message to a single file. Initialize sets the path and records
 * a start line. Any Write before that returns with no effect. A static lock serializes the appends
 * inside this process.
 */
using System;
using System.IO;

namespace Alnotor
{
    /// <summary>
    /// Журнал программы: датированные строки дописываются в один файл. Until Initialize is
    /// called nothing is written.
    /// </summary>
    public static class Log
    {
        private static readonly object sync = new object();
        private static string fileName;

        public static bool IsInitialized
        {
            get { return fileName != null; }
        }

        public static void Initialize(string logFile)
        {
            // Calling Initialize again sends later lines to the new file.
            fileName = logFile;
            Write("Запуск программы");
        }

        public static void Write(string message)
        {
            if (!IsInitialized) return;
            lock (sync)
            {
                // Each line is the local time as yyyy-MM-dd HH:mm:ss, a space, the message and a
                // newline.
                File.AppendAllText(fileName, String.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
        }

        public static void Write(string message, Exception ex)
        {
            // The exception's ToString text includes its type, message and stack trace.
            Write(message + ": " + ex);
        }

        public static void Write(Exception ex)
        {
            Write(ex.ToString());
        }
    }
}
