/*
 * Lists event types by reading the top level of the cached left-hand market tree instead of
 * calling the API. Each EVENT_TYPE child gives one entry, and the horse and greyhound racing nodes
 * also add a today's-card entry. A result built locally, with current times and no markets, is
 * used only to build the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BetfairAPI.ApiNg_Proxy
{
    public class EventTypesTask: ApiNgTask
    {
        private bool Active = false;

        public EventTypesTask(bool active)
        {
            Active = active;
        }

        /// <param name="request">ignored as treated as to LEFT_HAND_SIDE</param>
        public Betfair.Sports.Global.GetEventTypesResp Execute(Betfair.Sports.Global.GetEventTypesReq request)
        {
            List<Betfair.Sports.Global.EventType> events = new List<Betfair.Sports.Global.EventType>();

            // Only direct children of the root are examined; deeper nodes are never searched.
            foreach (LeftHandMarketNode rootChild in LeftHandMarketTask.Instance.LeftHandMarketData.Children)
            {
                if (rootChild.Type == "EVENT_TYPE")
                {
                    Betfair.Sports.Global.EventType eventType = new Betfair.Sports.Global.EventType();

                    // Node ids are strings, and Convert.ToInt32 throws if one is not a valid
                    // integer.
                    eventType.id = Convert.ToInt32(rootChild.Id);
                    eventType.name = rootChild.Name;
                    // Every entry, including the today's-card ones, reports exchange 1.
                    eventType.exchangeId = 1;

                    events.Add(eventType);

                    // Horse and greyhound racing also get their today's card (13, 15), named in the request's locale.
                    if (rootChild.Id == HORSE_EVENT_TYPE_ID)
                        events.Add(new Betfair.Sports.Global.EventType { id = 13, name = todaysHorsesTranslator[TaskBase.BetfairAPITask.Locale], exchangeId = 1 });
                    if (rootChild.Id == GREYHOUND_EVENT_TYPE_ID)
                        events.Add(new Betfair.Sports.Global.EventType { id = 15, name = todaysDogsTranslator[TaskBase.BetfairAPITask.Locale], exchangeId = 1 });
                }
            }

            /**
             * create a dummy result
             */

            ListMarketCatalogueResult result = new ListMarketCatalogueResult();
            // No call is made: this result has an empty market list, UTC-now times and a zero
            // span, and exists only so GlobalHeader has something to read.
            result.Result = new List<MarketCatalogue>();
            result.BetFairTimeSpan = TimeSpan.Zero;
            result.BetfairTime = DateTime.UtcNow;
            result.RequestTime = DateTime.UtcNow;
            result.ResponseTime = DateTime.UtcNow;

            return new Betfair.Sports.Global.GetEventTypesResp() 
            { 
                errorCode = Betfair.Sports.Global.GetEventsErrorEnum.OK, 
                header = GlobalHeader(result),
                eventTypeItems = events.ToArray()
            };
        }
    }
}
