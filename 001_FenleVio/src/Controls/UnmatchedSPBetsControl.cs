/*
 * A window listing unmatched SP bets rebuilds its list on each SetData. It clears a reused
 * BDL_List, asks the layout manager's market to fill it (limited to one selection when the layout
 * manager asks for that), and gives the same list to both sub-panels. It subscribes to the static
 * market bets-changed event. The header counts the lay panel only when two panels are in use. Its
 * options hold a sort type and direction, which the sort menu in the other part of this partial
 * class reads and sets.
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

namespace FenleVio.Controls
{
    public partial class UnmatchedSPBetsControl : BetsControl
    {
        /// <summary>
        /// The reference never changes; its contents are cleared and refilled on every SetData.
        /// </summary>
        private readonly BetDisplayLine.BDL_List Data;

        #region CONSTRUCTION
        
        public UnmatchedSPBetsControl(LayoutManager layout_manager, MainInfoPanel mainPanel)
            : base(layout_manager, mainPanel)
        {
            Name = "Unmatched SP Bets";
            Data = new BetDisplayLine.BDL_List(LayoutManager.SelectionDisplayManager);
            // Static event on the market type, so bet changes from any market reach
            // OnMarketDataUpdated.
            CoreDataTypes.Market.BetsChanged.EventHandlers += OnMarketDataUpdated;
        }

        #endregion CONSTRUCTION
 
        #region Overridden Methods

        protected override void SetData()
        {
            // Layout stays suspended while both panels are refilled and is resumed at the end.
            SuspendLayout();

            // Reassigned on every call, so the list always uses the layout manager's current
            // selection display manager.
            Data.LayoutManager = LayoutManager.SelectionDisplayManager;
            Data.Clear();

            // With no market the cleared list is passed on, which leaves both panels with no data.
            if (LayoutManager.Market != null)
            {
                // The Dataset known as Data will contain any unmatched bets for the currently subscribed event.
                LayoutManager.Market.GetUnmatchedBetDisplayItems(Data, LayoutManager.SingleSelectionOnly ? LayoutManager.Selection : null,
                    DisplayOptions.BetCategoryType == BetCategoryTypeEnum.L);
            }

            // Both branches give both panels the same data and differ only in the header count.
            // Example: 4 back and 1 lay gives 4 with a single panel and 5 with two.
            if (DisplayOptions.UseSinglePanel == true)
            {
                BackPanel.SetData(Data);
                LayPanel.SetData(Data);
                Header.ItemCount = BackPanel.BetCount;
            }
            else
            {
                BackPanel.SetData(Data);
                LayPanel.SetData(Data);
                Header.ItemCount = BackPanel.BetCount + LayPanel.BetCount;
            }

            ResumeLayout();
        }

        protected override InfoControlDisplayOptions NewOptions { get { return new UnmatchedSPBetDisplayOptions(); } }

        public new UnmatchedSPBetDisplayOptions DisplayOptions { get { return (UnmatchedSPBetDisplayOptions)base.DisplayOptions; } }

        protected override MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
        {
            get { return new UnmatchedSPBetsMenu(this); }
        }

        protected override BetsSubPanel NewPanel(BetTypeEnum type)
        {
            return new UnmatchedSPBetsPanel(LayoutManager, DisplayOptions, type);
        }

        public override String HeaderMainText
        {
            get { return TranslationManager.Translate("Bet Control", "Unmatched SP Bets"); }
        }

        public new UnmatchedSPBetsPanel BackPanel { get { return (UnmatchedSPBetsPanel)bn; } }
        public new UnmatchedSPBetsPanel LayPanel { get { return (UnmatchedSPBetsPanel)bo; } }

        public override String HelpFile
        {
            get { return "Unmatched SP Bets"; }
        }
        #endregion Overridden Methods

        #region DisplayOptions
        
        public class UnmatchedSPBetDisplayOptions : BetDisplayOptions
        {
            /// <summary>
            /// False by default; the sort menu sets it true on a right click and shows the
            /// ascending icon for true.
            /// </summary>
            public readonly BOOL SortDirection = new BOOL(false);
            public UnmatchedBetDisplayEnum SortType;

            /// <summary>
            /// Copies the direction by value into this instance's own BOOL, and copies the sort
            /// type as a plain enum.
            /// </summary>
            protected override void SetObject(object obj)
            {
                UnmatchedSPBetDisplayOptions opts = obj as UnmatchedSPBetDisplayOptions;
                base.SetObject(obj);

                SortDirection.Value = opts.SortDirection.Value;
                SortType = opts.SortType;
            }

            public virtual BetCategoryTypeEnum BetCategoryType { get { return BetCategoryTypeEnum.L; } }
            protected override FloatingControlOptions NewObjectOptions() { return new UnmatchedSPBetDisplayOptions(); }
        }

        #endregion DisplayOptions
    }
}
