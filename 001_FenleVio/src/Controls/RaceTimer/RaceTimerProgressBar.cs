using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FenleVio.Controls.RaceTimer
{
    /// <summary>
    /// The race timer's bar: filled from the left to Percent (0 to 1) with the colour blend when
    /// one is set (green to red as the race runs), otherwise with ProgressBarColor.
    /// </summary>
    public class RaceTimerProgressBar : Control
    {
        private double percent;

        public ColorBlend Blend { get; set; }

        public Color ProgressBarColor { get; set; } = Color.Blue;

        public RaceTimerProgressBar()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        public double Percent
        {
            get { return percent; }
            set
            {
                double bounded = Math.Max(0, Math.Min(1, double.IsNaN(value) ? 0 : value));
                if (bounded == percent) return;
                percent = bounded;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle all = new Rectangle(0, 0, Width, Height);
            int filled = (int)Math.Round(Width * percent);
            if (filled > 0 && Height > 0)
            {
                if (Blend != null && Blend.Colors != null && Blend.Colors.Length > 1)
                {
                    // The blend spans the whole bar, so its colour at the end shows how far the
                    // race has run.
                    using (LinearGradientBrush brush = new LinearGradientBrush(all, Color.Black, Color.Black, LinearGradientMode.Horizontal))
                    {
                        brush.InterpolationColors = Blend;
                        e.Graphics.FillRectangle(brush, 0, 0, filled, Height);
                    }
                }
                else
                {
                    using (Brush brush = new SolidBrush(ProgressBarColor))
                        e.Graphics.FillRectangle(brush, 0, 0, filled, Height);
                }
            }
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }
    }
}
