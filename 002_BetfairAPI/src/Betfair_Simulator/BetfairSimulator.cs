/*
 * Computes profit-and-loss and exposure figures for a simulated exchange market. It also holds a
 * small class that keeps two shared exchange instances. A factory picks a calculator subclass from
 * the market's status, type variant, type and winner count. Each calculator keeps a sorted table
 * of display rows. SetProfitLoss resets those rows, asks the market for matched and then unmatched
 * bets, and passes each bet through every row via abstract hooks. Exposure and AdditionalExposure
 * read the same row state, and AddWhatIf overwrites its "If" fields on each call.
 */
using System;

using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;

using System.Collections.Generic;
using MarketTypeEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeEnum;
using MarketTypeVariantEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeVariantEnum;

namespace BetfairAPI.Betfair_Simulator
{
	/// <summary>
	/// Holds one exchange per region for the whole process. Both are static, so every caller shares
	/// the same two instances and their balances.
	/// </summary>
	public class BetfairSimulator
	{
        private static readonly BetfairExchange AU_Exchange = new BetfairExchange();
        private static readonly BetfairExchange UK_Exchange = new BetfairExchange();

        public static BetfairExchange GetExchange(BettingExchangeType BettingExchangeType)
        {
            // Any value other than AUS falls through to the UK exchange.
            return BettingExchangeType == BettingExchangeType.AUS ? AU_Exchange : UK_Exchange;
        }

        public static void SetAccountBalance(int balance)
        {
            // Chained assignment gives both exchanges the same balance, so a balance set on only
            // one of them is overwritten here.
            UK_Exchange.Balance = AU_Exchange.Balance = balance;
        }
	}

    public abstract class BetfairMarketExposureCalculator
    {
        /// <summary>
        /// Sort key for the display rows. Key1 orders first and Key2 only breaks ties, so (3,0)
        /// sorts before (3,1), and both sort before (4,0).
        /// </summary>
        public class ProfitLossInfoKey : IComparable
        {
            public double Key1;
            public double Key2;

            public ProfitLossInfoKey() { }
            public ProfitLossInfoKey(double key) { Key1 = key; }
            public ProfitLossInfoKey(double key, double key2) : this(key) { Key2 = key2; }

            public int CompareTo(object y)
            {
                // The cast throws InvalidCastException when compared with any other type. Because
                // keys that compare equal count as duplicates, SortedList rejects them on Add.
                var x = (ProfitLossInfoKey)y;
                if (Key1 == x.Key1)
                {
                    return Key2.CompareTo(x.Key2);
                }
                return Key1.CompareTo(x.Key1);
            }
        }

        /// <summary>
        /// One row of the profit and loss display. Fields without "If" hold the current position;
        /// "If" fields hold the same figure after a bet being considered is added. The "Lose" pair
        /// is cleared and copied like the rest; the place calculator writes it.
        /// </summary>
        public class ProfitLossInfoLine
        {
            /// <summary>
            /// Range of outcome values the row covers. The ASL calculator sets both ends to the
            /// handicap for selection rows, and to 0 up to one below the smallest handicap for its
            /// extra row.
            /// </summary>
            public readonly double From;
            public readonly double To;
            public readonly SelectionKey SelectionKey;

            public double ProfitLoss;
            public double ProfitLossIf;
            public double WorstCase;
            public double WorstCaseIf;

            public double ProfitLossLose;
            public double ProfitLossLoseIf;

            public double WorstCaseLose;
            public double WorstCaseLoseIf;

            public ProfitLossInfoLine(double from, double to)
            {
                From = from;
                To = to;
            }

            public ProfitLossInfoLine(SelectionKey selection)
            {
                SelectionKey = selection;
            }

            public ProfitLossInfoLine(double from, double to, SelectionKey selection)
                : this(from, to)
            {
                SelectionKey = selection;
            }

            public void Reset()
            {
                ProfitLoss = 0;
                WorstCase = 0;
                ProfitLossIf = 0;
                WorstCaseIf = 0;
                ProfitLossLose = 0;
                ProfitLossLoseIf = 0;
                WorstCaseLose = 0;
                WorstCaseLoseIf = 0;
            }
        }

        /// <summary>
        /// A bet already on the market, as the market reports it for matched or unmatched display.
        /// </summary>
        public class ExistingBetLine
        {
            public readonly long BetId;
            public readonly SelectionKey SelectionKey;
            public readonly BetTypeEnum BetType;
            public readonly double Stake;
            public readonly double Price;

