/*
 * Builds per-market profit and loss tables for a betting display, with one subclass per market
 * shape: Asian single line, Asian double line, range and line markets. Each subclass fills the
 * shared sorted Info table with one row per outcome point or band in its constructor.
 * SetProfitLoss then clears every row and replays matched and unmatched bets through the
 * subclass's Process methods. AddWhatIf layers pending bet-slip stakes on top of those figures.
 * GetDisplayData turns the rows into labelled display lines, optionally merging neighbouring rows
 * whose figures are equal.
 */
using System;
using System.Collections.Generic;
using FenleVio.Options;

namespace FenleVio.CoreDataTypes
{
    #region PLDisplayInfo

    /// <summary>
    /// Profit & Loss infomation to display for a Market
    /// </summary>
    public abstract class PLDisplayInfo
    {

        #region Properties

        /// <summary>
        /// Does this market have a position
        /// </summary>
        public bool HasPosition
        {
            // True as soon as any row carries a non-zero matched or worst-case figure in either
            // the win or the lose column; the what-if columns are ignored, so pending slip bets
            // alone do not count as a position.
            get
            {
                foreach (ProfitLossInfoLine line in Info.Values)
                {
                    if (line.WorstCase != 0 || line.ProfitLoss != 0 || line.WorstCaseLose != 0 || line.ProfitLossLose != 0)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Is this market Empty?
        /// </summary>
        public bool IsEmpty
        {
            // Stricter than HasPosition: all eight figures, what-if columns included, must be zero
            // on every row, so a market with only slip bets is not empty. Every GetDisplayData
            // override returns an empty list when this is true.
            get
            {
                foreach (ProfitLossInfoLine line in Info.Values)
                {
                    if (line.ProfitLoss != 0 || line.ProfitLossIf != 0 || line.WorstCase != 0 || line.WorstCaseIf != 0
                        || line.ProfitLossLose != 0 || line.ProfitLossLoseIf != 0 || line.WorstCaseLose != 0 || line.WorstCaseLoseIf != 0)
                        return false;
                }

                return true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add the place bets and recalc display.
        /// </summary>
        /// <param name="PlaceBetControls"></param>
        /// <returns>Return true if any bets added</returns>
        public bool AddWhatIf(List<FenleVio.Controls.PlaceBetControl> PlaceBetControls)
        {
            // Seeds the what-if columns from the current figures so that each ProcessPlaceBet only
            // adds the slip bets' effect. This means SetProfitLoss must run first; it zeroes these
            // columns, and calling it afterwards wipes the what-if figures.
            foreach (ProfitLossInfoLine line in Info.Values)
            {
                line.ProfitLossIf = line.ProfitLoss;
                line.WorstCaseIf = line.WorstCase;
                line.ProfitLossLoseIf = line.ProfitLossLose;
                line.WorstCaseLoseIf = line.WorstCaseLose;
            }

            // Each slip control is applied to every row, and the subclass decides which rows it
            // affects. An empty list still copies the figures across and returns false.
            foreach (FenleVio.Controls.PlaceBetControl control in PlaceBetControls)
            {
                foreach (KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> pair in Info)
                {
                    ProcessPlaceBet(control, pair);
                }
            }

            return PlaceBetControls.Count != 0;
        }

        /// <summary>
        /// Set the Profit and Loss
        /// </summary>
        public void SetProfitLoss()
        {
            // Locks on the instance so two concurrent recalculations cannot interleave their
            // resets and additions on the shared row objects.
            lock (this)
            {
                //reset 
                foreach (ProfitLossInfoLine line in Info.Values)
                {
                    line.Reset();
                }

                //matched bets

                BetDisplayLine.BDL_List list = new BetDisplayLine.BDL_List(Market.selectionDisplayManager);
                // The list is reused for the unmatched pass after Clear, so matched and unmatched
                // bets are never mixed in one pass.
                Market.GetMatchedBetDisplayItems(list, true, null);

                foreach (BetDisplayLine betline in list)
                {
                    foreach (KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> pair in Info)
                    {
                        // WorstCase is overwritten with the running matched total after every bet.
                        // When this loop ends, each row's WorstCase equals its matched ProfitLoss,
                        // and the unmatched pass below only lowers it.
                        ProcessMatchedBet(betline, pair);
                        pair.Value.WorstCase = pair.Value.ProfitLoss;
                    }
                }

                //unmatched bets
                list.Clear();
                Market.GetUnmatchedBetDisplayItems(list, null, false);

                foreach (BetDisplayLine betline in list)
                {
                    foreach (KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> pair in Info)
                    {
                        // Unmatched bets change only WorstCase in every subclass shown, and only
                        // by losing amounts. ProfitLoss therefore stays matched-only, and
                        // WorstCase assumes that no unmatched bet wins.
                        ProcessUnmatchedBet(betline, pair);
                    }
                }
            }
        }

        /// <summary>
        /// What I display in the header.
        /// </summary>
        public abstract string SelectionHeader(BOOL Inverse);

        /// <summary>
        /// Unit of the market, capitalised and pluralised.
        /// </summary>
        /// <returns></returns>
        protected string UnitDisplay()
        {
            // Returns no unit text at all when the active exchange is Betfair.
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair)
                return "";

            try
            {
                // Capitalises the first letter and appends "s" unless the unit already ends in
                // one, so "goal" becomes "Goals" and "points" becomes "Points". A null or empty
                // unit throws inside Substring and falls to the catch, which returns an empty
                // string.
                string unit = Market.Unit.Substring(0, 1).ToUpper() + Market.Unit.Substring(1, Market.Unit.Length - 1);
                if (unit.Substring(unit.Length - 1, 1) != "s")
                    return unit + "s";
                return unit;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Get the profit or loss if Selection wins
        /// </summary>
        /// <returns></returns>
        public virtual double GetIfWinSelection(Selection Selection)
        {
            // Takes the first row, in key order, whose Selection matches. For range markets, which
            // hold one row per unit value, that is the row with the lowest unit value. Returns 0
            // when no row matches.
            foreach (ProfitLossInfoLine line in Info.Values)
            {
                if (line.Selection == Selection)
                {
                    return line.ProfitLoss;
                }
            }

            return 0;
        }

        /// <summary>
        /// Get the profit or loss if Selection loses
        /// </summary>
        /// <returns></returns>
        public virtual double GetIfLoseSelection(Selection Selection)
        {
            // Same lookup as GetIfWinSelection, but it reads the lose-side figure.
            foreach (ProfitLossInfoLine line in Info.Values)
            {
                if (line.Selection == Selection)
                {
                    return line.ProfitLossLose;
                }
            }

            return 0;
        }

        /// <summary>
        /// What I display in the table.
        /// </summary>
        /// <param name="List"></param>
        /// <param name="Inverse"></param>
        /// <param name="Summarise"></param>
        public abstract void GetDisplayData(SortedList<double, FenleVio.Controls.ProfitLossControl.DisplayLine> List, BOOL Inverse, BOOL Summarise, FenleVio.Controls.LayoutManager LayoutManager);

        #endregion

        #region Static Methods

        /// <summary>
        /// Variant checks come before market-type checks, so an Asian line variant wins over its
        /// market type. Type O markets are split by NumberOfWinners: 1 gives the standard table,
        /// more than 1 the place table, and 0 the accumulator table. Any other combination,
        /// including a negative winner count, throws.
        /// </summary>
        public static PLDisplayInfo NewPLDisplayInfo(Market Market)
        {
            if (Market.MarketTypeVariant == BetfairAPI.Betfair.Sports.Global.MarketTypeVariantEnum.ADL)
                return new ADLMarketPLInfo(Market);

            if (Market.MarketTypeVariant == BetfairAPI.Betfair.Sports.Global.MarketTypeVariantEnum.ASL)
                return new ASLMarketPLInfo(Market);

            if (Market.MarketType == BetfairAPI.Betfair.Sports.Global.MarketTypeEnum.L)
                return new LineMarketPLInfo(Market);

            if (Market.MarketType == BetfairAPI.Betfair.Sports.Global.MarketTypeEnum.R)
                return new RangeMarketPLInfo(Market);

            if (Market.MarketType == BetfairAPI.Betfair.Sports.Global.MarketTypeEnum.O && Market.NumberOfWinners == 1)
                return new StandardMarketPLInfo(Market);

            if (Market.MarketType == BetfairAPI.Betfair.Sports.Global.MarketTypeEnum.O && Market.NumberOfWinners > 1)
                return new PlaceMarketPLInfo(Market);

            if (Market.MarketType == BetfairAPI.Betfair.Sports.Global.MarketTypeEnum.O && Market.NumberOfWinners == 0)
                return new AccumMarketPLInfo(Market);

            throw new Exception("Market() -- Profit & Loss creation error");
        }

        /// <summary>
        /// True only on Matchbook, when the display excludes commission, and when the Matchbook
        /// commission type is anything other than NET_Win. If any one of the three fails, the
        /// result is false.
        /// </summary>
        public static bool ApplyMatchbookStandardCommission
        {
            get
            {
                return BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook
                    && ApplicationOptionsManager.ApplicationOptions.ProfitAndLossDisplayType.Value == ApplicationOptions.ProfitLossDisplayEnum.Excluding_Commission
                    && ApplicationOptionsManager.DefaultStakingOptions.MatchbookCommissionType.Value != DefaultStakingOptions.MatchbookCommissionTypeEnum.NET_Win;
            }
        }


        /// <summary>
        /// Show profit loss as net or as gross?
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static double GetProfitLossNet(double amount, Market Market)
        {
            //get out quick if zero or Inexpensive
            if (amount < 0.005 || ApplicationOptionsManager.ApplicationOptions.ProfitAndLossDisplayType.Value == FenleVio.Options.ApplicationOptions.ProfitLossDisplayEnum.Including_Commission)
                return (amount);

            // Amounts under 0.005, which includes every loss, are returned above unchanged, so
            // commission is only taken off winnings. Worked example: amount 100, base rate 5 and
            // discount 20 give a rate of 5 × 80 / 100 = 4, and the result is 100 − 4 = 96.00.
            double discPercent = BetfairAPIImplementations.AccountFunds.UK_Funds.nextDiscount;
            double rate = Market.MarketBaseRate;
            // A discount of exactly 100 is ignored and the full base rate applies. The discount
            // also needs the market to allow it.
            if (discPercent != 100 && Market.DiscountAllowed)
            {
                rate = (rate * (100 - discPercent)) / 100;
            }

            // The result is rounded to two decimal places.
            return Math.Round(amount - ((amount * rate / (100))), 2);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Keyed by ProfitLossInfoKey, so rows iterate in ascending Key1 and then Key2. Each key
        /// must be unique, because SortedList.Add throws on a duplicate. Subclasses fill it only in
        /// their constructors, and later code only changes the figures inside the rows.
        /// </summary>
        protected readonly SortedList<ProfitLossInfoKey, ProfitLossInfoLine> Info = new SortedList<ProfitLossInfoKey, ProfitLossInfoLine>();

        protected readonly Market Market;

        #endregion

        #region Constructor

        protected PLDisplayInfo(Market market)
        {
            this.Market = market;
        }

        #endregion

        #region Types

        /// <summary>
        /// Represent the key that a Profitloss Info Line will sort by
        /// </summary>
        public class ProfitLossInfoKey : IComparable
        {
            /// <summary>
            /// The primary sort value: a handicap or unit value, depending on the subclass.
            /// </summary>
            public double Key1;
            /// <summary>
            /// The tie-breaker. Range and line markets store the selection id here so that several
            /// selections can share the same unit value. The other subclasses leave it at 0.
            /// </summary>
            public double Key2;

            public ProfitLossInfoKey()
            {
            }

            public ProfitLossInfoKey(double key)
            {
                this.Key1 = key;
            }

            public ProfitLossInfoKey(double key, double key2)
                : this(key)
            {
                this.Key2 = key2;
            }

            /// <summary>
            /// Orders by Key1 and falls back to Key2 only when the Key1 values are equal. For
            /// example, (5, 2) sorts before (5, 7), and both sort after (4, 9). Passing any object
            /// that is not a ProfitLossInfoKey throws an InvalidCastException.
            /// </summary>
            public int CompareTo(Object y)
            {
                ProfitLossInfoKey compareTo = (ProfitLossInfoKey)y;
                if (Key1 == compareTo.Key1)
                    return Key2.CompareTo(compareTo.Key2);
                return Key1.CompareTo(compareTo.Key1);
            }
        }

        /// <summary>
        /// Represent the datbase of information for each Selection / Profit Loss Point.
        /// </summary>
        public class ProfitLossInfoLine
        {
            /// <summary>
            /// Lower barrier of price / score, inclusive.
            /// </summary>
            public readonly double From;

            /// <summary>
            /// Upper barrier of price / score, inclusive.
            /// </summary>
            public readonly double To;

            /// <summary>
            /// Selection
            /// </summary>
            public readonly Selection Selection;

            /// <summary>
            /// Profit or loss if price is >= From and <= To
            /// </summary>
            public double ProfitLoss;

            /// <summary>
            /// The Profit or loss of placebet
            /// </summary>
            public double ProfitLossIf;

            /// <summary>
            /// Profit or loss if price is >= From and <= To, excludes all unmatched bets that might win.
            /// </summary>
            public double WorstCase;

            /// <summary>
            /// Profit or loss if price is >= From and <= To, excludes all unmatched bets that might win.
            /// </summary>
            public double WorstCaseIf;


            /// <summary>
            /// Profit or loss at odds >= From and <= To if the selection loses
            /// </summary>
            public double ProfitLossLose;

            /// <summary>
            /// The Profit or loss on the selection if it loses, including placebet
            /// </summary>
            public double ProfitLossLoseIf;


            /// <summary>
            /// Profit or loss at odds of >= From and <= To if the selection loses, excludes any unmatched bets that might win
            /// </summary>
            public double WorstCaseLose;

            /// <summary>
            /// Profit or loss at odds of >= From and <= To if the selection loses.
            /// </summary>
            public double WorstCaseLoseIf;



            /// <summary>
            /// Rows built this way have a null Selection. They are used by the Asian markets, whose
            /// rows stand for a score band rather than for one selection.
            /// </summary>
            public ProfitLossInfoLine(double from, double to)
            {
                this.From = from;
                this.To = to;
            }

            public ProfitLossInfoLine(Selection selection)
            {
                this.Selection = selection;
            }

            public ProfitLossInfoLine(double from, double to, Selection selection)
                : this(from, to)
            {
                this.Selection = selection;
            }

            /// <summary>
            /// Zeroes every figure, the what-if and lose-side columns included, so the row reads as
            /// empty until bets are replayed into it.
            /// </summary>
            public void Reset()
            {
                this.ProfitLoss = 0;
                this.WorstCase = 0;
                this.ProfitLossIf = 0;
                this.WorstCaseIf = 0;

                this.ProfitLossLose = 0;
                this.ProfitLossLoseIf = 0;
                this.WorstCaseLose = 0;
                this.WorstCaseLoseIf = 0;
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Process a matched bet
        /// </summary>
        /// <param name="betline"></param>
        /// <param name="displayLine"></param>
        protected abstract void ProcessMatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine);

        /// <summary>
        /// Process an unmatched bet
        /// </summary>
        /// <param name="betline"></param>
        /// <param name="displayLine"></param>
        protected abstract void ProcessUnmatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine);

        /// <summary>
        /// Called once for each slip control and row pair, after AddWhatIf has copied the current
        /// figures into the what-if columns. Overrides add to ProfitLossIf and lower WorstCaseIf
        /// only by losing amounts.
        /// </summary>
        protected abstract void ProcessPlaceBet(FenleVio.Controls.PlaceBetControl ctrl, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine);

        #endregion

    }

    #endregion

    #region ASLMarketPLInfo

    /// <summary>
    /// Deals with Asian single line coupons
    /// </summary>
    public class ASLMarketPLInfo : PLDisplayInfo
    {

        /// <summary>
        /// internal constructor
        /// </summary>
        internal ASLMarketPLInfo(Market market)
            : base(market)
        {
            //only use abs handicap..

            foreach (Selection selection in market.Selections)
            {
                // Rows are keyed and bounded by the absolute handicap, so every selection must
                // have a distinct absolute handicap or Add throws.
                Info.Add(new ProfitLossInfoKey(Math.Abs(selection.SelectionKey.Handicap)), new ProfitLossInfoLine(Math.Abs(selection.SelectionKey.Handicap), Math.Abs(selection.SelectionKey.Handicap)));
            }

            //now the bit at the end we put in.
            ProfitLossInfoKey first = Info.Keys[0];

            // Adds a leading band below the smallest handicap, keyed (0, 0). If the smallest key
            // is 1 the band covers just 0; if it is 3 the band covers 0 to 2. The constructor
            // needs at least one selection, because it reads Info.Keys[0].
            if (first.Key1 == 1)
                Info.Add(new ProfitLossInfoKey(), new ProfitLossInfoLine(0, 0));
            else
                Info.Add(new ProfitLossInfoKey(), new ProfitLossInfoLine(0, first.Key1 - 1));
        }

        protected override void ProcessMatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            // A back bet gains Liability on rows at or above the bet's absolute handicap and loses
            // Stake below it. A lay bet is the mirror image: it loses Liability at or above and
            // gains Stake below.
            if (betline.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B)
            {
                if (displayLine.Key.Key1 >= Math.Abs(betline.Bet.Handicap))
                    displayLine.Value.ProfitLoss += betline.Liability;
                else
                    displayLine.Value.ProfitLoss -= betline.Stake;
            }
            else
            {
                if (displayLine.Key.Key1 >= Math.Abs(betline.Bet.Handicap))
                    displayLine.Value.ProfitLoss -= betline.Liability;
                else
                    displayLine.Value.ProfitLoss += betline.Stake;
            }
        }

        protected override void ProcessUnmatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            if (betline.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B)
            {
                // Only the losing side of each unmatched bet is applied. A back bet lowers
                // WorstCase by its stake below its handicap, and a lay bet lowers it by its
                // liability at or above.
                if (displayLine.Key.Key1 < Math.Abs(betline.Bet.Handicap))
                    displayLine.Value.WorstCase -= betline.Stake;
            }
            else if (displayLine.Key.Key1 >= Math.Abs(betline.Bet.Handicap))
                displayLine.Value.WorstCase -= betline.Liability;
        }

        protected override void ProcessPlaceBet(FenleVio.Controls.PlaceBetControl ctrl, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            // The ProfitLossIf changes follow the same rule as ProcessMatchedBet. On whichever
            // side the slip bet would lose, the loss is also taken from WorstCaseIf.
            if (ctrl.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B)
            {
                if (displayLine.Key.Key1 >= Math.Abs(ctrl.Selection.SelectionKey.Handicap))
                    displayLine.Value.ProfitLossIf += ctrl.Liability;
                else
                {
                    displayLine.Value.ProfitLossIf -= ctrl.Stake;
                    displayLine.Value.WorstCaseIf -= ctrl.Stake;
                }
            }
            else
            {
                if (displayLine.Key.Key1 >= Math.Abs(ctrl.Selection.SelectionKey.Handicap))
                {
                    displayLine.Value.ProfitLossIf -= ctrl.Liability;
                    displayLine.Value.WorstCaseIf -= ctrl.Liability;
                }
                else
                    displayLine.Value.ProfitLossIf += ctrl.Stake;
            }
        }

        public override string SelectionHeader(BOOL Inverse)
        {
            return UnitDisplay();
        }

        public override void GetDisplayData(SortedList<double, FenleVio.Controls.ProfitLossControl.DisplayLine> List, BOOL Inverse, BOOL Summarise, FenleVio.Controls.LayoutManager LayoutManager)
        {
            //copy over...
            List.Clear();

            // Clears the list before the empty check, so an empty market leaves the caller with no
            // rows at all.
            if (IsEmpty)
                return;

            FenleVio.Controls.ProfitLossControl.DisplayLine displayLine = null;

            // Merges runs of consecutive rows whose four display figures are equal. A run is
            // written out when the next row differs, keyed at the run's first value and carrying
            // the figures of its last row.
            if ((EnhancedType<bool>)Summarise == true)
            {
                ProfitLossInfoLine prevline = null;
                double fromvalue = 0;

                foreach (KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> pair in Info)
                {
                    if (prevline != null)
                    {
                        if (pair.Value.ProfitLoss != prevline.ProfitLoss
                            || pair.Value.ProfitLossIf != prevline.ProfitLossIf
                            || pair.Value.WorstCase != prevline.WorstCase
                            || pair.Value.WorstCaseIf != prevline.WorstCaseIf)
                        {
                            displayLine = new FenleVio.Controls.ProfitLossControl.DisplayLine(prevline.From.ToString(), prevline);
                            List.Add(fromvalue, displayLine);

                            // A run spanning more than one value is relabelled as a range. For
                            // example, rows 0 and 1 with equal figures followed by a different row
                            // 2 give the label "0-1", and the next run starts at 2.
                            if (fromvalue != pair.Key.Key1 - 1)
                                displayLine.DisplayName = fromvalue.ToString() + "-" + (pair.Key.Key1 - 1).ToString();

                            // The lose-side columns are not compared, so rows that differ only
                            // there are merged.
                            fromvalue = pair.Key.Key1;
                        }
                    }

                    prevline = pair.Value;
                }

                //Add a final row
                List.Add(fromvalue, new FenleVio.Controls.ProfitLossControl.DisplayLine(fromvalue.ToString() + "+", prevline));


            }
            else
            {

                foreach (KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> pair in Info)
                {
                    // Without summarising, each row is shown under its own From value, and the
                    // last row gets a "+" suffix to mark it as open-ended.
                    displayLine = new FenleVio.Controls.ProfitLossControl.DisplayLine(pair.Value.From.ToString(), pair.Value);
                    List.Add(pair.Key.Key1, displayLine);
                }

                displayLine.DisplayName = displayLine.DisplayName + "+";

            }
        }
    }

    #endregion

    #region ADLMarketPLInfo

    /// <summary>
    /// Deals with Asian Double Line Markets
    /// </summary>
    public class ADLMarketPLInfo : PLDisplayInfo
    {

        /// <summary>
        /// internal constructor
        /// </summary>
        internal ADLMarketPLInfo(Market market)
            : base(market)
        {
            // Collects the distinct outcome values implied by the first-named selection's
            // handicaps. Selections with any other name are skipped here because the two sides
            // share the same lines.
            List<double> keys = new List<double>();

            foreach (Selection selection in this.Market.Selections)
            {
                // selectionName1 is the first selection's name, and selectionName2 is the first
                // name that differs from it. If every selection has the same name, selectionName2
                // stays null.
                if (this.selectionName1 == null)
                    this.selectionName1 = selection.Name;
                if (this.selectionName2 == null)
                    if (this.selectionName1 != selection.Name)
                        this.selectionName2 = selection.Name;

                if (this.selectionName1 == selection.Name)
                {
                    foreach (double value in ADLRange(selection.SelectionKey.Handicap))
                    {
                        if (!keys.Contains(value))
                            keys.Add(value);
                    }
                }
            }

            keys.Sort();

            for (int index = 0; index < keys.Count; index++)
            {
                // The lowest row is open downwards, from negative infinity, and the highest is
                // open upwards, to positive infinity. Every other row is a single point with From
                // equal to To. For example, keys −1, 0 and 1 give the rows (−∞, −1), (0, 0) and
                // (1, +∞).
                Info.Add(
                    new ProfitLossInfoKey(keys[index]),
                    new ProfitLossInfoLine((index == 0 ? double.NegativeInfinity : (double)keys[index]), (index == keys.Count - 1 ? double.PositiveInfinity : (double)keys[index])));
            }
        }

        protected override void ProcessMatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            // The row keys come from negated handicaps of the first-named selection, so a bet on
            // that selection compares against the negated key. A bet on the other selection uses
            // the key as it stands.
            double lineHandicap = betline.Selection.Name == this.selectionName1 ? -displayLine.Key.Key1 : displayLine.Key.Key1;

            displayLine.Value.ProfitLoss += Profit(betline.BetType, betline.Selection.SelectionKey.Handicap, lineHandicap, betline.Price, betline.Stake);

        }

        protected override void ProcessUnmatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            double lineHandicap = betline.Selection.Name == this.selectionName1 ? -displayLine.Key.Key1 : displayLine.Key.Key1;
            double win = Profit(betline.BetType, betline.Selection.SelectionKey.Handicap, lineHandicap, betline.Price, betline.Stake);
            // Only losing outcomes of an unmatched bet lower WorstCase; a winning outcome is
            // ignored.
            if (win < 0)
                displayLine.Value.WorstCase += win;
        }

        protected override void ProcessPlaceBet(FenleVio.Controls.PlaceBetControl ctrl, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            double ctrlLineHandicap = ctrl.Selection.Name == this.selectionName1 ? -displayLine.Key.Key1 : displayLine.Key.Key1;

            // The full result goes into ProfitLossIf, and the result also lowers WorstCaseIf when
            // it is a loss.
            double win = Profit(ctrl.BetType, ctrl.Selection.SelectionKey.Handicap, ctrlLineHandicap, ctrl.Price, ctrl.Stake);
            displayLine.Value.ProfitLossIf += win;

            if (win < 0)
                displayLine.Value.WorstCaseIf += win;
        }

        public override void GetDisplayData(SortedList<double, FenleVio.Controls.ProfitLossControl.DisplayLine> List, BOOL Inverse, BOOL Summarise, FenleVio.Controls.LayoutManager LayoutManager)
        {
            List.Clear();

            if (IsEmpty)
                return;

            ProfitLossInfoLine line = null;

            // Without summarising, the live Info table is displayed directly. With summarising, a
            // new table of merged bands replaces it.
            SortedList<ProfitLossInfoKey, ProfitLossInfoLine> info = this.Info;

            if ((EnhancedType<bool>)Summarise == true)
            {
                //reset!
                info = new SortedList<ProfitLossInfoKey, ProfitLossInfoLine>();

                double fromvalue = Info.Values[0].From;

                // The loop runs to index equal to Info.Count, so that the final pass flushes the
                // last open run. The short-circuit on index == Info.Count keeps Info.Values[index]
                // from being read past the end.
                for (int index = 1; index <= Info.Count; index++)
                {
                    if (index == Info.Count || Info.Values[index - 1].ProfitLoss != Info.Values[index].ProfitLoss
                        || Info.Values[index - 1].ProfitLossIf != Info.Values[index].ProfitLossIf
                        || Info.Values[index - 1].WorstCase != Info.Values[index].WorstCase
                        || Info.Values[index - 1].WorstCaseIf != Info.Values[index].WorstCaseIf)
                    {
                        // A merged band runs from the From of the run's first row to the To of its
                        // last row, and it takes the figures of that last row.
                        line = new ProfitLossInfoLine(fromvalue, Info.Values[index - 1].To);
                        line.ProfitLoss = Info.Values[index - 1].ProfitLoss;
                        line.ProfitLossIf = Info.Values[index - 1].ProfitLossIf;
                        line.WorstCase = Info.Values[index - 1].WorstCase;
                        line.WorstCaseIf = Info.Values[index - 1].WorstCaseIf;

                        // Bands whose four figures are all zero are left out of the summary
                        // entirely. The band is keyed by the run's last key, which keeps the
                        // summary keys unique.
                        if (line.ProfitLoss != 0 || line.ProfitLossIf != 0 || line.WorstCase != 0 || line.WorstCaseIf != 0)
                            info.Add(Info.Keys[index - 1], line);

                        if (index != Info.Count)
                            fromvalue = Info.Values[index].From;
                    }

                }
            }

            foreach (KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> pair in info)
            {
                // Inverse shows the table from the other side. It negates both bounds and swaps
                // them, and it negates the sort key. For example, the band (−∞, −1) becomes (1,
                // +∞), which is labelled "Win".
                string display = (EnhancedType<bool>)Inverse == true ? HandicapLineDisplay(-pair.Value.To, -pair.Value.From) : HandicapLineDisplay(pair.Value.From, pair.Value.To);
                double handicap = (EnhancedType<bool>)Inverse == true ? -pair.Key.Key1 : pair.Key.Key1;

                List.Add(handicap, new FenleVio.Controls.ProfitLossControl.DisplayLine(display, pair.Value));
            }
        }

        /// <summary>
        /// return name of the selection
        /// </summary>
        public override string SelectionHeader(BOOL Inverse)
        {
            // Inverse switches the header to the second-named selection, which can be null when
            // only one name exists.
            return !((EnhancedType<bool>)Inverse == true) ? this.selectionName1 : this.selectionName2;
        }

        /// <summary>
        /// Create nice display of a line
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        private static string HandicapLineDisplay(double from, double to)
        {

            // Maps a band to words. For example, (−∞, 2) gives "Win by 2 or less", (0, +∞) gives
            // "Don't Lose", (3, 3) gives "Win by 3" and (0, 0) gives "Draw". A band with two
            // different finite bounds matches none of the cases and is shown as "...".
            if (double.IsNegativeInfinity(from))
            {
                if (to == -1)
                {
                    return "Lose";
                }
                else if (to < 0)
                {
                    return "Lose by " + Math.Abs(to).ToString() + " or more";
                }
                else if (to == 0)
                {
                    return "Don't Win";
                }
                else if (to > 0)
                {
                    return "Win by " + Math.Abs(to).ToString() + " or less";
                }
            }

            if (double.IsPositiveInfinity(to))
            {
                if (from == 1)
                {
                    return "Win";
                }
                else if (from > 0)
                {
                    return "Win by " + Math.Abs(from).ToString() + " or more";
                }
                else if (from == 0)
                {
                    return "Don't Lose";
                }
                else if (from < 0)
                {
                    return "Lose by " + Math.Abs(from).ToString() + " or less";
                }
            }

            if (from == to)
            {
                if (from > 0)
                {
                    return "Win by " + Math.Abs(from).ToString();
                }
                else if (from < 0)
                {
                    return "Lose by " + Math.Abs(from).ToString();
                }
                else if (from == 0)
                {
                    return "Draw";
                }
            }

            return "...";
        }

        /// <summary>
        /// Calculates the set of unique handicaps for a selection
        /// </summary>
        /// <param name="handicap"></param>
        /// <returns></returns>
        private static List<double> ADLRange(double handicap)
        {
            List<double> values = new List<double>();

            // C# remainder keeps the sign of its operand, so a negative result is shifted into the
            // range 0–3. For example, −0.25 × 4 rounds to −1, which becomes 3.
            int minute = (int)Math.Round((handicap) * 4) % 4;
            if (minute < 0)
                minute = 4 + minute;

            // Whole-number and quarter handicaps give three values one apart, and half-goal
            // handicaps give two. For example, handicap 1 gives 0, 1 and 2, and handicap 0.5 gives
            // 0 and 1, before negation.
            switch (minute)
            {
                case 0:
                    values.Add(handicap - 1);
                    values.Add(handicap);
                    values.Add(handicap + 1);
                    break;
                case 1:
                    values.Add(handicap - 1.25);
                    values.Add(handicap - 1.25 + 1);
                    values.Add(handicap - 1.25 + 2);
                    break;
                case 2:
                    values.Add(handicap - 0.5);
                    values.Add(handicap + 0.5);
                    break;
                case 3:
                    values.Add(handicap - 0.75);
                    values.Add(handicap - 0.75 + 1);
                    values.Add(handicap - 0.75 + 2);
                    break;
            }

            //all back to front!
            for (int index = 0; index < values.Count; index++)
                values[index] = -values[index];

            return values;
        }

        /// <summary>
        /// Calculate the amount won if selection wins.
        /// </summary>
        /// <param name="BetType"></param>
        /// <param name="BetHandicap"></param>
        /// <param name="LineHandicap"></param>
        /// <param name="Odds"></param>
        /// <param name="Stake"></param>
        /// <returns></returns>
        private static double Profit(BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum BetType, double BetHandicap, double LineHandicap, double Odds, double Stake)
        {
            // The winnings on a back bet: stake 10 at odds 2 gives 10.
            double profit = Stake * Odds - Stake;

            double win = 0;

            // The checks run in sequence. A line at least half a point below the bet's handicap is
            // a full win, a quarter below is a half win, at least half above is a full loss of the
            // stake, and a quarter above loses half the stake. An exact match leaves the result at
            // 0, a void.
            if (LineHandicap <= BetHandicap - 0.5)
                win = profit;
            if (LineHandicap == BetHandicap - 0.25)
                win = profit / 2;
            if (LineHandicap >= BetHandicap + 0.5)
                win = -Stake;
            if (LineHandicap == BetHandicap + 0.25)
                win = -Stake / 2;

            // A lay bet returns the negation of the back result, so the back's winnings become the
            // layer's loss.
            if (BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B)
                return win;
            else
                return -win;
        }

        #region Fields

        /// <summary>
        /// Set only in the constructor from selection names. It decides which side of a bet has its
        /// row key negated, and it supplies the header text.
        /// </summary>
        readonly string selectionName1;
        readonly string selectionName2;

        #endregion
    }

    #endregion

    #region RangeMarketPLInfo

    /// <summary>
    /// Deals with range markets
    /// </summary>
    public class RangeMarketPLInfo : PLDisplayInfo
    {

        /// <summary>
        /// internal constructor
        /// </summary>
        internal RangeMarketPLInfo(Market market)
            : base(market)
        {

            //the bookings index goes up in steps of 5
            int inc = (market.Name.ToUpper() == "BOOKINGS INDEX") ? 5 : 1;


            // Creates one row per selection per unit value, stepping by 5 for a market named
            // "Bookings Index" in any letter case and by 1 otherwise. For example, min 0 and max
            // 20 with step 5 give 0, 5, 10, 15 and 20. The bounds are truncated to int before the
            // loop.
            foreach (Selection selection in market.Selections)
            {
                for (int i = (int)market.MinUnitValue; i <= (int)market.MaxUnitValue; i += inc)
                {
                    Info.Add(new ProfitLossInfoKey(i, selection.SelectionKey.SelectionId), new ProfitLossInfoLine(i, i, selection));
                }
            }
        }

        protected override void ProcessMatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            // Only the rows of the bet's own selection, matched through Key2, are changed. Rows of
            // other selections are left alone.
            if (displayLine.Key.Key2 == betline.Selection.SelectionKey.SelectionId)
                displayLine.Value.ProfitLoss += CalculateLineProfitLoss(displayLine.Value.From, betline.Stake, betline.Price, betline.BetType);
        }

        protected override void ProcessUnmatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            double lpl = CalculateLineProfitLoss(displayLine.Value.From, betline.Stake, betline.Price, betline.BetType);
            // The unit value is evaluated for every row, but only losing results on the bet's own
            // selection lower WorstCase.
            if (lpl < 0 && displayLine.Key.Key2 == betline.Selection.SelectionKey.SelectionId)
                displayLine.Value.WorstCase += lpl;
        }

        protected override void ProcessPlaceBet(FenleVio.Controls.PlaceBetControl ctrl, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            if (displayLine.Key.Key2 == ctrl.Selection.SelectionKey.SelectionId)
            {
                double pl = CalculateLineProfitLoss(displayLine.Value.From, ctrl.Stake, ctrl.Price, ctrl.BetType);
                displayLine.Value.ProfitLossIf += pl;

                if (pl < 0)
                    displayLine.Value.WorstCaseIf += pl;
            }
        }

        /// <summary>
        /// Linear in the outcome. A back at price 30 for stake 2 scores (30 − 25) × 2 = 10 when the
        /// outcome is 25 and −10 when it is 35, and a lay has the sign reversed.
        /// </summary>
        protected virtual double CalculateLineProfitLoss(double increment, double stake, double price, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum betType)
        {
            double lpl = (price - increment) * stake;
            if (betType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L)
                lpl = -lpl;

            return lpl;
        }

        public override string SelectionHeader(BOOL Inverse)
        {
            return UnitDisplay();
        }

        /// <summary>
        /// Lists every row under its unit value and does not summarise, so Inverse and Summarise
        /// are ignored here.
        /// </summary>
        public override void GetDisplayData(SortedList<double, FenleVio.Controls.ProfitLossControl.DisplayLine> List, BOOL Inverse, BOOL Summarise, FenleVio.Controls.LayoutManager LayoutManager)
        {
            //copy over...
            List.Clear();

            if (IsEmpty)
                return;

            FenleVio.Controls.ProfitLossControl.DisplayLine displayLine = null;

            foreach (KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> pair in Info)
            {
                displayLine = new FenleVio.Controls.ProfitLossControl.DisplayLine(pair.Value.From.ToString(), pair.Value);
                List.Add(pair.Key.Key1, displayLine);
            }
        }
    }

