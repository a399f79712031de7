using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System;
using System.Windows.Forms;
using BetfairAPI.TaskBase;
using BetfairAPI.DataTypes;
using BetfairAPIImplementations;
using BetfairAPI;

namespace FenleVio.Controls
{
    public partial class Ladders
    {
        /// <summary>
        /// Builds the top-level context menu once, in the constructor. Items that depend on the
        /// exchange are chosen by the BetdaqFlag value at that moment.
        /// </summary>
        public class LaddersMenu : FenleVioContextMenuStrip<LadderOptions>
        {
            public LaddersMenu(LadderOptions options, LadderFormOptions LadderFormOptions, Ladders Ladders) : base(options)
            {
                EnhancedTypeEnumSubMenu<LadderOptions.StandardLayoutEnum> StandardLayoutsMenu = new EnhancedTypeEnumSubMenu<LadderOptions.StandardLayoutEnum>(options.StandardLayout, FenleVio.CoreDataTypes.TranslationManager.Translate("Ladder Menu", "Standard Layouts"), "Ladder Menu", "162", false);
                // The first item of the generated layout submenu is removed. Separators are then
                // inserted from the highest index down, so each insert leaves the positions of the
                // earlier ones unchanged.
                StandardLayoutsMenu.DropDownItems.RemoveAt(0);
                StandardLayoutsMenu.DropDownItems.Insert(8, new ToolStripSeparator());
                StandardLayoutsMenu.DropDownItems.Insert(6, new ToolStripSeparator());
                StandardLayoutsMenu.DropDownItems.Insert(4, new ToolStripSeparator());
                StandardLayoutsMenu.DropDownItems.Insert(2, new ToolStripSeparator());
                this.Items.Add(new FenleVio.CoreDataTypes.CloseMarketMenu(Ladders));
                this.Items.Add(new FenleVio.CoreDataTypes.CloseAllMarketsMenu(Ladders));
                this.Items.Add(new FenleVio.CoreDataTypes.OpenGridMenu(Ladders));
                this.Items.Add(new ToolStripSeparator());
                this.Items.Add(new MyMarketsTreeView.AddMarketMenu(Ladders));
                this.Items.Add(new MyMarketsTreeView.MyMarketsMenu(Ladders));
                this.Items.Add(new FenleVio.CoreDataTypes.RecentMarketsMenu(Ladders));
                this.Items.Add(new FenleVio.CoreDataTypes.ThisEventMenu(Ladders));
                // The next-races menus and the traded-volume options are left out when the
                // exchange flag equals product 2.
                if (BetfairAPITask.BetdaqFlag.Value != (BetfairAPITask.ProductExchange)2)
                {
                    this.Items.Add(new FenleVio.CoreDataTypes.NextRacesMenu(Ladders, HorseRacingTreeView.Instance));
                    this.Items.Add(new FenleVio.CoreDataTypes.NextRacesMenu(Ladders, GreyhoundRacingTreeView.Instance));
                }
                this.Items.Add(new ToolStripSeparator());
                this.Items.Add(new Options.SelectionSortOptions.Selections_Sort_Menu(null, TranslationManager.Translate("Market Control", "Sort"), Ladders));
                this.Items.Add(new FenleVio.CoreDataTypes.TriggerMenuItem(options.CentreAllLadders, TranslationManager.Translate("Ladder Menu", "Centre All Ladders"), "150"));
                this.Items.Add(new FenleVio.CoreDataTypes.TriggerMenuItem(Ladders.HedgeMarketTrigger, TranslationManager.Translate("Market Control", "Hedge Entire Market"), "149"));
                this.Items.Add(new ToolStripSeparator());
                this.Items.Add(new FenleVio.CoreDataTypes.EnhancedTypeBoolMenuItem(options.AutoCentre, TranslationManager.Translate("Ladder Menu", "Auto Centre"), "150", "191", Ladders));
                if (BetfairAPITask.BetdaqFlag.Value != (BetfairAPITask.ProductExchange)2)
                {
                    this.Items.Add(new FenleVio.CoreDataTypes.EnhancedTypeBoolMenuItem(options.ShowTraded, TranslationManager.Translate("Ladder Menu", "Show Traded"), "12", "181", Ladders));
                    String translated = TranslationManager.Translate("Ladder Menu", "Traded Volume Type");
                    this.Items.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.TradedVolumeDisplayEnum>(ApplicationOptionsManager.LadderOptions.TradedVolumeDisplay, translated, "Ladder Menu", ""));
                }
                this.Items.Add(new FenleVio.CoreDataTypes.EnhancedTypeBoolMenuItem(options.ShowWhatIf, TranslationManager.Translate("Ladder Menu", "Show What If"), "175", "190", Ladders));
                this.Items.Add(new FenleVio.CoreDataTypes.EnhancedTypeBoolMenuItem(options.GlobalOrdering, TranslationManager.Translate("Ladder Menu", "Use Global Ordering"), "16", "182", Ladders));
                this.Items.Add(new ToolStripSeparator());
                this.Items.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<FenleVio.Options.ApplicationOptions.MainInfoBarMarketSwitch>(FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.MainInfoLadderSelect, TranslationManager.Translate("Ladder Menu", "Switch Primary Market on.."), "Ladder Menu", "211"));
                this.Items.Add(new LadderAdvancedBettingMenu(options, Ladders));
                this.Items.Add(new LadderConfigMenu(options));
                this.Items.Add(new FenleVio.Options.HorseRacingOptions(Ladders));
                this.Items.Add(new LadderGraphMenu(options));
                this.Items.Add(new ToolStripSeparator());
                this.Items.Add(StandardLayoutsMenu);
                this.Items.Add(new HeaderMenu(options));
                this.Items.Add(new LadderLayoutMenu(options));
                this.Items.Add(new FooterLayoutMenu(options));
                this.Items.Add(new FenleVio.Options.RacingTimerMenu(options.RaceTimerOptions, Ladders));
                this.Items.Add(new LadderOperationModeMenu(LadderFormOptions));
            }
            /// <summary>
            /// Submenus fill themselves on first drop-down. The placeholder empty item lets the
            /// drop-down arrow show before the real items exist. menuItemsSet prevents rebuilding,
            /// so items reflect the exchange and options at first open only.
            /// </summary>
            public class HeaderMenu : FenleVioToolStripMenuItem<LadderOptions>
            {
                private LadderOptions options;
                private bool menuItemsSet = false;
                public HeaderMenu(LadderOptions options) : base(options, TranslationManager.Translate("Ladder Menu", "Header Layout"))
                {
                    ImageKey = "230";
                    this.options = options;
                    this.DropDownItems.Add("");
                }
                protected override void OnDropDownShow(EventArgs e)
                {
                    PoplulateItems();
                    base.OnDropDownShow(e);
                }
                protected void PoplulateItems()
                {
                    if (menuItemsSet == true)
                    {
                        return;
                    }
                    this.DropDownItems.Clear();
                    this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<LadderOptions.HeaderLinesEnum>(options.HeaderLines, TranslationManager.Translate("Ladder Menu", "Lines"), "Ladder Menu", "158"));
                    this.DropDownItems.Add(new FontSizeMenu(options.HeaderFontSize));
                    this.DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.NetStakeInHeader, TranslationManager.Translate("Ladder Menu", "NET Stake")));
                    menuItemsSet = true;
                }
            }
            public class LadderLayoutMenu : FenleVioToolStripMenuItem<LadderOptions>
            {
                private LadderOptions options;
                private bool menuItemsSet = false;
                public LadderLayoutMenu(LadderOptions options) : base(options, TranslationManager.Translate("Ladder Menu", "Ladder Layout"))
                {
                    ImageKey = "159";
                    this.options = options;
                    this.DropDownItems.Add("");
                }
                protected override void OnDropDownShow(EventArgs e)
                {
                    PoplulateItems();
                    base.OnDropDownShow(e);
                }
                protected void PoplulateItems()
                {
                    if (menuItemsSet == true)
                    {
                        return;
                    }
                    this.DropDownItems.Clear();
                    // The Max Columns range of 1 to 20 and the Max Rows range of 1 to 3 bound the
                    // grid shape that DoLayout computes. DoLayout itself never uses more than 3
                    // rows.
                    this.DropDownItems.Add(new EnhancedTypeIntSubMenu(options.MaxColumns, TranslationManager.Translate("Ladder Menu", "Max Columns"), 1, 20, null, "155"));
                    this.DropDownItems.Add(new EnhancedTypeIntSubMenu(options.MaxRows, TranslationManager.Translate("Ladder Menu", "Max Rows"), 1, 3, null, "156"));
                    this.DropDownItems.Add(new ToolStripSeparator());
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.BetDisplayEnum>(options.BetDisplay, TranslationManager.Translate("Ladder Menu", "Bet Display"), "Ladder Menu", "10"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.PLColumnDisplayEnum>(options.PLColumnDisplay, TranslationManager.Translate("Ladder Menu", "Profit / Loss"), "Ladder Menu", "12"));
                    this.DropDownItems.Add(new FontSizeMenu(options.LadderFontSize));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeIntSubMenu(options.HorizontalSpacing, TranslationManager.Translate("Ladder Menu", "Horizontal Margin"), 0, 10, null, "158"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeIntSubMenu(options.VerticalSpacing, TranslationManager.Translate("Ladder Menu", "Vertical Margin"), 3, 15, null, "159"));
                    // For product 2 the queue-position column is forced off instead of being
                    // offered. This is done as a side effect the first time this submenu opens.
                    if (BetfairAPITask.BetdaqFlag.Value == (BetfairAPITask.ProductExchange)2)
                    {
                        options.PIQColumnDisplay.Value = LadderOptions.PIQColumnDisplayEnum.Off;
                    }
                    else
                    {
                        this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.PIQColumnDisplayEnum>(options.PIQColumnDisplay, TranslationManager.Translate("Ladder Menu", "Estimated Queue Position"), "Ladder Menu", "12"));
                    }
                    this.DropDownItems.Add(new ToolStripSeparator());
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.StakeButtonsEnum>(options.StakeButtons, TranslationManager.Translate("Ladder Menu", "Stake Buttons"), "Ladder Menu", "186"));
                    FontSizeMenu childMenu = new FontSizeMenu(options.StakeButtonsFontSize);
                    childMenu.Text = TranslationManager.Translate("Ladder Menu", "Stake Buttons Font Size");
                    this.DropDownItems.Add(childMenu);
                    this.DropDownItems.Add(new ToolStripSeparator());
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.StreamingChartsEnum>(options.StreamingCharts, TranslationManager.Translate("Ladder Menu", "Streaming Charts"), "Ladder Menu", "13"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeIntSubMenu(options.StreamingChartHeight, TranslationManager.Translate("Ladder Menu", "Streaming Chart Height"), 50, 500, 25, null, "229"));
                    this.DropDownItems.Add(new ToolStripSeparator());
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeBoolMenuItem(options.HorizontalCellSpacing, TranslationManager.Translate("Ladder Menu", "Horizontal Cell Spacing"), "192", "194"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeBoolMenuItem(options.VerticalCellSpacing, TranslationManager.Translate("Ladder Menu", "Vertical Cell Spacing"), "193", "195"));
                    menuItemsSet = true;
                }
            }
            public class FooterLayoutMenu : FenleVioToolStripMenuItem<LadderOptions>
            {
                private LadderOptions options;
                private bool menuItemsSet = false;
                public FooterLayoutMenu(LadderOptions options) : base(options, TranslationManager.Translate("Ladder Menu - Footer Layout", "Footer Layout"))
                {
                    ImageKey = "231";
                    this.options = options;
                    this.DropDownItems.Add("");
                }
                protected override void OnDropDownShow(EventArgs e)
                {
                    PoplulateItems();
                    base.OnDropDownShow(e);
                }
                protected void PoplulateItems()
                {
                    if (menuItemsSet == true)
                    {
                        return;
                    }
                    this.DropDownItems.Clear();
                    this.DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.FooterMatchedBets, TranslationManager.Translate("Ladder Menu - Footer Layout", "Matched Bets")));
                    this.DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.FooterUnmatchedBets, TranslationManager.Translate("Ladder Menu - Footer Layout", "Unmatched Bets")));
                    this.DropDownItems.Add(new ToolStripSeparator());
                    // The graph position option is offered only when the exchange is Betfair.
                    if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
                    {
                        this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.BFGraphPositionEnum>(options.BFGraphPosition, TranslationManager.Translate("Ladder Menu - Footer Layout", "Betfair Graph Display"), "Ladder Menu", "13"));
                    }
                    this.DropDownItems.Add(new FontSizeMenu(options.FooterFontSize));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeIntSubMenu(options.FooterBetCount, TranslationManager.Translate("Ladder Menu - Footer Layout", "Number of Bets"), 2, 10, null, "160"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.FooterBetOrderEnum>(options.FooterBetOrder, TranslationManager.Translate("Ladder Menu - Footer Layout", "Bet Ordering"), "Ladder Menu", "37"));
                    menuItemsSet = true;
                }
            }
            public class LadderConfigMenu : FenleVioToolStripMenuItem<LadderOptions>
            {
                private LadderOptions options;
                private bool menuItemsSet = false;
                public LadderConfigMenu(LadderOptions options) : base(options, TranslationManager.Translate("Market Control", "Visual Options"))
                {
                    ImageKey = "136";
                    this.options = options;
                    this.DropDownItems.Add("");
                }
                protected override void OnDropDownShow(EventArgs e)
                {
                    PoplulateItems();
                    base.OnDropDownShow(e);
                }
                protected void PoplulateItems()
                {
                    if (menuItemsSet == true)
                    {
                        return;
                    }
                    this.DropDownItems.Clear();
                    EnhancedTypeEnumSubMenu<MarketPricesInfo.UpdateTypeEnum> PriceDisplayMenu = new EnhancedTypeEnumSubMenu<MarketPricesInfo.UpdateTypeEnum>(options.PriceDisplay, TranslationManager.Translate("Ladder Menu", "Price Display"), "Ladder Menu", "10");
                    ToolStripMenuItem NoneMenu = null;
                    // The "None" entry is found by its displayed text and removed, so price
                    // display cannot be set to none from this menu. If no item has that text,
                    // Remove is passed null.
                    foreach (ToolStripMenuItem items in PriceDisplayMenu.DropDownItems)
                    {
                        if (items.Text == "None")
                        {
                            NoneMenu = items;
                        }
                    }
                    PriceDisplayMenu.DropDownItems.Remove(NoneMenu);
                    this.DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.RoundBets, TranslationManager.Translate("Ladder Menu", "Round Bets"), "232", "233"));
                    this.DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.CentreLaddersAtInPlay, TranslationManager.Translate("Ladder Menu", "Centre Ladders @ In-Play"), "150", "191"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeBoolMenuItem(options.ShowScrollButtons, TranslationManager.Translate("Ladder Menu", "Scroll Buttons"), "196", "197"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeBoolMenuItem(options.FullStakeShading, TranslationManager.Translate("Ladder Menu", "Full Stake Shading"), "199", "198"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeBoolMenuItem(options.KeyboardShortcuts, TranslationManager.Translate("Ladder Menu", "Keyboard Shortcuts"), "224", "225"));
                    this.DropDownItems.Add(new ToolStripSeparator());
                    this.DropDownItems.Add(PriceDisplayMenu);
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<FenleVio.Options.ApplicationOptions.OnSelectionChangeEnum>(FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.OnSelectionChange, TranslationManager.Translate("Ladder Menu", "On Selection Change"), "Ladder Menu", "235"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeIntSubMenu(options.AutoCentreOffset, TranslationManager.Translate("Ladder Menu", "Auto Centre Offset"), -20, 20, null, "150"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.PLTypeDisplayEnum>(options.PLTypeDisplay, TranslationManager.Translate("Ladder Menu", "Profit / Loss"), "Ladder Menu", "12"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.LastTradedAmountDisplayEnum>(options.LastTradedAmountDisplay, TranslationManager.Translate("Ladder Menu", "Last Traded Amount"), "Ladder Menu", "154"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.LTPFlashEnum>(options.LTPFlash, TranslationManager.Translate("Ladder Menu", "LTP Flash Type"), "Ladder Menu", "153"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeIntSubMenu(options.LTPFlashPersistence, TranslationManager.Translate("Ladder Menu", "LTP Flash Persistence (ms)"), 300, 1500, 100, null, "9"));
                    this.DropDownItems.Add(new LastTradedTimeSpanMenu(options.TradedBarTimespan));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeIntSubMenu(options.MouseWheelScroll, TranslationManager.Translate("Ladder Menu", "Mouse Wheel Scroll"), 0, 25, null, "152"));

                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<FenleVio.Options.SelectionSortOptions.SelectionSortTypeEnum>(FenleVio.Options.ApplicationOptionsManager.SelectionSortOptions.SortType, TranslationManager.Translate("Ladder Menu", "Default Sort"), "Ladder Menu", "99"));
                    this.DropDownItems.Add(new WeightOfMoneyOptions.WeightOfMoney_Menu(ApplicationOptionsManager.WeightOfMoneyOptions));
                    menuItemsSet = true;
                }
            }
            public class LadderGraphMenu : FenleVioToolStripMenuItem<LadderOptions>
            {
                private LadderOptions options;
                private bool menuItemsSet = false;
                public LadderGraphMenu(LadderOptions options) : base(options, TranslationManager.Translate("Market Control", "Graph Options"))
                {
                    ImageKey = "13";
                    this.options = options;
                    this.DropDownItems.Add("");
                }
                protected override void OnDropDownShow(EventArgs e)
                {
                    PoplulateItems();
                    base.OnDropDownShow(e);
                }
                protected void PoplulateItems()
                {
                    if (menuItemsSet == true)
                    {
                        return;
                    }
                    this.DropDownItems.Clear();
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeBoolMenuItem(options.ShowChartTips, TranslationManager.Translate("Ladder Menu", "Bar Tips"), "222", "223"));
                    this.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
                    // The chart width is capped at the history manager's maxItems, in steps of 10,
                    // and DoLayout uses the value directly as the chart column width.
                    this.DropDownItems.Add(new EnhancedTypeIntSubMenu(options.ChartWidth, TranslationManager.Translate("Ladder Menu", "Chart Width"), 0, Selection.LTPHistoryManager.maxItems, 10, null, "159"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.ChartDirectionEnum>(options.ChartDirection, TranslationManager.Translate("Ladder Menu", "Chart Direction"), "Ladder Menu", "169"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.ChartBarWidthEnum>(options.ChartBarWidth, TranslationManager.Translate("Ladder Menu", "Bar Width"), "Ladder Menu", "193"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.ChartBarWidthEnum>(options.ChartBarSpacing, TranslationManager.Translate("Ladder Menu", "Bar Spacing"), "Ladder Menu", "168"));
                    this.DropDownItems.Add(new FenleVio.CoreDataTypes.EnhancedTypeEnumSubMenu<LadderOptions.ChartBarColourEnum>(options.ChartBarColour, TranslationManager.Translate("Ladder Menu", "Bar Colour"), "Ladder Menu", "163"));
                    menuItemsSet = true;
                }
            }
            public class LastTradedTimeSpanMenu : EnhancedTypeSubMenu<int>
            {
                /// <summary>
                /// The values are seconds, and 0 is offered as the first choice.
                /// </summary>
                public LastTradedTimeSpanMenu(EnhancedType<int> data) : base(data, new int[] { 0, 10, 20, 30, 40, 50, 60, 120, 180, 240, 300 }, TranslationManager.Translate("Ladder Menu", "Last Traded Bar History (Seconds)"))
                {
                    ImageKey = "9";
                }
            }
            public class FontSizeMenu : EnhancedTypeSubMenu<float>
            {
                public FontSizeMenu(EnhancedType<float> data) : base(data, new float[] { 5.0f, 5.5f, 6f, 6.5f, 7f, 7.5f, 8f, 8.5f, 9, 9.5f, 10, 10.5f, 11, 11.5f, 12, 12.5f, 13, 13.5f, 14, 14.5f, 15 }, TranslationManager.Translate("Coupon Menus", "Font Size"))
                {
                    ImageKey = "157";
                }
            }
            public class LadderOperationModeMenu : FenleVioToolStripMenuItem<LadderFormOptions>
            {
                public LadderOperationModeMenu(LadderFormOptions LadderFormOptions) : base(LadderFormOptions, TranslationManager.Translate("Ladder Menu", "Ladder Mode"))
                {
                    this.DropDownItems.Add(new LadderOperationModeMenuItem(LadderFormOptions, FenleVio.Options.LadderOptions.LadderOperationModeEnum.Floating));
                    this.DropDownItems.Add(new LadderOperationModeMenuItem(LadderFormOptions, FenleVio.Options.LadderOptions.LadderOperationModeEnum.Tabbed));
                    ImageKey = "126";
                }
                /// <summary>
                /// The whole mode menu is hidden every time it is set up, so floating and tabbed
                /// are never chosen from here.
                /// </summary>
                public override void SetMenu()
                {
                    this.Visible = false;
                    base.SetMenu();
                }
                private class LadderOperationModeMenuItem : FenleVioToolStripMenuItem<LadderFormOptions>
                {
                    private readonly FenleVio.Options.LadderOptions.LadderOperationModeEnum Mode;

                    public LadderOperationModeMenuItem(LadderFormOptions LadderFormOptions, FenleVio.Options.LadderOptions.LadderOperationModeEnum mode) : base(LadderFormOptions, "")
                    {
                        Mode = mode;
                    }
                    /// <summary>
                    /// The text is taken from the enum name through translation. The item is
                    /// checked when the form's current mode matches.
                    /// </summary>
                    public override void SetMenu()
                    {
                        this.Text = TranslationManager.Translate("Grid Menu", Mode.ToString());
                        this.Checked = MenuObject.OperationMode.Value == Mode;
                        base.SetMenu();
                    }
                    protected override void OnClick(EventArgs e)
                    {
                        MenuObject.OperationMode.Value = Mode;
                        base.OnClick(e);
                    }
                }
            }
            public class LadderAdvancedBettingMenu : FenleVioToolStripMenuItem<LadderOptions>
            {
                private LadderOptions options;
                private Ladders Ladders;
                private bool menuItemsSet = false;
                /// <summary>
                /// The title is translated twice, first the key and then the translated result
                /// under the same section.
                /// </summary>
                public LadderAdvancedBettingMenu(LadderOptions options, Ladders Ladders) : base(options, TranslationManager.Translate("Market Control", TranslationManager.Translate("Market Control", "Advanced Betting")))
                {
                    ImageKey = "10";
                    this.options = options;
                    this.Ladders = Ladders;
                    this.DropDownItems.Add("");
                }
                protected override void OnDropDownShow(EventArgs e)
                {
                    PoplulateItems();
                    base.OnDropDownShow(e);
                }
                protected void PoplulateItems()
                {
                    if (menuItemsSet == true)
                    {
                        return;
                    }
                    this.DropDownItems.Clear();
                    this.DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.SingleClickBetMove, TranslationManager.Translate("Ladder Menu", "One Click Bet Move"), "229", "194"));
                    this.DropDownItems.Add(new ToolStripSeparator());
                    this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<LadderOptions.BetMoveBehaviourEnum>(options.BetMoveBehaviour, TranslationManager.Translate("Ladder Menu", "Bet Drag && Drop Behaviour"), "Ladder Menu", "236"));
                    this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<BetSubmissionOptions.OnHedgeBetDragEnum>(ApplicationOptionsManager.BetSubmissionOptions.OnHedgeBetDragDrop, TranslationManager.Translate("Ladder Menu", "On Hedge Bet Drag && Drop"), "Ladder Menu", "149"));
                    this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<LadderOptions.CancelAllBetsAtPriceEnum>(options.CancelBetsAtPrice, TranslationManager.Translate("Ladder Menu", "Cancel All Bets At Price Using.."), "Ladder Menu", "152"));
                    this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<LadderOptions.BetSubmissionEnum>(options.BetSubmission, TranslationManager.Translate("Ladder Menu", "Bet Submission"), "Ladder Menu", "10"));
                    this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.CancelBetsOnMarketHedgeEnum>(ApplicationOptionsManager.ApplicationOptions.CancelBetsOnMarketHedge, TranslationManager.Translate("Ladder Menu", "On Market Hedge"), "Ladder Menu", "149"));
                    this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.CancelBetsOnMarketHedgeEnum>(ApplicationOptionsManager.ApplicationOptions.CancelBetsOnSelectionHedge, TranslationManager.Translate("Ladder Menu", "On Selection Hedge"), "Ladder Menu", "149"));
                    // Receives the Ladders panel rather than the options, unlike its sibling
                    // items.
                    this.DropDownItems.Add(new PlaceBetsControl.DefaultPersistenceBetMenu(this.Ladders));
                    this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<BetSubmissionOptions.PlaceBetDoubleClickEnum>(ApplicationOptionsManager.BetSubmissionOptions.PlaceBetDoubleClick, TranslationManager.Translate("Ladder Menu", "On Place Bet Double Click"), "Ladder Menu", "152"));
                    this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<LadderOptions.OnZeroNetStakeEnum>(options.OnZeroNetStake, TranslationManager.Translate("Ladder Menu", "On Zero Net Stake"), "Ladder Menu", "147"));
                    this.DropDownItems.Add(new EnhancedTypeEnumSubMenu<LadderOptions.StakeButtonTypeEnum>(options.StakeButtonType, TranslationManager.Translate("Ladder Menu", "Stake Button Type"), "Ladder Menu", "186"));
                    menuItemsSet = true;
                }
            }
        }
    }
}
