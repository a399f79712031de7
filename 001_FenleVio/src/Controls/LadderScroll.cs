/*
 * Draws a thin scroll track between two step buttons and moves the ladder's scroll index from
 * them. Both buttons and a click on the track go through Ladder.SetScrollIndex. UpdateLadders
 * repaints the track only when CurrentScrollIndex differs from the last value it saw. The track
 * maps tick indexes to pixels in proportion to the market's tick count, and it does nothing while
 * there is no selection, which counts as zero ticks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.Options;

namespace FenleVio.Controls
{
    /// <summary>
    /// The ladder's scroll bar at its right: buttons that move the prices half a ladder up or
    /// down, and between them a bar showing where the rows shown sit on the odds ladder (a click
    /// there moves them to that place). Hidden with the ladder's scroll buttons option.
    /// </summary>
    public class LadderScroll : Panel
    {
        private const int ScrollWidth = 12;

        private readonly Ladder Ladder;
        private readonly Button UpButton = new Button { Dock = DockStyle.Top, Height = 14, FlatStyle = FlatStyle.Flat, Text = "\u25B2", Font = new Font("Tahoma", 5F) };
        private readonly Button DownButton = new Button { Dock = DockStyle.Bottom, Height = 14, FlatStyle = FlatStyle.Flat, Text = "\u25BC", Font = new Font("Tahoma", 5F) };
        private readonly Panel Track = new Panel { Dock = DockStyle.Fill };
        private int LastIndex = -1;

        public LadderScroll(Ladder ladder)
        {
            Ladder = ladder;
            DoubleBuffered = true;
            Dock = DockStyle.Right;
            Width = ScrollWidth;
            // Track is added first, so it is docked last and fills the space the top and bottom
            // buttons leave.
            Controls.Add(Track);
            Controls.Add(UpButton);
            Controls.Add(DownButton);
            // Each step is half a ladder of rows and at least 1: 20 rows step by 10, and 1 row
            // steps by 1.
            UpButton.Click += delegate { Scroll(-Math.Max(1, Ladder.Rows / 2)); };
            DownButton.Click += delegate { Scroll(Math.Max(1, Ladder.Rows / 2)); };
            Track.Paint += Track_Paint;
            Track.MouseClick += Track_MouseClick;
            Ladder.Options.ShowScrollButtons.OnChanged.EventHandlers += ShowOption;
            ShowOption();
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooked so that the option's event no longer calls into this disposed control.
            if (disposing) Ladder.Options.ShowScrollButtons.OnChanged.EventHandlers -= ShowOption;
            base.Dispose(disposing);
        }

        private void ShowOption()
        {
            Visible = Ladder.Options.ShowScrollButtons.Value;
            Width = Visible ? ScrollWidth : 0;
        }

        private void Scroll(int rows)
        {
            if (Ladder.Selection == null) return;
            Ladder.SetScrollIndex(Ladder.CurrentScrollIndex + rows);
        }

        private int Ticks => Ladder.Selection == null ? 0 : Ladder.Selection.Market.OddsManager.Ticks;

        private void Track_MouseClick(object sender, MouseEventArgs e)
        {
            if (Ticks == 0 || Track.Height == 0) return;
            // Centres the rows shown on the clicked tick: with a 200-pixel track, 400 ticks and 20
            // rows, a click at y 50 gives 50 * 400 / 200 - 10 = 90. The multiplication comes first
            // so that integer division does not cut the result to zero.
            Ladder.SetScrollIndex(e.Y * Ticks / Track.Height - Ladder.Rows / 2);
        }

        private void Track_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.Clear(Palette.Colour("Control Back Color"));
            if (Ticks == 0) return;
            int top = Ladder.CurrentScrollIndex * Track.Height / Ticks;
            // The thumb length is in proportion to the rows shown, at least 4 pixels: 20 rows of
            // 400 ticks on a 200-pixel track give 10.
            int height = Math.Max(4, Ladder.Rows * Track.Height / Ticks);
            using (Brush thumb = new SolidBrush(Palette.Colour("Header Dark Shade")))
                e.Graphics.FillRectangle(thumb, 1, top, Track.Width - 2, height);
        }

        public void ResetBackBuffers()
        {
            ShowOption();
            // Forgets the last index, so the next UpdateLadders repaints even when the index has
            // not moved.
            LastIndex = -1;
            Track.Invalidate();
        }

        /// <summary>
        /// Repaints only when the rows shown moved.
        /// </summary>
        public void UpdateLadders(bool primary_ladder)
        {
            if (Ladder.CurrentScrollIndex == LastIndex) return;
            LastIndex = Ladder.CurrentScrollIndex;
            Track.Invalidate();
        }
    }
}
