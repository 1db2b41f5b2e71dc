// Stand-in for MRG.Controls.UI.LoadingCircle (a third-party WinForms busy indicator): a circle of
// spokes of fading colour that turns while the control is visible.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MRG.Controls.UI
{
    public class LoadingCircle : Control
    {
        const int Spokes = 12;

        readonly Timer timer = new Timer();
        int position;

        public LoadingCircle()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            timer.Interval = 100;
            timer.Tick += delegate
            {
                position = (position + 1) % Spokes;
                Invalidate();
            };
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Here turning follows Visible. The library's LoadingCircle turns only while its
            // Active property is set, and this stub has no such property.
            timer.Enabled = Visible;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float cx = Width / 2f;
            float cy = Height / 2f;
            float outer = Math.Min(cx, cy) - 2;
            float inner = outer / 2;
            for (int i = 0; i < Spokes; i++)
            {
                // The spoke at the current position is the darkest; the ones behind it fade out.
                int age = (position - i + Spokes) % Spokes;
                using (Pen pen = new Pen(Color.FromArgb(255 - age * 200 / Spokes, ForeColor), Math.Max(2f, outer / 6)))
                {
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    double angle = i * 2 * Math.PI / Spokes;
                    float dx = (float)Math.Cos(angle);
                    float dy = (float)Math.Sin(angle);
                    e.Graphics.DrawLine(pen, cx + inner * dx, cy + inner * dy, cx + outer * dx, cy + outer * dy);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
