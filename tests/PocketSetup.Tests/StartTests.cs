/*
 * Drives a MainForm through a terminal connect and disconnect cycle, checking which panel shows at
 * each stage and that three security policy values are set on the connected device once the main
 * panel appears.
 */
using System.Devices;
using System.IO;
using System.Windows.Forms;
using Alnotor.PocketSetup;
using Xunit;

namespace PocketSetup.Tests
{
    public class StartTests
    {
        [Fact]
        public void WaitPanelUntilTerminalConnectsThenMainPanelWithSecurityFlags()
        {
            using (Terminal terminal = new Terminal(false))
            using (MainForm form = new MainForm())
            {
                form.Show();
                Panel waitPanel = FormTester.Get<Panel>(form, "waitPanel");
                Panel mainPanel = FormTester.Get<Panel>(form, "mainPanel");
                // The pump is expected to return false here, so the form must not reach mainPanel
                // while the terminal is not yet connected.
                Assert.False(FormTester.Pump(() => mainPanel.Visible, 1500));
                Assert.True(waitPanel.Visible);

                terminal.Connect();
                Assert.True(FormTester.Pump(() => mainPanel.Visible, 5000));
                Assert.False(waitPanel.Visible);
                // Reads the policy key from the first connected device; the default of 0 for a
                // missing value makes every assertion fail.
                using (RemoteDeviceManager rapi = new RemoteDeviceManager())
                using (RemoteDevice.DeviceRegistryKey key = rapi.Devices.FirstConnectedDevice.DeviceRegistryLocalMachine.OpenSubKey(@"Security\Policies\Policies"))
                {
                    Assert.Equal(1, key.GetValue("00001001", 0));
                    Assert.Equal(16, key.GetValue("00001005", 0));
                    Assert.Equal(1, key.GetValue("0000101a", 0));
                }

                // The test relies on deleting the terminal's directory to end the connection,
                // after which the form must fall back to waitPanel.
                Directory.Delete(terminal.Dir, true);
                Assert.True(FormTester.Pump(() => waitPanel.Visible, 5000));
                Assert.False(mainPanel.Visible);
            }
        }
    }
}
