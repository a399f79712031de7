/*
 * Builds a racing-silks response for one market. The constructor checks the request and keeps its
 * single market ID. Execute looks up that market's event in Cache.MarketCache, fetches the
 * market's runners with GetMarket, and turns each runner into a RacingSilkV2 whose only filled
 * fields are the selection ID and an image URL. A failure anywhere in that path leaves the list
 * empty or partly filled, and an empty list is reported as NO_RESULT on the market rather than as
 * an error.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MatchbookAPI
{
    public class Silks : BetfairAPI6Emulator
    {
        long marketID;
        string SilksURL = @"https://www.matchbook.com/content/silks/";

        public Silks(GetSilksV2Req request)
        {
            if (request == null)
            {
                throw new ArgumentNullException();
            }

            // A null first element is rejected as well, because its Value is read below.
            if (request.markets == null || request.markets.Length == 0 || request.markets[0] == null)
            {
                throw new ArgumentException();
            }

            // Requests for several markets fail here, before any lookup, rather than returning
            // partial results.
            if (request.markets.Length > 1)
            {
                throw new NotSupportedException("Can only get silks for a single market");
            }

            marketID = request.markets[0].Value;
        }

        /// <summary>
        /// The request passed here supplies only the response header; the market is the one fixed
        /// by the constructor.
        /// </summary>
        public GetSilksV2Resp Execute(GetSilksV2Req request)
        {
            List<RacingSilkV2> silks = new List<RacingSilkV2>();

            // Any exception from the cache lookup or the API call is swallowed, keeping whatever
            // silks were added before it was thrown.
            try
            {
                long eventID = Cache.MarketCache[marketID].EventID;

                GetMarket getMarket = new GetMarket(eventID, marketID, true, true, 3);
                GetMarket.Response getMarketResp = getMarket.CallAPI();

                foreach (GetRunner.Runner runner in getMarketResp.Runners)
                {
                    // Only selectionId and silksURL carry data. For example, event 12 and
                    // participant 34 give the base path followed by "12/34.png".
                    RacingSilkV2 silk = new RacingSilkV2
                    {
                        selectionId = runner.Id,
                        jockeyName = "",
                        trainerName = "",
                        stallDraw = 0,
                        form = "",
                        saddleCloth = 0,
                        silksText = "",
                        wearing = "",
                        ageWeight = "",
                        jockeyClaim = 0,
                        daysSince = 0,
                        silksURL = SilksURL + eventID.ToString() + "/" + runner.EventParticipantId.ToString() + ".png",
                    };

                    silks.Add(silk);
                }
            }
            catch (Exception)
            {
            }

            GetSilksV2Resp response = new GetSilksV2Resp
            {
                errorCode = GetSilksErrorEnum.OK,
                header = DefaultBetfairAPI6ResponseHeader(request.header),
                marketDisplayDetails = new MarketDisplayDetailV2[]
                {
                    new MarketDisplayDetailV2
                    {
                        // The market is reported OK only when at least one runner produced a silk.
                        marketId = marketID,
                        errorCode = (silks.Count > 0) ? MarketDisplayErrorEnum.OK : MarketDisplayErrorEnum.NO_RESULT,
                        racingSilks = silks.ToArray()
                    }
                }
            };

            return response;
        }
    }
}
