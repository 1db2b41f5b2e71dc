/*
 * Tests how MainForm reads the terminal's device code. SetDeviceId writes the DeviceId value under
 * SOFTWARE\Apps\Alnotor MobileSMARTS in the terminal's local-machine registry, and the form is
 * then made to read it again through its click handler or UpdateDeviceCode. The cases are: a code
 * that is shown and copied to the clipboard; no code yet; an id the form rejects as not unique,
 * with copying disabled; and a terminal that is no longer connected, which shows one error box.
 */
using System;
using System.Devices;
using System.Windows.Forms;
using Alnotor.PocketSetup;
using Xunit;

namespace PocketSetup.Tests
{
    public class DeviceCodeTests
    {
        private static void SetDeviceId(string deviceId)
        {
            // FirstConnectedDevice is null unless a terminal is connected, so this helper runs
            // only inside a Terminal block.
            using (RemoteDeviceManager rapi = new RemoteDeviceManager())
            using (RemoteDevice.DeviceRegistryKey key = rapi.Devices.FirstConnectedDevice.DeviceRegistryLocalMachine.CreateSubKey(@"SOFTWARE\Apps\Alnotor MobileSMARTS"))
                key.SetValue("DeviceId", deviceId);
        }

        [Fact]
        public void DeviceCodeIsReadFromTerminalAndCopied()
        {
            using (new Terminal())
            using (MainForm form = FormTester.StartConnected())
            {
                SetDeviceId("0012-3456-789A");
                FormTester.Call(form, "getDeviceCodeButton_Click", null, EventArgs.Empty);
                Assert.Equal("0012-3456-789A", FormTester.Get<TextBox>(form, "deviceCodeTextBox").Text);
                Button copy = FormTester.Get<Button>(form, "copyToBufferButton");
                // The copy button is enabled only once a usable code is shown; the second test
                // asserts the disabled case.
                Assert.True(copy.Enabled);

                FormTester.Call(form, "copyToBufferButton_Click", null, EventArgs.Empty);
                Assert.Equal("0012-3456-789A", Clipboard.GetText());
            }
        }

        [Fact]
        public void CodeNotInstalledNotUniqueOrNoTerminalIsNotShown()
        {
            using (Terminal terminal = new Terminal())
            using (MainForm form = FormTester.StartConnected())
            {
                TextBox code = FormTester.Get<TextBox>(form, "deviceCodeTextBox");
                // No DeviceId has been written yet, so the form shows the text for a program that
                // is not installed.
                Assert.StartsWith("Код не получен! Установите программу", code.Text);

                SetDeviceId("43004500480054000000-00");
                FormTester.Call(form, "UpdateDeviceCode", true);
                Assert.StartsWith("Неуникальный код", code.Text);
                Assert.False(FormTester.Get<Button>(form, "copyToBufferButton").Enabled);

                // Deleting the terminal's folder makes the next read report that no terminal is
                // connected.
                System.IO.Directory.Delete(terminal.Dir, true);
                using (MessageBoxes boxes = new MessageBoxes())
                {
                    FormTester.Call(form, "UpdateDeviceCode", true);
                    Assert.Equal(new[] { "Ошибка при получении кода терминала: Терминал не подключен. Подключите терминал и повторите попытку." }, boxes.Texts);
                }
                // After the error box the text field shows the no-code message that tells when a
                // code can be obtained.
                Assert.StartsWith("Код не получен! Код может быть получен", code.Text);
            }
        }
    }
}
