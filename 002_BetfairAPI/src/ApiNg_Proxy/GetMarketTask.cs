/*
 * Fetches one market's catalogue entry and then its book, and merges the two into a single Market
 * response. Execute checks the catalogue answer in a fixed order before the book is asked for at
 * all: no answer, then an error or missing result, then no market. The book call never fails the
 * request, because a missing book falls back to an empty one. convertMarket and getRunners do the
 * mapping and name each runner's handicap line. The runner names, keyed by selection id, are
 * stored in the shared ApiNg.TheNonRunners map under its lock, where the removed runners of later
 * price answers can be named.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using System;
using System.Collections.Generic;
using System.Net;
using MarketTypeEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeEnum;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Builds the older market record for one market from its catalogue entry (event, event type,
    /// competition, description, runners) and its book (status, winners, data delay).
    /// </summary>
    public class GetMarketTask : ApiNgTask
    {
        /// <summary>
        /// Chooses the market id prefix through IdConverter.getMarketPrefix. It is fixed for the
        /// life of the task.
        /// </summary>
        private BettingExchangeType Exchange;

        public GetMarketTask(BettingExchangeType Exchange)
        {
            this.Exchange = Exchange;
        }

        /// <summary>
        /// Every path returns a response: OK with a market, or API_ERROR or INVALID_MARKET without
        /// one. Only a WebException is caught; any other exception goes to the caller.
        /// </summary>
        public GetMarketResp Execute(GetMarketReq Request)
        {
            // The numeric id is written with the shared DecompressionCulture and then prefixed, so
            // the id sent does not depend on the machine's culture settings.
            string marketId = IdConverter.getMarketPrefix(Exchange) + Request.marketId.ToString(BetfairAPITask.DecompressionCulture);
            // MaxResults is 1 because the filter names only this one market.
            ListMarketCatalogueRequest catalogueRequest = new ListMarketCatalogueRequest
            {
                Params = new ListMarketCatalogue
                {
                    Filter = new MarketFilter { MarketIds = new List<string> { marketId } },
                    MarketProjection = new List<MarketProjection>
                    {
                        MarketProjection.EVENT, MarketProjection.EVENT_TYPE, MarketProjection.COMPETITION,
                        MarketProjection.MARKET_START_TIME, MarketProjection.MARKET_DESCRIPTION, MarketProjection.RUNNER_DESCRIPTION
                    },
                    MaxResults = 1
                }
            };
            // The book request sets no price projection, because only market-level fields (status,
            // winners, data delay) are read from it.
            ListMarketBookRequest bookRequest = new ListMarketBookRequest { Params = new ListMarketBook { MarketIds = new List<string> { marketId } } };
            try
            {
                // The catalogue is asked first, so an unknown market costs one call and never
                // reaches the book request.
                ListMarketCatalogueResult catalogue = ApiNg.MakeCall<ListMarketCatalogueResult>(catalogueRequest);
                if (catalogue == null)
                {
                    // A null answer has no header of its own, so the generic exchange-error header
                    // is used.
                    return new GetMarketResp { errorCode = GetMarketErrorEnum.API_ERROR, ngErrorCode = "INVALID_JSON_RESPONSE", header = GetExchangeError() };
                }
                if (catalogue.Error != null || catalogue.Result == null)
                {
                    return new GetMarketResp
                    {
                        errorCode = GetMarketErrorEnum.API_ERROR,
                        ngErrorCode = catalogue.Error == null ? "API_ERROR" : catalogue.Error.Message,
                        header = ExchangeHeader(catalogue)
                    };
                }
                // An empty list means the id matched no market. This is reported as
                // INVALID_MARKET, not as an API error.
                if (catalogue.Result.Count == 0)
                {
                    return new GetMarketResp { errorCode = GetMarketErrorEnum.INVALID_MARKET, ngErrorCode = "INVALID_MARKET", header = ExchangeHeader(catalogue) };
                }
                ListMarketBookResult book = ApiNg.MakeCall<ListMarketBookResult>(bookRequest);
                // A null book, a missing Result or an empty list all fall back to a new
                // MarketBook. The market is still returned, and its status, winners and delay take
                // convertMarket's fallbacks wherever they are null.
                MarketBook marketBook = book != null && book.Result != null && book.Result.Count > 0 ? book.Result[0] : new MarketBook();
                // The catalogue answer's BetfairTime becomes the market's lastRefresh.
                Market market = convertMarket(Request.marketId, catalogue.Result[0], marketBook, catalogue.BetfairTime);
                // The runners' names, for the prices' removed runners (the book carries only ids).
                Dictionary<long, string> names = new Dictionary<long, string>();
                // The indexer overwrites, so when one selection id appears on several handicap
                // lines, the last runner's name wins.
                foreach (Betfair.Sports.Exchange.Runner runner in market.runners) names[runner.selectionId] = runner.name;
                // Replaces any earlier map for this market, keyed by the plain numeric id without
                // its prefix. Any other code that reads or writes TheNonRunners must take the same
                // lock.
                lock (ApiNg.TheNonRunnersLock) ApiNg.TheNonRunners[Request.marketId.ToString()] = names;
                return new GetMarketResp
                {
                    errorCode = GetMarketErrorEnum.OK,
                    minorErrorCode = "",
                    ngErrorCode = "",
                    header = ExchangeHeader(catalogue),
                    market = market
                };
            }
            catch (WebException we)
            {
                // The WebException status name becomes the error code, e.g. "Timeout" for a
                // timed-out call.
                return new GetMarketResp { errorCode = GetMarketErrorEnum.API_ERROR, ngErrorCode = we.Status.ToString(), header = GetExchangeError() };
            }
        }

        /// <summary>
        /// The menu path and event hierarchy run event type, competition (when there is one),
        /// event. The rules stand for the market description; line markets take their unit and
        /// range from the description, other markets 0.
        /// </summary>
        private Market convertMarket(long marketId, MarketCatalogue mc, MarketBook book, DateTime time)
        {
            // Missing description and line-range objects are replaced with empty ones, so the
            // fields below read defaults instead of throwing.
            MarketDescription description = mc.Description ?? new MarketDescription();
            MarketLineRangeInfo lineRange = description.LineRangeInfo ?? new MarketLineRangeInfo();
            // For an event type "Sport", a competition "League" and an event "A v B", the path is
            // "\Sport\League\A v B" and the hierarchy is [sport id, league id, event id]. Without
            // a competition, both lose that middle step.
            string menuPath = "";
            List<long?> eventHierarchy = new List<long?>();
            if (mc.EventType != null)
            {
                menuPath += "\\" + mc.EventType.Name;
                eventHierarchy.Add(mc.EventType.Id);
            }
            if (mc.Competition != null)
            {
                menuPath += "\\" + mc.Competition.Name;
                // Competition and event ids arrive as strings and are parsed by IdConverter.Parse.
                // The event type id is already a nullable number.
                eventHierarchy.Add(IdConverter.Parse(mc.Competition.Id));
            }
            if (mc.Event != null)
            {
                menuPath += "\\" + mc.Event.Name;
                eventHierarchy.Add(IdConverter.Parse(mc.Event.Id));
            }

            return new Market
            {
                bspMarket = description.BspMarket,
                countryISO3 = getThreeLetterISO(mc.Event == null ? null : mc.Event.CountryCode),
                dataDelayed = book.IsMarketDataDelayed ?? false,
                discountAllowed = description.DiscountAllowed,
                eventHierarchy = eventHierarchy.ToArray(),
                eventTypeId = mc.EventType == null ? 0 : mc.EventType.Id.GetValueOrDefault(),
                interval = lineRange.Interval ?? 0,
                lastRefresh = (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds,
                marketBaseRate = (float)description.MarketBaseRate,
                marketDescription = description.Rules,
                marketDescriptionHasDate = description.RulesHasDate ?? false,
                marketDisplayTime = mc.MarketStartTime.GetValueOrDefault(),
                marketId = marketId,
                marketStatus = book.Status.HasValue ? IdConverter.getMarketStatusEnum(book.Status.Value) : MarketStatusEnum.ACTIVE,
                marketSuspendTime = description.SuspendTime,
                marketTime = mc.MarketStartTime.GetValueOrDefault(),
                marketType = mc.Description == null ? MarketTypeEnum.NOT_APPLICABLE : IdConverter.getMarketTypeEnum(description.BettingType),
                marketTypeNg = description.MarketType ?? "",
                marketTypeVariant = IdConverter.getMarketTypeVariantEnum(description.BettingType),
                maxUnitValue = lineRange.MaxUnitValue ?? 0,
                menuPath = menuPath,
                minUnitValue = lineRange.MinUnitValue ?? 0,
                name = mc.MarketName,
                numberOfWinners = book.NumberOfWinners ?? 1,
                parentEventId = mc.Event == null ? 0 : IdConverter.Parse(mc.Event.Id),
                runners = getRunners(mc),
                runnersMayBeAdded = false,
                timezone = mc.Event == null ? null : mc.Event.Timezone,
                turnInPlayEnabled = description.TurnInPlayEnabled,
                unit = lineRange.MarketUnit ?? ""
            };
        }

        /// <summary>
        /// A nonzero handicap is added to the name, e.g. "Team A -1.5" and "Team A +1.5", so the
        /// lines of one runner can be told apart.
        /// </summary>
        private Betfair.Sports.Exchange.Runner[] getRunners(MarketCatalogue mc)
        {
            List<Betfair.Sports.Exchange.Runner> runners = new List<Betfair.Sports.Exchange.Runner>();
            // A catalogue without runners gives an empty array, never null, so the name map in
            // Execute stays empty.
            if (mc.Runners == null)
            {
                return runners.ToArray();
            }
            foreach (RunnerCatalog runnerCatalog in mc.Runners)
            {
                // asianLineId is always 0, and sortOrder comes straight from the catalogue's
                // SortPriority.
                Betfair.Sports.Exchange.Runner runner = new Betfair.Sports.Exchange.Runner
                {
                    asianLineId = 0,
                    handicap = runnerCatalog.Handicap,
                    selectionId = runnerCatalog.SelectionId,
                    sortOrder = runnerCatalog.SortPriority
                };
                // A negative handicap already prints with its own minus sign, so a plus is added
                // only on the positive branch. Zero leaves the name unchanged.
                if (runner.handicap < 0)
                    runner.name = runnerCatalog.RunnerName + " " + runnerCatalog.Handicap.ToString();
                else if (runner.handicap > 0)
                    runner.name = runnerCatalog.RunnerName + " +" + runnerCatalog.Handicap.ToString();
                else
                    runner.name = runnerCatalog.RunnerName;
                runners.Add(runner);
            }
            return runners.ToArray();
        }

        /// <summary>"GB" gives "GBR"; null gives "", a code that is no region comes back as given.</summary>
        private string getThreeLetterISO(string twoLetterISO)
        {
            if (twoLetterISO == null)
                return "";
            try
            {
                // Any exception from RegionInfo, such as an unknown region name, lands in the
                // catch below.
                return new System.Globalization.RegionInfo(twoLetterISO).ThreeLetterISORegionName;
            }
            catch (Exception)
            {
                return twoLetterISO;
            }
        }
    }
}