    #endregion

    #region LineMarketPLInfo

    /// <summary>
    /// Deals with line markets
    /// </summary>
    public class LineMarketPLInfo : RangeMarketPLInfo
    {
        /// <summary>
        /// internal constructor
        /// </summary>
        internal LineMarketPLInfo(Market market)
            : base(market)
        {
        }

        /// <summary>
        /// Caps the linear payout at one stake either way. With price 20.5 and stake 10, an outcome
        /// of 20 gives the capped 10, and an outcome of 20.25 gives (20.5 − 20.25) × 2 × 10 = 5. A
        /// lay has the sign reversed.
        /// </summary>
        protected override double CalculateLineProfitLoss(double increment, double stake, double price, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum betType)
        {
            double lpl;

            if (price <= increment - 0.5)
                lpl = -stake;
            else if (price >= increment + 0.5)
                lpl = stake;
            else
                lpl = (price - increment) * 2 * stake;

            if (betType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L)
                lpl = -lpl;

            return lpl;
        }

        public override void GetDisplayData(SortedList<double, FenleVio.Controls.ProfitLossControl.DisplayLine> List, BOOL Inverse, BOOL Summarise, FenleVio.Controls.LayoutManager LayoutManager)
        {
            List.Clear();

            // With more than one selection, nothing is shown until the layout has a selection
            // chosen, so rows of different selections are never mixed.
            if (IsEmpty || (LayoutManager.Market.Selections.Count > 1 && LayoutManager.Selection == null))
                return;

            FenleVio.Controls.ProfitLossControl.DisplayLine displayLine = null;

            // Merges rows the same way as the Asian single line summary, but only over rows of the
            // chosen selection, or over all rows when none is chosen.
            if ((EnhancedType<bool>)Summarise == true)
            {
                ProfitLossInfoLine prevline = null;
                double fromvalue = 0;

                foreach (KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> pair in Info)
                {
                    // Rows belonging to other selections are skipped without updating prevline, so
                    // they never break or start a run.
                    if (LayoutManager.Selection == null || LayoutManager.Selection.SelectionKey.SelectionId == pair.Key.Key2)
                    {
                        if (prevline != null)
                        {
                            if (pair.Value.ProfitLoss != prevline.ProfitLoss
                                || pair.Value.ProfitLossIf != prevline.ProfitLossIf
                                || pair.Value.WorstCase != prevline.WorstCase
                                || pair.Value.WorstCaseIf != prevline.WorstCaseIf)
                            {
                                displayLine = new FenleVio.Controls.ProfitLossControl.DisplayLine(prevline.From.ToString(), prevline);
                                List.Add(fromvalue, displayLine);

                                if (fromvalue != pair.Key.Key1 - 1)
                                    displayLine.DisplayName = fromvalue.ToString() + "-" + (pair.Key.Key1 - 1).ToString();

                                fromvalue = pair.Key.Key1;
                            }
                        }

                        prevline = pair.Value;
                    }
                }

                //Add a final row
                List.Add(fromvalue, new FenleVio.Controls.ProfitLossControl.DisplayLine(fromvalue.ToString() + "+", prevline));
            }
            else
            {
                foreach (KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> pair in Info)
                {
                    // Without summarising, each row of the chosen selection is listed under its
                    // own unit value, and the last row gets no "+" suffix.
                    if (LayoutManager.Selection == null || LayoutManager.Selection.SelectionKey.SelectionId == pair.Key.Key2)
                        List.Add(pair.Key.Key1, new FenleVio.Controls.ProfitLossControl.DisplayLine(pair.Value.From.ToString(), pair.Value));
                }
            }
        }
    }

    #endregion

}
