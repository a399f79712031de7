/*
 * Panel showing one market's pending bets as a header stacked above a column of bet controls.
 * DoLayout sets the width from the LayoutManager for the current layout type and lets
 * MarketBetCommands fill in data through this view. It then lays out the header and each bet
 * control top to bottom and sizes the panel to fit. The header's clear action calls
 * OnClearMarketBets, which clears through the same commands object and then raises
 * PendingBetsChanged. With no Market, MarketKey is null and MarketStatus reports CLOSED.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;
using BetfairAPI.DataTypes;

namespace FenleVio.Controls.PendingBets.MarketBets
{
    /// <summary>
    /// Summary description for MarketBets.
    /// </summary>
    public class MarketBets : System.Windows.Forms.Panel, MarketBetsView
    {
        private MarketBetHeader header;
        private List<BetControlView> betControls = new List<BetControlView>();
        private MarketBetCommands commands = new MarketBetCommands();

        public LayoutManager LayoutManager { get; set; }
        public Market Market { get; set; }
        public MarketKey MarketKey
        {
            get
            {
                if (Market != null)
                {
                    return Market.MarketKey;
                }
                return null;
            }
        }
        public BetfairAPI.MarketStatusEnum MarketStatus
        {
            get
            {
                if (Market != null)
                {
                    return Market.MarketStatus;
                }
                return BetfairAPI.MarketStatusEnum.CLOSED;
            }
        }
        public MarketBetHeader Header
        {
            get
            {
                return header;
            }
        }
        public List<BetControlView> BetControls
        {
            get
            {
                return betControls;
            }
        }
        public int BetCount
        {
            get
            {
                // The count is recomputed by the commands object on every access, and EmptyMarket
                // uses the same count.
                return commands.BetCount(this);
            }
        }
        public bool EmptyMarket
        {
            get
            {
                if (commands.BetCount(this) == 0) return true;
                else return false;
            }
        }
        public PendingBetsControl.PendingBetsControlDisplayOptions DisplayOptions { get; set; }

        public MarketBets(Market market, LayoutManager layoutManager, PendingBetsControl.PendingBetsControlDisplayOptions displayOptions)
        {
            DoubleBuffered = true;
            LayoutManager = layoutManager;
            DisplayOptions = displayOptions;
            Market = market;
            // Built after the properties are set, so the header gets the same market, layout
            // manager and options; OnClearMarketBets becomes its clear callback.
            header = new MarketBetHeader(Market, LayoutManager, DisplayOptions, OnClearMarketBets);
        }

        public void DoLayout()
        {
            this.SuspendLayout();

            this.Width = LayoutManager.ControlWidth(DisplayOptions.LayoutType);
            // Runs before any child layout, so the header and bet controls lay out with whatever
            // data it sets.
            commands.SetData(this);

            header.DoLayout();
            // Controls are stacked in list order below the header: a 24-pixel header and two
            // 30-pixel bets give tops of 24 and 54 and a panel height of 84.
            int top = header.Height;

            foreach (BetControlView bettingControl in betControls)
            {
                bettingControl.DoLayout();
                bettingControl.Top = top;
                top += bettingControl.Height;
            }

            this.Height = top;
            this.ResumeLayout();
        }

        private void OnClearMarketBets(object sender, EventArgs e)
        {
            commands.clearAllBets(this);
            // Raised only after the clear, so listeners see the emptied state.
            PendingBetsControl.PendingBetsChanged.TriggerEvent();
        }

        /// <summary>
        /// Explicit interface member that exposes the panel's own child controls to MarketBetsView
        /// callers.
        /// </summary>
        Control.ControlCollection MarketBetsView.Controls
        {
            get
            {
                return Controls;
            }
        }
    }
}
