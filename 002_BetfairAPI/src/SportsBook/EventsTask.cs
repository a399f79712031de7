/*
 * Answers a request for one level of an event tree: it builds a sportsbook market filter, lists
 * the matching events, and turns them into either child event nodes or market summaries. Execute
 * picks the level by comparing the request's parent ids with its event type id, narrows the filter
 * to match, and passes the listing to TopLevel, MidLevel or BottomLevel. TopLevel makes one more
 * call per distinct competition and BottomLevel makes its own market catalogue call, so one
 * request can cause several service calls. The venue mapping on SportsBookEngine is read and
 * extended along the way and is saved at the end of every Execute, whether or not it failed.
 */
using System;
using System.Collections.Generic;

using BetfairAPI.Betfair.Sports.Global;

namespace BetfairAPI.SportsBook
{
    #region EventsTask

    public class EventsTask
    {
        /// <summary>
        /// Passed to the constructor of each sport request built in this class.
        /// </summary>
        private bool paddyPower;


        #region Constructor

        public EventsTask(bool PaddyPower)
        {
            paddyPower = PaddyPower;
        }

        #endregion

        #region Execute
        /// <summary>
        /// Fills eventItems for top- and mid-level nodes and marketItems for bottom-level nodes,
        /// leaving the other array unset. Any exception clears both arrays and sets API_ERROR, with
        /// INTERNAL_ERROR in the header.
        /// </summary>
        public Betfair.Sports.Global.GetEventsResp Execute(Betfair.Sports.Global.GetEventsReq Request)
        {
            
            Betfair.Sports.Global.GetEventsResp response = new Betfair.Sports.Global.GetEventsResp();
            response.errorCode = Betfair.Sports.Global.GetEventsErrorEnum.OK;

            response.header = new Betfair.Sports.Global.APIResponseHeader();
            response.header.errorCode = Betfair.Sports.Global.APIErrorEnum.OK;
            response.header.minorErrorCode = "";
            response.header.sessionToken = "";
            response.header.timestamp = DateTime.Now;

            try
            {
                
                BaseFacetRequestParams facetRequestParams = new BaseFacetRequestParams();
                facetRequestParams.filter = new MarketFilterSport();
                facetRequestParams.filter.EventTypeIds = new List<string>();
                // The event type always constrains the listing. The level checks below add at most
                // one more id constraint: a venue, a competition or an event id.
                facetRequestParams.filter.EventTypeIds.Add(Request.eventTypeID.ToString());

                //Most specific value must be used for MarketTypes (i.e. "WIN" instead of "ODDS"). Hence, the market filter is amended for the UK and IRE horse racing
                if (Request.eventTypeID == 7)
                {
                    // For type 7 the filter is narrowed to the GB and IE country codes and to WIN
                    // markets at every level, so top-level venue lists and mid-level listings only
                    // see those events.
                    facetRequestParams.filter.CountryCodes = new List <string>();
                    facetRequestParams.filter.CountryCodes.Add("GB");
                    facetRequestParams.filter.CountryCodes.Add("IE");

                    facetRequestParams.filter.MarketTypes = new List<string>();
                    facetRequestParams.filter.MarketTypes.Add("WIN");
                }

                //Used later to determine whether the event node we want is the TopLevel (e.g. Laurel Park), MidLevel (e.g. Today's TV), or BottomLevel Node (e.g. individual event like a 3:40 race)
                bool topLevelNode = false;
                bool midLevelNode = false;
                bool bottomLevelNode = false;

                // Level is inferred from the ids. With eventTypeID 7 and eventParentId 7 the node
                // is top level. With eventParentId 123 and eventParentParentID 7 it is mid level.
                // Any deeper node is bottom level, and its parent id is used as an event id.
                if (Request.eventParentId == Request.eventTypeID)
                    topLevelNode = true;

                else if (Request.eventParentParentID == Request.eventTypeID)
                {
                    midLevelNode = true;

                    //Only allow Horse Racing and Greyhounds to use VenueIds
                    if (Request.eventTypeID == 7 || Request.eventTypeID == 4339)
                    {
                        String venue = SportsBookEngine.Instance.Mappings.venueById(Request.eventParentId);
                        // When the mapping has no entry for the id, no venue constraint is added,
                        // and the listing covers the whole filtered event type.
                        if (venue != null)
                        {
                            facetRequestParams.filter.Venues = new List<String>();
                            facetRequestParams.filter.Venues.Add(venue);
                        }
                    }
                    else
                    {
                        facetRequestParams.filter.CompetitionIds = new List<String>();
                        facetRequestParams.filter.CompetitionIds .Add(Request.eventParentId.ToString());
                    }
                }
                else
                {
                    bottomLevelNode = true;
                    facetRequestParams.filter.EventIds = new List<string>();
                    facetRequestParams.filter.EventIds.Add(Request.eventParentId.ToString());
                }

                ListEventsSportRequest listEventsRequest = new ListEventsSportRequest(paddyPower);
                listEventsRequest.Params = facetRequestParams;

                // For top and mid levels, a null result makes the handler's foreach throw, and the
                // catch reports API_ERROR. BottomLevel does not read this list.
                List<EventSportResult> listEventsResult = SportsBookService.Instance.MakeCall< List<EventSportResult>>(listEventsRequest);

                //Transform from BF/PP EventSportResult into BFEvents and/or MarketSummary
                if (topLevelNode)
                    response.eventItems = TopLevel(Request, listEventsResult).ToArray();
                else if (midLevelNode)
                    response.eventItems = MidLevel(Request, listEventsResult).ToArray();
                else if (bottomLevelNode)
                    response.marketItems = BottomLevel(Request, listEventsResult).ToArray();
            }
            catch (Exception ex)
            {
                response.eventItems = null;
                response.marketItems = null;
                response.errorCode = Betfair.Sports.Global.GetEventsErrorEnum.API_ERROR;
                response.header.errorCode = APIErrorEnum.INTERNAL_ERROR;
            }

            // Runs after both success and failure, so venue mappings added by getOrAddVenueId
            // before a later step threw still reach Save.
            SportsBookEngine.Instance.Mappings.Save();
            return response;
        }

