using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Alnotor.PocketSetup;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PocketSetup.Tests
{
    /// <summary>
    /// Drives MainForm as the program builds it: its private controls, handlers and methods are
    /// reached by name, and the message loop is pumped on the test's thread.
    /// </summary>
    internal static class FormTester
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        public static T Get<T>(object form, string field)
        {
            return (T)form.GetType().GetField(field, Private).GetValue(form);
        }

        public static object Call(object form, string method, params object[] args)
        {
            try
            {
                return form.GetType().GetMethod(method, Private | BindingFlags.Static).Invoke(form, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Pumps the message loop until the condition holds; false when it did not within the time.
        /// </summary>
        public static bool Pump(Func<bool> until, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!until())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// A new MainForm, shown, once the timer has found the connected terminal.
        /// </summary>
        public static MainForm StartConnected()
        {
            MainForm form = new MainForm();
            form.Show();
            Assert.True(Pump(() => Get<Panel>(form, "mainPanel").Visible, 5000));
            return form;
        }

        /// <summary>
        /// Path beside PocketSetup.exe, where the program looks for its data.
        /// </summary>
        public static string Beside(string name)
        {
            return Path.Combine(Application.StartupPath, name);
        }
    }

    /// <summary>
    /// Answers the message boxes shown while it lives, in order (OK when the list is used up),
    /// and keeps their texts.
    /// </summary>
    internal sealed class MessageBoxes : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Queue<DialogResult> answers;
        private readonly Timer timer = new Timer();

        public MessageBoxes(params DialogResult[] answers)
        {
            this.answers = new Queue<DialogResult>(answers);
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms)
                {
                    if (box.GetType().Name != "MessageBoxForm" || !box.Visible) continue;
                    Texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    box.DialogResult = this.answers.Count > 0 ? this.answers.Dequeue() : DialogResult.OK;
                    return;
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    /// <summary>
    /// A stand-in terminal: a new folder named by DEVICE_DIR, with the folders a terminal has.
    /// </summary>
    internal sealed class Terminal : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "terminal-" + Guid.NewGuid().ToString("N"));

        public Terminal(bool connected = true)
        {
            System.Environment.SetEnvironmentVariable("DEVICE_DIR", Dir);
            if (connected) Connect();
        }

        public void Connect()
        {
            Directory.CreateDirectory(Path.Combine(Dir, "Windows", "Startup"));
        }

        public string File(string devicePath)
        {
            return Path.Combine(Dir, devicePath.TrimStart('\\').Replace('\\', '/'));
        }

        public void Dispose()
        {
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
        }
    }
}
