/*
 * Drives the setup form's interaction with a configuration file and a connected terminal. A timer
 * polls for a device and, on each new connection, sets flags, looks up the device configuration
 * and reads the device code from the device registry. LoadCurrentEnvironment fills the
 * configuration labels and the shared currentEnvironment field, which CheckSetupAvaibility then
 * uses, with the other form controls, to enable the setup button. The terminalAvaible and
 * webServiceModified flags, shared across handlers, make sure the connection work and the server
 * reload run once per change rather than on every event.
 */
using System;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using Alnotor.WarehouseConnect;
using Microsoft.Win32;

namespace Alnotor.PocketSetup
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Environment Processing



		/// <summary>
		/// Has three outcomes: an empty path, a missing file and a load failure each clear
		/// currentEnvironment, put placeholder text in the labels and show the configuration
		/// selection panel. Success fills the labels but leaves the panel as it was. A null path is
		/// not equal to "" and fails File.Exists, so it takes the not-found branch.
		/// </summary>
		void LoadCurrentEnvironment(string path)
		{
			if (path == "")
			{
				currentEnvironment = null;
				configAuthorLabel.Text = "не выбрана";
				configDateLabel.Text = "не выбрана";
				configDescrLabel.Text = "не выбрана";
				configSelectPanel.Visible = true;
				return;
			}
			if (!File.Exists(path))
			{
				currentEnvironment = null;
				configAuthorLabel.Text = "не удалось загрузить";
				configDateLabel.Text = "не удалось загрузить";
				configDescrLabel.Text = "не удалось загрузить";
				configSelectPanel.Visible = true;
				Log.Write("Не найден файл конфигурации по пути " + path);
				return;
			}
			try
			{
				// If the file deserializes to another type, the as cast yields null and the next
				// line throws, which sends control to the catch block.
				currentEnvironment = Serializer.DeserializeFile(path) as Alnotor.Warehouse.Environment;
				configAuthorLabel.Text = currentEnvironment.OwnerUserName;
				configDateLabel.Text = currentEnvironment.LastUpdate.ToLongDateString();
				if (string.IsNullOrEmpty(currentEnvironment.Comment)) configDescrLabel.Text = "нет описания";
				else configDescrLabel.Text = currentEnvironment.Comment;
			}
			catch (Exception ex)
			{
				Log.Write("Ошибка загрузки конфигурации " + path, ex);
				currentEnvironment = null;
				configAuthorLabel.Text = "не удалось загрузить";
				configDateLabel.Text = "не удалось загрузить";
				configDescrLabel.Text = "не удалось загрузить";
				configSelectPanel.Visible = true;
			}
		}

		/// <summary>
		/// Returns true only when the Addins folder under the startup path holds at least one .xml
		/// file; a missing folder throws and is treated as false.
		/// </summary>
		private bool AddinsAvaible()
		{
			try
			{
				string addinsDir = Path.Combine(Application.StartupPath, "Addins");
				string[] items = Directory.GetFiles(addinsDir, "*.xml");
				if (items.Length > 0) return true;
			}
			catch {}
			return false;
		}



		#endregion

		#region UI Actions

		private void defaultPathButton_CheckedChanged(object sender, EventArgs e)
		{
			if (defaultPathButton.Checked)
			{
				whdocsBox.Enabled = false;
			}
			else
			{
				whdocsBox.Enabled = true;
				// Assumes the list holds at least one item: an empty custom path is replaced with
				// the first entry.
				if (whdocsBox.Text.Trim() == "") whdocsBox.Text = whdocsBox.Items[0].ToString();
			}
			CheckSetupAvaibility();
		}

		/// <summary>
		/// Reads the DeviceId value under the application's key in the first connected device's
		/// local machine registry. Returns "" when the key is absent and throws when no device is
		/// connected. Disposal errors are swallowed so they cannot replace the result or the
		/// original exception.
		/// </summary>
		private string GetDeviceCode()
		{
			System.Devices.RemoteDeviceManager remoteDevMan = null;
			System.Devices.RemoteDevice device = null;
			try
			{
				remoteDevMan = new System.Devices.RemoteDeviceManager();
				device = remoteDevMan.Devices.FirstConnectedDevice;
				if (device == null) throw new Exception(LocalizationResources.GetString("ClientSetup\\WebServiceSetupForm.cs:1202"));
				System.Devices.RemoteDevice.DeviceRegistryKey rk = device.DeviceRegistryLocalMachine.OpenSubKey(@"SOFTWARE\Apps\Alnotor MobileSMARTS");
				if (rk == null) return "";
				using (rk)
					return rk.GetValue("DeviceId", "") as string;
			}
			finally
			{
				try { if (remoteDevMan != null) remoteDevMan.Dispose(); } catch { }
				try { if (device != null) device.Dispose(); } catch { }
			}
		}

		/// <summary>
		/// showErrors is false on the timer path, so automatic refreshes only log failures, while
		/// the button also shows a message box.
		/// </summary>
		private void UpdateDeviceCode(bool showErrors)
		{
			bool activateButtons = false;
			try
			{
				string deviceCode = GetDeviceCode();
				if (deviceCode == null || deviceCode == string.Empty)
				{
					deviceCodeTextBox.Text = "Код не получен! Установите программу на терминал и запустите ее.";
				}
				else
				{
					// One fixed code is rejected as non-unique and leaves activateButtons false.
					if (deviceCode.Trim() == "43004500480054000000-00")
						deviceCodeTextBox.Text = "Неуникальный код для терминала Opticon H-15! Установите программу на терминал с правильным профилем и запустите ее.";
					else
					{
						deviceCodeTextBox.Text = deviceCode;
						activateButtons = true;
					}
				}
			}
			catch (Exception ex)
			{
				deviceCodeTextBox.Text = "Код не получен! Код может быть получен после установки и запуска программы на терминале.";
				Log.Write("Ошибка при получении кода терминала.", ex);
				if (showErrors)
				{
					// Matches the file-not-found text in both English and Russian system messages
					// and maps it to "program not installed or never run".
					string description = (ex.Message == "The system cannot find the file specified" || ex.Message == "Не удается найти указанный файл")
						? "программа не установлена или ни разу не запускалась."
						: ex.Message;
					MessageBox.Show("Ошибка при получении кода терминала: " + description, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			// The copy button is enabled only while the box holds a code read from the terminal.
			copyToBufferButton.Enabled = activateButtons;
		}

		private void getDeviceCodeButton_Click(object sender, EventArgs e)
		{
			UpdateDeviceCode(true);
		}

		private void terminalTimer_Tick(object sender, EventArgs e)
		{
			// The timer is stopped during the tick so a slow device probe cannot re-enter; finally
			// restarts it, even after the early returns.
			terminalTimer.Enabled = false;
			try
			{
				bool termIsAvaible = TerminalAvaible();
				if (!termIsAvaible)
				{
					terminalAvaible = false;
					waitPanel.Visible = true;
					mainPanel.Visible = false;
					return;
				}
				// terminalAvaible latches the connection, so the setup steps below run once per
				// connect; a disconnect clears it so the next connection repeats them.
				if (terminalAvaible) return;
				Cursor = Cursors.WaitCursor;
				terminalAvaible = true;
				SetSecurityFlags();
				FindDeviceConfig();
				UpdateDeviceCode(false);
				mainPanel.Visible = true;
				waitPanel.Visible = false;
			}
			catch(Exception ex)
			{
				Log.Write(ex);
			}
			finally
			{
				Cursor = Cursors.Arrow;
				terminalTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Reports whether any device is connected; errors are logged and count as no device.
		/// </summary>
		bool TerminalAvaible()
		{
			System.Devices.RemoteDeviceManager remoteDevMan = null;
			try
			{
				remoteDevMan = new System.Devices.RemoteDeviceManager();
				bool avaible = remoteDevMan.Devices.FirstConnectedDevice != null;
				remoteDevMan.Dispose();
				// Nulling after disposal keeps finally from disposing a second time.
				remoteDevMan = null;
				return avaible;
			}
			catch(Exception ex)
			{
				Log.Write(ex);
				return false;
			}
			finally
			{
				if (remoteDevMan != null) remoteDevMan.Dispose();
			}
		}

		private void copyToBufferButton_Click(object sender, EventArgs e)
		{
			Clipboard.SetText(deviceCodeTextBox.Text);
		}

		private void advOpsButton_Click(object sender, EventArgs e)
		{
			if (simplePropsPanel.Visible)
			{
				simplePropsPanel.Visible = false;
				advPropsPanel.Visible = true;
				advOpsButton.Text = "К обычным настройкам...";
			}
			else
			{
				simplePropsPanel.Visible = true;
				advPropsPanel.Visible = false;
				advOpsButton.Text = "Расширенные настройки...";
			}
		}

		/// <summary>
		/// The checks run in order and the first unmet one disables setup: an environment must be
		/// loaded and a preset chosen. A custom path needs text, and a visible selection panel
		/// needs a ConfigItem. A visible server box needs a URL.
		/// </summary>
		void CheckSetupAvaibility()
		{
			bool isAvaible = true;
			if (currentEnvironment == null) isAvaible = false;
			else if (presetsBox.SelectedItem == null) isAvaible = false;
			else if (modPathButton.Checked && string.IsNullOrEmpty(whdocsBox.Text)) isAvaible = false;
			else if (configSelectPanel.Visible && !(chooseConfigComboBox.SelectedItem is ConfigItem)) isAvaible = false;
			else if (serverConfigBox.Visible && string.IsNullOrEmpty(webServiceUrlTextBox.Text)) isAvaible = false;
			setupButton.Enabled = isAvaible;
		}

		private void webServiceUrlTextBox_TextChanged(object sender, EventArgs e)
		{
			// Marks the URL as edited so the Leave handler reloads at most once per edit.
			webServiceModified = true;
			if (serverConfigBox.Visible) CheckSetupAvaibility();
		}

		private void whdocsBox_TextChanged(object sender, EventArgs e)
		{
			if (modPathButton.Checked) CheckSetupAvaibility();
		}

		private void webServiceUrlTextBox_Leave(object sender, EventArgs e)
		{
			if (webServiceModified)
			{
				webServiceModified = false;
				// Only a configuration that came from the server depends on the URL, so only then
				// is it reloaded.
				if (chooseConfigComboBox.SelectedItem is ConfigItem && (chooseConfigComboBox.SelectedItem as ConfigItem).FromServer)
					LoadServerEnvironment();
			}
		}

		private void webServiceUrlTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter behaves like leaving the box, applying the new URL at once.
			if (e.KeyCode == Keys.Return) webServiceUrlTextBox_Leave(this, EventArgs.Empty);
		}

		private void activeSyncLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://www.microsoft.com/downloads/ru-ru/details.aspx?FamilyID=9e641c34-6f7f-404d-a04b-dc09f8141141");
		}

		private void deviceManager32LinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://www.microsoft.com/downloads/ru-ru/details.aspx?FamilyID=46f72df1-e46a-4a5f-a791-09f07aaa1914");
		}

		private void deviceManager64LinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://www.microsoft.com/downloads/ru-ru/details.aspx?FamilyID=4F68EB56-7825-43B2-AC89-2030ED98ED95");
		}

		private void addinsButton_Click(object sender, EventArgs e)
		{
			using (AddinsForm form = new AddinsForm())
				form.ShowDialog();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
