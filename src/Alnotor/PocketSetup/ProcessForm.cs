/*
 * A fixed-size dialog, centred on the screen, that holds one status line above one progress bar.
 * Both controls are public fields, so the code doing the copy sets the text and the bar's values
 * on them directly.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Alnotor.PocketSetup
{
    /// <summary>
    /// Окно хода копирования файлов на терминал.
    /// </summary>
    public class ProcessForm : Form
    {
        public Label Label;
        public ProgressBar ProgressBar;

        public ProcessForm()
        {
            Label = new Label();
            Label.Location = new Point(12, 12);
            Label.Size = new Size(360, 20);
            ProgressBar = new ProgressBar();
            ProgressBar.Location = new Point(12, 40);
            ProgressBar.Size = new Size(360, 23);
            ClientSize = new Size(384, 76);
            Controls.Add(Label);
            Controls.Add(ProgressBar);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // With ControlBox off, the title bar shows no close, minimize or maximize buttons.
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Копирование файлов";
        }
    }
}