        #endregion

        #region ParseMarketType
        /// <summary>
        /// Exact matches for ODDS, RANGE and LINE are checked first; after that, any betting type
        /// containing ASIAN or HANDICAP maps to A. For example, ASIAN_HANDICAP_DOUBLE_LINE gives A,
        /// while a missing description or an unknown type gives NOT_APPLICABLE.
        /// </summary>
        private Betfair.Sports.Global.MarketTypeEnum ParseMarketType(MarketCatalogueSportResult marketCatalogue)
        {
          
                if (marketCatalogue.Description != null && marketCatalogue.Description.BettingType != null)
                {
                    if (marketCatalogue.Description.BettingType == "ODDS")
                        return Betfair.Sports.Global.MarketTypeEnum.O;
                    else if (marketCatalogue.Description.BettingType == "RANGE")
                        return Betfair.Sports.Global.MarketTypeEnum.R;
                    else if (marketCatalogue.Description.BettingType == "LINE")
                        return Betfair.Sports.Global.MarketTypeEnum.L;
                    else if (marketCatalogue.Description.BettingType.Contains("ASIAN"))
                        return Betfair.Sports.Global.MarketTypeEnum.A;
                    else if (marketCatalogue.Description.BettingType.Contains("HANDICAP"))
                        return Betfair.Sports.Global.MarketTypeEnum.A;
                }

                return Betfair.Sports.Global.MarketTypeEnum.NOT_APPLICABLE;            
        }

        #endregion

        #region ParseMarketTypeVariant
        /// <summary>
        /// Only the two exact Asian handicap strings give ASL or ADL, and both also map to A in
        /// ParseMarketType. Everything else, including a missing description, gives D.
        /// </summary>
        private Betfair.Sports.Global.MarketTypeVariantEnum ParseMarketTypeVariantEnum(MarketCatalogueSportResult marketCatalogue)
        {

            if (marketCatalogue.Description != null && marketCatalogue.Description.BettingType != null)
            {
                if (marketCatalogue.Description.BettingType == "ASIAN_HANDICAP_SINGLE_LINE")
                    return Betfair.Sports.Global.MarketTypeVariantEnum.ASL;
                else if (marketCatalogue.Description.BettingType == "ASIAN_HANDICAP_DOUBLE_LINE")
                    return Betfair.Sports.Global.MarketTypeVariantEnum.ADL;
            }

            return Betfair.Sports.Global.MarketTypeVariantEnum.D;
        }

        #endregion

