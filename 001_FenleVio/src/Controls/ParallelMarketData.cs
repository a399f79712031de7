/*
 * Holds the details of a bet to be repeated on a parallel market: price, amount, bet type, option
 * flags and the target selection. When ParallelMarketIndex is 1, the price and amount are worked
 * out again from the ladder passed in at call time; any other index returns the values captured in
 * the constructor. The price is the best back or lay price stepped count ticks away from the
 * market, and the amount comes from that price and the ladder's stake box.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls
{
    public class ParallelMarketData
    {
        private readonly double price;
        private readonly double amount;
        private readonly BetTypeEnum betType;
        private readonly bool useOptions;
        private readonly bool menuBet;
        private readonly bool isHedgedBet;
        private readonly Selection selection;
        /// <summary>
        /// Number of price ticks to step away from the best price when the price is derived.
        /// </summary>
        private readonly int count;

        public BetTypeEnum BetType
        {
            get { return betType; }
        }

        public bool UseOptions
        {
            get { return useOptions; }
        }

        public bool MenuBet
        {
            get { return menuBet; }
        }

        public bool IsHedgedBet
        {
            get { return isHedgedBet; }
        }

        public Selection Selection
        {
            get { return selection; }
        }

        public int ParallelMarketIndex { get; set; }

        public ParallelMarketData(double price, double amount, BetTypeEnum betType, bool useOptions, bool menuBet, bool isHedgedBet, Selection selection, int ParallelMarketIndex, int count)
        {
            this.price = price;
            this.amount = amount;
            this.betType = betType;
            this.useOptions = useOptions;
            this.menuBet = menuBet;
            this.isHedgedBet = isHedgedBet;
            this.selection = selection;
            this.ParallelMarketIndex = ParallelMarketIndex;
            this.count = count;
        }

        /// <summary>
        /// When the price is derived, a back bet starts at BestBackPrice and steps down count
        /// times, while a lay bet starts at BestLayPrice and steps up. With count 2, a best back of
        /// 2.10 and ticks of 0.02, the result is 2.06. A count of zero returns the best price
        /// unchanged.
        /// </summary>
        public double getPrice(Controls.Ladder ladder)
        {
            if (this.ParallelMarketIndex == 1)
            {
                double p = 0;

                if (this.BetType == BetTypeEnum.B)
                {
                    p = ladder.Selection.BestBackPrice;
                    for (var i = 0; i < this.count; i++)
                    {
                        p = ladder.Selection.Market.OddsManager.PreviousIncrement(p);
                    }
                }
                else
                {
                    p = ladder.Selection.BestLayPrice;
                    for (var i = 0; i < this.count; i++)
                    {
                        p = ladder.Selection.Market.OddsManager.NextIncrement(p);
                    }
                }
                return p;
            }
            return price;
        }

        public double getAmount(Controls.Ladder ladder)
        {
            if (this.ParallelMarketIndex == 1)
            {
                // An invalid stake in the ladder header gives a zero amount instead of a computed
                // one.
                if (!ladder.Header.StakeBox.ValidStake)
                {
                    return 0;
                }
                // The stake is computed for the opposite bet type at the derived price, using the
                // header's stake and staking type.
                return Controls.StakeControl.GetEnhancedStake(LadderColumnData.InvertedBetType(this.betType), ladder.Selection.Market, this.getPrice(ladder),
                    ladder.Header.StakeBox.Stake, ladder.Header.StakeBox.StakingType.Value);
            }
            return this.amount;
        }
    }
}
