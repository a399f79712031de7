using BetfairAPI.DataTypes;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.Betfair_Simulator
{
    public class LineMarketExposureCalculator : RangeMarketExposureCalculator
    {
        #region Constructor
        /// <summary>
        /// LineMarketExposure  calculator.
        /// This works out the profit and loss for the whole market 
        /// (the sum of this for all outcomes and subtract from zero is the Profit and Loss for the whole market)
        /// <exception cref="BetfairExceptionV6"></exception>
        /// </summary>
        /// <param name="market">key parameter</param>
        internal LineMarketExposureCalculator(BetfairMarket market) : base(market) { }
        #endregion

        #region Profit and loss calculation methods
        protected override double CalculateLineProfitLoss(double increment, double stake, double price, BetTypeEnum betType)
        {
            double pl;
            // Linear between the two caps: price 10.25 on line 10 gives 0.25*2*stake = half the
            // stake; at ±0.5 and beyond it is the full stake.
            if (price <= increment - 0.5) pl = -stake;
            else if (price >= increment + 0.5) pl = stake;
            else pl = (price - increment) * 2 * stake;
            if (betType == BetTypeEnum.L) pl = -pl;
            return pl;
        }
        #endregion
    }


}
