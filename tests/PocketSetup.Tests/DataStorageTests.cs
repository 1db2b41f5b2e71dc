/*
 * Tests the web service check and the loading of a configuration from the server, against a real
 * DataStorageServer.exe run under mono. Server picks a free loopback port, writes its own
 * environment file, starts the process and returns only once the port accepts a TCP connection;
 * Dispose kills the process and deletes the file. Loading from the server runs in the background,
 * so the tests wait for label text through FormTester.Pump, up to 10000 each time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Alnotor.PocketSetup;
using MRG.Controls.UI;
using Xunit;

namespace PocketSetup.Tests
{
    public class DataStorageTests
    {
        [Fact]
        public void CheckConnectionReportsSuccessThenTheErrorWithTheServerStopped()
        {
            // The form is not started connected; only the check handler is called, directly
            // through FormTester.Call.
            using (MainForm form = new MainForm())
            {
                using (Server server = new Server())
                using (MessageBoxes boxes = new MessageBoxes())
                {
                    // webServiceUrlTextBox is a ComboBox; the address is host and port only, with
                    // no scheme.
                    FormTester.Get<ComboBox>(form, "webServiceUrlTextBox").Text = server.Address;
                    FormTester.Call(form, "checkConnectionButton_Click", null, EventArgs.Empty);
                    Assert.Equal(new[] { "Проверка прошла успешно." }, boxes.Texts);
                }
                // By now the server's using block has ended, so the process is killed and the same
                // address refuses the connection; exactly one error box is expected.
                using (MessageBoxes boxes = new MessageBoxes())
                {
                    FormTester.Call(form, "checkConnectionButton_Click", null, EventArgs.Empty);
                    Assert.StartsWith("Не удалось выполнить соединение с Web-сервисом. Ошибка: ", Assert.Single(boxes.Texts));
                }
            }
        }

        [Fact]
        public void ServerItemLoadsAndSavesTheServersEnvironmentAndAChangedAddressWithNoServerClearsIt()
        {
            string files = FormTester.Beside("Files");
            // Whether Files existed decides the cleanup in finally: a Files folder made by this
            // test is removed whole, otherwise only its Server subfolder is.
            bool hadFiles = Directory.Exists(files);
            try
            {
                using (Server server = new Server())
                using (new Terminal())
                using (MainForm form = FormTester.StartConnected())
                {
                    ComboBox address = FormTester.Get<ComboBox>(form, "webServiceUrlTextBox");
                    ComboBox configs = FormTester.Get<ComboBox>(form, "chooseConfigComboBox");
                    Label author = FormTester.Get<Label>(form, "configAuthorLabel");
                    address.Text = server.Address;
                    // Picks the server item; should several items come from the server, the last
                    // one stays selected.
                    foreach (object item in configs.Items)
                    {
                        if (item is ConfigItem && ((ConfigItem)item).FromServer) configs.SelectedItem = item;
                    }
                    // The loading circle is visible right after the selection, before any pumping,
                    // because loading has not finished yet.
                    Assert.True(FormTester.Get<LoadingCircle>(form, "loadConfigCircle").Visible);

                    Assert.True(FormTester.Pump(() => author.Text == "Петров", 10000));
                    Assert.Equal(new DateTime(2026, 11, 5).ToLongDateString(), FormTester.Get<Label>(form, "configDateLabel").Text);
                    Assert.Equal("Склад 2", FormTester.Get<Label>(form, "configDescrLabel").Text);
                    // The circle is hidden again once loading has finished.
                    Assert.False(FormTester.Get<LoadingCircle>(form, "loadConfigCircle").Visible);
                    // The loaded environment is also saved under Files/Server.
                    Assert.Contains("<OwnerUserName>Петров</OwnerUserName>", File.ReadAllText(Path.Combine(files, "Server", "Alnotor.Warehouse.Environment.xml")));

                    // FreePort gives a port nothing listens on; the Leave handler is called
                    // directly, since no focus change happens in the test.
                    address.Text = "127.0.0.1:" + Server.FreePort();
                    FormTester.Call(form, "webServiceUrlTextBox_Leave", null, EventArgs.Empty);
                    // Loading from the new address fails, so the author shows the not-loaded text
                    // and setup is disabled.
                    Assert.True(FormTester.Pump(() => author.Text == "не удалось загрузить", 10000));
                    Assert.False(FormTester.Get<Button>(form, "setupButton").Enabled);
                }
            }
            finally
            {
                if (Directory.Exists(files)) Directory.Delete(hadFiles ? Path.Combine(files, "Server") : files, true);
            }
        }

        /// <summary>
        /// The DataStorage stand-in, started on a free loopback port with its own environment file.
        /// </summary>
        private sealed class Server : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so the port and the empty temp
            /// file exist before the process starts.
            /// </summary>
            private readonly int port = FreePort();
            private readonly string file = Path.GetTempFileName();
            private readonly Process process;

            public string Address => "127.0.0.1:" + port;

            public Server()
            {
                File.WriteAllText(file, "<Environment><OwnerUserName>Петров</OwnerUserName><LastUpdate>2026-11-05T08:30:00</LastUpdate><Comment>Склад 2</Comment></Environment>");
                // The path and the file are quoted in case they contain spaces; the port is passed
                // as the second argument.
                process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", FormTester.Beside("DataStorageServer.exe"), port, file)) { UseShellExecute = false });
                // Polls the port every 100 ms; on the attempt with i equal to 100, the 101st, the
                // last SocketException is rethrown, about ten seconds after the start.
                for (int i = 0; ; i++)
                {
                    try
                    {
                        // The probe connection is closed at once; it only proves that the server
                        // is listening.
                        new TcpClient("127.0.0.1", port).Close();
                        return;
                    }
                    catch (SocketException)
                    {
                        if (i == 100) throw;
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }

            /// <summary>
            /// Port 0 lets the system choose a free loopback port; the listener is stopped so that
            /// the port can be given to the server.
            /// </summary>
            public static int FreePort()
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return port;
            }

            public void Dispose()
            {
                // WaitForExit makes sure the process has ended before its environment file is
                // deleted.
                process.Kill();
                process.WaitForExit();
                File.Delete(file);
            }
        }
    }
}
