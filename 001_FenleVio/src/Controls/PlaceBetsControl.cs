/*
 * A place-bets window built on BetsControl keeps bet-entry fields either in separate back and lay
 * sub-panels or, when the display options ask for it, in the back sub-panel alone. When DoLayout
 * sees the panel mode change, it saves the active bet controls, rebuilds the sub-panels through
 * SetMarket and then hands the saved bets back, so typed prices and stakes survive the switch. Its
 * context menu offers back all, lay all and clear all. It also has a default bet persistence
 * submenu, whose items read and write application-wide defaults chosen by whether the market
 * supports keep bets, starting price, or both. Each show or hide is announced through a static
 * event carrying the current market.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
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
    public class PlaceBetsControl : BetsControl, IMarketSuscriber
    {
        /// <summary>
        /// Static, so one event is shared by every instance; OnVisibleChanged fires it with the
        /// layout manager's market whenever any place-bets control is shown or hidden.
        /// </summary>
        public static VoidEventWithParam<Market> VisibilityChanged = new VoidEventWithParam<Market>();

        public PlaceBetsControl(LayoutManager layout_manager, MainInfoPanel mainPanel)
            : base(layout_manager, mainPanel)
        {
            Name = "Place Bets";
        }

        #region Overridden Methods

        /// <summary>
        /// Builds a fresh options object on each read; derived controls override this so the casts
        /// in their DisplayOptions properties match.
        /// </summary>
        protected override MainInfoPanel.InfoControl.InfoControlDisplayOptions NewOptions
        {
            get { return new PlaceBetDisplayOptions(); }
        }

        /// <summary>
        /// Re-typed view of the base options; the cast throws if the stored options object is of
        /// another type.
        /// </summary>
        public new PlaceBetDisplayOptions DisplayOptions
        {
            get { return (PlaceBetDisplayOptions)base.DisplayOptions; }
        }

        protected override MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
        {
            get { return new PlaceBetsMenu(this); }
        }

        public override String HelpFile
        {
            get { return "Place Bets"; }
        }

        public override String HeaderMainText
        {
            get { return "Place Bets"; }
        }

        /// <summary>
        /// Both properties cast the inherited panel fields to PlaceBetsPanel and throw if those
        /// fields hold another type.
        /// </summary>
        public new PlaceBetsPanel BackPanel           { get { return (PlaceBetsPanel)bn;     } }
        public new PlaceBetsPanel LayPanel            { get { return (PlaceBetsPanel)bo;      } }

        /// <summary>
        /// Passes this control's display options into the new panel, so the panel reads the same
        /// settings the control does.
        /// </summary>
        protected override BetsSubPanel NewPanel(BetTypeEnum type)
        {
            return new PlaceBetsPanel(LayoutManager, DisplayOptions, type);
        }

        #endregion Overridden Methods

        #region Fields

        /// <summary>
        /// The mode the sub-panels were last built for; DoLayout compares it with
        /// DisplayOptions.UseSinglePanel to spot a switch. It starts false, so options that begin
        /// in single-panel mode trigger a rebuild on the first layout.
        /// </summary>
        private bool UsingSinglePanel = false;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Fixed at None whatever the market or options.
        /// </summary>
        public BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum PriceUpdateType
        {
            get { return BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.None; }
        }
        #endregion Properties


        #region Methods

        /// <summary>
        /// With the window rolled up the result stays empty unless inc_when_minimized is true. The
        /// lay panel is read only while two panels are in use.
        /// </summary>
        public PlaceBetControls ActivePlaceBetControls(bool inc_when_minimized)
        {
            PlaceBetControls pbc = new PlaceBetControls();
            if (DisplayOptions.RolledUp == false || inc_when_minimized == true)
            {
                BackPanel.GetActiveBetControls(pbc);
                if (UsingSinglePanel == false)
                    LayPanel.GetActiveBetControls(pbc);
            }
            return pbc;
        }

        protected override void DoLayout()
        {
            // A mode change rebuilds the sub-panels, so the active bets are gathered first and
            // restored afterwards.
            if (UsingSinglePanel != DisplayOptions.UseSinglePanel)
            {
                // Put all Active Bet Controls onto a list before we refresh the subPanels
                List<BetDisplayLine> bdl = new List<BetDisplayLine>();
                // Passing true includes the bets of a rolled-up window. Only selection, price,
                // stake and bet type are carried over; the other fields get an empty string, the
                // current time, zero and persistence NONE.
                foreach (PlaceBetControl pbc in ActivePlaceBetControls(true))
                    bdl.Add(new BetDisplayLine(pbc.Selection, "", pbc.Price, pbc.Stake, pbc.BetType,
                                                DateTime.Now, 0, DateTime.Now, BetPersistenceTypeEnum.NONE, null));

                // The flag differs from the option here, so toggling it makes the two equal. It
                // must change before SetMarket so that the later reads of UsingSinglePanel follow
                // the new mode.
                UsingSinglePanel = !UsingSinglePanel;

                // SetMarket decides whether to pair the panels from DisplayOptions.UseSinglePanel,
                // not from the flag.
                SetMarket();

                // Re Add The Data Lines
                BackPanel.SetPreviouslyActiveControls(bdl);
                // In single-panel mode only the back panel receives the saved list, so both back
                // and lay bets return there.
                if (UsingSinglePanel == false)
                    LayPanel.SetPreviouslyActiveControls(bdl);
            }
            // The base layout runs on every call, whether or not the mode changed.
            base.DoLayout();
        }

        protected override void SetData()
        {
            // Example: 3 bets on the back panel and 2 on the lay panel give a count of 5 with two
            // panels, or 3 with a single panel.
            Header.ItemCount = BackPanel.BetCount;
             if (DisplayOptions.UseSinglePanel == false)
                 Header.ItemCount += LayPanel.BetCount;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Raised before the base handler, so static subscribers hear of the change before
            // handlers attached to this control's VisibleChanged event.
            VisibilityChanged.TriggerEvent(LayoutManager.Market);
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Show bet fileds for all currently visible horses.
        /// If either bet filed for a horse is active then they
        /// will both be displayed. Pickup the style of the bet fileds from
        /// the currently active bet fileds and use this as a template for the others
        /// </summary>
        public void ShowAll(BetTypeEnum betType)
        {
            // Set first, so a hidden window is shown before its fields are filled.
            Visible = true;

            // In single-panel mode both bet types go to the back panel. Example: Lay All with a
            // single panel calls BackPanel.ShowAll(L).
            if (betType == BetTypeEnum.B || DisplayOptions.UseSinglePanel == true)
                BackPanel.ShowAll(betType);
            else
                LayPanel.ShowAll(betType);

            // This makes sure the window opens on top of any other instances of this window
            Select();
        }

        /// <summary>
        /// Hide all bet filed displayed.
        /// </summary>
        public void HideAll()
        {
            // Both panels are cleared whatever the panel mode.
            BackPanel.HideAll();
            LayPanel.HideAll();
        }

        public override void SetMarket()
        {
            // Both panels take the market before they are paired. Pairing happens only with two
            // panels, and the base SetMarket runs last.
            BackPanel.SetMarket();
            LayPanel.SetMarket();
            if (DisplayOptions.UseSinglePanel == false)
                BackPanel.SetPartnerControls(LayPanel);

            base.SetMarket();
        }        

        #endregion Methods

        #region DisplayOptions

        /// <summary>
        /// BetCategoryType is virtual and returns E here; the persistence menu hides itself when it
        /// reports L, which the SP options subclass returns.
        /// </summary>
        public class PlaceBetDisplayOptions : BetDisplayOptions
        {
            protected override void SetObject(object obj)
            {
                // No fields of its own, so copying is left entirely to the base.
                base.SetObject(obj);
            }

            public virtual BetCategoryTypeEnum BetCategoryType { get { return BetCategoryTypeEnum.E; } }

            /// <summary>
            /// Returns a blank object of this exact type; each options subclass overrides it to
            /// return its own type.
            /// </summary>
            protected override FloatingControlOptions NewObjectOptions()
            {
                return new PlaceBetDisplayOptions();
            }
        }

        #endregion DisplayOptions

        #region Menu

        /// <summary>
        /// MenuObject is cast back to PlaceBetsControl on click, which matches the control type the
        /// constructor takes.
        /// </summary>
        private class BackAll_MenuItem : MainInfoPanel.InfoControl.PanelMenuItem
        {
            public BackAll_MenuItem(PlaceBetsControl ctrl)
                : base(ctrl, TranslationManager.Translate("Bet Control", "Back All")) 
            {
            }
            protected override void OnClick(EventArgs e)
            {
                ((PlaceBetsControl)MenuObject).ShowAll(BetTypeEnum.B);
                base.OnClick(e);
            }
        }

        private class LayAll_MenuItem : MainInfoPanel.InfoControl.PanelMenuItem
        {
            public LayAll_MenuItem(PlaceBetsControl ctrl)
                : base(ctrl, TranslationManager.Translate("Bet Control", "Lay All"))
            {
            }
            protected override void OnClick(EventArgs e)
            {
                ((PlaceBetsControl)MenuObject).ShowAll(BetTypeEnum.L);
                base.OnClick(e);
            }
        }

        private class ClearAll_MenuItem : MainInfoPanel.InfoControl.PanelMenuItem
        {
            public ClearAll_MenuItem(PlaceBetsControl ctrl)
                : base(ctrl, TranslationManager.Translate("Bet Control", "Clear All"))
            {
            }
            protected override void OnClick(EventArgs e)
            {
                ((PlaceBetsControl)MenuObject).HideAll();
                base.OnClick(e);
            }
        }

        private class DefaultBetPersistenceMenuItem : FenleVioToolStripMenuItem<IMarketSuscriber>
        {
            /// <summary>
            /// The persistence choice this entry stands for; it decides the entry's text, its
            /// visibility and which defaults a click writes.
            /// </summary>
            BetPersistenceTypeEnum Type;

            public DefaultBetPersistenceMenuItem(IMarketSuscriber mktSubscriber, BetPersistenceTypeEnum type)
                : base(mktSubscriber, "")
            {
                Type = type;

                // Only NONE, IP and SP give text; any other value leaves the item blank.
                if (type == BetPersistenceTypeEnum.NONE)
                    Text = TranslationManager.Translate("Bet Control", "Cancel");
                if (type == BetPersistenceTypeEnum.IP)
                    Text = TranslationManager.Translate("Bet Control", "Keep");
                if (type == BetPersistenceTypeEnum.SP)
                    Text = TranslationManager.Translate("Bet Control", "Take SP");
            }

            public override void SetMenu()
            {
                // With no market there is nothing to judge persistence against, so the entry
                // hides.
                if (MenuObject.Market == null)
                {
                    Visible = false;
                    return;
                }

                // IP shows only on keep-bets markets and SP only on BSP markets; NONE and any
                // other value always show.
                switch (Type)
                {
                    case BetPersistenceTypeEnum.IP:
                        Visible = MenuObject.Market.IsKeepBetsMarket;
                        break;
                    case BetPersistenceTypeEnum.SP:
                        Visible = MenuObject.Market.BSPMarket;
                        break;
                    default:
                        Visible = true;
                        break;
                }

                // The checked default depends on the market: SPandIP when the market supports
                // both, IP for keep bets alone, SP otherwise. Example: a BSP market without keep
                // bets checks the entry whose type equals DefaultPersistenceSP.
                if (MenuObject.Market.IsKeepBetsMarket == true && MenuObject.Market.BSPMarket == true)
                    Checked = FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceSPandIP == Type;
                else if (MenuObject.Market.IsKeepBetsMarket == true)
                    Checked = FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceIP == Type;
                else
                    Checked = FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceSP == Type;
            }

            protected override void OnClick(EventArgs e)
            {
                // The chosen type is written to the combined default and to the default of its own
                // kind. Choosing IP resets the SP default to NONE and choosing SP resets IP, while
                // NONE writes NONE to all three. Example: clicking Keep sets SPandIP=IP, IP=IP and
                // SP=NONE.
                switch (Type)
                {
                    case BetPersistenceTypeEnum.IP:
                        FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceSPandIP = Type;
                        FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceIP = Type;
                        FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceSP = BetPersistenceTypeEnum.NONE;
                        break;
                    case BetPersistenceTypeEnum.SP:
                        FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceSPandIP = Type;
                        FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceSP = Type;
                        FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceIP = BetPersistenceTypeEnum.NONE;
                        break;
                    default:
                        FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceSPandIP = Type;
                        FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceSP = Type;
                        FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceIP = Type;
                        break;
                }
                base.OnClick(e);
            }
        }

        public class DefaultPersistenceBetMenu : FenleVioToolStripMenuItem<IMarketSuscriber>
        {
            public DefaultPersistenceBetMenu(IMarketSuscriber mktSubscriber)
                : base(mktSubscriber, TranslationManager.Translate("Bet Control", "Default Bet Persistence"))
            {
                // Image keys are strings into the menu's image list.
                ImageKey = "215";

                DropDownItems.Add(new DefaultBetPersistenceMenuItem(mktSubscriber, BetPersistenceTypeEnum.NONE));
                DropDownItems.Add(new DefaultBetPersistenceMenuItem(mktSubscriber, BetPersistenceTypeEnum.IP));
                DropDownItems.Add(new DefaultBetPersistenceMenuItem(mktSubscriber, BetPersistenceTypeEnum.SP));
            }

            public override void SetMenu()
            {
                // Hidden when there is no market, or when the subscriber is a PlaceBetsControl
                // whose options report category L. Otherwise it shows only if the market supports
                // keep bets or BSP. Subscribers of other types skip the category test.
                if (MenuObject.Market == null)
                    Visible = false;

                else if (MenuObject is PlaceBetsControl
                    && ((PlaceBetsControl)MenuObject).DisplayOptions.BetCategoryType == BetCategoryTypeEnum.L)
                    Visible = false;

                else
                    Visible = MenuObject.Market.IsKeepBetsMarket || MenuObject.Market.BSPMarket;

                base.SetMenu();
            }
        }

        protected class PlaceBetsMenu : BetsControl.InfoControlBetPanelMenu
        {
            public PlaceBetsMenu(PlaceBetsControl ctrl)
                : base(ctrl, false, false)
            {
                // Order here sets the menu order: the persistence submenu, a separator, then back,
                // lay and clear all.
                Items.Add(new DefaultPersistenceBetMenu(ctrl));
                Items.Add(new ToolStripSeparator());
                Items.Add(new BackAll_MenuItem(ctrl));
                Items.Add(new LayAll_MenuItem(ctrl));
                Items.Add(new ClearAll_MenuItem(ctrl));
            }
        }

        #endregion Menu
    }

}
