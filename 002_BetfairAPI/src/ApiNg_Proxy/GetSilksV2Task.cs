/*
 * Reads racing details for a set of markets from the catalogue's runner metadata and turns them
 * into the silks response. Execute prefixes each numeric id and asks for runner descriptions and
 * metadata, with room for every requested market. convertMarket then turns each returned market
 * into one display detail. Value and Number read metadata entries with "" and 0 as fallbacks. The
 * response's errorCode is OK on every path; a failed call shows only through the header and an
 * empty detail array.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using System;
using System.Collections.Generic;
using System.Net;

namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Reads the racing details of the requested markets from the catalogue's runner metadata and
    /// turns them into the older silks response: one display detail per market, with one silk per
    /// runner where the market carries racing details.
    /// </summary>
    public class GetSilksV2Task : ApiNgTask
    {
        /// <summary>
        /// Chooses the market id prefix through IdConverter.getMarketPrefix.
        /// </summary>
        private BettingExchangeType Exchange;

        public GetSilksV2Task(BettingExchangeType Exchange)
        {
            this.Exchange = Exchange;
        }

        /// <summary>
        /// Only a WebException is caught; any other exception goes to the caller.
        /// </summary>
        public GetSilksV2Resp Execute(GetSilksV2Req Request)
        {
            List<string> marketIds = new List<string>();
            foreach (long? marketId in Request.markets)
            {
                marketIds.Add(IdConverter.getMarketPrefix(Exchange) + marketId.Value.ToString(BetfairAPITask.DecompressionCulture));
            }
            ListMarketCatalogueRequest request = new ListMarketCatalogueRequest
            {
                Params = new ListMarketCatalogue
                {
                    Filter = new MarketFilter { MarketIds = marketIds },
                    MarketProjection = new List<MarketProjection> { MarketProjection.RUNNER_DESCRIPTION, MarketProjection.RUNNER_METADATA },
                    MaxResults = marketIds.Count
                }
            };
            try
            {
                ListMarketCatalogueResult result = ApiNg.MakeCall<ListMarketCatalogueResult>(request);
                if (result == null || result.Result == null)
                {
                    // A null answer or a missing Result still gives OK, with no details. The
                    // header comes from the response when there is one, and is the generic
                    // exchange error otherwise.
                    return new GetSilksV2Resp { errorCode = GetSilksErrorEnum.OK, header = result == null ? GetExchangeError() : ExchangeHeader(result), marketDisplayDetails = new MarketDisplayDetailV2[0] };
                }
                List<MarketDisplayDetailV2> details = new List<MarketDisplayDetailV2>();
                foreach (MarketCatalogue mc in result.Result)
                {
                    // Details follow the order of the answer, not the request. A market the answer
                    // leaves out gets no detail at all.
                    details.Add(convertMarket(mc));
                }
                return new GetSilksV2Resp { errorCode = GetSilksErrorEnum.OK, header = ExchangeHeader(result), marketDisplayDetails = details.ToArray() };
            }
            catch (WebException)
            {
                // A failed call also answers OK, with the generic exchange-error header and no
                // details.
                return new GetSilksV2Resp { errorCode = GetSilksErrorEnum.OK, header = GetExchangeError(), marketDisplayDetails = new MarketDisplayDetailV2[0] };
            }
        }

        /// <summary>
        /// A market none of whose runners has a colours file or cloth number gets no silks
        /// (NO_RESULT).
        /// </summary>
        private MarketDisplayDetailV2 convertMarket(MarketCatalogue mc)
        {
            // The exchange id is turned back into the numeric form. The detail starts as NO_RESULT
            // and changes only when a racing runner is found.
            MarketDisplayDetailV2 detail = new MarketDisplayDetailV2 { marketId = IdConverter.ToBetfairMarketID(mc.MarketId), errorCode = MarketDisplayErrorEnum.NO_RESULT };
            List<RacingSilkV2> silks = new List<RacingSilkV2>();
            bool racing = false;
            if (mc.Runners != null)
            {
                foreach (RunnerCatalog runner in mc.Runners)
                {
                    Dictionary<string, string> metadata = runner.Metadata ?? new Dictionary<string, string>();
                    // The |= keeps racing true once any single runner has a colours file or a
                    // cloth number.
                    racing |= Value(metadata, "COLOURS_FILENAME") != "" || Value(metadata, "CLOTH_NUMBER") != "";
                    silks.Add(new RacingSilkV2
                    {
                        selectionId = runner.SelectionId,
                        silksURL = Value(metadata, "COLOURS_FILENAME"),
                        silksText = Value(metadata, "COLOURS_DESCRIPTION"),
                        jockeyName = Value(metadata, "JOCKEY_NAME"),
                        trainerName = Value(metadata, "TRAINER_NAME"),
                        form = Value(metadata, "FORM"),
                        wearing = Value(metadata, "WEARING"),
                        ageWeight = (Value(metadata, "AGE") + " " + Value(metadata, "WEIGHT_VALUE")).Trim(),
                        saddleCloth = Number(metadata, "CLOTH_NUMBER"),
                        saddleClothAlpha = Value(metadata, "CLOTH_NUMBER_ALPHA"),
                        stallDraw = Number(metadata, "STALL_DRAW"),
                        jockeyClaim = Number(metadata, "JOCKEY_CLAIM"),
                        daysSince = Number(metadata, "DAYS_SINCE_LAST_RUN")
                    });
                }
            }
            // A silk is built for every runner, but the array is attached only for racing markets.
            // Otherwise racingSilks is left unset.
            if (racing)
            {
                detail.errorCode = MarketDisplayErrorEnum.OK;
                detail.racingSilks = silks.ToArray();
            }
            return detail;
        }

        private static string Value(Dictionary<string, string> metadata, string name)
        {
            string value;
            // A missing key and a null value both give "".
            return metadata.TryGetValue(name, out value) && value != null ? value : "";
        }

        private static int Number(Dictionary<string, string> metadata, string name)
        {
            int value;
            // TryParse sets value to 0 when parsing fails, so an empty or non-numeric entry
            // returns 0.
            int.TryParse(Value(metadata, name), out value);
            return value;
        }
    }
}
