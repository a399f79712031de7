/*
 * Shared helpers for stream processors that answer exchange requests from the streaming market
 * cache. The constructor fixes the exchange and account currency, which derived classes use for
 * cache keys and response text.
 */
using System;
using System.Collections.Generic;

namespace BetfairAPI.Esa.Processors
{
    public class EsaTaskBase
    {
        protected BettingExchangeType Exchange;
        protected string currencyCode;

        #region Globals

        /// <summary>
        /// Cache keys are the exchange prefix plus the number formatted with the decompression
        /// culture, so lookups match the cache's keys.
        /// </summary>
        protected string getMarketId(long marketId)
        {
            return ApiNg_Proxy.IdConverter.getMarketPrefix(Exchange) + marketId.ToString(TaskBase.BetfairAPITask.DecompressionCulture);
        }

        protected Esa.Cache.MarketSnap GetMarketSnap(string marketID)
        {
            Esa.Cache.Market mrkt = Esa.Client.StreamManager.Instance.MarketCache[marketID];
            // A market absent from the cache yields null, which MarketPrices answers by falling
            // back to the proxy task.
            if (mrkt == null)
            {
                return null;
            }
            else
            {
                return mrkt.Snap;
            }
        }

        /// <summary>
        /// Highest price in the list, floored at 1.01; an empty list gives 1.01.
        /// </summary>
        protected double BestAvailableToBack(IList<Esa.Cache.PriceSize> marketRunnerPrices)
        {
            double result = 1.01;
            foreach (Esa.Cache.PriceSize aSize in marketRunnerPrices)
            {
                result = aSize.Price > result ? aSize.Price : result;
            }
            return result;
        }

        /// <summary>
        /// Lowest price, capped at 1000.0; for prices 2.5 and 3.0 the result is 2.5, and an empty
        /// list gives 1000.0.
        /// </summary>
        protected double BestAvailableToLay(IList<Esa.Cache.PriceSize> marketRunnerPrices)
        {
            double result = 1000.0;
            foreach (Esa.Cache.PriceSize aSize in marketRunnerPrices)
            {
                result = aSize.Price < result ? aSize.Price : result;
            }

            return result;
        }

        #endregion

        #region Construction

        protected EsaTaskBase(BettingExchangeType Exchange) 
        {
            this.Exchange = Exchange;
            // The profile task must already hold a response, since the currency is read from it
            // here.
            currencyCode = SportsGolbalTasks.ViewProfileTask.Instance.Response.currency;
        }
        #endregion

        #region Type Conversions

        /// <summary>
        /// A success header stamped with the current UTC time and the stream manager's publish
        /// time.
        /// </summary>
        public static Betfair.Sports.Exchange.APIResponseHeader ExchangeHeader()
        {
            return new Betfair.Sports.Exchange.APIResponseHeader
            {
                errorCode = Betfair.Sports.Exchange.APIErrorEnum.OK,
                minorErrorCode = "",
                sessionToken = "",
                requestTime = DateTime.UtcNow,
                responseTime = DateTime.UtcNow,
                timestamp = Esa.Client.StreamManager.Instance.PublishTime,
            };
        }
        #endregion
    }
}
