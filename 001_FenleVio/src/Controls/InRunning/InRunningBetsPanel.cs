/*
 * Hosts a matched-bets panel and an unmatched-bets panel, either stacked or side by side, and
 * sizes itself to the sum of the required sizes of whichever children are visible. DoLayout first
 * lays out the children, then fills them with data, then places them according to the finish-line
 * option. A bet change for the selection's market only refills the data and repaints; it does not
 * re-run the layout. A small settable holder for one bet's odds, stake and bet type sits
 * alongside.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.Options;
using FenleVio.CoreDataTypes;


namespace FenleVio.Controls.InRunning
{
	/// <summary>
	/// Plain container for one bet's odds, stake and bet type, with no validation or behaviour.
	/// </summary>
	public class InRunningBetInfo
	{
        public double Odds { get; set; }
        public double Stake { get; set; }
        public BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum BetType { get; set; }
        public InRunningBetInfo() { }
	}

    public class InRunningBetsPanel : Panel
    {
        private readonly InRunningSelection inRunningSelection;
        private InRunningForm.InRunningFormOptions options;
        private readonly InRunningMatchedBetsPanel InRunningMatchedBetsPanel;
        private readonly InRunningUnmatchedBetsPanel InRunningUnmatchedBetsPanel;


        public InRunningBetsPanel(InRunningSelection inRunningSelection, InRunningForm.InRunningFormOptions options)
        {
            // Double buffering lets the Refresh calls made on bet updates repaint without visible
            // flicker.
            DoubleBuffered = true;
            Dock = DockStyle.Left;
            BackColor = Color.Green;
            
            this.inRunningSelection = inRunningSelection;
            this.options = options;
            
            
            // Both child panels must exist before DoLayout runs, because it dereferences both of
            // them.
            InRunningMatchedBetsPanel = new InRunningMatchedBetsPanel(inRunningSelection, options);
            InRunningUnmatchedBetsPanel = new InRunningUnmatchedBetsPanel(inRunningSelection, options);
            
            Controls.Add(InRunningMatchedBetsPanel);
            Controls.Add(InRunningUnmatchedBetsPanel);

            // This runs last because it reads both child panels and the options field assigned
            // above.
            DoLayout();

            // Subscribes to bets changes for every market; OnMarketBetsChanged keeps only those
            // for this selection's market. Dispose removes the handler.
            Market.BetsChanged.EventHandlers += OnMarketBetsChanged;
        }

        public void DoLayout()
        {
            // The children lay out first so that their RequiredHeight and RequiredWidth are
            // current when this panel positions and sizes them. Any exception is logged and
            // swallowed, leaving whatever part of the layout had already been applied.
            try
            {
                InRunningMatchedBetsPanel.DoLayout();
                InRunningUnmatchedBetsPanel.DoLayout();

                SetData();

                // The Left and Right finish-line settings put the panels side by side; every other
                // value stacks them vertically.
                switch (options.FinishLineOptions.Value)
                {
                    case FinishLineOptionsEnum.Left:
                    case FinishLineOptionsEnum.Right:
                        DoLayoutLeftRight();
                        break;
                    default:
                        DoLayoutTopBottom();
                        break;
                }


            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "DoLayout()", ex);
            }
        }
        public void DoLayoutTopBottom()
        {
            InRunningUnmatchedBetsPanel.Location = new Point(0, 0);
            // The matched panel goes below the unmatched panel's required height only when the
            // unmatched panel is shown; otherwise it starts at the top.
            InRunningMatchedBetsPanel.Location = new Point(0, options.FooterUnmatchedBets.Value ? InRunningUnmatchedBetsPanel.RequiredHeight : 0);
            // Height is rebuilt from zero each time: with matched needing 40 and unmatched 30 and
            // both shown, unmatched sits at y 0, matched at y 30 and Height ends at 70; with both
            // hidden Height is 0. Width is left as it is.
            Height = 0;
            if (options.FooterMatchedBets.Value)
            {
                InRunningMatchedBetsPanel.Visible = true;
                Height += InRunningMatchedBetsPanel.RequiredHeight;

            }
            else
            {
                InRunningMatchedBetsPanel.Visible = false;
            }

            if (options.FooterUnmatchedBets.Value)
            {
                Height += InRunningUnmatchedBetsPanel.RequiredHeight;
                InRunningUnmatchedBetsPanel.Visible = true;
            }
            else
            {
                InRunningUnmatchedBetsPanel.Visible = false;
            }
        }
        /// <summary>
        /// Mirror of the stacked layout along the x axis: unmatched on the left, matched starting
        /// at the unmatched panel's required width when that panel is shown, and Width summed from
        /// the visible panels while Height is left untouched.
        /// </summary>
        public void DoLayoutLeftRight()
        {
            InRunningUnmatchedBetsPanel.Location = new Point(0, 0);
            InRunningMatchedBetsPanel.Location = new Point(options.FooterUnmatchedBets.Value ? InRunningUnmatchedBetsPanel.RequiredWidth : 0, 0);
            Width = 0;
            if (options.FooterMatchedBets.Value)
            {
                InRunningMatchedBetsPanel.Visible = true;
                Width += InRunningMatchedBetsPanel.RequiredWidth;

            }
            else
            {
                InRunningMatchedBetsPanel.Visible = false;
            }

            if (options.FooterUnmatchedBets.Value)
            {
                Width += InRunningUnmatchedBetsPanel.RequiredWidth;
                InRunningUnmatchedBetsPanel.Visible = true;
            }
            else
            {
                InRunningUnmatchedBetsPanel.Visible = false;
            }
        }

        /// <summary>
        /// Called for every market's bet change, and does nothing when there is no selection. Only
        /// the data is refilled and the panel repainted at once, so the sizes from the last
        /// DoLayout stay as they are.
        /// </summary>
        public void OnMarketBetsChanged(Market market)
        {
            if (inRunningSelection.Selection != null && inRunningSelection.Selection.Market == market)
            {
                SetData();
                Refresh();
            }
        }
        /// <summary>
        /// Refills the matched panel first, then the unmatched one.
        /// </summary>
        public void SetData()
        {
            InRunningMatchedBetsPanel.SetData();
            InRunningUnmatchedBetsPanel.SetData();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing the handler stops bet changes from reaching a disposed panel. It is
                // skipped on the finalizer path, where disposing is false.
                Market.BetsChanged.EventHandlers -= OnMarketBetsChanged;
            }
            base.Dispose(disposing);
        }
    }
}
