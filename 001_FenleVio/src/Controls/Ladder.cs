/*
 * Implements a ladder panel for one selection. Static members hold the current ladder and the last
 * non-null one, plus a list of bets submitted into delayed markets that is shared by every ladder;
 * each price cell shows those bets' countdowns as dash-joined seconds. Setting Selection refreshes
 * the graphs, bottom panel and toolbar, seeds the last traded price and re-centres.
 * CurrentScrollIndex clamps the top visible tick to the odds range. LastTradedPrice records the
 * direction and time of each change, which the LTP colour methods use to flash. The stop-loss
 * methods sum and retarget stop-loss stakes by exact price.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using FenleVio.CoreDataTypes;
using FenleVio.Graphs;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI;
using FenleVio.Forms;
using BetfairAPIImplementations;
using BetfairAPI.TaskBase;
using Market = FenleVio.CoreDataTypes.Market;
using Bet = FenleVio.CoreDataTypes.Bet;
using Exchange = BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls
{   
    public partial class Ladder : Panel
    {
        #region Static

        /// <summary>
        /// Holds the most recent non-null value assigned to CurrentLadder. Setting CurrentLadder to
        /// null does not clear it, so IsLastLadder stays true for that ladder afterwards.
        /// </summary>
        public static Ladder LastLadder;

        public static Ladder CurrentLadder
        {
            // A null assignment clears the current ladder but leaves LastLadder pointing at the
            // previous one.
            set
            {
                if (value != null)
                {
                    LastLadder = value;
                }

                currentLadder.Value = value;
            }
            get
            {
                return currentLadder.Value;
            }
        }

        public static LadderColumnData CurrentColumn;

        /// <summary>
        /// Shared by every ladder. Entries enter only through Add and are pruned lazily, as a side
        /// effect of PendingBets.
        /// </summary>
        public static readonly SubmittedBetsList SubmittedBets = new SubmittedBetsList();

        public class SubmittedBetsList : List<SubmittedBetsList.SubmitBetInfo>
        {
            /// <summary>
            /// Hides List.Add, so a bet on a market with zero delay is dropped without being
            /// recorded. Calls made through a List&lt;SubmitBetInfo&gt; reference bypass this
            /// check.
            /// </summary>
            public new void Add(SubmitBetInfo item)
            {
                if (item.Selection.Market.Delay > 0)
                {
                    base.Add(item);
                }
            }
            /// <summary>
            /// Returns the pending bets at exactly this selection and price, and removes null or
            /// expired entries from the shared list as it goes. It loops over a ToArray snapshot,
            /// so Remove does not disturb the iteration. Any exception is logged and the bets
            /// collected so far are returned.
            /// </summary>
            SubmittedBetsList PendingBets(Selection selection, double price)
            {
                var ret = new SubmittedBetsList();
                try
                {
                    if (Count > 0)
                    {
                        var toArray = this.ToArray();
                        if (toArray != null && toArray.Length > 0)
                        {
                            for (var i = 0; i < toArray.Length; i++)
                            {
                                if (toArray[i] == null || !toArray[i].IsPending)
                                {
                                    Remove(toArray[i]);
                                }
                                else if ((selection == toArray[i].Selection) && (price == toArray[i].Price))
                                {
                                    ret.Add(toArray[i]);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    ErrorManager.LogException(this, "(Selection selection, double price)", e);
                }

                return ret;
            }

            /// <summary>
            /// Builds one cell's countdown text: each matching pending bet adds its
            /// SecondsRemaining and a dash, and the trailing dash is then cut. Single_Column counts
            /// every bet type; other modes count only bets of betType. Example: pending backs with
            /// 3 and 1 seconds left give "3-1", and no bets give an empty string.
            /// </summary>
            public string SubmittedBetsString(Selection selection, double price, Exchange.BetTypeEnum betType, LadderOptions.BetDisplayEnum displayType)
            {
                var ret = "";
                
                foreach (var bet in PendingBets(selection, price))
                {
                    if (displayType == LadderOptions.BetDisplayEnum.Single_Column || betType == bet.BetType)
                    {
                        ret += bet.SecondsRemaining + "-";
                    }
                }

                if (ret.Length > 0)
                {
                    ret = ret.Substring(0, ret.Length - 1);
                }

                return ret;
            }

            public class SubmitBetInfo
            {
                public readonly Selection Selection;
                public readonly double Price;
                public readonly DateTime SubmittedAt;
                public readonly Exchange.BetTypeEnum BetType;
                public readonly bool BelowMinnimum;

                public SubmitBetInfo(Selection selection, double price, Exchange.BetTypeEnum betType, double Amount)
                {
                    Selection = selection;
                    BetType = betType;
                    Price = price;
                    // IsPending and SecondsRemaining measure elapsed time from this local-clock
                    // stamp.
                    SubmittedAt = DateTime.Now;
                    BelowMinnimum = false;
                }

                /// <summary>
                /// Delay in whole seconds. When BelowMinnimum is set, the market delay is doubled
                /// on Betfair or tripled otherwise, and one second is added. With BelowMinnimum
                /// false it equals Market.Delay.
                /// </summary>
                int Delay => (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair ? Selection.Market.Delay * (BelowMinnimum ? 2 : 1) : Selection.Market.Delay * (BelowMinnimum ? 3 : 1)) + (BelowMinnimum ? 1 : 0);

                /// <summary>
                /// The check is inclusive. With a 5 second delay, a bet submitted 5.0 seconds ago
                /// is still pending, but at 5.1 seconds it is not.
                /// </summary>
                public bool IsPending => (DateTime.Now - SubmittedAt).TotalSeconds <= Delay;

                /// <summary>
                /// Elapsed time is measured from a quarter second after submission, and the result
                /// is then rounded. Example: Delay 5, submitted 2.0 seconds ago, counts 1.75
                /// elapsed; 5 - 1.75 = 3.25, which rounds to 3.
                /// </summary>
                public int SecondsRemaining => (int)Math.Round(Delay - (DateTime.Now - SubmittedAt.AddSeconds(.25)).TotalSeconds);
            }
        }

        public static readonly EnhancedType<Ladder> currentLadder = new EnhancedType<Ladder>();

        #endregion

        #region Private Members

        readonly LadderToolBar LadderToolBar = new LadderToolBar();

        readonly List<double> LadderOdds = new List<double>();
        
        Selection selection;

        /// <summary>
        /// Index of the odds tick shown in the top row. It is written through CurrentScrollIndex,
        /// which clamps it.
        /// </summary>
        int currentScrollIndex;
        public readonly Pen LinePen = new Pen(Color.Black);
        
        public readonly RootMultiGraphSplitContainer MultiGraphSplitContainer = new RootMultiGraphSplitContainer(ApplicationOptionsManager.GraphOptions.LadderGraphs, Graphs.MultiGraphSplitContainer.ChartTypeEnum.Ladder);
        readonly Label NotInUseLabel = new Label();

        public enum Direction
        {
            Down,
            Same,
            Up
        }

        /// <summary>
        /// The last traded price, when it changed, the matched total seen at the last update, and
        /// the direction of the move. LastTradedPrice maintains all four, and the LTP colour
        /// methods read them.
        /// </summary>
        double lastTradedPrice;
        DateTime lastTradedPriceChanged;
        public string lastTradedAmountDisplay = "";
        double lastTradedTotal;
        Direction priceDirection = Direction.Same;

        List<Bet> unmatchedBets = new List<Bet>();

        #endregion

        #region Public Members

        public readonly LadderHeader Header;
        public readonly LadderOptions Options;
        public readonly LadderRow LadderRow;
        public readonly LadderBottomPanel LadderBottomPanel;
        public readonly StakeButtons StakeButtons;

        public readonly TradedColumn TradedColumn;
        public readonly PriceColumn PriceColumn;
        public readonly BackBetColumn BackBetColumn;
        public readonly LayBetColumn LayBetColumn;
        public readonly BackStakeColumn BackStakeColumn;
        public readonly LayStakeColumn LayStakeColumn;
        public readonly ProfitLossColumn ProfitLossColumn;
        public readonly PositionInQueueColumn PositionInQueueColumn;
        public readonly ChartColumn ChartColumn;
        public readonly LadderScroll LadderScroll;

        public bool HasUnmatchedBacks;
        public bool HasUnmatchedLays;

        /// <summary>
        /// Stop-loss entries grouped by whether the underlying bet is matched. The StopLoss methods
        /// scan both lists by price.
        /// </summary>
        public List<StopLossBet> MatchedStopLossBets = new List<StopLossBet>();
        public List<StopLossBet> UnmatchedStopLossBets = new List<StopLossBet>();

        /// <summary>
        /// Reads through the market's odds manager each time, so a selection must be set.
        /// </summary>
        public SortedList<double, double> AllOdds => selection.Market.OddsManager.AllOdds();

        public Selection Selection
        {
            get
            {
                return selection;
            }
            set
            {
                // Changing to a different selection resets ParallelMarketIndex and refreshes the
                // graphs, bottom panel and toolbar. On Betdaq, the old selection is flagged not
                // visible before the swap, and the new one visible after it.
                var flag = selection != value;

                if (flag)
                {
                    ParallelMarketIndex = 0;

                    if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq && selection != null)
                    {
                        selection.VisibleInLadder = false;
                    }

                    selection = value;
                    MultiGraphSplitContainer.Selection = value;
                    LadderBottomPanel.SetData();
                    LadderBottomPanel.Refresh();
                    LadderToolBar.DoLayout(selection);

                }

                if (value != null)
                {
                    // Runs on every non-null assignment, even for the same selection, so the price
                    // and matched total are re-read.
                    LastTradedPrice = selection.LastPriceMatched;

                    if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq && selection != null)
                    {
                        selection.VisibleInLadder = true;
                    }
                }

                // Runs after the LastTradedPrice update above. Setting MinValue makes ShowLTPFlash
                // false, so a price change picked up while assigning does not flash.
                lastTradedPriceChanged = DateTime.MinValue;

                if (value != null)
                {
                    // Re-centres on a new selection. On a re-assignment of the same selection, it
                    // re-centres only if the market is not swapping selections.
                    if ((flag) || (!flag && !value.Market.selectionDisplayManager.IsSwapping))
                    {
                        AutoCentre();
                    }
                }
            }
        }

        public int ParallelMarketIndex { get; set; }

        public int CurrentScrollIndex
        {
            get
            {
                return currentScrollIndex;
            }
            set
            {
                // Clamping: negatives become 0, and no selection forces 0. An index whose rows
                // would run past the last tick is pulled back to Ticks - Rows; for example, Ticks
                // 350, Rows 30 and value 340 give 320. Columns repopulate only if the clamped
                // index differs from the old one.
                int temp = currentScrollIndex;

                if (value < 0)
                {
                    value = 0;
                }

                currentScrollIndex = value;

                if (Selection == null)
                {
                    currentScrollIndex = 0;
                }
                else if ((currentScrollIndex + Rows) > selection.Market.OddsManager.Ticks)
                {
                    currentScrollIndex = selection.Market.OddsManager.Ticks - Rows;
                }

                if (temp != currentScrollIndex)
                {
                    PopulateColumns();
                }
            }
        }
        /// <summary>
        /// Also resets the back buffers. The comparison uses the unclamped index, so the buffers
        /// reset even when clamping leaves the index unchanged.
        /// </summary>
        public void SetScrollIndex(int index)
        {
            if (index != CurrentScrollIndex)
            {
                CurrentScrollIndex = index;
                ResetBackBuffers();
            }
        }
        /// <summary>
        /// Whole rows that fit in the back stake column. Integer division drops any partial row;
        /// for example, height 605 with row height 20 gives 30.
        /// </summary>
        public int Rows
        {
            get
            {
                return BackStakeColumn.Height / RowHeight;
            }
        }

        public bool IsLastLadder => LastLadder == this;

        /// <summary>
        /// Background colour of the LTP cell. Outside the flash window it is the fixed "LTP Last"
        /// colour. Inside the window, Off keeps the caller's default, Yellow uses the same-price
        /// flash, and any other mode picks the up, down or same colour from PriceDirection.
        /// </summary>
        public Color LTP_Color(Color DefaultColor)
        {
            if (ShowLTPFlash == false)
            {
                return Palette.Colour("LTP Last");
            }
            else
            {
                if (Options.LTPFlash.Value == LadderOptions.LTPFlashEnum.Off)
                {
                    return DefaultColor;
                }
                else if (Options.LTPFlash.Value == LadderOptions.LTPFlashEnum.Yellow)
                {
                    return Palette.Colour("LTP Flash Same");
                }
                else
                {
                    if (PriceDirection == Direction.Same)
                    {
                        return Palette.Colour("LTP Flash Same");
                    }
                    else if (PriceDirection == Direction.Up)
                    {
                        return Palette.Colour("LTP Flash Up");
                    }
                    else
                    {
                        return Palette.Colour("LTP Flash Down");
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors LTP_Color with the text palette entries. Its own elapsed-time test uses &gt;
        /// against LTPFlashPersistence, not ShowLTPFlash.
        /// </summary>
        public Color LTP_Text_Color(Color DefaultColor)
        {
            if ((DateTime.Now - lastTradedPriceChanged).TotalMilliseconds > Options.LTPFlashPersistence.Value)
            {
                return Palette.Colour("LTP Last Text");
            }
            else
            {
                if (Options.LTPFlash.Value == LadderOptions.LTPFlashEnum.Off)
                {
                    return DefaultColor;
                }
                else if (Options.LTPFlash.Value == LadderOptions.LTPFlashEnum.Yellow)
                {
                    return Palette.Colour("LTP Flash Same Text");
                }
                else
                {
                    if (PriceDirection == Direction.Same)
                    {
                        return Palette.Colour("LTP Flash Same Text");
                    }
                    else if (PriceDirection == Direction.Up)
                    {
                        return Palette.Colour("LTP Flash Up Text");
                    }
                    else
                    {
                        return Palette.Colour("LTP Flash Down Text");
                    }
                }
            }
        }

        /// <summary>
        /// True for LTPFlashPersistence milliseconds after a change. For example, with persistence
        /// 500, a change 300 ms ago gives true.
        /// </summary>
        public bool ShowLTPFlash => (DateTime.Now - lastTradedPriceChanged).TotalMilliseconds < Options.LTPFlashPersistence.Value;

        public Direction PriceDirection => priceDirection;

        public double LastTradedPrice
        {
            set
            {
                // Updates when either the price or the selection's total matched differs, so a new
                // trade at the same price still restarts the flash. Direction is Same for an
                // unchanged price or the first price (stored 0), and otherwise Up or Down. The
                // amount text refreshes only when the matched total grew. The total is recorded on
                // every call.
                if (lastTradedPrice != value || lastTradedTotal != this.Selection.TotalAmountMatched)
                {
                    if (value == lastTradedPrice || lastTradedPrice == 0)
                    {
                        priceDirection = Direction.Same;
                    }
                    else if (value > lastTradedPrice)
                    {
                        priceDirection = Direction.Up;
                    }
                    else
                    {
                        priceDirection = Direction.Down;
                    }

                    if (lastTradedTotal < this.Selection.TotalAmountMatched)
                    {
                        lastTradedAmountDisplay = this.Selection.LadderLastTradedAmount;
                    }

                    lastTradedPrice = value;
                    lastTradedPriceChanged = DateTime.Now;
                }

                lastTradedTotal = this.Selection.TotalAmountMatched;
            }
            get
            {
                return lastTradedPrice;
            }
        }

        public List<Bet> UnmatchedBets => unmatchedBets;
        #endregion

        #region StopLoss
        /// <summary>
        /// Sums the BetTypeEnum.B and BetTypeEnum.L variants at this price.
        /// </summary>
        public double StopLossAmount(double Price)
        {
            return this.StopLossAmount(Price, Exchange.BetTypeEnum.B) + this.StopLossAmount(Price, Exchange.BetTypeEnum.L);
        }

        public string DisplayStopLossAmount(double Price)
        {
            // RoundBets gives a whole number; otherwise the value uses the translation manager's
            // decimal format.
            if (ApplicationOptionsManager.LadderOptions.RoundBets == true)
            {
                return Math.Round(StopLossAmount(Price)).ToString();
            }
            else
            {
                return TranslationManager.DecimalDisplay(StopLossAmount(Price), true);
            }
        }

        /// <summary>
        /// Sums StopLossPortion over entries whose bet type differs from BetType and whose
        /// stop-loss price equals Price exactly. Matched entries compute that price from their
        /// matched part, and unmatched entries from the bet. The total is rounded to 2 decimals,
        /// e.g. 1.004 + 2.1 gives 3.1.
        /// </summary>
        public double StopLossAmount(double Price, Exchange.BetTypeEnum BetType)
        {
            var StopLossAmount = 0d;

            foreach (var MatchedStopLossBet in MatchedStopLossBets)
            {
                if (MatchedStopLossBet.Bet.BetType != BetType && MatchedStopLossBet.Matched.StopLossActualPrice(MatchedStopLossBet.Bet) == Price)
                {
                    StopLossAmount += MatchedStopLossBet.StopLossPortion;
                }
            }

            foreach (var StopLossBet in UnmatchedStopLossBets)
            {
                if (StopLossBet.Bet.BetType != BetType && StopLossBet.Bet.StopLossActualPrice() == Price)
                {
                    StopLossAmount += StopLossBet.StopLossPortion;
                }
            }

            return Math.Round(StopLossAmount, 2);

        }

        public string DisplayStopLossAmount(double Price, Exchange.BetTypeEnum BetType)
        {
            if (ApplicationOptionsManager.LadderOptions.RoundBets == true)
            {
                return Math.Round(StopLossAmount(Price, BetType)).ToString();
            }
            else
            {
                return TranslationManager.DecimalDisplay(StopLossAmount(Price, BetType), true);
            }
        }

        /// <summary>
        /// Returns true at the first matched entry of the other bet type at this price. Unmatched
        /// entries are not checked.
        /// </summary>
        public bool StopLossForMatchedBets(double Price, Exchange.BetTypeEnum BetType)
        {
            foreach (var StopLossBet in MatchedStopLossBets)
            {
                if (StopLossBet.Matched.StopLossActualPrice(StopLossBet.Bet) == Price && StopLossBet.Bet.BetType != BetType)
                {
                    return true;
                }
            }

            return false;
        }

        public bool StopLossForMatchedBets(double Price)
        {
            return this.StopLossForMatchedBets(Price, Exchange.BetTypeEnum.B) || this.StopLossForMatchedBets(Price, Exchange.BetTypeEnum.L);
        }

        /// <summary>
        /// Moves every stop loss now at CurrentPrice to NewPrice by storing a tick offset from the
        /// selection's StopLossTicks. Unmatched entries store the offset on the bet, and matched
        /// entries on their matched part.
        /// </summary>
        public void SetCustomStopLoss(double CurrentPrice, double NewPrice)
        {
            foreach (var StopLossBet in UnmatchedStopLossBets)
            {
                // The Price Being Set Must Correspond to the Stop Loss Price
                if (StopLossBet.Bet.StopLossActualPrice() == CurrentPrice)
                {
                    var TargetPrice = NewPrice;

                    // A target at or past the bet's own price is moved one increment beyond it:
                    // above the price for a back, below it for a lay.
                    if (StopLossBet.Bet.BetType == Exchange.BetTypeEnum.B && TargetPrice <= StopLossBet.Bet.Price)
                    {
                        TargetPrice = selection.Market.OddsManager.NextIncrement(StopLossBet.Bet.Price);
                    }
                    else if (StopLossBet.Bet.BetType == Exchange.BetTypeEnum.L && TargetPrice >= StopLossBet.Bet.Price)
                    {
                        TargetPrice = selection.Market.OddsManager.PreviousIncrement(StopLossBet.Bet.Price);
                    }

                    // Configured ticks minus the tick spread from the bet's nearest stop-loss
                    // price to the target. The lines below negate this for a back priced under the
                    // target or a lay priced over it.
                    StopLossBet.Bet.CustomStopLossTicks = selection.SelectionToolsSettings.StopLossTicks - StopLossBet.Bet.Selection.Market.OddsManager.SpreadTicks(StopLossBet.Bet.Selection.Market.OddsManager.StopLossNearestPrice(StopLossBet.Bet.Price, StopLossBet.Bet.BetType, true), TargetPrice);

                    if (StopLossBet.Bet.BetType == Exchange.BetTypeEnum.B && StopLossBet.Bet.Price < TargetPrice)
                    {
                        StopLossBet.Bet.CustomStopLossTicks = -StopLossBet.Bet.CustomStopLossTicks;
                    }

                    if (StopLossBet.Bet.BetType == Exchange.BetTypeEnum.L && StopLossBet.Bet.Price > TargetPrice)
                    {
                        StopLossBet.Bet.CustomStopLossTicks = -StopLossBet.Bet.CustomStopLossTicks;
                    }
                }
            }

            foreach (var MatchedStopLossBet in MatchedStopLossBets)
            {
                if (MatchedStopLossBet.Matched.StopLossActualPrice(MatchedStopLossBet.Bet) == CurrentPrice)
                {
                    // Adjusted is the nearest stop-loss price to the matched part's base price.
                    // The spread from Adjusted to NewPrice is then signed by bet type.
                    var Adjusted = MatchedStopLossBet.Bet.Selection.Market.OddsManager.StopLossNearestPrice(MatchedStopLossBet.Matched.StopLossBasePrice(MatchedStopLossBet.Bet), MatchedStopLossBet.Bet.BetType, true);

                    var Ticks = MatchedStopLossBet.Bet.Selection.Market.OddsManager.SpreadTicks(Adjusted, NewPrice);

                    // For a back, NewPrice at or below Adjusted gives -1, and above it gives minus
                    // the spread; lays mirror this. Example: a back moved 4 ticks above Adjusted
                    // gives -4, so the stored value is StopLossTicks - 4.
                    if (MatchedStopLossBet.Bet.BetType == Exchange.BetTypeEnum.B)
                    {
                        if (NewPrice <= Adjusted)
                        {
                            Ticks = -1;
                        }

                        if (NewPrice > Adjusted)
                        {
                            Ticks = -Ticks;
                        }
                    }

                    if (MatchedStopLossBet.Bet.BetType == Exchange.BetTypeEnum.L)
                    {
                        if (NewPrice >= Adjusted)
                        {
                            Ticks = -1;
                        }

                        if (NewPrice < Adjusted)
                        {
                            Ticks = -Ticks;
                        }
                    }

                    MatchedStopLossBet.Matched.CustomStopLossTicks = Ticks + selection.SelectionToolsSettings.StopLossTicks;
                }
            }
        }

        #endregion
    }
}
