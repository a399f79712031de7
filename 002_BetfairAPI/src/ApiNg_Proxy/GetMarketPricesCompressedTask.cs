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
    /// The polling answer to a compressed prices request, for when the stream holds no snapshot of
    /// the market: one listMarketBook call (best three offers a side and the starting prices),
    /// written as the same text that Esa.Processors.MarketPrices writes from the stream.
    /// </summary>
    public class GetMarketPricesCompressedTask : ApiNgTask
    {
        private BettingExchangeType Exchange;
        private bool showVirtual;

        /// <summary>showVirtual asks for the offers with the virtual (cross matched) ones.</summary>
        public GetMarketPricesCompressedTask(BettingExchangeType Exchange, bool showVirtual)
        {
            this.Exchange = Exchange;
            this.showVirtual = showVirtual;
        }

        public GetMarketPricesCompressedResp Execute(GetMarketPricesCompressedReq Request)
        {
            ListMarketBookRequest request = MarketBookRequest(Exchange, Request.marketId, showVirtual, PriceData.EX_BEST_OFFERS, PriceData.SP_AVAILABLE);
            try
            {
                ListMarketBookResult result = ApiNg.MakeCall<ListMarketBookResult>(request);
                if (result == null)
                {
                    return new GetMarketPricesCompressedResp { errorCode = GetMarketPricesErrorEnum.API_ERROR, minorErrorCode = "INVALID_JSON_RESPONSE", header = GetExchangeError() };
                }
                if (result.Error != null || result.Result == null || result.Result.Count == 0)
                {
                    return new GetMarketPricesCompressedResp
                    {
                        errorCode = GetMarketPricesErrorEnum.API_ERROR,
                        minorErrorCode = result.Error == null ? "API_ERROR" : result.Error.Message,
                        header = ExchangeHeader(result)
                    };
                }
                return new GetMarketPricesCompressedResp
                {
                    errorCode = GetMarketPricesErrorEnum.OK,
                    header = ExchangeHeader(result),
                    marketPrices = Compress(Request, result.Result[0], result.BetfairTime),
                    crossMatching = result.Result[0].CrossMatching ?? false
                };
            }
            catch (WebException we)
            {
                return new GetMarketPricesCompressedResp { errorCode = GetMarketPricesErrorEnum.API_ERROR, minorErrorCode = we.Status.ToString(), header = GetExchangeError() };
            }
        }

        /// <summary>
        /// "marketId~currency~status~delay~winners~~discount~baseRate~publishTime~removedRunners~bsp",
        /// then for each runner still running
        /// ":selectionId~order~matched~lastPrice~handicap~adjustment~false~farSP~nearSP~actualSP~|",
        /// up to three "price~size~L~level~" levels to back, "|" and up to three "price~size~B~level~"
        /// levels to lay. The book carries no discount or base rate: the stream's defaults (True, 5)
        /// stand, and its runners come in their sort order.
        /// </summary>
        private string Compress(GetMarketPricesCompressedReq Request, MarketBook book, DateTime time)
        {
            StringBuilder ret = new StringBuilder(Request.marketId.ToString());
            ret.Append("~");
            ret.Append(Request.currencyCode);
            ret.Append("~");
            ret.Append(MarketStatusText(book.Status));
            ret.Append("~");
            ret.Append(book.BetDelay ?? 0);
            ret.Append("~");
            ret.Append(book.NumberOfWinners ?? 1);
            ret.Append("~");
            ret.Append("");
            ret.Append("~");
            ret.Append(true.ToString());
            ret.Append("~");
            ret.Append(5d.ToString());
            ret.Append("~");
            ret.Append((long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
            ret.Append("~");
            ret.Append(RemovedRunners(Request.marketId.ToString(), book));
            ret.Append("~");
            ret.Append(BspMarket(book));
            if (book.Runners == null)
            {
                return ret.ToString();
            }
            for (int i = 0; i < book.Runners.Count; i++)
            {
                Runner runner = book.Runners[i];
                if (runner.Status == "REMOVED")
                {
                    continue;
                }
                ret.Append(":");
                ret.Append(runner.SelectionId);
                ret.Append("~");
                ret.Append(i + 1);
                ret.Append("~");
                ret.Append(EsaText.Number(runner.TotalMatched));
                ret.Append("~");
                ret.Append(EsaText.Number(runner.LastPriceTraded));
                ret.Append("~");
                ret.Append(EsaText.Number(runner.Handicap));
                ret.Append("~");
                ret.Append(EsaText.Number(runner.AdjustmentFactor));
                ret.Append("~");
                ret.Append("false");
                ret.Append("~");
                ret.Append(EsaText.Number(runner.Sp == null ? null : runner.Sp.FarPrice));
                ret.Append("~");
                ret.Append(EsaText.Number(runner.Sp == null ? null : runner.Sp.NearPrice));
                ret.Append("~");
                ret.Append(EsaText.ActualSp(runner.Sp == null ? null : runner.Sp.ActualSP, ""));
                ret.Append("~|");
                if (runner.Ex != null)
                {
                    AppendLevels(ret, runner.Ex.AvailableToBack, "~L~");
                    ret.Append("|");
                    AppendLevels(ret, runner.Ex.AvailableToLay, "~B~");
                }
            }
            return ret.ToString();
        }

        /// <summary>The best three levels in the book's order, numbered from 1.</summary>
        private static void AppendLevels(StringBuilder ret, List<PriceSize> levels, string side)
        {
            int l = 1;
            if (levels == null)
            {
                return;
            }
            foreach (PriceSize level in levels)
            {
                if (l > 3)
                {
                    break;
                }
                if (level.Price > 0 && level.Size >= 0)
                {
                    ret.Append(level.Price.ToString(BetfairAPITask.DecompressionCulture));
                    ret.Append("~");
                    ret.Append(level.Size.ToString(BetfairAPITask.DecompressionCulture));
                    ret.Append(side);
                    ret.Append(l++);
                    ret.Append("~");
                }
            }
        }

        /// <summary>The status as the compressed text names it: OPEN is ACTIVE, no status SUSPENDED.</summary>
        internal static string MarketStatusText(MarketStatus? status)
        {
            switch (status)
            {
                case MarketStatus.OPEN:
                    return "ACTIVE";
                case MarketStatus.INACTIVE:
                    return "INACTIVE";
                case MarketStatus.CLOSED:
                    return "CLOSED";
                default:
                    return "SUSPENDED";
            }
        }

        /// <summary>
        /// "name,HH.mm,adjustmentFactor;" for each removed runner, the time in UTC; the book
        /// carries no names: they come from the market's catalogue, else the selection id stands.
        /// </summary>
        internal static string RemovedRunners(string marketId, MarketBook book)
        {
            StringBuilder removed = new StringBuilder();
            if (book.Runners != null)
            {
                foreach (Runner runner in book.Runners)
                {
                    if (runner.Status == "REMOVED")
                    {
                        removed.Append(ApiNgService.Instance.RunnerName(marketId, runner.SelectionId));
                        removed.Append(",");
                        removed.Append((runner.RemovalDate ?? DateTime.UtcNow).ToUniversalTime().ToString("HH'.'mm", System.Globalization.CultureInfo.InvariantCulture));
                        removed.Append(",");
                        removed.Append(EsaText.Number(runner.AdjustmentFactor));
                        removed.Append(";");
                    }
                }
            }
            return removed.ToString();
        }

        /// <summary>"Y" when a runner has a starting price projected or set, else "N".</summary>
        private static string BspMarket(MarketBook book)
        {
            if (book.Runners != null)
            {
                foreach (Runner runner in book.Runners)
                {
                    if (runner.Sp != null && (runner.Sp.NearPrice != null || runner.Sp.FarPrice != null || runner.Sp.ActualSP != null))
                    {
                        return "Y";
                    }
                }
            }
            return "N";
        }
    }
}
