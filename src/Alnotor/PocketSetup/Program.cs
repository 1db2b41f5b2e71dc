using System;
using System.IO;
using System.Windows.Forms;

namespace Alnotor.PocketSetup
{
    static class Program
    {
        /// <summary>
        /// Точка входа: журнал рядом с программой, затем главная форма.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Log.Initialize(Path.Combine(Application.StartupPath, "PocketSetup.log"));
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
