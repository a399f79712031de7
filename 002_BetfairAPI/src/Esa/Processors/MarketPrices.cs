/*
 * Answers a compressed market-prices request from the streaming cache by turning a market snapshot
 * into tilde-separated text. Execute resolves the numeric id to a cache key through the base
 * class, falls back to a proxy task when the market is not cached, and reports an API error when
 * the snapshot has no definition. Otherwise it writes a market header, then one colon-led block
 * per active runner with its fields and up to three levels on each side. The showVirtual flag,
 * fixed at construction, picks which ladders supply those levels.
 */
using System.Linq;
using System.Text;
using BetfairAPI.TaskBase;
using BetfairAPI.Esa.Cache;

namespace BetfairAPI.Esa.Processors
{
    public class MarketPrices : EsaTaskBase
    {
        /// <summary>
        /// True reads the display ladders and filters them against best available prices; false
        /// reads the plain best-available ladders unfiltered. It is also passed on to the proxy
        /// fallback.
        /// </summary>
        private bool showVirtual;
        public MarketPrices(BettingExchangeType Exchange,bool showVirtual) : base(Exchange) 
        {
            this.showVirtual = showVirtual;
        }

        public Betfair.Sports.Exchange.GetMarketPricesCompressedResp Execute(Betfair.Sports.Exchange.GetMarketPricesCompressedReq Request)
        {
            // The key must carry the exchange prefix, so the raw request id alone would never find
            // the cached market.
            string mrktId = getMarketId(Request.marketId);
            MarketSnap snap = GetMarketSnap(mrktId);
            if (snap == null)
            {
                // No snapshot means the market is not in the stream cache, so the request is
                // answered by the proxy task instead.
                return new ApiNg_Proxy.GetMarketPricesCompressedTask(Exchange,showVirtual).Execute(Request);
            }
            else if (snap.MarketDefinition == null)
            {
                // A snapshot without a definition cannot supply status or runner fields, so an
                // error response is returned with no price text.
                return new Betfair.Sports.Exchange.GetMarketPricesCompressedResp
                {
                    errorCode = Betfair.Sports.Exchange.GetMarketPricesErrorEnum.API_ERROR,
                    header = ExchangeHeader()
                };
            }
            else
            {
                // Header fields, in order: market id, currency, status, bet delay, winners, an
                // empty field, discount flag, base rate, publish time, removed runners and BSP
                // flag.
                StringBuilder ret = new StringBuilder(Request.marketId.ToString());
                ret.Append("~");
                ret.Append(currencyCode);
                ret.Append("~");
                ret.Append(snap.MarketDefinition.getMarketStatus());
                ret.Append("~");
                // Missing definition values fall back to defaults: bet delay 0, one winner,
                // discount "True" and base rate "5".
                ret.Append(snap.MarketDefinition.BetDelay == null ? 0 : snap.MarketDefinition.BetDelay);
                ret.Append("~");
                ret.Append(snap.MarketDefinition.NumberOfWinners == null ? 1 : snap.MarketDefinition.NumberOfWinners);
                ret.Append("~");
                ret.Append("");
                ret.Append("~");
                ret.Append(snap.MarketDefinition.DiscountAllowed == null ? true.ToString() : snap.MarketDefinition.DiscountAllowed.ToString());
                ret.Append("~");
                ret.Append(snap.MarketDefinition.MarketBaseRate == null ? 5d.ToString() : snap.MarketDefinition.MarketBaseRate.ToString());
                ret.Append("~");
                ret.Append(snap.Pt);
                ret.Append("~");
                ret.Append(snap.MarketDefinition.getRemovedRunners(Request.marketId.ToString()));
                ret.Append("~");
                ret.Append(snap.MarketDefinition.getBspMarket());
                // Each runner block starts with a colon, so the header and runners can be told
                // apart.
                foreach (Esa.Cache.MarketRunnerSnap aRunner in snap.MarketRunners)
                {
                    if (aRunner != null && aRunner.Definition != null)
                    {
                        // Runners with no definition, or with a removal date, are left out of the
                        // runner list entirely.
                        if (aRunner.Definition.RemovalDate == null)
                        {
                            ret.Append(":");
                            ret.Append(aRunner.RunnerId.SelectionId);
                            ret.Append("~");
                            ret.Append(aRunner.Definition.SortPriority.Value);
                            ret.Append("~");
                            ret.Append(aRunner.getTotalMatched());
                            ret.Append("~");
                            ret.Append(aRunner.getLastTradedPrice());
                            ret.Append("~");
                            ret.Append(aRunner.getHandicap());
                            ret.Append("~");
                            ret.Append(aRunner.Definition.getAdjustmentFactor());
                            ret.Append("~");
                            ret.Append("false");  // resp.removed
                            ret.Append("~");
                            ret.Append(aRunner.getFarSpPrice());
                            ret.Append("~");
                            ret.Append(aRunner.getNearSpPrice());
                            ret.Append("~");
                            ret.Append(aRunner.getActualSpPrice(aRunner.Definition.Bsp, ""));
                            // The "~|" opens the price section; when Prices is null the runner
                            // ends here, with no bar between back and lay parts.
                            ret.Append("~|");
                            if (aRunner.Prices != null)
                            {
                                if (showVirtual)
                                {
                                    // Best back is the highest back price and best lay the lowest
                                    // lay price; the Count flags tell whether each side has any
                                    // entries, so the 1.01 and 1000.0 defaults are not used for
                                    // filtering on an empty side.
                                    double bestBack = BestAvailableToBack(aRunner.Prices.AvailableToBack);
                                    double bestLay = BestAvailableToLay(aRunner.Prices.AvailableToLay);
                                    bool hasBackSize = aRunner.Prices.AvailableToBack.Count > 0 ? true : false;
                                    bool hasLaySize = aRunner.Prices.AvailableToLay.Count > 0 ? true : false;

                                    // The level counter only advances when an entry is written, so
                                    // skipped entries leave no gaps. At most three entries are
                                    // written: the loop stops once the counter passes 3.
                                    int l = 1;
                                    if (aRunner.Prices.BestDisplayAvailableToBack != null)
                                    {
                                        foreach (Esa.Cache.LevelPriceSize aSize in aRunner.Prices.BestDisplayAvailableToBack)
                                        {
                                            if (l > 3)
                                            {
                                                break;
                                            }
                                            if (aSize.Price > 0 && aSize.Size >= 0)
                                            {
                                                // A back display level is kept only if the lay side
                                                // is empty or its price is below the best lay. With
                                                // best lay 2.0, levels 1.98 and 2.0 give one entry,
                                                // 1.98 at level 1.
                                                if (!hasLaySize || aSize.Price < bestLay)
                                                {
                                                    ret.Append(aSize.Price.ToString(BetfairAPITask.DecompressionCulture));
                                                    ret.Append("~");
                                                    ret.Append(aSize.Size.ToString(BetfairAPITask.DecompressionCulture));
                                                    ret.Append("~L~");
                                                    ret.Append(l++);
                                                    ret.Append("~");
                                                }
                                            }
                                        }
                                    }
                                    ret.Append("|");
                                    l = 1;
                                    if (aRunner.Prices.BestDisplayAvailableToLay != null)
                                    {
                                        foreach (Esa.Cache.LevelPriceSize aSize in aRunner.Prices.BestDisplayAvailableToLay)
                                        {
                                            if (l > 3)
                                            {
                                                break;
                                            }
                                            if (aSize.Price > 0 && aSize.Size >= 0)
                                            {
                                                // A lay display level is kept only if the back side
                                                // is empty or its price is above the best back,
                                                // mirroring the back-side check.
                                                if (!hasBackSize || aSize.Price > bestBack)
                                                {
                                                    ret.Append(aSize.Price.ToString(BetfairAPITask.DecompressionCulture));
                                                    ret.Append("~");
                                                    ret.Append(aSize.Size.ToString(BetfairAPITask.DecompressionCulture));
                                                    ret.Append("~B~");
                                                    ret.Append(l++);
                                                    ret.Append("~");
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Without virtual prices no crossing filter is applied; only
                                    // entries with a non-positive price or a negative size are
                                    // skipped.
                                    int l = 1;
                                    if (aRunner.Prices.BestAvailableToBack != null)
                                    {
                                        foreach (LevelPriceSize aSize in aRunner.Prices.BestAvailableToBack)
                                        {
                                            if (l > 3)
                                            {
                                                break;
                                            }
                                            if (aSize.Price > 0 && aSize.Size >= 0)
                                            {
                                                ret.Append(aSize.Price.ToString(BetfairAPITask.DecompressionCulture));
                                                ret.Append("~");
                                                ret.Append(aSize.Size.ToString(BetfairAPITask.DecompressionCulture));
                                                ret.Append("~L~");
                                                ret.Append(l++);
                                                ret.Append("~");
                                            }
                                        }
                                    }
                                    ret.Append("|");
                                    l = 1;
                                    if (aRunner.Prices.BestAvailableToLay != null)
                                    {
                                        foreach (Esa.Cache.LevelPriceSize aSize in aRunner.Prices.BestAvailableToLay)
                                        {
                                            if (l > 3)
                                            {
                                                break;
                                            }
                                            if (aSize.Price > 0 && aSize.Size >= 0)
                                            {
                                                ret.Append(aSize.Price.ToString(BetfairAPITask.DecompressionCulture));
                                                ret.Append("~");
                                                ret.Append(aSize.Size.ToString(BetfairAPITask.DecompressionCulture));
                                                ret.Append("~B~");
                                                ret.Append(l++);
                                                ret.Append("~");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Every successful response reports crossMatching as false.
                return new Betfair.Sports.Exchange.GetMarketPricesCompressedResp
                {
                    errorCode = Betfair.Sports.Exchange.GetMarketPricesErrorEnum.OK,
                    header = ExchangeHeader(),
                    marketPrices = ret.ToString(),
                    crossMatching = false
                };

            }
        }

    }
}
