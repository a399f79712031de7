/*
 * JSON-RPC request and result types for the scores service's listAvailableEvents call.
 * LiveScoresApiRequest is the shared base that picks the scores endpoint from
 * BetfairExchangeManager.EndPoint. The request names the method and carries optional filters, and
 * the result is a list of events with their type and status.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BetfairAPI.DataTypes;

namespace BetfairAPI.ApiNg_Proxy
{
    public abstract class LiveScoresApiRequest : BetFairRequest
    {
        public LiveScoresApiRequest()
        {
        }

        [JsonIgnore]
        public override string Url
        {
            get
            {
                switch (BetfairExchangeManager.EndPoint)
                {
                    case BetfairEndPoint.NewZealand:
                        return "https://api.betfair.com.au/exchange/scores/json-rpc/v1";

                    case BetfairEndPoint.Brasil:
                        return "https://api.betfair.bet.br/exchange/scores/json-rpc/v1";

                    default:
                        // Worldwide International
                        return "https://api.betfair.com/exchange/scores/json-rpc/v1";
                }
            }
            // The setter is ignored, so derived requests cannot redirect the URL; it is worked out
            // again on every read.
            set { }
        }
    }

    public class ListAvailableEventsRequest : LiveScoresApiRequest
    {
        public ListAvailableEventsRequest()
        {
        }

        /// <summary>
        /// Serialized as the JSON-RPC method name alongside params.
        /// </summary>
        [JsonProperty(PropertyName = "method")]
        public string Method = "ScoresAPING/v1.0/listAvailableEvents";

        [JsonProperty(PropertyName = "params")]
        public ListAvailableEvents Params { get; set; }
    }

    public class ListAvailableEvents
    {
        /// <summary>
        /// Each filter list is left out of the JSON while null, so unset filters are not sent.
        /// </summary>
        [JsonProperty(PropertyName = "eventIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> EventIds { get; set; }

        [JsonProperty(PropertyName = "eventTypeIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> EventTypeIds { get; set; }

        [JsonProperty(PropertyName = "eventStatus", NullValueHandling = NullValueHandling.Ignore)]
        public List<EventStatus> EventStatus { get; set; }
    }

    public class ListAvailableEventsResult : BetFairResult
    {
        /// <summary>
        /// Stays null when the reply has no result member; check the inherited Error as well.
        /// </summary>
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public List<AvailableEvent> Result { get; set; }
    }

    public class AvailableEvent
    {
        [JsonProperty(PropertyName = "eventId", NullValueHandling = NullValueHandling.Ignore)]
        public string EventId { get; set; }

        [JsonProperty(PropertyName = "eventTypeId", NullValueHandling = NullValueHandling.Ignore)]
        public string EventTypeId { get; set; }

        [JsonProperty(PropertyName = "eventStatus", NullValueHandling = NullValueHandling.Ignore)]
        public EventStatus EventStatus { get; set; }
    }
}
