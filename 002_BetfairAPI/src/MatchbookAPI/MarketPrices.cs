/*
 * Builds Betfair-style compressed price strings for one market from a single Matchbook market
 * fetch. Each method asks GetMarket for the market under the event id held in Cache.MarketCache,
 * or one given in the request, and stops with API_ERROR when the result has errors or no status.
 * Otherwise it writes a header of '~'-separated fields, then one ':'-prefixed record per runner
 * that lists price levels. Status and handicap come from the MarketHierarcy converters, the
 * in-play delay comes from Cache, and numbers are formatted with DecompressionCulture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;

namespace MatchbookAPI
{
    public class MarketPrices : BetfairAPI6Emulator
    {
        /// <summary>
        /// Wraps a market id into a request whose EventID is left at its default, which the main
        /// overload treats as "use the cached event".
        /// </summary>
        public static GetMarketPricesCompressedResp GetMarketPricesCompressed(int MarketID)
        {
            return GetMarketPricesCompressed(new GetMarketPricesCompressedReq
            {
                header = new APIRequestHeader(),
                marketId = MarketID
            });
        }
        public static GetMarketPricesCompressedResp GetMarketPricesCompressed(GetMarketPricesCompressedReq GetMarketPricesCompressedReq)
        {
            GetMarketPricesCompressedResp PricesResponse = new GetMarketPricesCompressedResp();
            PricesResponse.header = DefaultBetfairAPI6ResponseHeader(GetMarketPricesCompressedReq.header);
            PricesResponse.errorCode = GetMarketPricesErrorEnum.OK;
            PricesResponse.minorErrorCode = "";

            // When EventID is 0, the market must already be in Cache.MarketCache; otherwise the
            // external EventID is negated to its internal form.
            GetMarket.Market Market = new GetMarket(GetMarketPricesCompressedReq.EventID == 0 ?
                Cache.MarketCache[GetMarketPricesCompressedReq.marketId].EventID :
                -GetMarketPricesCompressedReq.EventID, GetMarketPricesCompressedReq.marketId,
                true, true, 3).CallAPI();


            // Any reported error, or a missing status, ends the call early with API_ERROR, and the
            // first inner error message, when there is one, becomes minorErrorCode.
            if (Market.Errors != null && Market.Errors.Count > 0 || Market.Status == null)
            {
                PricesResponse.errorCode = GetMarketPricesErrorEnum.API_ERROR;
                if (Market.Errors != null && Market.Errors.Count > 0 && Market.Errors[0].Errors != null && Market.Errors[0].Errors.Count > 0)
                    PricesResponse.minorErrorCode = Market.Errors[0].Errors[0];
                return PricesResponse;

            }
            string Prices = "";
            Prices += Market.Id.ToString() + "~";
            Prices += GetMarketPricesCompressedReq.currencyCode + "~";
            Prices += MarketHierarcy.ConvertMarketStatusExchange(Market.Status).ToString() + "~";
            // The delay from Cache.InPlayDelay is written only while the market is in running, and
            // 0 otherwise.
            Prices += ((Market.InRunningFlag ? Cache.InPlayDelay(Market.Id) : 0)).ToString() + "~";
            Prices += Market.NumberOfWinners.ToString() + "~";
            // Escapes ':' and '~' in an empty string, so this field is always empty.
            Prices += "".Replace(":", "\\:").Replace("~", "\\~") + "~";
            Prices += "true" + "~";
            Prices += "1.0" + "~";
            Prices += "0" + "~";            
            // The withdrawn runner list has no trailing separator of its own, which is why '~'
            // follows it.
            Prices += RemovedRunners(Market);
            Prices += "~";
            Prices += "N" + "~";
                       
            int SelectionPosition = 0;

            foreach (GetRunner.Runner Selection in Market.Runners)
            {
                if (Selection != null)
                {
                    // Positions count every non-null runner, withdrawn ones included, starting at
                    // 1.
                    SelectionPosition++;
                    string Amount = (Selection.Volume.HasValue ? Selection.Volume.Value.ToString(BetfairAPITask.DecompressionCulture) : "0.0");
                    // A runner record holds the id, position, traded volume (or "0.0"), the
                    // handicap from ConvertRunner and fixed fields, and ends with '|' before the
                    // back prices.
                    Prices += ":" + Selection.Id.ToString() + "~" + SelectionPosition.ToString() + "~" + Amount + "~0.0~" + MarketHierarcy.ConvertRunner(Selection, MarketHierarcy.ConvertMarketTypeExchange(Market.GradingType)).handicap.ToString(DecompressionCulture) + "~0.0~false~~~~|";

                    int PricePosition = 1;
                    // Prices keep the order in which the API returned them, and the depth counter
                    // restarts at 1 for each side.
                    foreach (GetRunner.Runner.Price item in Selection.Prices)
                    {
                        if (item.Side == "back")
                        {
                            // Back offers are tagged L, with odds rounded to 3 places and
                            // midpoints rounded away from zero: back offers at 2.0 and 1.98 give
                            // "2~amount~L~1~1.98~amount~L~2~".
                            Prices += Math.Round(item.Odds, 3, MidpointRounding.AwayFromZero).ToString(DecompressionCulture) +"~"+ item.AvailableAmount.ToString(DecompressionCulture) +"~L~" + (PricePosition++) + "~";
                        }
                    }
                    // '|' separates the back list from the lay list.
                    Prices += "|";
                    PricePosition = 1;
                    foreach (GetRunner.Runner.Price item in Selection.Prices)
                    {
                        if (item.Side == "lay")
                        {
                            // Lay offers are written the same way but tagged B.
                            Prices += Math.Round(item.Odds, 3, MidpointRounding.AwayFromZero).ToString(DecompressionCulture) + "~" + item.AvailableAmount.ToString(DecompressionCulture) + "~B~" + (PricePosition++) + "~";
                        }
                    }
                }
            }
            PricesResponse.marketPrices = Prices;
            return PricesResponse;

        }
        public static GetCompleteMarketPricesCompressedResp GetCompleteMarketPricesCompressed(long MarketID)
        {
            return GetCompleteMarketPricesCompressed(new GetCompleteMarketPricesCompressedReq
            {
                header = new APIRequestHeader(),
                marketId = MarketID
            });
        }
        /// <summary>
        /// Returns the full price ladder: every price level of every active runner, sorted by odds,
        /// with back and lay amounts in separate columns.
        /// </summary>
        public static GetCompleteMarketPricesCompressedResp GetCompleteMarketPricesCompressed(GetCompleteMarketPricesCompressedReq GetCompleteMarketPricesCompressedReq)
        {
            GetCompleteMarketPricesCompressedResp CompleteMarketPricesCompressedResp = new GetCompleteMarketPricesCompressedResp();
            CompleteMarketPricesCompressedResp.header = DefaultBetfairAPI6ResponseHeader(GetCompleteMarketPricesCompressedReq.header);
            CompleteMarketPricesCompressedResp.minorErrorCode = "";

            // The market must already have an entry in Cache.MarketCache.
            GetMarket.Market Market = new GetMarket(Cache.MarketCache[GetCompleteMarketPricesCompressedReq.marketId].EventID, GetCompleteMarketPricesCompressedReq.marketId, true, true, 500).CallAPI();
            if (Market.Errors != null && Market.Errors.Count > 0 || Market.Status == null)
            {
                CompleteMarketPricesCompressedResp.errorCode = GetCompleteMarketPricesErrorEnum.API_ERROR;
                if (Market.Errors != null && Market.Errors.Count > 0 && Market.Errors[0].Errors != null && Market.Errors[0].Errors.Count > 0)
                    CompleteMarketPricesCompressedResp.minorErrorCode = Market.Errors[0].Errors[0];                
                return CompleteMarketPricesCompressedResp;

            }
            // Closed, suspended and pending markets get a matching error code, but their prices
            // are still built and returned.
            if (Market.Status == "closed")
            {
                CompleteMarketPricesCompressedResp.errorCode = GetCompleteMarketPricesErrorEnum.EVENT_CLOSED;
            }
            if (Market.Status == "suspended")
            {
                CompleteMarketPricesCompressedResp.errorCode = GetCompleteMarketPricesErrorEnum.EVENT_SUSPENDED;
            }
            if (Market.Status == "pending")
            {
                CompleteMarketPricesCompressedResp.errorCode = GetCompleteMarketPricesErrorEnum.EVENT_INACTIVE;
            }
            // The header is the market id, the in-play delay and the withdrawn runner list.
            string Prices = Market.Id.ToString() + "~" + (Market.InRunningFlag ? Cache.InPlayDelay(Market.Id) : 0).ToString() + "~" + RemovedRunners(Market);
            int SelectionPosition = 0;

            foreach (GetRunner.Runner Selection in Market.Runners)
            {
                if (Selection != null)
                {
                    // Withdrawn runners are skipped here and do not advance the position count.
                    if (!Selection.Withdrawn.GetValueOrDefault(false))
                    {
                        SelectionPosition++;
                        string Amount = (Selection.Volume.HasValue ? Selection.Volume.Value.ToString(BetfairAPITask.DecompressionCulture) : "0.0");
                        Prices += ":" + Selection.Id.ToString() + "~" + SelectionPosition.ToString() + "~" + Amount + "~0" + "~" + MarketHierarcy.ConvertRunner(Selection, MarketHierarcy.ConvertMarketTypeExchange(Market.GradingType)).handicap.ToString(DecompressionCulture) + "~0~false~0~~~~|";

                        // Sorts the runner's own price list in place, so the fetched market object
                        // is reordered too.
                        Selection.Prices.Sort(new CompletePriceAscendingSort());
                        foreach (GetRunner.Runner.Price item in Selection.Prices)
                        {
                            string Back = (item.Side == "back" ? item.AvailableAmount.ToString(DecompressionCulture) : "0.0");
                            string Lay = (item.Side == "lay" ? item.AvailableAmount.ToString(DecompressionCulture) : "0.0");

                            // Each price entry gives one row, with the amount in the back or lay
                            // column and "0.0" in the other: a back offer at 2.5 for 10 gives
                            // "2.5~10~0.0~0.0~0.0~". When both sides quote the same odds, that
                            // odds value appears in two rows.
                            Prices += Math.Round(item.Odds, 3, MidpointRounding.AwayFromZero).ToString(DecompressionCulture) + "~" + Back + "~" + Lay + "~0.0" + "~" + "0.0" + "~";
                        }
                    }
                }
            }
            CompleteMarketPricesCompressedResp.completeMarketPrices = Prices;
            return CompleteMarketPricesCompressedResp;

        }
        private class CompletePriceAscendingSort : IComparer<GetRunner.Runner.Price>
        {
            /// <summary>
            /// Orders prices by odds, lowest first. List.Sort is not stable, so entries with equal
            /// odds may come out in either order.
            /// </summary>
            public int Compare(GetRunner.Runner.Price P1, GetRunner.Runner.Price P2)
            {
                return P1.Odds.CompareTo(P2.Odds);
            }
        }
        /// <summary>
        /// Lists each withdrawn runner as "name,HH.mm,0;" and returns an empty string when no
        /// runner is withdrawn.
        /// </summary>
        private static string RemovedRunners(GetMarket.Market Market)
        {
            System.Text.StringBuilder RemoveRunners = new System.Text.StringBuilder();
            foreach (GetRunner.Runner item in Market.Runners)
            {
                if (item.Withdrawn.GetValueOrDefault(false))
                {
                    string Runner = item.Name;
                    // The time written is the current local time at the moment of the call.
                    string Time = System.DateTime.Now.ToString("HH.mm");
                    string SP = "0";
                    RemoveRunners.Append(Runner);
                    RemoveRunners.Append(",");
                    RemoveRunners.Append(Time);
                    RemoveRunners.Append(",");
                    RemoveRunners.Append(SP);
                    RemoveRunners.Append(";");
                }
            }
            return RemoveRunners.ToString();
        }
    }
}