            /// <summary>
            /// Stake times price minus stake, so 10 at 3.0 gives 20. A back bet wins this amount
            /// and a lay bet risks it.
            /// </summary>
            public double Liability { get { return (Stake * Price) - Stake; } }

            public ExistingBetLine(long betID, SelectionKey selectionKey, BetTypeEnum betType, double stake, double price)
            {
                BetId = betID;
                SelectionKey = selectionKey;
                BetType = betType;
                Stake = stake;
                Price = price;
            }
        }

        /// <summary>
        /// A bet under consideration that has not been placed. WillMatch decides whether a
        /// calculator also charges its losing side to WorstCaseIf.
        /// </summary>
        public class PlaceBetLine
        {
            public readonly BetTypeEnum BetType;
            public readonly double Stake;
            public readonly double Price;
            public readonly SelectionKey SelectionKey;
            public readonly bool WillMatch;

            public double Liability { get { return (Stake * Price) - Stake; } }

            public PlaceBetLine(PlaceBets PlaceBets, SelectionKey selectionKey, bool willMatch)
            {
                BetType = PlaceBets.betType;
                Stake = (double)PlaceBets.size.Value;
                Price = PlaceBets.price;
                SelectionKey = selectionKey;
                WillMatch = willMatch;
            }

            public PlaceBetLine(BetTypeEnum betType, double stake, double price, SelectionKey selectionKey, bool willMatch)
            {
                BetType = betType;
                Stake = stake;
                Price = price;
                SelectionKey = selectionKey;
                WillMatch = willMatch;
            }
        }

        internal readonly BetfairMarket Market;

        /// <summary>
        /// Rows ordered by ProfitLossInfoKey. Subclasses fill this table in their constructors, and
        /// every pass below walks all rows.
        /// </summary>
        protected readonly SortedList<ProfitLossInfoKey, ProfitLossInfoLine> Info = new SortedList<ProfitLossInfoKey, ProfitLossInfoLine>();

        internal BetfairMarketExposureCalculator(BetfairMarket market)
        {
            Market = market;
        }

        /// <summary>
        /// Each hook is called once per bet per row. The subclass decides from the row's key
        /// whether the bet wins or loses on that row.
        /// </summary>
        protected abstract void ProcessMatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine);

