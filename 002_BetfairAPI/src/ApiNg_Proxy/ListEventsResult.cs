/*
 * Response for listEvents, holding the list of EventResult entries under result alongside whatever
 * BetFairResult carries.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListEventsResult : BetFairResult
    {
        [JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
        public List<EventResult> Result { get; set; }
    }
}
