/*
 * Builds an event-type list response by asking the sportsbook service for every event type with an
 * empty filter, then keeping only those whose id is in a fixed allow-list. The constructor fills
 * the allow-list and stores the paddyPower flag, which is handed to the outgoing request. Execute
 * makes one service call, maps each kept result, and reports failures through error codes on the
 * response instead of throwing.
 */
using System;
using System.Collections.Generic;

using BetfairAPI.Betfair.Sports.Global;

namespace BetfairAPI.SportsBook
{
    #region EventTypesTask

    public class EventTypesTask
    {
        private bool paddyPower;

        /// <summary>
        /// Allow-list of event type ids, filled once in the constructor and only read by Execute;
        /// an id must be added here before that type can appear in any response.
        /// </summary>
        private List<int> requiredEventTypes = new List<int>();

        #region Constructor

        public EventTypesTask(bool PaddyPower)
        {
            paddyPower = PaddyPower;

            // The order of these additions has no effect, because Execute only tests membership
            // with Contains.
            requiredEventTypes.Add(7522);
            requiredEventTypes.Add(6);
            requiredEventTypes.Add(4);
            requiredEventTypes.Add(26420387);
            requiredEventTypes.Add(1);
            requiredEventTypes.Add(2);
            requiredEventTypes.Add(3503);
            requiredEventTypes.Add(5);
            requiredEventTypes.Add(1477);
            requiredEventTypes.Add(6423);
            requiredEventTypes.Add(7);
            requiredEventTypes.Add(4339);
        }

        #endregion

        #region Execute
        public Betfair.Sports.Global.GetEventTypesResp Execute(Betfair.Sports.Global.GetEventTypesReq request)
        {
            Betfair.Sports.Global.GetEventTypesResp response = new Betfair.Sports.Global.GetEventTypesResp();
            // The response starts as success, with empty strings and the current local time. The
            // catch block below overwrites only the two error codes.
            response.errorCode = Betfair.Sports.Global.GetEventsErrorEnum.OK;
            response.minorErrorCode = "";

            response.header = new Betfair.Sports.Global.APIResponseHeader();
            response.header.errorCode = Betfair.Sports.Global.APIErrorEnum.OK;
            response.header.minorErrorCode = "";
            response.header.sessionToken = "";
            response.header.timestamp = DateTime.Now;

            try
            {
                List<Betfair.Sports.Global.EventType> eventTypeList = new List<Betfair.Sports.Global.EventType>();

                BaseFacetRequestParams facetRequestParams = new BaseFacetRequestParams();
                // A filter with no fields set asks for all event types, so all narrowing happens
                // here against requiredEventTypes.
                facetRequestParams.filter = new MarketFilterSport();
                
                ListEventTypesSportRequest listEventTypesRequest = new ListEventTypesSportRequest(paddyPower);
                listEventTypesRequest.Params = facetRequestParams;

                List<EventTypeResult> eventTypes = SportsBookService.Instance.MakeCall<List<EventTypeResult>>(listEventTypesRequest);

                // When the call returns null or an empty list, eventTypeItems is left unset rather
                // than given an empty array, and the response still reports OK.
                if (eventTypes != null && eventTypes.Count > 0)
                {
                    foreach (EventTypeResult eventTypeResult in eventTypes)
                    {
                        // Id is nullable, and Value throws when it is absent; the catch then turns
                        // the whole response into API_ERROR.
                        if (requiredEventTypes.Contains(eventTypeResult.EventType.Id.Value))
                        {
                            Betfair.Sports.Global.EventType eventType = new Betfair.Sports.Global.EventType();
                            eventType.id = eventTypeResult.EventType.Id.Value;
                            eventType.name = eventTypeResult.EventType.Name;
                            eventType.exchangeId = 1;

                            eventTypeList.Add(eventType);
                        }
                    }

                    response.eventTypeItems = eventTypeList.ToArray();
                }
            }

            catch (Exception ex)
            {
                response.errorCode = Betfair.Sports.Global.GetEventsErrorEnum.API_ERROR;
                response.header.errorCode = APIErrorEnum.INTERNAL_ERROR;
            }

            return response;
        }

        #endregion
    }

    #endregion
}
