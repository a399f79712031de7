/*
 * Builds and sends one request for available events. The optional event id and event type id are
 * added as single-item filters, and the results are limited to events that are in progress or
 * pending.
 */
namespace BetfairAPI.ApiNg_Proxy {
    using System.Collections.Generic;

    public class ListAvailableEventsTask : ApiNgTask {

        private BettingExchangeType Exchange;
        private string EventId;
        private string EventTypeId;

		public ListAvailableEventsTask(BettingExchangeType Exchange, string EventId, string EventTypeId) {
            this.Exchange = Exchange;
            this.EventId = EventId;
            this.EventTypeId = EventTypeId;
        }

        public ListAvailableEventsResult Execute() {
            var data = convertRequest();

            return ApiNg.MakeCall<ListAvailableEventsResult>(data);
        }

        private ListAvailableEventsRequest convertRequest() {
            var newData = new ListAvailableEventsRequest();
            var newParams = new ListAvailableEvents();

            // A null id leaves its filter list unset, so the request does not filter on that
            // field.
            if (EventId != null) {
                newParams.EventIds = new List<string>();
                newParams.EventIds.Add(EventId);
            }
            if (EventTypeId != null) {
                newParams.EventTypeIds = new List<string>();
                newParams.EventTypeIds.Add(EventTypeId);
            }

            // The status filter is always added, whatever ids are given.
            newParams.EventStatus = new List<EventStatus>();
            newParams.EventStatus.Add(EventStatus.IN_PROGRESS);
            newParams.EventStatus.Add(EventStatus.PENDING);

            newData.Params = newParams;

            return newData;
        }
    }
}
