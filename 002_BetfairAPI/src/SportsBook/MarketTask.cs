/*
 * Fetches one market from the sportsbook catalogue and converts it to the exchange Market shape.
 * Execute builds a catalogue request for a single prefixed market id with all five projections and
 * sends it through SportsBookService. It then maps the single result field by field, using helpers
 * for runners, country code and market type. Any exception in the call or the mapping clears the
 * market and sets error codes. A null result, or any count other than one, returns the OK response
 * with no market.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using System;
using System.Collections.Generic;
using System.Linq;
using MarketTypeEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeEnum;
using MarketTypeVariantEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeVariantEnum;

namespace BetfairAPI.SportsBook
{
    public class MarketTask
    {
        /// <summary>
        /// Chooses both the request host and the market id prefix.
        /// </summary>
        private bool paddyPower;

        public MarketTask(bool PaddyPower)
        {
            paddyPower = PaddyPower;
        }

        public GetMarketResp Execute(GetMarketReq getMarketReq)
        {
            // Starts with success codes; only the catch block changes them.
            GetMarketResp response = new GetMarketResp()
            {
                errorCode = GetMarketErrorEnum.OK,
                minorErrorCode = "",
                ngErrorCode = "",

            };

            response.header = new APIResponseHeader()
            {
                errorCode = APIErrorEnum.OK,
                sessionToken = "",
                timestamp = DateTime.Now
            };

            try
            {

                var req = new ListMarketCatalogueSportRequest(paddyPower);
                req.Params = new ListMarketCatalogueRequestParams();

                req.Params.MarketFilter = new MarketFilterSport();
                req.Params.MarketFilter.MarketIds = new List<string>();
                // The caller's id gets a platform prefix: for example, 1234 becomes 924.1234 for
                // Betfair or 927.1234 for Paddy Power.
                req.Params.MarketFilter.MarketIds.Add(getMarketPrefix() + getMarketReq.marketId);

                //"EVENT","COMPETITION", "EVENT_TYPE", "MARKET_DESCRIPTION", "RUNNER_DESCRIPTION"
                req.Params.MarketProjections = new List<string>();
                req.Params.MarketProjections.Add("EVENT");
                req.Params.MarketProjections.Add("COMPETITION");
                req.Params.MarketProjections.Add("EVENT_TYPE");
                req.Params.MarketProjections.Add("MARKET_DESCRIPTION");
                req.Params.MarketProjections.Add("RUNNER_DESCRIPTION");

                var result = SportsBookService.Instance.MakeCall<List<MarketCatalogueSportResult>>(req);
                if (result != null)
                {
                    // With zero or several results, response.market is left unset while the codes
                    // still read OK.
                    if (result.Count == 1)
                    {
                        MarketCatalogueSportResult res = result[0];
                        Market market = new Market();
                        market.bspMarket = res.Description.BspMarket;
                        // Description, Event and EventType are read directly; a missing one throws
                        // here and the exception is handled by the catch block.
                        market.countryISO3 = getThreeLetterISO(res.Event.CountryCode);
                        market.eventTypeId = res.EventType.Id.GetValueOrDefault();
                        market.marketDescription = res.MarketName;
                        market.marketDisplayTime = res.MarketStartTime.GetValueOrDefault();
                        market.marketDisplayTime = res.MarketStartTime.GetValueOrDefault();
                        // Set to ACTIVE whatever the catalogue reports.
                        market.marketStatus = MarketStatusEnum.ACTIVE;
                        market.marketSuspendTime = res.Description.SuspendTime;
                        market.marketTime = res.MarketStartTime.GetValueOrDefault();
                        market.marketType = ParseMarketType(res);
                        market.marketTypeVariant = ParseMarketTypeVariantEnum(res);
                        market.name = res.MarketName;
                        market.parentEventId = Parse(res.Event.Id);
                        market.runners = getRunners(res);
                        market.timezone = res.Event.Timezone;
                        // The menu path is a backslash plus the event name, so an event named A v
                        // B gives \A v B.
                        market.menuPath = @"\" + res.Event.Name;
                        market.interval = 0;
                        market.maxUnitValue = 0;
                        market.minUnitValue = 0;
                        market.unit = ""; // not supported
                        market.lastRefresh = 0; // not supported
                        // Keeps the caller's unprefixed id, not the prefixed one sent in the
                        // filter.
                        market.marketId = getMarketReq.marketId;
                        market.numberOfWinners = 0;
                        market.runnersMayBeAdded = true;
                        market.dataDelayed = false;
                        response.market = market;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including one partway through mapping, drops the market and marks
                // both the body and the header as errors.
                response.market = null;
                response.errorCode = GetMarketErrorEnum.API_ERROR;
                response.header.errorCode = APIErrorEnum.INTERNAL_ERROR;
            }


            return response;
        }

        /// <summary>
        /// Returns 0 for a null or non-numeric id, because TryParse sets ret to 0 when it fails.
        /// </summary>
        private long Parse(string value)
        {
            long ret = 0;
            long.TryParse(value, out ret);
            return ret;
        }

        private string getMarketPrefix()
        {
            return paddyPower ? "927." : "924.";
        }

        /// <summary>
        /// Skips any runner whose selectionId and handicap pair is already in the list, so the
        /// first occurrence wins. A non-zero handicap is added to the name with its sign: -1.5
        /// gives "Name -1.5" and 1.5 gives "Name +1.5". A null Runners list throws into Execute's
        /// catch.
        /// </summary>
        private Runner[] getRunners(MarketCatalogueSportResult marketCatalogue)
        {
            List<Runner> r = new List<Runner>();
            foreach (var runnerCatalog in marketCatalogue.Runners)
            {
                if (r.Exists(p => (p.selectionId == runnerCatalog.SelectionId && p.handicap == runnerCatalog.Handicap)))
                    continue;

                var runner = new Runner();
                runner.asianLineId = 0;
                runner.handicap = runnerCatalog.Handicap;
                if (runner.handicap < 0)
                    runner.name = runnerCatalog.RunnerName + " " + runnerCatalog.Handicap.ToString();
                else if (runner.handicap > 0)
                    runner.name = runnerCatalog.RunnerName + " +" + runnerCatalog.Handicap.ToString();
                else
                    runner.name = runnerCatalog.RunnerName;
                runner.selectionId = runnerCatalog.SelectionId;
                runner.sortOrder = runnerCatalog.SortPriority;
                r.Add(runner);
            }
            return r.ToArray();
        }

        private string getThreeLetterISO(string twoLetterISO)
        {
            // Null gives an empty string.
            if (twoLetterISO == null)
                return "";

            // LK is handled before RegionInfo and mapped straight to LKA.
            if (twoLetterISO == "LK")
                return "LKA";
            try
            {
                // RegionInfo throws for a code it does not accept, and the two-letter input is
                // then returned unchanged.
                System.Globalization.RegionInfo myRegions = new System.Globalization.RegionInfo(twoLetterISO);
                return myRegions.ThreeLetterISORegionName;
            }
            catch (Exception)
            {
                return twoLetterISO;
            }
        }

        /// <summary>
        /// Exact matches are tried first, so ASIAN_HANDICAP_SINGLE_LINE falls through to the ASIAN
        /// check and gives A. A type containing only HANDICAP also gives A. Any other value, or a
        /// missing description, gives NOT_APPLICABLE. Matching is case-sensitive.
        /// </summary>
        private MarketTypeEnum ParseMarketType(MarketCatalogueSportResult marketCatalogue)
        {
            if (marketCatalogue.Description != null && marketCatalogue.Description.BettingType != null)
            {
                if (marketCatalogue.Description.BettingType == "ODDS")
                    return MarketTypeEnum.O;
                else if (marketCatalogue.Description.BettingType == "RANGE")
                    return MarketTypeEnum.R;
                else if (marketCatalogue.Description.BettingType == "LINE")
                    return MarketTypeEnum.L;
                else if (marketCatalogue.Description.BettingType.Contains("ASIAN"))
                    return MarketTypeEnum.A;
                else if (marketCatalogue.Description.BettingType.Contains("HANDICAP"))
                    return MarketTypeEnum.A;
            }
            return MarketTypeEnum.NOT_APPLICABLE;
        }

        /// <summary>
        /// Only the two exact Asian handicap names give a variant; every other case, null included,
        /// gives D.
        /// </summary>
        private MarketTypeVariantEnum ParseMarketTypeVariantEnum(MarketCatalogueSportResult marketCatalogue)
        {
            if (marketCatalogue.Description != null && marketCatalogue.Description.BettingType != null)
            {
                if (marketCatalogue.Description.BettingType == "ASIAN_HANDICAP_SINGLE_LINE")
                    return MarketTypeVariantEnum.ASL;
                else if (marketCatalogue.Description.BettingType == "ASIAN_HANDICAP_DOUBLE_LINE")
                    return MarketTypeVariantEnum.ADL;
            }
            return MarketTypeVariantEnum.D;
        }
    }
}
