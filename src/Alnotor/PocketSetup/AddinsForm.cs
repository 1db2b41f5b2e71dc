/*
 * Builds, in code, a fixed dialog that lists the names of the .xml files in the Addins folder
 * under the program's start folder, without their extensions. The single button closes it with OK.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Alnotor.PocketSetup
{
    /// <summary>
    /// Список дополнений (Addins\*.xml рядом с программой), которые ставятся вместе с клиентом.
    /// </summary>
    public class AddinsForm : Form
    {
        private ListBox addinsListBox;
        private Button closeButton;

        public AddinsForm()
        {
            addinsListBox = new ListBox();
            addinsListBox.Location = new Point(12, 12);
            addinsListBox.Size = new Size(300, 160);
            // The folder is read once, while the form is constructed. Directory.GetFiles throws if
            // the folder does not exist.
            foreach (string file in Directory.GetFiles(Path.Combine(Application.StartupPath, "Addins"), "*.xml"))
                addinsListBox.Items.Add(Path.GetFileNameWithoutExtension(file));
            closeButton = new Button();
            closeButton.Location = new Point(237, 180);
            closeButton.Size = new Size(75, 23);
            closeButton.Text = "Закрыть";
            // With DialogResult set, a click closes the form and ShowDialog returns OK. As
            // AcceptButton, the same button also handles Enter.
            closeButton.DialogResult = DialogResult.OK;
            ClientSize = new Size(324, 215);
            Controls.Add(addinsListBox);
            Controls.Add(closeButton);
            AcceptButton = closeButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Дополнения";
        }
    }
}