        #region TopLevel
        /// <summary>
        /// Turns a type-level event listing into child nodes. It emits one node per distinct
        /// competition id, named by a separate competition lookup, followed by one node per
        /// distinct venue, whose id comes from the venue mapping. Both lists keep first-seen order
        /// and skip duplicates with Contains.
        /// </summary>
        private List<Betfair.Sports.Global.BFEvent> TopLevel(Betfair.Sports.Global.GetEventsReq Request, List<EventSportResult> listEventsResult)
        {
            List<Betfair.Sports.Global.BFEvent> eventItems = new List<Betfair.Sports.Global.BFEvent>();

            List<string> venues = new List<string>();
            List<string> competitions = new List<string>();

            //Process the list of events
            foreach (EventSportResult sportResult in listEventsResult)
            {
                if (sportResult.Event != null)
                {
                    //Process Venues (only for Horse and Greyhounds)
                    if (sportResult.Event.Venue != null)
                    {
                        SportsBookEngine.Instance.Mappings.getOrAddVenueId(sportResult.Event.Venue);

                        //Check whether venue already in the list
                        if (!venues.Contains(sportResult.Event.Venue))
                            venues.Add(sportResult.Event.Venue);
                    }

                    // An event can carry both a venue and a competition id; it then adds to both
                    // lists.
                    if (sportResult.Event.CompetitionId != null)
                    {
                        //Check whether competition is already in the list
                        if (!competitions.Contains(sportResult.Event.CompetitionId))
                            competitions.Add(sportResult.Event.CompetitionId);
                    }
                }
            }

            //Query the competitions list to determine names
            foreach (String competitionId in competitions)
            {
                // One service call is made for each distinct competition id, one after another.
                ListCompetitionsSportRequest listCompetitionRequest = new ListCompetitionsSportRequest(paddyPower);
                listCompetitionRequest.Params = new BaseFacetRequestParams();

                listCompetitionRequest.Params.filter = new MarketFilterSport();
                listCompetitionRequest.Params.filter.CompetitionIds = new List<String>();
                listCompetitionRequest.Params.filter.CompetitionIds.Add(competitionId);

                List<CompetitionSportResult> competitionList = SportsBookService.Instance.MakeCall<List<CompetitionSportResult>>(listCompetitionRequest);

                // A competition whose lookup returns nothing, or more than one entry, is skipped
                // and gets no node.
                if (competitionList != null && competitionList.Count == 1)
                {
                    String name = competitionList[0].Competition.Name;
					
					Betfair.Sports.Global.BFEvent bfEvent = new Betfair.Sports.Global.BFEvent();
					// The competition id string becomes the node id, so it must be numeric;
					// Int64.Parse throws otherwise and fails the whole Execute. A mid-level
					// request sends this number back as eventParentId, and Execute turns it into a
					// CompetitionIds filter.
					bfEvent.eventId = Int64.Parse(competitionId);
					// At top level eventParentId equals eventTypeID, so this is the event type.
					bfEvent.eventTypeId = Request.eventParentId;
					bfEvent.eventName = name;

					//level is actually the level of the node beneath in the tree used for the FORWARD/BACK logic
					bfEvent.menuLevel = 1;
					eventItems.Add(bfEvent);
                }
            }

            //With the SportsBook the venues are simply strings. Therefore, the mapping engine should always be queried.
            if (venues.Count != 0)
            {
                foreach (String venue in venues)
                {
                    // The node id for a venue comes from the mapping, not from the service. At mid
                    // level, venueById reverses it back to the venue name.
                    long venueId = SportsBookEngine.Instance.Mappings.getOrAddVenueId(venue);
					Betfair.Sports.Global.BFEvent bfEvent = new Betfair.Sports.Global.BFEvent();
					bfEvent.eventId = venueId;
					bfEvent.eventTypeId = Request.eventParentId;
					bfEvent.eventName = venue;

					//level is actually the level of the node beneath in the tree used for the FORWARD/BACK logic
					bfEvent.menuLevel = 1;
					eventItems.Add(bfEvent);
                }
            }

            return eventItems;
        }
        #endregion

        #region MidLevel
        /// <summary>
        /// Emits one level-2 node per listed event, carrying the event's numeric id. The next
        /// request then reaches the bottom level with that id as eventParentId.
        /// </summary>
        private List<Betfair.Sports.Global.BFEvent> MidLevel(Betfair.Sports.Global.GetEventsReq Request, List<EventSportResult> listEventsResult)
        {
            List<Betfair.Sports.Global.BFEvent> eventItems = new List<Betfair.Sports.Global.BFEvent>();
            
            foreach (EventSportResult sportResult in listEventsResult)
			{
				Betfair.Sports.Global.BFEvent bfEvent = new Betfair.Sports.Global.BFEvent();
				bfEvent.eventId = Int64.Parse(sportResult.Event.Id);
                bfEvent.eventTypeId = Request.eventTypeID;
				bfEvent.eventName = sportResult.Event.Name;

				//level is actually the level of the node beneath in the tree used for the FORWARD/BACK logic
				bfEvent.menuLevel = 2;

				//Special requirements for 'Today's Horse Racing (UK and IRE)' section for PaddyPower
				if (paddyPower && Request.eventTypeID == 7 && !bfEvent.eventName.ToLower().Contains(sportResult.Event.Venue.ToLower()))
				{
					string eventName = sportResult.Event.Venue + " " + sportResult.Event.OpenDate.Value.ToString("MMMM dd");
					bfEvent.eventName = eventName;
				}

				eventItems.Add(bfEvent);			
            }

            return eventItems;
        }
        #endregion

