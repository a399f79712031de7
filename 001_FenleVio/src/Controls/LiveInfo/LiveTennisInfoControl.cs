/*
 * Paints a two-line tennis score, home player first, from the score getters of
 * LiveParentInfoControl. The names get whatever width the fixed 22-pixel columns leave: one column
 * each for sets and games won, plus one per set column. A change to the plain list or scores only
 * option just repaints. DoLayout sets the two-row height and the background colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;

namespace FenleVio.Controls.LiveInfo
{
    /// <summary>
    /// A tennis scoreboard: one line per player with the points, the name, the sets and games won
    /// and the games of each set played; with "scores only" the set columns are left out, with
    /// the plain list the lines are written as text.
    /// </summary>
    public class LiveTennisInfoControl : LiveParentInfoControl
    {
        private const int ColumnWidth = 22;

        public LiveTennisInfoControl(LayoutManager layout_manager, LiveScoresWindow.LiveInfoControlDisplayOptions displayOptions)
            : base(layout_manager, displayOptions)
        {
            DoubleBuffered = true;
            Font = LayoutManager.StandardFont;
            displayOptions.ShowPlainList.OnChanged.EventHandlers += Invalidate;
            displayOptions.ShowScoresOnly.OnChanged.EventHandlers += Invalidate;
        }

        /// <summary>
        /// Six pixels of room above the font height for each player's line.
        /// </summary>
        private int RowHeight => Font.Height + 6;

        private int SetColumns
        {
            get
            {
                if (displayOptions.ShowScoresOnly.Value) return 0;
                int played;
                // A set count that won't parse counts as none played.
                try { played = getSetsPlayed(); } catch (FormatException) { played = 0; }
                // One column more than the sets played, at most 5: two sets played give 3 columns,
                // and five or more give 5.
                return Math.Min(5, played + 1);
            }
        }

        public void DoLayout()
        {
            // Two rows plus a 2-pixel margin above and below.
            Height = RowHeight * 2 + 4;
            BackColor = Palette.Colour("Control Back Color");
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int sets = SetColumns;
            // Left edge of the score columns: a 300-pixel control with 3 set columns gives 300 - 2
            // - 5 * 22 = 188, so the name runs from x 2 to 188.
            int right = Width - 2 - (sets + 2) * ColumnWidth;
            using (Brush text = new SolidBrush(Palette.Colour("Bet Detail Text")))
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                for (int row = 0; row < 2; row++)
                {
                    bool home = row == 0;
                    Rectangle line = new Rectangle(2, 2 + row * RowHeight, Width - 4, RowHeight);
                    using (Brush shade = new SolidBrush(Palette.Colour(home ? "Coupon Line Shade 1" : "Coupon Line Shade 2")))
                        e.Graphics.FillRectangle(shade, line);
                    // The name getter is given right as the room available for the name.
                    string name = home ? getHomeName(right, Font) : getAwayName(right, Font);
                    if (displayOptions.ShowPlainList.Value)
                    {
                        // In the plain list, name, sets and games are written as one left-aligned
                        // string, and the column drawing below is skipped.
                        e.Graphics.DrawString(name + "  " + (home ? getHomeSets() + " " + getHomeGames() : getAwaySets() + " " + getAwayGames()), Font, text, line, MainInfoPanel.InfoControl.StringFormat_Left_Center);
                        continue;
                    }
                    e.Graphics.DrawString(name, Font, text, new Rectangle(line.X, line.Y, right - line.X, line.Height), MainInfoPanel.InfoControl.StringFormat_Left_Center);
                    int x = right;
                    e.Graphics.DrawString(home ? getHomeSets() : getAwaySets(), bold, text, new Rectangle(x, line.Y, ColumnWidth, line.Height), MainInfoPanel.InfoControl.StringFormat_Center_Center);
                    x += ColumnWidth;
                    e.Graphics.DrawString(home ? getHomeGames() : getAwayGames(), bold, text, new Rectangle(x, line.Y, ColumnWidth, line.Height), MainInfoPanel.InfoControl.StringFormat_Center_Center);
                    // Set columns start one column past the games column, numbered from 1.
                    for (int set = 1; set <= sets; set++)
                    {
                        x += ColumnWidth;
                        e.Graphics.DrawString(home ? getHomeGameSequence(set) : getAwayGameSequence(set), Font, text, new Rectangle(x, line.Y, ColumnWidth, line.Height), MainInfoPanel.InfoControl.StringFormat_Center_Center);
                    }
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Column positions depend on Width, so any resize repaints the whole control.
            Invalidate();
        }
    }
}
