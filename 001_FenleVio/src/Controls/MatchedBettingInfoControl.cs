/*
 * Hosts a MatchedBettingControl inside the main info panel and adds a context menu, display
 * options and visibility rules around it. The constructor passes this control's display options to
 * the child, so the child and the menu items work on the same option objects. After creating the
 * child, the constructor fills it with data, lays it out and subscribes OnMarketDataUpdated to the
 * shared Market.PricesChanged event. SetColors, SetData and DoLayout each pass straight through to
 * the child.
 */
namespace FenleVio.Controls
{
    using global::BetfairAPI;

    using global::FenleVio;
    using global::FenleVio.Controls;
    using static global::FenleVio.Controls.MainInfoPanel;
    using global::FenleVio.CoreDataTypes;
    using global::FenleVio.Forms.Floating_Controls;

    using System;
    using System.Windows.Forms;

    public class MatchedBettingInfoControl : MainInfoPanel.InfoControl
    {
        MatchedBettingControl matchedBettingControl;

        public enum MatchedBettingType
        {
            NORMAL,
            FREE_BET_STAKE_RETURNED,
            FREE_BET_STAKE_NOT_RETURNED
        }

        #region contextMenu

        protected override MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip { get { return new MatchedBettingInfoControlMenu(this); } }


        class MatchedBettingInfoControlMenu : MainInfoPanel.InfoControl.InfoControlMenu
        {
            public MatchedBettingInfoControlMenu(MatchedBettingInfoControl ctrl)
                : base(ctrl)
            {
                
                // Both menu items are given the option instances held in DisplayOptions, which is
                // the same options object the child control receives.
                Items.Add(new EnhancedTypeBoolMenuItem(ctrl, TranslationManager.Translate("MatchedBettingInfoControl", "Lock Odds"), ctrl.DisplayOptions.lockOdds));
                Items.Add(new EnhancedTypeEnumSubMenu<MatchedBettingType>(ctrl.DisplayOptions.matchedBettingType, TranslationManager.Translate("MatchedBettingInfoControl", "Bet Type"), "MatchedBettingInfoControl"));
            }
        }
        #endregion

        #region LayoutControl

        public new class MatchedBettingInfoControlDisplayOptions : InfoControl.InfoControlDisplayOptions
        {
            public BOOL lockOdds = new BOOL(true);
            public EnhancedType<MatchedBettingType> matchedBettingType = new EnhancedType<MatchedBettingType>(MatchedBettingType.NORMAL);
            public decimal defaultCommission = 0;

            public MatchedBettingInfoControlDisplayOptions()
            {
                // New option sets start hidden and rolled up.
                HideMe.Value = true;
                RolledUp.Value = true;
            }

            /// <summary>
            /// Copies the base fields first, then the lock-odds value and the default commission.
            /// Lock-odds is written into the existing BOOL rather than replacing it, so the menu
            /// item and the child, which hold that instance, see the new value.
            /// </summary>
            protected override void SetObject(object obj)
            {
                base.SetObject(obj);

                MatchedBettingInfoControlDisplayOptions converted = obj as MatchedBettingInfoControlDisplayOptions;

                this.lockOdds.Value = converted.lockOdds.Value;
                this.defaultCommission = converted.defaultCommission;
            }

            /// <summary>
            /// Returns this subclass so that options the base creates carry the matched-betting
            /// fields.
            /// </summary>
            protected override FloatingForm.FloatingControlOptions NewObjectOptions()
            {
                return new MatchedBettingInfoControlDisplayOptions();
            }
        }


        /// <summary>
        /// Supplies the subclass options object that the DisplayOptions cast below depends on.
        /// </summary>
        protected override InfoControl.InfoControlDisplayOptions NewOptions
        {
            get
            {
                return new MatchedBettingInfoControlDisplayOptions();
            }
        }
        #endregion

        public MatchedBettingInfoControlDisplayOptions DisplayOptions
        {
            // The cast yields null if the base holds options of any other type.
            get { return base.DisplayOptions as MatchedBettingInfoControlDisplayOptions; }
        }

        public MatchedBettingInfoControl(LayoutManager layout_manager, MainInfoPanel mainPanel)
            : base(layout_manager, mainPanel)
        {
            this.AutoSize = true;
            // The name is fixed from the header text as it reads at construction, so it depends on
            // the selection and RolledUp state at that moment.
            this.Name = HeaderMainText;

            Header.ItemCount = -1;
            FloatingForm.canClose = false; // user is not allowed to close it.

            matchedBettingControl = new MatchedBettingControl(layout_manager, DisplayOptions);
            matchedBettingControl.Dock = DockStyle.Top;
            Controls.Add(matchedBettingControl);

            // Data is set before layout, so the height copied in DoLayout reflects the filled
            // child.
            SetData();
            DoLayout();

            CoreDataTypes.Market.PricesChanged.EventHandlers += new VoidEventWithParam<CoreDataTypes.Market>.DataChangedDelegate<CoreDataTypes.Market>(OnMarketDataUpdated);
        }


        public override string HeaderMainText
        {
            get
            {
                // With the default RolledUp true this gives just "Matched Betting". When unrolled
                // with a selection named X, it gives "Matched Betting - X".
                return TranslationManager.Translate("Matched Betting","Matched Betting")+(LayoutManager.Selection != null && DisplayOptions.RolledUp == false ? " - "+LayoutManager.Selection.Name : "");
            }
        }

        public override bool IsSelectionControl
        {
            get
            {
                return true;
            }
        }

        public override bool IsGeneralControl
        {
            get
            {
                return true;
            }
        }
        public override string HelpFile
        {
            get
            {
                return "Matched Betting";
            }
        }

        public override bool ShowMe
        {
            get
            {
                // The control is offered only while a market is loaded and that market is not
                // closed.
                return LayoutManager.Market != null && LayoutManager.Market.MarketStatus != MarketStatusEnum.CLOSED;
            }
        }

        protected override void SetColors()
        {
            matchedBettingControl.SetColors();
        }

        protected override void SetData()
        {
            matchedBettingControl.SetData();
        }

        protected override void DoLayout()
        {
            matchedBettingControl.DoLayout();

            // The host takes the child's height after the child has laid itself out.
            Height = matchedBettingControl.Height;
        }
    }
}
