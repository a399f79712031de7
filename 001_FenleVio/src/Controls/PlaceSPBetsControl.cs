/*
 * A starting-price version of the place-bets window reuses PlaceBetsControl's panel and menu
 * handling but swaps in SP sub-panels and SP display options. Its menu and options add an
 * odds-limit toggle. The window asks to be shown only for BSP markets that are not closed. It also
 * subscribes to the static market status event, so a visible window refreshes once its market is
 * closed. Its options report category L, which hides the inherited default persistence menu.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;

using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio;
using FenleVio.CoreDataTypes;
using static FenleVio.Forms.Floating_Controls.FloatingForm;
using BetfairAPI.DataTypes;
using BetfairAPI;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls
{
    public class PlaceSPBetsControl : PlaceBetsControl
    {
        public PlaceSPBetsControl(LayoutManager layout_manager, MainInfoPanel mainPanel)
            : base(layout_manager, mainPanel)
        {
            Name = "Place SP Bets";
            // Market here is the CoreDataTypes type, so this subscribes to a static event raised
            // for any market's status change.
            Market.StatusChanged.EventHandlers += OnMarketStatusChange;
        }

        #region Menu

        private class SetSPOddsLimitMenuItem : MainInfoPanel.InfoControl.ToggleMenuItem
        {
            /// <summary>
            /// The toggle is bound to the options' SP_Odds_Limit object, so DisplayOptions must
            /// already exist when the menu is built.
            /// </summary>
            public SetSPOddsLimitMenuItem(PlaceSPBetsControl ctrl)
                : base(ctrl, TranslationManager.Translate("Bet Control", "Set SP Odds Limit"), ctrl.DisplayOptions.SP_Odds_Limit)
            {
            }
        }

        private class PlaceSPBetsMenu : PlaceBetsControl.PlaceBetsMenu
        {
            public PlaceSPBetsMenu(PlaceSPBetsControl ctrl)
                : base(ctrl)
            {
                // Added after the inherited items, so the toggle sits at the bottom below its own
                // separator.
                Items.Add(new ToolStripSeparator());
                Items.Add(new SetSPOddsLimitMenuItem(ctrl));
            }
        }

        #endregion Menu

        #region Overridden Methods

        protected override MainInfoPanel.InfoControl.InfoControlDisplayOptions NewOptions
        {
            get { return new PlaceSPBetDisplayOptions(); }
        }

        public new PlaceSPBetDisplayOptions DisplayOptions
        {
            get { return (PlaceSPBetDisplayOptions)base.DisplayOptions; }
        }

        protected override MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
        {
            get { return new PlaceSPBetsMenu(this); }
        }

        public override String HelpFile
        {
            get { return "Place SP Bets"; }
        }

        public override bool ShowMe
        {
            // Example: on a BSP market whose status is CLOSED this returns false, whatever the
            // base says.
            get { return base.ShowMe && LayoutManager.Market.BSPMarket && LayoutManager.Market.MarketStatus != MarketStatusEnum.CLOSED; }
        }

        public override String HeaderMainText
        {
            get { return "Place SP Bets"; }
        }

        protected override BetsSubPanel NewPanel(BetTypeEnum type)
        {
            return new PlaceSPBetsPanel(LayoutManager, DisplayOptions, type);
        }

        /// <summary>
        /// Used to update the control if the subscribed market's status changes.
        /// </summary>
        public void OnMarketStatusChange(Market Market)
        {
            // The argument may be any market; the test uses LayoutManager.Market instead, so the
            // refresh runs whenever this visible window's own market is closed.
            if (Visible == true
                && LayoutManager.Market != null
                && LayoutManager.Market.MarketStatus == MarketStatusEnum.CLOSED)
            {
                OnMarketDataUpdated(Market);
            }
        }

        #endregion Overridden Methods

        #region DisplayOptions

        public class PlaceSPBetDisplayOptions : PlaceBetsControl.PlaceBetDisplayOptions
        {
            /// <summary>
            /// Starts false, so HideOdds is true until the toggle is switched on.
            /// </summary>
            public BOOL SP_Odds_Limit = new BOOL(false);

            protected override void SetObject(object obj)
            {
                PlaceSPBetDisplayOptions opts = obj as PlaceSPBetDisplayOptions;
                base.SetObject(obj);

                // Copies the value rather than the BOOL object, so each options instance keeps its
                // own toggle bound to its own menu item.
                SP_Odds_Limit.Value = opts.SP_Odds_Limit.Value;
            }

            public bool HideOdds { get { return (bool)SP_Odds_Limit == false; } }

            /// <summary>
            /// Returning L hides the inherited default persistence menu for this window.
            /// </summary>
            public override BetCategoryTypeEnum BetCategoryType { get { return BetCategoryTypeEnum.L; } }

            protected override FloatingControlOptions NewObjectOptions()
            {
                return new PlaceSPBetDisplayOptions();
            }
        }

        #endregion DisplayOptions

    }

}
