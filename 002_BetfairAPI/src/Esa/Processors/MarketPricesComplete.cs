/*
 * Builds the tilde- and colon-delimited complete-market-prices string from the streaming cache's
 * market snapshot. When the market is not cached, it hands the request to the request-based task
 * instead. Execute writes a market header, then, for each runner not removed, a fixed run of
 * fields and a price-sorted list of rows. RunnerPrices holds and renders one row, and
 * processStartingPrices merges starting-price ladder sizes into those rows. The showVirtual flag
 * decides whether displayed best-offer levels are merged with the raw ladders. The error code
 * comes from the market status.
 */
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;
using BetfairAPI.Esa.Cache;
using BetfairAPI.Esa.types;
using BetfairAPI.SportsGolbalTasks;
using BetfairAPI.TaskBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BetfairAPI.Esa.Processors
{
    public class MarketPricesComplete : EsaTaskBase
    {
        /// <summary>
        /// One output row per price, holding the exchange back and lay sizes and the two
        /// starting-price sizes at that price.
        /// </summary>
        private class RunnerPrices
        {
            public double price;
            public double backAmount;
            public double layAmount;
            public double totalBspBackAmount;
            public double totalBspLayAmount;

            /// <summary>
            /// Exchange row: Size goes to the back or lay amount depending on Back, and both
            /// starting-price amounts are zero.
            /// </summary>
            public RunnerPrices(Double Price, Double Size, Boolean Back)
            {
                this.price = Price;
                this.backAmount = Back ? Size : 0.0;
                this.layAmount = Back ? 0.0 : Size;
                this.totalBspBackAmount = 0.0;
                this.totalBspLayAmount = 0.0;
            }

            /// <summary>
            /// Starting-price row, told apart from the other constructor only by parameter order;
            /// Size goes to one starting-price amount and both exchange amounts are zero.
            /// </summary>
            public RunnerPrices(Boolean Back, Double Price, Double Size)
            {
                this.price = Price;
                this.backAmount = 0.0;
                this.layAmount = 0.0;
                this.totalBspBackAmount = Back ? Size : 0.0;
                this.totalBspLayAmount = Back ? 0.0 : Size;
            }

            public override string ToString()
            {
                string price = this.price.ToString(BetfairAPITask.DecompressionCulture);
                // Any amount that is zero or negative prints as "0.0".
                string backAmount = this.backAmount > 0.0 ? this.backAmount.ToString(BetfairAPITask.DecompressionCulture) : "0.0";
                string layAmount = this.layAmount > 0.0 ? this.layAmount.ToString(BetfairAPITask.DecompressionCulture) : "0.0";
                string totalBspBackAmount = this.totalBspBackAmount > 0.0 ? this.totalBspBackAmount.ToString(BetfairAPITask.DecompressionCulture) : "0.0";
                string totalBspLayAmount = this.totalBspLayAmount > 0.0 ? this.totalBspLayAmount.ToString(BetfairAPITask.DecompressionCulture) : "0.0";
                // Text with no "." gets ".0" added, so a price of 2 prints as "2.0" while 1.5 is
                // left alone.
                price = price.Contains(".") ? price : price + ".0";
                backAmount = backAmount.Contains(".") ? backAmount : backAmount + ".0";
                layAmount = layAmount.Contains(".") ? layAmount : layAmount + ".0";
                totalBspBackAmount = totalBspBackAmount.Contains(".") ? totalBspBackAmount : totalBspBackAmount + ".0";
                totalBspLayAmount = totalBspLayAmount.Contains(".") ? totalBspLayAmount : totalBspLayAmount + ".0";
                StringBuilder returnString = new StringBuilder(price);
                returnString.Append("~");
                returnString.Append(backAmount);
                returnString.Append("~");
                returnString.Append(layAmount);
                returnString.Append("~");
                // The starting-price lay amount comes before the back amount. Every field, the
                // last included, is followed by "~".
                returnString.Append(totalBspLayAmount);
                returnString.Append("~");
                returnString.Append(totalBspBackAmount);
                returnString.Append("~");
                return returnString.ToString();
            }
        }

        /// <summary>
        /// When true, Execute merges displayed best offers into the rows before the raw ladders.
        /// </summary>
        private bool showVirtual;

        public MarketPricesComplete(BettingExchangeType Exchange, bool showVirtual) : base(Exchange)
        {
            this.showVirtual = showVirtual;
        }

        public GetCompleteMarketPricesCompressedResp Execute(GetCompleteMarketPricesCompressedReq Request)
        {
            // The request id is converted to the cache's id form; the original request id is still
            // what is written into the output.
            string marketId = this.getMarketId(Request.marketId);
            MarketSnap marketSnap = GetMarketSnap(marketId);
            if (marketSnap == null)
            {
               // An uncached market falls back to the request-based task with the same exchange
               // and flag.
               GetCompleteMarketPricesCompressedTask task = new GetCompleteMarketPricesCompressedTask(Exchange, showVirtual);
                return task.Execute(Request);
            }
            // Computed before the null check, so a missing definition gives API_ERROR and a
            // response with no prices or currency.
            GetCompleteMarketPricesErrorEnum errorCode = this.getGetCompleteMarketPricesErrorEnum(marketSnap.MarketDefinition);
            if (marketSnap.MarketDefinition == null)
            {
                GetCompleteMarketPricesCompressedResp errorResp = new GetCompleteMarketPricesCompressedResp();
                errorResp.errorCode = errorCode;
                errorResp.header = EsaTaskBase.ExchangeHeader();
                return errorResp;
            }
            // The header is the request's market id, the bet delay (0 when absent) and the
            // removed-runners text.
            StringBuilder completeMarketPrices = new StringBuilder(Request.marketId.ToString());
            completeMarketPrices.Append("~");
            completeMarketPrices.Append(marketSnap.MarketDefinition.BetDelay.GetValueOrDefault(0));
            completeMarketPrices.Append("~");
            completeMarketPrices.Append(marketSnap.MarketDefinition.getRemovedRunners(Request.marketId.ToString()));
            foreach (MarketRunnerSnap item in marketSnap.MarketRunners)
            {
                // Runners that are null or have no definition, and runners with a removal date,
                // add nothing to the output.
                if (item != null && item.Definition != null)
                {
                    if (item.Definition.RemovalDate.HasValue)
                    {
                        continue;
                    }
                    completeMarketPrices.Append(":");
                    completeMarketPrices.Append(item.RunnerId.SelectionId);
                    completeMarketPrices.Append("~");
                    completeMarketPrices.Append(item.Definition.SortPriority.Value);
                    completeMarketPrices.Append("~");
                    completeMarketPrices.Append(item.getTotalMatched());
                    completeMarketPrices.Append("~");
                    completeMarketPrices.Append(item.getLastTradedPrice());
                    completeMarketPrices.Append("~");
                    completeMarketPrices.Append(item.getHandicap());
                    completeMarketPrices.Append("~");
                    completeMarketPrices.Append(item.Definition.getAdjustmentFactor());
                    // Two constant fields are written here for every runner.
                    completeMarketPrices.Append("~false~0~");
                    completeMarketPrices.Append(item.getFarSpPrice());
                    completeMarketPrices.Append("~");
                    completeMarketPrices.Append(item.getNearSpPrice());
                    completeMarketPrices.Append("~");
                    // An empty string is passed as the fallback, whereas the traded-volume output
                    // passes "0.0".
                    completeMarketPrices.Append(item.getActualSpPrice(item.Definition.Bsp, ""));
                    // "~|" ends the runner fields; the price rows follow directly, each ending in
                    // "~".
                    completeMarketPrices.Append("~|");
                    List<RunnerPrices> runnerPrices = new List<RunnerPrices>();
                    List<double> allBackPrices = new List<double>();
                    List<double> allLayPrices = new List<double>();
                    if (item.Prices != null)
                    {
                        // Displayed levels are kept only if they do not cross the best raw
                        // opposite price. For example, if bestLayPrice is 3.0, display backs at
                        // 2.98 and 3.0 give 2.98 kept and 3.0 dropped; with no raw lays every
                        // positive-priced back level is kept.
                        if (this.showVirtual)
                        {
                            double bestBackPrice = BestAvailableToBack(item.Prices.AvailableToBack);
                            double bestLayPrice = BestAvailableToLay(item.Prices.AvailableToLay);
                            bool hasRealBackPrice = item.Prices.AvailableToBack.Count > 0;
                            bool hasRealLayPrice = item.Prices.AvailableToLay.Count > 0;
                            if (item.Prices.BestDisplayAvailableToBack != null)
                            {
                                foreach (LevelPriceSize availableBack in item.Prices.BestDisplayAvailableToBack)
                                {
                                    if (availableBack.Price > 0.0 && availableBack.Size >= 0.0 && (!hasRealLayPrice || availableBack.Price < bestLayPrice))
                                    {
                                        allBackPrices.Add(availableBack.Price);
                                        runnerPrices.Add(new RunnerPrices(availableBack.Price, availableBack.Size, Back: true));
                                    }
                                }
                            }
                            if (item.Prices.BestDisplayAvailableToLay != null)
                            {
                                foreach (LevelPriceSize availableLay in item.Prices.BestDisplayAvailableToLay)
                                {
                                    if (availableLay.Price > 0.0 && availableLay.Size >= 0.0 && (!hasRealBackPrice || availableLay.Price > bestBackPrice))
                                    {
                                        allLayPrices.Add(availableLay.Price);
                                        runnerPrices.Add(new RunnerPrices(availableLay.Price, availableLay.Size, Back: false));
                                    }
                                }
                            }
                        }
                        // Raw ladder prices already taken from the display on the same side are
                        // skipped, so each price appears at most once per side. A back and a lay
                        // at the same price still make two separate rows.
                        if (item.Prices.AvailableToBack != null)
                        {
                            foreach (Esa.Cache.PriceSize availableBack2 in item.Prices.AvailableToBack)
                            {
                                if (availableBack2.Size >= 0.0 && !allBackPrices.Contains(availableBack2.Price))
                                {
                                    runnerPrices.Add(new RunnerPrices(availableBack2.Price, availableBack2.Size, Back: true));
                                }
                            }
                        }
                        if (item.Prices.AvailableToLay != null)
                        {
                            foreach (Esa.Cache.PriceSize availableLay2 in item.Prices.AvailableToLay)
                            {
                                if (availableLay2.Size >= 0.0 && !allLayPrices.Contains(availableLay2.Price))
                                {
                                    runnerPrices.Add(new RunnerPrices(availableLay2.Price, availableLay2.Size, Back: false));
                                }
                            }
                        }
                        // Starting prices are merged before sorting, so any rows they add are
                        // ordered with the rest.
                        processStartingPrices(runnerPrices, item);
                        // Rows are sorted by price, ascending. List.Sort is not stable, so a back
                        // row and a lay row at the same price may come out in either order.
                        runnerPrices.Sort((RunnerPrices r1, RunnerPrices r2) => r1.price.CompareTo(r2.price));
                        foreach (RunnerPrices item2 in runnerPrices)
                        {
                            completeMarketPrices.Append(item2.ToString());
                        }
                    }
                }
            }
            GetCompleteMarketPricesCompressedResp getCompleteMarketPricesCompressedResp = new GetCompleteMarketPricesCompressedResp();
            getCompleteMarketPricesCompressedResp.errorCode = errorCode;
            getCompleteMarketPricesCompressedResp.header = EsaTaskBase.ExchangeHeader();
            // The currency comes from the account profile rather than from the request.
            getCompleteMarketPricesCompressedResp.currencyCode = ViewProfileTask.Instance.Response.currency;
            getCompleteMarketPricesCompressedResp.completeMarketPrices = completeMarketPrices.ToString();
            getCompleteMarketPricesCompressedResp.crossMatching = false;
            return getCompleteMarketPricesCompressedResp;
        }

        /// <summary>
        /// Maps the market status to an error code: CLOSED, INACTIVE and OPEN map directly, a null
        /// definition gives API_ERROR, and any other status or a missing status gives
        /// EVENT_SUSPENDED.
        /// </summary>
        private GetCompleteMarketPricesErrorEnum getGetCompleteMarketPricesErrorEnum(MarketDefinition marketDefinition)
        {
            if (marketDefinition == null)
            {
                return GetCompleteMarketPricesErrorEnum.API_ERROR;
            }
            MarketDefinition.StatusEnum? status = marketDefinition.Status;
            if (status.HasValue)
            {
                switch (status.GetValueOrDefault())
                {
                    case MarketDefinition.StatusEnum.CLOSED:
                        return GetCompleteMarketPricesErrorEnum.EVENT_CLOSED;
                    case MarketDefinition.StatusEnum.INACTIVE:
                        return GetCompleteMarketPricesErrorEnum.EVENT_INACTIVE;
                    case MarketDefinition.StatusEnum.OPEN:
                        return GetCompleteMarketPricesErrorEnum.OK;
                }
            }
            return GetCompleteMarketPricesErrorEnum.EVENT_SUSPENDED;
        }

        /// <summary>
        /// Merges both starting-price ladders into the rows by exact price equality, ignoring sizes
        /// of zero or less.
        /// </summary>
        private void processStartingPrices(List<RunnerPrices> runnerPrices, MarketRunnerSnap runner)
        {
            // Sizes from StartingPriceLay go into totalBspBackAmount, and those from
            // StartingPriceBack go into totalBspLayAmount.
            if (runner.Prices.StartingPriceLay != null)
            {
                foreach (Esa.Cache.PriceSize price in runner.Prices.StartingPriceLay)
                {
                    if (price.Size > 0.0)
                    {
                        bool flag = true;
                        foreach (RunnerPrices runnerPrice in runnerPrices)
                        {
                            // Every row at that price is updated, back and lay rows alike, and a
                            // later equal price overwrites the earlier size.
                            if (runnerPrice.price == price.Price)
                            {
                                runnerPrice.totalBspBackAmount = price.Size;
                                flag = false;
                            }
                        }
                        if (flag)
                        {
                            // A new row is added only when no row has this price yet.
                            RunnerPrices r = new RunnerPrices(true, price.Price, price.Size);
                            runnerPrices.Add(r);
                        }
                    }
                }
            }
            if (runner.Prices.StartingPriceBack == null)
            {
                return;
            }

            // Rows added by the first loop are matched here too. For example, a StartingPriceLay
            // level and a StartingPriceBack level both at 5.0 with no exchange row end up on one
            // row carrying both sizes.
            foreach (Esa.Cache.PriceSize price in runner.Prices.StartingPriceBack)
            {
                if (price.Size > 0.0)
                {
                    bool flag = true;
                    foreach (RunnerPrices runnerPrice in runnerPrices)
                    {
                        if (runnerPrice.price == price.Price)
                        {
                            runnerPrice.totalBspLayAmount = price.Size;
                            flag = false;
                        }
                    }
                    if (flag)
                    {
                        RunnerPrices r = new RunnerPrices(false, price.Price, price.Size);
                        runnerPrices.Add(r);
                    }
                }
            }
        }
    }
}
