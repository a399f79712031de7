/*
 * Hosts a DutchingPanel in a floating window whose visibility and title follow the market
 * currently shown in the main info panel. The constructor wires the form to several events.
 * Hide-option changes and market switches both run UpdateMarket. Profile scheme loads restore the
 * saved location before updating. The first price retrieval can reveal the form, and later price
 * changes only rewrite the title. The nested FloatingDutchingOptions holds the multi-bet settings
 * that BetBase reads through ApplicationOptionsManager when it decides which bet tools options a
 * pending bet uses.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;
using System;

using System.Drawing;
using System.Windows.Forms;
using FenleVio.Options;

namespace FenleVio.Controls.Dutching 
{
    public class FloatingDutchingForm : FloatingForm
    {
        /// <summary>
        /// Casts the base options with "as", so it yields null if the form was built with any other
        /// options type; every handler below dereferences it.
        /// </summary>
        public FloatingDutchingOptions DisplayOptions
        {
            get
            {
                return base.DisplayOptions as FloatingDutchingOptions;
            }
        }

        /// <summary>
        /// The third base argument is passed as false. The panel is reached afterwards through the
        /// base field bm, cast back to DutchingPanel.
        /// </summary>
        public FloatingDutchingForm(FloatingDutchingOptions options, DutchingPanel ctrl)
            :base(options, ctrl,false)
        {
            this.DoubleBuffered = true;

            Icon = IconManager.GetIcon(52);
            Header.Refresh();
            Text = TranslationManager.Translate("Main Info Bar Menu", "Multi Bet Tool");
            JustHideOnClose = true;
            // Forces the window handle to exist while the form is still hidden, before any of the
            // event handlers below can run against it.
            CreateHandle();
            // These are plus-equals subscriptions with no matching removal in this class, so the
            // form keeps receiving these events for as long as the handlers stay attached.
            DisplayOptions.HideMe.OnChanged.EventHandlers += UpdateMarket;
            ProfileSchemeManager.SchemeLoaded1.EventHandlers += OnSchemeLoaded;

            MainInfoPanel.MarketChanged.EventHandlers += UpdateMarket;
            // The first prices of a market can make the form appear. Later price changes only
            // retitle it through Refresher.
            Market.AfterPricesRetrieved.EventHandlers += OnFirstPricesRetrieved;
            Market.PricesChanged.EventHandlers += Refresher;



        }

        public void OnSchemeLoaded()
        {
            // The saved location is applied before UpdateMarket, so a form that becomes visible
            // there appears at the scheme's position.
            Location = DisplayOptions.FloatingLocation;
            UpdateMarket();
        }

        void Refresher(Market Market)
        {
            // The title is taken from the layout manager's current market, not from the market
            // passed in by the event.
            Market market = MainInfoPanel.Instance.LayoutManager.Market;
            if (market != null)
            {
                Text = TranslationManager.Translate("Main Info Bar Menu", "Multi Bet Tool") + " - " + market.DisplayMarketName;
                // The total matched amount is appended only when the active exchange flag is not
                // Betdaq.
                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value != BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq)
                {
                    Text += "   " + market.DisplayTotalMatched;
                }
            }
            else
            {
                Text = "";
            }
        }

        public void UpdateMarket()
        {
            try
            {
                Market market = MainInfoPanel.Instance.LayoutManager.Market;
                (bm as DutchingPanel).Market = market;
                // The form shows only when it is not hidden by option, a market is loaded, the
                // market type is O and automation is enabled; any false condition hides it.
                Visible = DisplayOptions.HideMe == false && market != null && market.MarketType == BetfairAPI.Betfair.Sports.Global.MarketTypeEnum.O && frmMain.AutomationEnabled.Value;                
                (bm as DutchingPanel).DoLayout();

                if (market != null)
                {
                    Text = TranslationManager.Translate("Main Info Bar Menu", "Multi Bet Tool") + " - " + market.DisplayMarketName + "   " + market.DisplayTotalMatched;
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("FloatingDutchingForm",    "UpdateMarket()", ex);
            }
        }

        public void OnFirstPricesRetrieved(Market Market)
        {
            Market market = (bm as DutchingPanel).Market;
            // This adds a single-winner requirement to the visibility test in UpdateMarket. It
            // only ever sets Visible to true and never hides an already visible form.
            if (DisplayOptions.HideMe == false && market != null && market.MarketType == BetfairAPI.Betfair.Sports.Global.MarketTypeEnum.O && market.NumberOfWinners == 1 && frmMain.AutomationEnabled.Value)
            {
                Visible = true;
                (bm as DutchingPanel).DoLayout();
            }

            if (market != null)
            {
                Text = TranslationManager.Translate("Main Info Bar Menu", "Multi Bet Tool") + " - " + market.DisplayMarketName + "   " + market.DisplayTotalMatched;
            }
        }

        /// <summary>
        /// Each field is an observable value with a default. SetObject copies every one of them, so
        /// any field added here must also be copied there to survive loading.
        /// </summary>
        public class FloatingDutchingOptions : FloatingForm.FloatingControlOptions
        {            
            public EnhancedType<BetToolsOptionsEnum> TickOffsetOptions = new EnhancedType<BetToolsOptionsEnum>(BetToolsOptionsEnum.CURRENT_GLOBAL);
            public EnhancedType<BetToolsOptionsEnum> FillKillOptions = new EnhancedType<BetToolsOptionsEnum>(BetToolsOptionsEnum.CURRENT_GLOBAL);

            public EnhancedType<MultiBetModeEnum> MultiBetMode = new EnhancedType<MultiBetModeEnum>(MultiBetModeEnum.DUTCH_BOOK);
            public EnhancedType<MultiBetStakingEnum> StakingMode = new EnhancedType<MultiBetStakingEnum>(MultiBetStakingEnum.TOTAL_STAKE);
            public EnhancedType<MultiBetTimingEnum> BetTiming = new EnhancedType<MultiBetTimingEnum>(MultiBetTimingEnum.NOW);
            public BOOL Backing = new BOOL(true);

            public EnhancedType<int> PendingIndex = new EnhancedType<int>(0);

            public EnhancedType<int> thenLtpIndex = new EnhancedType<int>(6);

            //Trickle properties
            public EnhancedType<int> DripIndex = new EnhancedType<int>(0);
            public EnhancedType<int> DripIntervalIndex = new EnhancedType<int>(0);

            public BOOL ConditionalPrice = new BOOL(true);
            public BOOL ConditionalLTP = new BOOL(false);

            public EnhancedType<double> Stake = new EnhancedType<double>(2d);
            public EnhancedType<double> Profit = new EnhancedType<double>(2d);
            public EnhancedType<double> Odds = new EnhancedType<double>(2d);
            public EnhancedType<double> Price = new EnhancedType<double>(2d);

            public BOOL UseLTP = new BOOL(false);
            
            public FloatingDutchingOptions()
            {                
                // HideMe starts true, so the form stays hidden until the option is switched off,
                // whatever the market state.
                HideMe.Value = true; //Dont want it coming up on its own
            }
            protected override void SetObject(object obj)
            {
                // The base copies its own settings first. Options comes from an "as" cast and
                // would be null for a foreign options type, making the first copy throw.
                base.SetObject(obj);
                FloatingDutchingOptions Options = obj as FloatingDutchingOptions;
              
                TickOffsetOptions.Value = Options.TickOffsetOptions.Value;
                FillKillOptions.Value = Options.FillKillOptions.Value;

                MultiBetMode.Value = Options.MultiBetMode.Value;
                StakingMode.Value = Options.StakingMode.Value;
                BetTiming.Value = Options.BetTiming.Value;

                Backing.Value = Options.Backing.Value;

                PendingIndex.Value = Options.PendingIndex.Value;
                thenLtpIndex.Value = Options.thenLtpIndex.Value;
                DripIndex.Value = Options.DripIndex.Value;
                DripIntervalIndex.Value = Options.DripIntervalIndex.Value;

                ConditionalPrice.Value = Options.ConditionalPrice.Value;
                ConditionalLTP.Value = Options.ConditionalLTP.Value;

                Stake.Value = Options.Stake.Value;
                Profit.Value = Options.Profit.Value;
                Odds.Value = Options.Odds.Value;
                Price.Value = Options.Price.Value;

                UseLTP.Value = Options.UseLTP.Value;          
            }

            /// <summary>
            /// Lets base code create a fresh instance of this derived type rather than the base
            /// options type.
            /// </summary>
            protected override FloatingControlOptions NewObjectOptions()
            {
                return new FloatingDutchingOptions();
            }
        }
    }
}