        #region BottomLevel
        /// <summary>
        /// Ignores listEventsResult. It makes its own market catalogue call for the event id in
        /// eventParentId and maps each catalogue entry to a MarketSummary.
        /// </summary>
        private List<Betfair.Sports.Global.MarketSummary> BottomLevel(Betfair.Sports.Global.GetEventsReq Request, List<EventSportResult> listEventsResult)
        {
            List<Betfair.Sports.Global.MarketSummary> eventItems = new List<Betfair.Sports.Global.MarketSummary>();

            //Go back to Betfair for the marketId(s) since they cannot be mapped the same way as the event Ids (EventSportsResult)
            ListMarketCatalogueSportRequest listMarketCatalogueRequest = new ListMarketCatalogueSportRequest(paddyPower);
            listMarketCatalogueRequest.Params = new ListMarketCatalogueRequestParams();
            listMarketCatalogueRequest.Params.MarketFilter = new MarketFilterSport();
            listMarketCatalogueRequest.Params.MarketFilter.EventIds = new List<string>();
            listMarketCatalogueRequest.Params.MarketFilter.EventIds.Add(Request.eventParentId.ToString());

            listMarketCatalogueRequest.Params.MarketProjections = new List<string>();
            // The loop below reads Event and Description from each entry, and these projections
            // are what request that data.
            listMarketCatalogueRequest.Params.MarketProjections.Add("EVENT");
            listMarketCatalogueRequest.Params.MarketProjections.Add("COMPETITION");
            listMarketCatalogueRequest.Params.MarketProjections.Add("EVENT_TYPE");
            listMarketCatalogueRequest.Params.MarketProjections.Add("MARKET_DESCRIPTION");
            listMarketCatalogueRequest.Params.MarketProjections.Add("RUNNER_DESCRIPTION");

            // Types 7 and 1 are limited to a fixed list of market type codes; every other type
            // gets all markets of the event.
            if (Request.eventTypeID == 7)
            {
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes = new List<string>();
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("WIN");
            }
            else if (Request.eventTypeID == 1)
            {
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes = new List<string>();
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("MATCH_ODDS" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("BOTH_TEAMS_TO_SCORE" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("CORRECT_SCORE" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("HALF_TIME" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("HALF_TIME_FULL_TIME" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("FIRST_GOAL_SCORER" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER_05" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER_15" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER_25" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER_35" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER_45" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER_55" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER_65" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER_75" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER_85" );
                listMarketCatalogueRequest.Params.MarketFilter.MarketTypes.Add("OVER_UNDER_95" );
            }

            List<MarketCatalogueSportResult> marketCatalogues = SportsBookService.Instance.MakeCall<List<MarketCatalogueSportResult>>(listMarketCatalogueRequest);

            if ( marketCatalogues != null && marketCatalogues.Count > 0)
            {
                foreach (MarketCatalogueSportResult marketCatalogue in marketCatalogues)
                {
                    Betfair.Sports.Global.MarketSummary marketSummary = new Betfair.Sports.Global.MarketSummary();
                    
                    // The event id must fit in an int here; a larger or non-numeric id makes
                    // int.Parse throw, and the whole response becomes API_ERROR.
                    marketSummary.eventParentId = int.Parse(marketCatalogue.Event.Id);
                    marketSummary.marketId = ToBetfairMarketID( marketCatalogue.MarketId);
                    marketSummary.marketName = marketCatalogue.MarketName;

                    marketSummary.marketType = ParseMarketType(marketCatalogue);
                    marketSummary.marketTypeVariant = ParseMarketTypeVariantEnum(marketCatalogue);

                    // Every summary gets orderIndex 0, so the list order is the order the service
                    // returned.
                    marketSummary.orderIndex = 0;
                    // MarketStartTime is nullable; Value throws when it is missing, which fails
                    // the whole response.
                    marketSummary.startTime = marketCatalogue.MarketStartTime.Value;
                    marketSummary.betDelay = marketCatalogue.Description.BetDelay;
                    marketSummary.numberOfWinners = 1; //Not available from the payload
                    eventItems.Add(marketSummary);
                }
            }

            return eventItems;
        }
        #endregion

        #region ToMarketID
        /// <summary>
        /// Drops everything up to and including the first dot, then parses the rest. "1.234" gives
        /// 234, "abc" gives 0, and null gives 0. A number too large for a long also yields 0,
        /// because TryParse sets id to 0 on failure.
        /// </summary>
        private long ToBetfairMarketID(string marketID)
        {
            if (marketID == null) return 0;

            if (marketID.Contains("."))
            {
                marketID = marketID.Remove(0, marketID.IndexOf(".") + 1);
            }

            long id = 0;
            long.TryParse(marketID, out id);
            return id;
        }
        #endregion
    }

    #endregion
}
