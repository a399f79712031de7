/*
 * Answers a get-events request for one parent id using the cached left-hand market tree. Ids 13
 * and 15 are handed to the horse and greyhound today's-card tasks. Any other id is found by a
 * depth-first search of the tree. The found node's EVENT and GROUP children become event items.
 * Its MARKET children are split by exchange, sent in batches of at most 100 ids to API-NG
 * catalogue and book calls, and merged into market summaries. The header comes from a locally made
 * result stamped with the current time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MarketBettingType = BetfairAPI.SportsBook.MarketBettingType;

namespace BetfairAPI.ApiNg_Proxy
{
    public class EventsTask2 : ApiNgTask
    {
        public Betfair.Sports.Global.GetEventsResp Execute(Betfair.Sports.Global.GetEventsReq Request)
        {
            long eventParentId = Request.eventParentId;
            LeftHandMarketNode parent = LeftHandMarketTask.Instance.LeftHandMarketData;

            // 13 and 15 are the today's-card ids that EventTypesTask adds, so they are routed here
            // before any tree search.
            if (eventParentId == 13)
            {
                return new HorseRacingTodaysCard().Execute();
            }

            if (eventParentId == 15)
            {
                return new GreyhoundTodaysCard().Execute();
            }

            // If the id is not found, the node is null and ConvertResponse returns null rather
            // than an error response.
            LeftHandMarketNode node = findNode(parent, eventParentId);

            return ConvertResponse(node, eventParentId);
        }

        private LeftHandMarketNode findNode(LeftHandMarketNode parent, long eventParentId)
        {
            // Search is depth-first pre-order: a child is compared before its own children are
            // searched, and the first match wins.
            if (parent.Children != null)
            {
                foreach (LeftHandMarketNode child in parent.Children)
                {
                    // MARKET and RACE nodes are neither matched nor descended into, so their ids
                    // are never parsed or returned here.
                    if (child.Type != "MARKET" && child.Type != "RACE")
                    {
                        // Throws FormatException if a non-market node's id is not numeric.
                        long id = Int64.Parse(child.Id);

                        if (eventParentId == id)
                        {
                            return child;
                        }

                        LeftHandMarketNode n = findNode(child, eventParentId);

                        if (n != null)
                        {
                            return n;
                        }
                    }
                }
            }

            return null;
        }

        private Betfair.Sports.Global.GetEventsResp ConvertResponse(LeftHandMarketNode parent, long eventParentId)
        {
            // Null is returned both when the parent is missing and when it has no children.
            if ((parent == null) || (parent.Children == null) || (parent.Children.Count == 0))
            {
                return null;
            }

            List<Betfair.Sports.Global.BFEvent> events = new List<Betfair.Sports.Global.BFEvent>();
            List<Betfair.Sports.Global.MarketSummary> markets = new List<Betfair.Sports.Global.MarketSummary>();
            List<string> ukmi = new List<string>();
            List<string> aumi = new List<string>();

            // This variable only holds the last market's exchange id. The exchange reported in
            // each summary comes from which list the market id lands in.
            string exchangeId = "1";

            foreach (LeftHandMarketNode child in parent.Children)
            {
                if (child.Type == "EVENT" || (child.Type == "GROUP"))
                {
                    Betfair.Sports.Global.BFEvent e = new Betfair.Sports.Global.BFEvent();
                    e.eventId = Int64.Parse(child.Id);
                    // The event's type id is set to the requested parent id, whatever kind of node
                    // that was.
                    e.eventTypeId = eventParentId;
                    e.eventName = child.Name;
                    e.menuLevel = 1;
                    events.Add(e);
                }
                else if (child.Type == "MARKET")
                {
                    exchangeId = child.ExchangeId;

                    // Markets with an exchange id other than "1" or "2" go into neither list and
                    // are dropped.
                    if (exchangeId == "1")
                    {
                        ukmi.Add(child.Id);
                    }
                    else if(exchangeId == "2")
                    {
                        aumi.Add(child.Id);
                    }
                }
            }

            int remaining = 0;
            int start = 0;
            int loop = 0;

            if (ukmi.Count > 0)
            {
                // Makes batches of at most 100. For 250 ids, the passes take 100 from 0, 100 from
                // 100 and 50 from 200, stopping when start reaches 250, so three catalogue/book
                // call pairs are made.
                while (start < ukmi.Count)
                {
                    remaining = ukmi.Count - (loop * 100);
                    remaining = remaining > 100 ? 100 : remaining;

                    List<string> ids = ukmi.GetRange(start, remaining);

                    start += remaining;
                    loop++;

                    markets.AddRange(getMarketSummarys(ids, true));
                }
            }

            remaining = 0;
            start = 0;
            loop = 0;

            // The exchange-2 list is batched the same way; with no ids the loop does not run.
            while (start < aumi.Count)
            {
                remaining = aumi.Count - (loop * 100);
                remaining = remaining > 100 ? 100 : remaining;

                List<string> ids = aumi.GetRange(start, remaining);

                start += remaining;
                loop++;

                markets.AddRange(getMarketSummarys(ids, false));
            }

            // No call is made: this result, with UTC-now times and a zero span, serves only as
            // input to GlobalHeader.
            ActivateApplicationSubscriptionResult response = new ActivateApplicationSubscriptionResult();
            response.BetfairTime = DateTime.Now;
            response.BetFairTimeSpan = TimeSpan.Zero;
            response.BetfairTime = DateTime.UtcNow;
            response.RequestTime = DateTime.UtcNow;
            response.ResponseTime = DateTime.UtcNow;

            return new Betfair.Sports.Global.GetEventsResp()
            {
                errorCode = Betfair.Sports.Global.GetEventsErrorEnum.OK,
                header = GlobalHeader(response),
                eventItems = events.ToArray(),
                marketItems = markets.ToArray()
            };
        }

        private List<Betfair.Sports.Global.MarketSummary> getMarketSummarys(List<string> marketIds, bool ukExchange)
        {
            List<Betfair.Sports.Global.MarketSummary> markets = new List<Betfair.Sports.Global.MarketSummary>();

            ListMarketBookRequest lmbr = new ListMarketBookRequest(30000);

            ListMarketBook lmb = new ListMarketBook();
            lmb.MarketIds = marketIds;

            lmbr.Params = lmb;

            ListMarketCatalogue lmc = new ListMarketCatalogue();
            lmc.Filter = new MarketFilter();
            lmc.Filter.MarketIds = marketIds;
            lmc.MarketProjection = new List<MarketProjection>();
            lmc.MarketProjection.Add(MarketProjection.EVENT);
            lmc.MarketProjection.Add(MarketProjection.EVENT_TYPE);
            lmc.MarketProjection.Add(MarketProjection.COMPETITION);
            lmc.MarketProjection.Add(MarketProjection.MARKET_START_TIME);
            lmc.MarketProjection.Add(MarketProjection.MARKET_DESCRIPTION);
            lmc.MarketProjection.Add(MarketProjection.RUNNER_DESCRIPTION);
            // MaxResults equals the batch size, so every requested market can come back in one
            // catalogue response.
            lmc.MaxResults = marketIds.Count;

            ListMarketCatalogueRequest lmcr = new ListMarketCatalogueRequest(30000);
            lmcr.Params = lmc;

            // Both calls use the same id list. Summaries are built from catalogue entries only, so
            // a market missing from the catalogue result gets no summary even if its book came
            // back.
            ListMarketCatalogueResult lmcResult = ApiNg.MakeCall<ListMarketCatalogueResult>(lmcr);
            ListMarketBookResult lmbResult = ApiNg.MakeCall<ListMarketBookResult>(lmbr);

            foreach (MarketCatalogue mc in lmcResult.Result)
            {
                MarketBook mb = null;

                // Linear scan for the book with the same market id. With at most 100 of each per
                // batch, this is at most 10,000 comparisons.
                foreach (MarketBook marketBook in lmbResult.Result)
                {
                    if (marketBook.marketId == mc.MarketId)
                    {
                        mb = marketBook;
                        break;
                    }
                }

                Betfair.Sports.Global.MarketSummary ms = new Betfair.Sports.Global.MarketSummary();
                // The event id is parsed as int and throws if it is not numeric.
                ms.eventParentId = int.Parse(mc.Event.Id);
                // The exchange is set by which list the batch came from: 1 for the first list, 2
                // otherwise.
                ms.exchangeId = ukExchange ? 1 : 2;
                ms.marketId = IdConverter.ToBetfairMarketID(mc.MarketId);
                ms.marketName = mc.MarketName;
                ms.marketType = ParseMarketType(mc);
                ms.marketTypeVariant = ParseMarketTypeVariantEnum(mc);
                ms.orderIndex = 0;
                // Value throws InvalidOperationException when the catalogue entry has no start
                // time.
                ms.startTime = mc.MarketStartTime.Value;
                // With no matching book, or a missing value in it, bet delay defaults to 0 and
                // number of winners to 1.
                ms.betDelay = (mb != null && mb.BetDelay.HasValue) ? mb.BetDelay.Value : 0;
                ms.numberOfWinners = (mb != null && mb.NumberOfWinners.HasValue) ? mb.NumberOfWinners.Value : 1;
                ms.marketTypeNg = mc.Description == null ? "" : mc.Description.MarketType;

                markets.Add(ms);
            }

            return markets;
        }

        private Betfair.Sports.Global.MarketTypeEnum ParseMarketType(MarketCatalogue marketCatalogue)
        {
            // A catalogue entry with no description maps to NOT_APPLICABLE.
            if (marketCatalogue.Description != null)
            {
                switch (marketCatalogue.Description.BettingType)
                {
                    case MarketBettingType.ODDS:
                        return Betfair.Sports.Global.MarketTypeEnum.O;
                    case MarketBettingType.RANGE:
                        return Betfair.Sports.Global.MarketTypeEnum.R;
                    case MarketBettingType.LINE:
                        return Betfair.Sports.Global.MarketTypeEnum.L;
                    // Both Asian handicap kinds share A; ParseMarketTypeVariantEnum tells them
                    // apart.
                    case MarketBettingType.ASIAN_HANDICAP_DOUBLE_LINE:
                    case MarketBettingType.ASIAN_HANDICAP_SINGLE_LINE:
                        return Betfair.Sports.Global.MarketTypeEnum.A;
                    default:
                        return Betfair.Sports.Global.MarketTypeEnum.NOT_APPLICABLE;
                }
            }

            return Betfair.Sports.Global.MarketTypeEnum.NOT_APPLICABLE;
        }

        private Betfair.Sports.Global.MarketTypeVariantEnum ParseMarketTypeVariantEnum(MarketCatalogue marketCatalogue)
        {
            // Only the two Asian handicap kinds get ADL or ASL; all other betting types, and a
            // missing description, give D.
            if (marketCatalogue.Description != null)
            {
                switch (marketCatalogue.Description.BettingType)
                {
                    case MarketBettingType.ASIAN_HANDICAP_DOUBLE_LINE:
                        return Betfair.Sports.Global.MarketTypeVariantEnum.ADL;
                    case MarketBettingType.ASIAN_HANDICAP_SINGLE_LINE:
                        return Betfair.Sports.Global.MarketTypeVariantEnum.ASL;
                    default:
                        return Betfair.Sports.Global.MarketTypeVariantEnum.D;
                }
            }

            return Betfair.Sports.Global.MarketTypeVariantEnum.D;
        }
    }
}