        protected abstract void ProcessUnmatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine);

        protected abstract void ProcessPlaceBet(PlaceBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine);

        /// <summary>
        /// Takes commission off a winning amount. The rate is the market base rate, cut by
        /// DiscountRate percent when discount is allowed. For example, base 5 with discount 20
        /// gives a rate of 4, so 10.00 becomes 9.60 after rounding to cents. Amounts below 0.005,
        /// including every loss, come back untouched.
        /// </summary>
        public static double GetProfitLossNet(double amount, float MarketBaseRate, bool DiscountAllowed, double DiscountRate)
        {
            if (amount < 0.005)		// You don't get net profit if your winnings are less than half a cent
                return amount;

            double rate = MarketBaseRate;

            if (DiscountRate != 100 && DiscountAllowed)
                rate = rate * (100 - DiscountRate) / 100d;

            return Math.Round(amount - (amount * rate / 100), 2);
        }

        /// <summary>
        /// True when any row has a nonzero current figure. The "If" fields are ignored here,
        /// whereas IsEmpty also checks them.
        /// </summary>
        public bool HasPosition
        {
            get
            {
                foreach (var line in Info.Values)
                    if (line.WorstCase != 0 || line.ProfitLoss != 0
                        || line.WorstCaseLose != 0 || line.ProfitLossLose != 0) return true;
                return false;
            }
        }

        public bool IsEmpty
        {
            get
            {
                foreach (var line in Info.Values)
                    if (line.ProfitLoss != 0 || line.ProfitLossIf != 0 || line.WorstCase != 0 || line.WorstCaseIf != 0
                        || line.ProfitLossLose != 0 || line.ProfitLossLoseIf != 0 || line.WorstCaseLose != 0 || line.WorstCaseLoseIf != 0) return false;

                return true;
            }
        }

        /// <summary>
        /// Each row's "If" figures start from its current ones, and then the candidate bet is
        /// applied to every row. SetProfitLoss must therefore have run first for these values to be
        /// meaningful.
        /// </summary>
        protected void AddWhatIf(PlaceBetLine PlaceBetLine)
        {
            foreach (var displayLine in Info.Values)
            {
                displayLine.ProfitLossIf = displayLine.ProfitLoss;
                displayLine.WorstCaseIf = displayLine.WorstCase;
                displayLine.ProfitLossLoseIf = displayLine.ProfitLossLose;
                displayLine.WorstCaseLoseIf = displayLine.WorstCaseLose;
            }

            foreach (var displayLine in Info)
                ProcessPlaceBet(PlaceBetLine, displayLine);
        }

        /// <summary>
        /// The order matters: every row is reset, then matched bets are applied, and only after
        /// that unmatched ones. Each matched bet sets WorstCase equal to ProfitLoss (and the "Lose"
        /// pair likewise), which wipes anything an earlier step left there. Unmatched bets then
        /// only lower WorstCase, so a row's worst case never rises above its matched profit or loss.
        /// </summary>
        public void SetProfitLoss()
        {
            foreach (var line in Info.Values) line.Reset();

            var BetDisplayItems = new List<ExistingBetLine>();
            // The market fills this list, and the same list is reused for unmatched bets after
            // Clear.
            Market.GetMatchedBetDisplayItems(BetDisplayItems);
            foreach (var betline in BetDisplayItems)
                foreach (var displayLine in Info)
                {
                    ProcessMatchedBet(betline, displayLine);
                    displayLine.Value.WorstCase = displayLine.Value.ProfitLoss;
                    displayLine.Value.WorstCaseLose = displayLine.Value.ProfitLossLose;
                }

            BetDisplayItems.Clear();
            Market.GetUnmatchedBetDisplayItems(BetDisplayItems);
            foreach (var betline in BetDisplayItems)
                foreach (var displayLine in Info)
                    ProcessUnmatchedBet(betline, displayLine);
        }

        /// <summary>
        /// Returns null for a closed market. The variant is checked before the type, so an ADL or
        /// ASL market gets those calculators whatever its type. An O market with a negative winner
        /// count throws, and so does any other type.
        /// </summary>
        internal static BetfairMarketExposureCalculator NewPLDisplayInfo(BetfairMarket Market)
        {
            if (Market.MarketStatus != MarketStatusEnum.CLOSED)
            {
                if (Market.MarketTypeVariant == MarketTypeVariantEnum.ADL)
                    return new ADLMarketExposureCalculator(Market);
                else if (Market.MarketTypeVariant == MarketTypeVariantEnum.ASL)
                    return new ASLMarketExposureCalculator(Market);
                else if (Market.MarketType == MarketTypeEnum.L)
                    return new LineMarketExposureCalculator(Market);
                else if (Market.MarketType == MarketTypeEnum.R)
                    return new RangeMarketExposureCalculator(Market);
                else if (Market.MarketType == MarketTypeEnum.O && Market.NumberOfWinners == 1)
                    return new StandardMarketExposureCalculator(Market);
                else if (Market.MarketType == MarketTypeEnum.O && Market.NumberOfWinners > 1)
                    return new PlaceMarketExposureCalculator(Market);
                else if (Market.MarketType == MarketTypeEnum.O && Market.NumberOfWinners == 0)
                    return new AccumMarketExposureCalculator(Market);
                else throw new Exception("Market() -- Profit & Loss creation error");
            }
            else
                return null;
        }

        /// <summary>
        /// Recomputes all rows on every read, then takes the lowest WorstCase. Rows of -30, 5 and
        /// 12 give -30, which comes back unchanged because losses pass through GetProfitLossNet
        /// untouched. An empty table gives 0, and a discount rate of 0 means the full base rate
        /// applies to a positive result.
        /// </summary>
        public virtual double Exposure
        {
            get
            {
                this.SetProfitLoss();

                var worstcase = double.MaxValue;
                foreach (var displayLine in Info.Values)
                {
                    worstcase = worstcase < displayLine.WorstCase ? worstcase : displayLine.WorstCase;
                }

                if (worstcase == double.MaxValue)
                    worstcase = 0;

                return GetProfitLossNet(worstcase, Market.MarketBaseRate, Market.DiscountAllowed, 0);
            }
        }

        /// <summary>
        /// Reading Exposure first also refreshes the rows, which AddWhatIf then copies. The lowest
        /// of every row's WorstCaseIf and ProfitLossIf is compared with the current exposure. For
        /// example, a current exposure of -20 and a new low of -50 return 30, while a new low at or
        /// above the current figure returns 0.
        /// </summary>
        public virtual double AdditionalExposure(PlaceBetLine PlaceBetLine)
        {
            var currentexposure = Exposure;
            AddWhatIf(PlaceBetLine);

            var worstcase = double.MaxValue;
            foreach (var displayLine in Info.Values)
            {
                worstcase = worstcase < displayLine.WorstCaseIf ? worstcase : displayLine.WorstCaseIf;
                worstcase = worstcase < displayLine.ProfitLossIf ? worstcase : displayLine.ProfitLossIf;
            }

            if (worstcase == double.MaxValue)
                worstcase = 0;

            if (worstcase < currentexposure)
                return currentexposure - worstcase;
            else
                return 0;
        }

    }

    /// <summary>
    /// Rows stand for outcomes keyed by absolute handicap. A bet on handicap h wins on every row
    /// whose key is at least h and loses on every row below it.
    /// </summary>
    public class ASLMarketExposureCalculator : BetfairMarketExposureCalculator
    {
        internal ASLMarketExposureCalculator(BetfairMarket market)
            : base(market)
        {
            // Two selections whose handicaps share an absolute value produce equal keys, and Add
            // then throws.
            foreach (var selection in market.Selections.Keys)
                Info.Add(new ProfitLossInfoKey(Math.Abs(selection.Handicap)), new ProfitLossInfoLine(Math.Abs(selection.Handicap), Math.Abs(selection.Handicap)));

            // Keys[0] is the smallest handicap, and reading it throws if the market has no
            // selections.
            var key0 = Info.Keys[0];
            // A catch-all row at key 0 covers outcomes below the smallest handicap, so a smallest
            // handicap of 3 gives a row from 0 to 2. A selection with handicap 0 already holds key
            // (0,0), so this Add would throw.
            if (key0.Key1 == 1)
                Info.Add(new ProfitLossInfoKey(), new ProfitLossInfoLine(0, 0));
            else Info.Add(new ProfitLossInfoKey(), new ProfitLossInfoLine(0, key0.Key1 - 1));
        }

        protected override void ProcessMatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            // A back bet of 10 at 3.0 on handicap 2 adds 20 on row 3 and takes 10 off row 0. A lay
            // bet reverses both signs.
            if (betline.BetType == BetTypeEnum.B)
            {
                if (displayLine.Key.Key1 >= Math.Abs(betline.SelectionKey.Handicap))
                {
                    displayLine.Value.ProfitLoss += betline.Liability;
                }
                else
                {
                    displayLine.Value.ProfitLoss -= betline.Stake;
                }
            }
            else
            {
                if (displayLine.Key.Key1 >= Math.Abs(betline.SelectionKey.Handicap))
                {
                    displayLine.Value.ProfitLoss -= betline.Liability;
                }
                else
                {
                    displayLine.Value.ProfitLoss += betline.Stake;
                }
            }
        }

        /// <summary>
        /// An unmatched bet may never be filled, so only its losing side is charged, and only to
        /// WorstCase. A back bet loses its stake on rows below h, and a lay bet loses its liability
        /// on rows at or above h.
        /// </summary>
        protected override void ProcessUnmatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            if (betline.BetType == BetTypeEnum.B)
            {
                if (displayLine.Key.Key1 < Math.Abs(betline.SelectionKey.Handicap))
                {
                    displayLine.Value.WorstCase -= betline.Stake;
                }
            }
            else
            {
                if (displayLine.Key.Key1 >= Math.Abs(betline.SelectionKey.Handicap))
                {
                    displayLine.Value.WorstCase -= betline.Liability;
                }
            }
        }

        /// <summary>
        /// ProfitLossIf always takes both sides as if the bet were matched. When WillMatch is
        /// false, the losing side is also charged to WorstCaseIf in the same way as
        /// ProcessUnmatchedBet, and AdditionalExposure reads the lower of the two.
        /// </summary>
        protected override void ProcessPlaceBet(PlaceBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            if (betline.BetType == BetTypeEnum.B)
            {
                if (displayLine.Key.Key1 >= Math.Abs(betline.SelectionKey.Handicap))
                {
                    displayLine.Value.ProfitLossIf += betline.Liability;
                }
                else
                {
                    displayLine.Value.ProfitLossIf -= betline.Stake;
                    if (!betline.WillMatch)
                        displayLine.Value.WorstCaseIf -= betline.Stake;
                }
            }
            else
            {
                if (displayLine.Key.Key1 >= Math.Abs(betline.SelectionKey.Handicap))
                {
                    displayLine.Value.ProfitLossIf -= betline.Liability;
                    if (!betline.WillMatch)
                        displayLine.Value.WorstCaseIf -= betline.Liability;
                }
                else
                {
                    displayLine.Value.ProfitLossIf += betline.Stake;
                }
            }
        }

    }
}
