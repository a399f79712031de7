/*
 * Hosts a ladder's bet footer, which holds a matched-bets panel and an unmatched-bets panel that
 * this panel creates and owns. A shared font and the children's static sizing are built from the
 * application ladder options, first in the static constructor. A static market event triggers a
 * data reload and repaint when the changed market is this ladder's. DoLayout shows or hides each
 * child and sizes it. The children are stacked or placed side by side, depending on the graph
 * position and the width available. Mouse enter and leave on either child are raised again as this
 * panel's own events.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class LadderBetsPanel : Panel
    {
        private readonly Ladder Ladder;
        private readonly LadderMatchedBetsPanel LadderMatchedBetsPanel;
        private readonly LadderUnmatchedBetsPanel LadderUnmatchedBetsPanel;

        /// <summary>
        /// Shared by every instance. It is replaced whenever SetSizingParameters runs.
        /// </summary>
        private static Font myFont;
        public static Font MyFont { get => myFont; }
        /// <summary>
        /// Builds the font from the standard ladder font family at the footer font size, then has
        /// both child classes rebuild their own static sizing. Calling it again picks up the
        /// current option values.
        /// </summary>
        public static void SetSizingParameters()
        {
            myFont = new Font(ApplicationOptionsManager.LadderOptions.LadderStandardFont.FontFamily, ApplicationOptionsManager.LadderOptions.FooterFontSize.Value, FontStyle.Regular);
            FenleVio.Controls.LadderMatchedBetsPanel.SetSizingParameters();
            FenleVio.Controls.LadderUnmatchedBetsPanel.SetSizingParameters();
        }
        /// <summary>
        /// Runs SetSizingParameters before any instance is created, so the font and the children's
        /// RequiredWidth and RequiredHeight are already set for the first DoLayout.
        /// </summary>
        static LadderBetsPanel()
        {
            SetSizingParameters();
        }

        public LadderBetsPanel(Ladder ladder)
        {
            Ladder = ladder;
            Controls.Add(LadderMatchedBetsPanel = new LadderMatchedBetsPanel(Ladder));
            Controls.Add(LadderUnmatchedBetsPanel = new LadderUnmatchedBetsPanel(Ladder));
            DoubleBuffered = true;
            Size = new Size(100, 50);
            Dock = DockStyle.Left;
            BackColor = Color.Green;
            // The handler is attached to a static event and is detached when the panel is disposed;
            // until then that event keeps a reference to this panel.
            Market.BetsChanged.EventHandlers += OnMarketBetsChanged;
            // The children cover this panel, so the pointer would otherwise never register as
            // entering or leaving it.
            LadderMatchedBetsPanel.MouseEnter += new System.EventHandler(OnMouseEnter);
            LadderUnmatchedBetsPanel.MouseEnter += new System.EventHandler(OnMouseEnter);
            LadderMatchedBetsPanel.MouseLeave += new System.EventHandler(OnMouseLeave);
            LadderUnmatchedBetsPanel.MouseLeave += new System.EventHandler(OnMouseLeave);
        }

        /// <summary>
        /// Raises this panel's own MouseEnter, so subscribers see entering either child as entering
        /// the footer.
        /// </summary>
        private void OnMouseEnter(object sender, System.EventArgs e)
        {
            OnMouseEnter(e);
        }

        private void OnMouseLeave(object sender, System.EventArgs e)
        {
            OnMouseLeave(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes this panel's handler from the static event.
                Market.BetsChanged.EventHandlers -= OnMarketBetsChanged;
            }
            base.Dispose(disposing);
        }

        public void OnMarketBetsChanged(Market market)
        {
            // The event fires for any market. A ladder with no selection, or one showing another
            // market, ignores it.
            if (Ladder.Selection != null && Ladder.Selection.Market == market)
            {
                LadderMatchedBetsPanel.SetData();
                LadderMatchedBetsPanel.Refresh();
                LadderUnmatchedBetsPanel.SetData();
                LadderUnmatchedBetsPanel.Refresh();
            }
        }

        public void DoLayout()
        {
            LadderMatchedBetsPanel.SetData();
            LadderUnmatchedBetsPanel.SetData();
            BackColor = Color.Black;
            LadderMatchedBetsPanel.Visible = ApplicationOptionsManager.LadderOptions.FooterMatchedBets.Value;
            LadderUnmatchedBetsPanel.Visible = ApplicationOptionsManager.LadderOptions.FooterUnmatchedBets.Value;

            // With both footers turned off, the panel collapses to 0 by 0 and the children are
            // neither resized nor laid out.
            if (ApplicationOptionsManager.LadderOptions.FooterMatchedBets == false && ApplicationOptionsManager.LadderOptions.FooterUnmatchedBets == false)
            {
                Size = new Size(0, 0);
                return;
            }

            // The graph is not beside the ladder. The footer spans the ladder's width, and the
            // children share that width or are stacked.
            if (Ladder.Options.BFGraphPosition.Value != LadderOptions.BFGraphPositionEnum.Left && Ladder.Options.BFGraphPosition.Value != LadderOptions.BFGraphPositionEnum.Right)
            {
                // For example, a Width of 300 with required widths of 120 and 200 gives 300 - 320
                // < 0. The children are too wide to sit side by side, so they are stacked.
                if (Width - FenleVio.Controls.LadderMatchedBetsPanel.RequiredWidth - FenleVio.Controls.LadderUnmatchedBetsPanel.RequiredWidth < 0)
                {
                    LadderMatchedBetsPanel.Dock = DockStyle.Top;
                    LadderUnmatchedBetsPanel.Dock = DockStyle.Top;
                    if (ApplicationOptionsManager.LadderOptions.FooterMatchedBets == true && ApplicationOptionsManager.LadderOptions.FooterUnmatchedBets == true)
                    {
                        Height = FenleVio.Controls.LadderMatchedBetsPanel.RequiredHeight + FenleVio.Controls.LadderUnmatchedBetsPanel.RequiredHeight;
                        // An odd total gives the extra pixel to the unmatched panel. For example,
                        // 61 splits into 30 and 31.
                        LadderMatchedBetsPanel.Height = Height / 2;
                        LadderUnmatchedBetsPanel.Height = Height - LadderMatchedBetsPanel.Height;
                    }
                    else
                    {
                        // Only one child is visible, so both get the same full height. The
                        // unmatched required height is used even when only matched bets are shown.
                        Height = FenleVio.Controls.LadderUnmatchedBetsPanel.RequiredHeight;
                        LadderUnmatchedBetsPanel.Height = Height;
                        LadderMatchedBetsPanel.Height = Height;
                    }
                }
                else
                {
                    LadderMatchedBetsPanel.Dock = DockStyle.Left;
                    LadderUnmatchedBetsPanel.Dock = DockStyle.Left;
                    // Side by side, the panel is one row tall.
                    Height = FenleVio.Controls.LadderUnmatchedBetsPanel.RequiredHeight;
                    if (ApplicationOptionsManager.LadderOptions.FooterMatchedBets == true && ApplicationOptionsManager.LadderOptions.FooterUnmatchedBets == true)
                    {
                        LadderMatchedBetsPanel.Width = Width / 2;
                        LadderUnmatchedBetsPanel.Width = Width - LadderMatchedBetsPanel.Width;
                    }
                    else
                    {
                        LadderUnmatchedBetsPanel.Width = Width;
                        LadderMatchedBetsPanel.Width = Width;
                    }
                }
                LadderMatchedBetsPanel.DoLayout();
                LadderUnmatchedBetsPanel.DoLayout();
            }
            else
            {
                // The graph is beside the ladder, so the footer is a fixed-width column and keeps
                // its current Height.
                Width = FenleVio.Controls.LadderUnmatchedBetsPanel.RequiredWidth;
                LadderMatchedBetsPanel.Dock = DockStyle.Top;
                LadderUnmatchedBetsPanel.Dock = DockStyle.Top;
                // Unlike the branch above, the children lay out before their heights are split
                // from this panel's Height.
                LadderMatchedBetsPanel.DoLayout();
                LadderUnmatchedBetsPanel.DoLayout();
                if (ApplicationOptionsManager.LadderOptions.FooterMatchedBets == true && ApplicationOptionsManager.LadderOptions.FooterUnmatchedBets == true)
                {
                    LadderMatchedBetsPanel.Height = Height / 2;
                    LadderUnmatchedBetsPanel.Height = Height - LadderMatchedBetsPanel.Height;
                }
                else
                {
                    LadderMatchedBetsPanel.Height = Height;
                    LadderUnmatchedBetsPanel.Height = Height;
                }
            }
        }

        /// <summary>
        /// Reloads both children's data without changing layout or repainting.
        /// </summary>
        public void SetData()
        {
            LadderMatchedBetsPanel.SetData();
            LadderUnmatchedBetsPanel.SetData();
        }
    }
}
