/*
 * Answers a complete market prices request by polling: one listMarketBook call for every offer and
 * the starting prices, turned into the compressed text the stream path writes. Execute makes the
 * call and maps failures and the market status to the error code. Compress writes the market
 * header and each running runner's fields, then collects its ladder rows through AddLevels and
 * AddStartingPrices. It sorts those rows by price and appends each row's ToString.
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
    /// The polling answer to a complete compressed prices request, for when the stream holds no
    /// snapshot of the market: one listMarketBook call (every offer and the starting prices),
    /// written as the same text that Esa.Processors.MarketPricesComplete writes from the stream.
    /// The market's state goes in errorCode, as there.
    /// </summary>
    public class GetCompleteMarketPricesCompressedTask : ApiNgTask
    {
        /// <summary>
        /// One ladder row, written "price~back~lay~bspLay~bspBack~"; amounts of zero or less as
        /// "0.0", whole numbers with ".0".
        /// </summary>
        private class RunnerPrices
        {
            /// <summary>
            /// Ladder price; the only field written as it is when zero or below.
            /// </summary>
            public double price;
            public double backAmount;
            public double layAmount;
            public double totalBspBackAmount;
            public double totalBspLayAmount;

            public override string ToString()
            {
                return Text(price, true) + "~" + Text(backAmount, false) + "~" + Text(layAmount, false) + "~"
                    + Text(totalBspLayAmount, false) + "~" + Text(totalBspBackAmount, false) + "~";
            }

            private static string Text(double value, bool price)
            {
                // Amounts of zero or less print "0.0", and ".0" is added when the text has no
                // point, so 5 becomes "5.0" while 2.5 stays "2.5".
                string text = price || value > 0.0 ? value.ToString(BetfairAPITask.DecompressionCulture) : "0.0";
                return text.Contains(".") ? text : text + ".0";
            }
        }

        private BettingExchangeType Exchange;
        /// <summary>
        /// Passed on to MarketBookRequest along with the request's market id.
        /// </summary>
        private bool showVirtual;

        /// <summary>showVirtual asks for the offers with the virtual (cross matched) ones.</summary>
        public GetCompleteMarketPricesCompressedTask(BettingExchangeType Exchange, bool showVirtual)
        {
            this.Exchange = Exchange;
            this.showVirtual = showVirtual;
        }

        public GetCompleteMarketPricesCompressedResp Execute(GetCompleteMarketPricesCompressedReq Request)
        {
            // Offers and starting prices both come in the one call.
            ListMarketBookRequest request = MarketBookRequest(Exchange, Request.marketId, showVirtual, PriceData.EX_ALL_OFFERS, PriceData.SP_AVAILABLE);
            try
            {
                ListMarketBookResult result = ApiNg.MakeCall<ListMarketBookResult>(request);
                if (result == null)
                {
                    return new GetCompleteMarketPricesCompressedResp { errorCode = GetCompleteMarketPricesErrorEnum.API_ERROR, minorErrorCode = "INVALID_JSON_RESPONSE", header = GetExchangeError() };
                }
                // An error, no book list or an empty list all end as API_ERROR with the error's
                // message or "API_ERROR", keeping the reply's header.
                if (result.Error != null || result.Result == null || result.Result.Count == 0)
                {
                    return new GetCompleteMarketPricesCompressedResp
                    {
                        errorCode = GetCompleteMarketPricesErrorEnum.API_ERROR,
                        minorErrorCode = result.Error == null ? "API_ERROR" : result.Error.Message,
                        header = ExchangeHeader(result)
                    };
                }
                // Only the first book is used; the request is built for one market id.
                MarketBook book = result.Result[0];
                // crossMatching reads false when the book leaves it out.
                return new GetCompleteMarketPricesCompressedResp
                {
                    errorCode = ErrorCode(book.Status),
                    header = ExchangeHeader(result),
                    completeMarketPrices = Compress(Request, book),
                    crossMatching = book.CrossMatching ?? false
                };
            }
            catch (WebException we)
            {
                return new GetCompleteMarketPricesCompressedResp { errorCode = GetCompleteMarketPricesErrorEnum.API_ERROR, minorErrorCode = we.Status.ToString(), header = GetExchangeError() };
            }
        }

        /// <summary>CLOSED, INACTIVE and OPEN map directly; any other status is EVENT_SUSPENDED.</summary>
        private static GetCompleteMarketPricesErrorEnum ErrorCode(MarketStatus? status)
        {
            // A null status also falls to the default, EVENT_SUSPENDED.
            switch (status)
            {
                case MarketStatus.CLOSED:
                    return GetCompleteMarketPricesErrorEnum.EVENT_CLOSED;
                case MarketStatus.INACTIVE:
                    return GetCompleteMarketPricesErrorEnum.EVENT_INACTIVE;
                case MarketStatus.OPEN:
                    return GetCompleteMarketPricesErrorEnum.OK;
                default:
                    return GetCompleteMarketPricesErrorEnum.EVENT_SUSPENDED;
            }
        }

        /// <summary>
        /// "marketId~delay~removedRunners", then for each runner still running
        /// ":selectionId~order~matched~lastPrice~handicap~adjustment~false~0~farSP~nearSP~actualSP~|"
        /// and its rows by rising price. The book's runners come in their sort order.
        /// </summary>
        private string Compress(GetCompleteMarketPricesCompressedReq Request, MarketBook book)
        {
            // E.g. market 123 with no bet delay starts "123~0~", followed by the removed runners
            // text.
            StringBuilder ret = new StringBuilder(Request.marketId.ToString());
            ret.Append("~");
            ret.Append(book.BetDelay ?? 0);
            ret.Append("~");
            ret.Append(GetMarketPricesCompressedTask.RemovedRunners(Request.marketId.ToString(), book));
            // Without runners only the header is returned.
            if (book.Runners == null)
            {
                return ret.ToString();
            }
            for (int i = 0; i < book.Runners.Count; i++)
            {
                Runner runner = book.Runners[i];
                // Removed runners get no section of their own.
                if (runner.Status == "REMOVED")
                {
                    continue;
                }
                ret.Append(":");
                ret.Append(runner.SelectionId);
                ret.Append("~");
                // The order number is the position in the book's list counting removed runners, so
                // it can skip numbers.
                ret.Append(i + 1);
                ret.Append("~");
                ret.Append(EsaText.Number(runner.TotalMatched));
                ret.Append("~");
                ret.Append(EsaText.Number(runner.LastPriceTraded));
                ret.Append("~");
                ret.Append(EsaText.Number(runner.Handicap));
                ret.Append("~");
                ret.Append(EsaText.Number(runner.AdjustmentFactor));
                // Two fixed fields, false and 0.
                ret.Append("~false~0~");
                // Without starting price data the far, near and actual fields are formatted from
                // null.
                ret.Append(EsaText.Number(runner.Sp == null ? null : runner.Sp.FarPrice));
                ret.Append("~");
                ret.Append(EsaText.Number(runner.Sp == null ? null : runner.Sp.NearPrice));
                ret.Append("~");
                ret.Append(EsaText.ActualSp(runner.Sp == null ? null : runner.Sp.ActualSP, ""));
                ret.Append("~|");
                List<RunnerPrices> runnerPrices = new List<RunnerPrices>();
                if (runner.Ex != null)
                {
                    // Back and lay levels each make their own row, so a price offered both ways
                    // gives two rows.
                    AddLevels(runnerPrices, runner.Ex.AvailableToBack, true);
                    AddLevels(runnerPrices, runner.Ex.AvailableToLay, false);
                }
                if (runner.Sp != null)
                {
                    // As on the stream: the layers' money goes in the BSP back amount, the
                    // backers' in the BSP lay amount.
                    AddStartingPrices(runnerPrices, runner.Sp.LayLiabilityTaken, true);
                    AddStartingPrices(runnerPrices, runner.Sp.BackStakeTaken, false);
                }
                // Rows sort by rising price only; rows sharing a price keep no set order among
                // themselves.
                runnerPrices.Sort((RunnerPrices r1, RunnerPrices r2) => r1.price.CompareTo(r2.price));
                foreach (RunnerPrices row in runnerPrices)
                {
                    ret.Append(row.ToString());
                }
            }
            return ret.ToString();
        }

        private static void AddLevels(List<RunnerPrices> runnerPrices, List<PriceSize> levels, bool back)
        {
            if (levels == null)
            {
                return;
            }
            foreach (PriceSize level in levels)
            {
                // Zero sizes are kept as rows here and print "0.0"; only negative sizes are
                // dropped.
                if (level.Size >= 0.0)
                {
                    runnerPrices.Add(new RunnerPrices { price = level.Price, backAmount = back ? level.Size : 0.0, layAmount = back ? 0.0 : level.Size });
                }
            }
        }

        /// <summary>
        /// Puts each starting price amount on every row at its price, or on a row of its own when
        /// there is none.
        /// </summary>
        private static void AddStartingPrices(List<RunnerPrices> runnerPrices, List<PriceSize> levels, bool bspBack)
        {
            if (levels == null)
            {
                return;
            }
            foreach (PriceSize level in levels)
            {
                // Starting price amounts of zero or less add nothing.
                if (level.Size <= 0.0)
                {
                    continue;
                }
                bool found = false;
                foreach (RunnerPrices row in runnerPrices)
                {
                    // The amount replaces any earlier one on the row rather than adding to it;
                    // e.g. a back row at 3.0 holding 10, given lay liability 50 at 3.0, writes
                    // "3.0~10.0~0.0~0.0~50.0~".
                    if (row.price == level.Price)
                    {
                        if (bspBack) row.totalBspBackAmount = level.Size; else row.totalBspLayAmount = level.Size;
                        found = true;
                    }
                }
                // A price with no offer row gets a row holding only this amount.
                if (!found)
                {
                    runnerPrices.Add(bspBack ? new RunnerPrices { price = level.Price, totalBspBackAmount = level.Size } : new RunnerPrices { price = level.Price, totalBspLayAmount = level.Size });
                }
            }
        }
    }
}
