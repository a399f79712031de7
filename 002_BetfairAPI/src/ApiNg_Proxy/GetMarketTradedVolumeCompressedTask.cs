/*
 * Answers a compressed traded volume request from a single book call, asking for traded prices,
 * available starting prices and traded starting prices. Execute maps a null answer, an error, a
 * missing result or an empty result to API_ERROR. On success, Compress writes the first book's
 * runners as text, and Sizes reduces starting price levels to plain sizes for EsaText. The
 * request's currency code is echoed back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Esa;
using BetfairAPI.TaskBase;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// The polling answer to a compressed traded volume request, for when the stream holds no
    /// snapshot of the market: one listMarketBook call (traded volume and the starting prices),
    /// written as the same text that Esa.Processors.MarketTradedVolume writes from the stream.
    /// </summary>
    public class GetMarketTradedVolumeCompressedTask : ApiNgTask
    {
        /// <summary>
        /// Passed to MarketBookRequest to build the exchange form of the market id.
        /// </summary>
        private BettingExchangeType Exchange;

        public GetMarketTradedVolumeCompressedTask(BettingExchangeType Exchange)
        {
            this.Exchange = Exchange;
        }

        public GetMarketTradedVolumeCompressedResp Execute(GetMarketTradedVolumeCompressedReq Request)
        {
            // EX_TRADED fills each runner's traded ladder. The two SP projections fill Sp with the
            // actual price and the back stake and lay liability levels.
            ListMarketBookRequest request = MarketBookRequest(Exchange, Request.marketId, null, PriceData.EX_TRADED, PriceData.SP_AVAILABLE, PriceData.SP_TRADED);
            try
            {
                ListMarketBookResult result = ApiNg.MakeCall<ListMarketBookResult>(request);
                if (result == null)
                {
                    return new GetMarketTradedVolumeCompressedResp { errorCode = GetMarketTradedVolumeCompressedErrorEnum.API_ERROR, header = GetExchangeError() };
                }
                // An error, a missing Result or an empty list all give API_ERROR, with the header
                // taken from the response.
                if (result.Error != null || result.Result == null || result.Result.Count == 0)
                {
                    return new GetMarketTradedVolumeCompressedResp { errorCode = GetMarketTradedVolumeCompressedErrorEnum.API_ERROR, header = ExchangeHeader(result) };
                }
                return new GetMarketTradedVolumeCompressedResp
                {
                    errorCode = GetMarketTradedVolumeCompressedErrorEnum.OK,
                    header = ExchangeHeader(result),
                    currencyCode = Request.currencyCode,
                    tradedVolume = Compress(result.Result[0])
                };
            }
            catch (WebException)
            {
                return new GetMarketTradedVolumeCompressedResp { errorCode = GetMarketTradedVolumeCompressedErrorEnum.API_ERROR, header = GetExchangeError() };
            }
        }

        /// <summary>
        /// For each runner still running ":selectionId~0~actualSP~bspBack~bspLay", then one
        /// "|price~size" for each price traded; empty when every runner is removed.
        /// </summary>
        private static string Compress(MarketBook book)
        {
            StringBuilder tradedVolume = new StringBuilder("");
            if (book.Runners == null)
            {
                return "";
            }
            foreach (Runner runner in book.Runners)
            {
                // Removed runners are left out entirely. Every other status, including settled
                // ones, is written.
                if (runner.Status == "REMOVED")
                {
                    continue;
                }
                tradedVolume.Append(":");
                tradedVolume.Append(runner.SelectionId);
                tradedVolume.Append("~0~");
                // When Sp is missing, null is passed for the actual price and for both level
                // lists, and EsaText is left to write them.
                tradedVolume.Append(EsaText.ActualSp(runner.Sp == null ? null : runner.Sp.ActualSP, "0.0"));
                tradedVolume.Append("~");
                tradedVolume.Append(EsaText.Total(Sizes(runner.Sp == null ? null : runner.Sp.BackStakeTaken)));
                tradedVolume.Append("~");
                tradedVolume.Append(EsaText.Total(Sizes(runner.Sp == null ? null : runner.Sp.LayLiabilityTaken)));
                if (runner.Ex != null && runner.Ex.TradedVolume != null)
                {
                    foreach (PriceSize vol in runner.Ex.TradedVolume)
                    {
                        // Levels with zero or negative size are dropped. For example, levels {2.0,
                        // 5} and {2.2, 0} give only "|2~5".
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
            return tradedVolume.ToString();
        }

        /// <summary>
        /// A null list stays null. Otherwise the result holds the level sizes in their original
        /// order, without prices.
        /// </summary>
        private static IEnumerable<double> Sizes(List<PriceSize> levels)
        {
            return levels == null ? null : levels.ConvertAll(p => p.Size);
        }
    }
}
