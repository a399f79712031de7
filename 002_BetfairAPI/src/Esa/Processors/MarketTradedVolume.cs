/*
 * Builds the compressed traded-volume string for a market from the streaming cache snapshot,
 * falling back to the request-based task when the market is not cached. Each runner not removed
 * adds ":" and its selection id, a constant "~0~", its actual starting price, and its
 * starting-price back and lay matched amounts. It then adds "|price~size" for each traded level.
 */
using System;
using System.Linq;
using System.Text;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Esa.Cache;
using BetfairAPI.Esa.types;
using BetfairAPI.DataTypes;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.TaskBase;

namespace BetfairAPI.Esa.Processors
{
	public class MarketTradedVolume : EsaTaskBase
	{
		#region constructors
		public MarketTradedVolume(BettingExchangeType Exchange)
            : base(Exchange)
		{ }
		#endregion



		public GetMarketTradedVolumeCompressedResp Execute(GetMarketTradedVolumeCompressedReq Request)
		{
			String marketId = getMarketId(Request.marketId);
			MarketSnap marketSnap = GetMarketSnap(marketId);
            if (marketSnap == null)
            {
                GetMarketTradedVolumeCompressedTask task = new GetMarketTradedVolumeCompressedTask(this.Exchange);
                return task.Execute(Request);
            }

            StringBuilder tradedVolume = new StringBuilder("");

			foreach (MarketRunnerSnap runner in marketSnap.MarketRunners)
			{
				if (runner.Definition.RemovalDate.HasValue)
				{
					continue;
				}
				tradedVolume.Append(":");
				tradedVolume.Append(runner.RunnerId.SelectionId);
				tradedVolume.Append("~0~");
				// "0.0" is the fallback passed for the actual starting price.
				tradedVolume.Append(runner.getActualSpPrice(runner.Definition.Bsp, "0.0"));
				tradedVolume.Append("~");
				tradedVolume.Append(runner.getBspBackMatched());
				tradedVolume.Append("~");
				tradedVolume.Append( runner.getBspLayMatched());
				if ((runner.Prices != null) && (runner.Prices.Traded != null))
				{
					foreach (Esa.Cache.PriceSize vol in runner.Prices.Traded)
					{
						// Levels with zero or negative size are left out.
						if (vol.Size <= 0)
						{
							continue;
						}
						tradedVolume.Append("|");
                        tradedVolume.Append(vol.Price.ToString(BetfairAPITask.DecompressionCulture));
						tradedVolume.Append("~");
                        tradedVolume.Append(vol.Size.ToString(BetfairAPITask.DecompressionCulture));
					}
				}
			}
			// The error code is always OK whatever the market status, and the currency is copied
			// from the request.
			return new GetMarketTradedVolumeCompressedResp()
			{
				errorCode = GetMarketTradedVolumeCompressedErrorEnum.OK,
				header = ExchangeHeader(),
				currencyCode = Request.currencyCode,
				tradedVolume = tradedVolume.ToString()
			};
		}
    }
}
