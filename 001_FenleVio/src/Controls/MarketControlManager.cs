/*
 * Pools the view containers for open markets. Each MarketControls takes one options slot when it
 * is built and creates its grid and ladder lazily from that slot. MarketControlManager finds the
 * container holding a market, otherwise reuses one whose market is null, otherwise creates a new
 * one. The Get methods then point the views at the requested market. When a market closes, its
 * container removes the grid from the tabbed and stacked panels and clears its market, so the
 * container becomes free for reuse.
 */
using System.Collections.Generic;

using FenleVio.CoreDataTypes;
using static FenleVio.Forms.Floating_Controls.FloatingMarketControlForm;

namespace FenleVio.Controls
{
    public class MarketControls
    {
        MarketControl gridControl = null;
        Ladders ladders = null;
        /// <summary>
        /// Each construction takes the next slot, so the n-th container created uses the n-th saved
        /// options entry.
        /// </summary>
        GridAndLadderOptions DisplayOptions = MultiMarketOptions.MarketOptions.GetNextOptions();

        /// <summary>
        /// While true, the Market setter leaves the ladder's market untouched; GetGridControl sets
        /// it around its assignment.
        /// </summary>
        public bool suppress_ladder = false;
        public Market market;

        public MarketControls()
        {
            // Every market close reaches this handler, which ignores any market other than the one
            // held.
            Market.MarketClosed.EventHandlers += OnCloseMarket;
            // Used to re-enter the handler on the grid's UI thread.
            OCMD = new OnCloseMarketDelegate(OnCloseMarket);
        }

        public MarketControl GridControl
        {
            get
            {
                if (gridControl == null)
                    gridControl = new MarketControl(DisplayOptions.FloatingMarketControlOptions);
                return gridControl;
            }
        }

        public Ladders Ladders
        {
            get
            {
                if (ladders == null)
                    ladders = new Ladders(DisplayOptions.LadderFormOptions);
                return ladders;
            }
        }

        public bool GridIsOpen
        {
            get
            {
                // A grid that was never built counts as closed, and the panels are not queried.
                if (gridControl == null)
                    return false;

                // Open means the floating window is visible, or the tabbed or stacked form is
                // visible and contains this grid.
                return  gridControl.FloatingForm.Visible || 
                        (MainInfoPanel.Instance.TabbedGridForm.Visible && MainInfoPanel.Instance.TabbedGridForm.MyControl.HasGrid(gridControl)) ||
                        (MainInfoPanel.Instance.StackedGridForm.Visible && MainInfoPanel.Instance.StackedGridForm.MyControl.HasControl(gridControl));
            }
        }

        public bool LadderIsOpen
        {
            get
            {
                // Reads ladders.Market, not MyLadderForm.Market, and counts the ladder open only
                // while that is non-null.
                return ladders != null && ladders.Market != null;
            }
        }

        public Market Market
        {
            get
            {
                return market;
            }
            set
            {
                market = value;

                // Only views already built are repointed; the Get methods compare and assign the
                // market after creating a view.
                if (gridControl != null)
                    GridControl.SetMarket(Market);

                if (ladders != null && !suppress_ladder)
                    ladders.MyLadderForm.Market = Market;
            }
        }

        delegate void OnCloseMarketDelegate(Market mkt);
        OnCloseMarketDelegate OCMD;
        void OnCloseMarket(Market mkt)
        {
            // Invoke runs synchronously on the grid's thread, where InvokeRequired is false, so
            // the body below runs there once.
            if (gridControl != null && gridControl.InvokeRequired)
            {
                gridControl.Invoke(OCMD, new object[] { mkt });
                return;
            }
            
            if (market == mkt)
            {
                if (gridControl != null)
                {
                    MainInfoPanel.Instance.TabbedGridForm.MyControl.RemoveMarketControl(GridControl, true);
                    MainInfoPanel.Instance.StackedGridForm.MyControl.RemoveMarketControl(GridControl, true);
                    GridControl.Visible = false;
                }

                // A null market makes this container free for NewMarketControls; the ladder is not
                // changed here.
                market = null;
            }
        }


    }

    public class MarketControlManager
    {
        /// <summary>
        /// Entries are only ever added; free containers are reused rather than removed.
        /// </summary>
        static List<MarketControls> ControlList = new List<MarketControls>();
        
        static MarketControls NewMarketControls()
        {
            // Returns the first container whose market is null.
            foreach (MarketControls c in ControlList)
            {
                if (c.Market == null)
                    return c;
            }

            MarketControls m = new MarketControls();
            ControlList.Add(m);

            return m;
        }

        static MarketControls MarketControls(Market Market)
        {
            MarketControls c = null;

            // The loop does not break, so the last match wins; a null argument matches any free
            // container.
            foreach (MarketControls m in ControlList)
            {
                if (m.Market == Market)
                    c = m;
            }

            if (c == null)
                c = NewMarketControls();

            return c;
        }

        public static MarketControl GetGridControl(Market Market)
        {
            MarketControls market = MarketControls(Market);
            // Repointing the grid with the ladder suppressed leaves the ladder form on its current
            // market.
            if (market.GridControl.Market != Market)
            {
                market.suppress_ladder = true;
                market.Market = Market;
                market.suppress_ladder = false;
            }

            return market.GridControl;
        }

        public static Ladders GetLadderControl(Market Market)
        {
            MarketControls market = MarketControls(Market);
            // Setting Market here also repoints an already-built grid.
            if (market.Ladders.MyLadderForm.Market != Market)
                market.Market = Market;

            return market.Ladders;
        }

        public static bool GridIsOpen(Market Market)
        {
            // For a market with no container and no free one, this creates and stores a new
            // container, which uses up an options slot.
            return MarketControls(Market).GridIsOpen;
        }

        public static bool LadderIsOpen(Market Market)
        {
            return MarketControls(Market).LadderIsOpen;
        }

        public static MarketManager.OpenMarketViewEnum CurrentView(Market Market)
        {
            // Both is tested first, so the single-view branches are reached only when one of the
            // two checks fails.
            if (LadderIsOpen(Market) && GridIsOpen(Market))
                return MarketManager.OpenMarketViewEnum.Both;
            else if (LadderIsOpen(Market))
                return MarketManager.OpenMarketViewEnum.Ladder;
            else if (GridIsOpen(Market))
                return MarketManager.OpenMarketViewEnum.Grid;
            else
                return MarketManager.OpenMarketViewEnum.None;
        }

    }
}
