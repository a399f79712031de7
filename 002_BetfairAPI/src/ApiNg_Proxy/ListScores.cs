/*
 * Request and result types for the scores service's listScores call, sent to the endpoint chosen
 * by LiveScoresApiRequest. The request holds update keys, each naming an event and optionally the
 * last sequence already processed. Each returned Score carries the event's status, a response
 * code, an UpdateContext with its sequence number, and free-form values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BetfairAPI.DataTypes;

namespace BetfairAPI.ApiNg_Proxy
{

    public class ListScoresRequest : LiveScoresApiRequest
    {
        public ListScoresRequest()
        {
            // A 2000 timeout, much shorter than the 30000 used by the menu request.
            Timeout = 2000;
        }

        [JsonProperty(PropertyName = "method")]
        public string Method = "ScoresAPING/v1.0/listScores";

        [JsonProperty(PropertyName = "params")]
        public ListScores Params { get; set; }
    }

    public class ListScores
    {

        [JsonProperty(PropertyName = "updateKeys", NullValueHandling = NullValueHandling.Ignore)]
        public List<UpdateKey> UpdateKeys { get; set; }
    }

    public class UpdateKey
    {
        /// <summary>
        /// No NullValueHandling here, so a null EventId is still written as JSON null.
        /// </summary>
        [JsonProperty(PropertyName = "eventId")]
        public string EventId { get; set; }

        /// <summary>
        /// Omitted while null; the sequence travels as a string here but comes back as a long in
        /// UpdateContext.UpdateSequence.
        /// </summary>
        [JsonProperty(PropertyName = "lastUpdateSequenceProcessed", NullValueHandling = NullValueHandling.Ignore)]
        public string LastUpdateSequenceProcessed { get; set; }
    }

    public class ListScoresResult : BetFairResult
    {
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public List<Score> Result { get; set; }
    }

    public class Score
    {
        [JsonProperty(PropertyName = "eventId", NullValueHandling = NullValueHandling.Ignore)]
        public string EventId { get; set; }

        [JsonProperty(PropertyName = "eventTypeId", NullValueHandling = NullValueHandling.Ignore)]
        public string EventTypeId { get; set; }

        [JsonProperty(PropertyName = "eventStatus", NullValueHandling = NullValueHandling.Ignore)]
        public EventStatus EventStatus { get; set; }

        [JsonProperty(PropertyName = "responseCode", NullValueHandling = NullValueHandling.Ignore)]
        public ResponseCode ResponseCode { get; set; }

        [JsonProperty(PropertyName = "updateContext", NullValueHandling = NullValueHandling.Ignore)]
        public UpdateContext UpdateContext { get; set; }

        /// <summary>
        /// Score details as raw string pairs, with no typed parsing done here.
        /// </summary>
        [JsonProperty(PropertyName = "values", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> Values { get; set; }
    }

    public class UpdateContext
    {
        [JsonProperty(PropertyName = "eventTime", NullValueHandling = NullValueHandling.Ignore)]
        public string EventTime { get; set; }

        [JsonProperty(PropertyName = "lastUpdated", NullValueHandling = NullValueHandling.Ignore)]
        public string LastUpdated { get; set; }

        /// <summary>
        /// A long can never be null, so Ignore only skips a JSON null on read, leaving 0, and the
        /// value is always written out.
        /// </summary>
        [JsonProperty(PropertyName = "updateSequence", NullValueHandling = NullValueHandling.Ignore)]
        public long UpdateSequence { get; set; }

        [JsonProperty(PropertyName = "updateType", NullValueHandling = NullValueHandling.Ignore)]
        public string UpdateType { get; set; }
    }
}
