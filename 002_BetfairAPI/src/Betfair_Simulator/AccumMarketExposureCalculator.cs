using BetfairAPI.DataTypes;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.Betfair_Simulator
{
    /// <summary>
    /// Settles exactly like a place market: each selection either comes in or does not.
    /// </summary>
    public class AccumMarketExposureCalculator : PlaceMarketExposureCalculator
    {
        #region Constructor
        /// <summary>
        /// Accumulator Calculator.
        /// This works out the profit and loss for the whole market
        /// (the sum of this for all outcomes and subtract from zero is the Profit and Loss for the whole market)
        ///  </summary>
        /// <exception cref="BetfairExceptionV6"></exception>
        /// <param name="market">key parameter</param>
        internal AccumMarketExposureCalculator(BetfairMarket market) : base(market) { }

        #endregion
    }
}
