/*
 * Builds the request that lists one sport's events in a time window, and names the reply shape.
 * Everything is set up in the constructor as query parameters. The base read call then sends the
 * request and maps the JSON "events" array into Event objects.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MatchbookAPI
{
    /// <summary>
    /// Lists the events of one sport starting between two times, in one page of up to 500.
    /// </summary>
    public class GetEvents : MatchbookApiClient.MatchbookReadAPICall<GetEvents.Events>
    {
        protected override string FunctionURL
        {
            get { return "events"; }
        }

        /// <summary>
        /// The times are sent as seconds since 1970 (UTC).
        /// </summary>
        public GetEvents(bool IncludeMarkets, bool IncludeEventParticipants, bool IncludePrices, long sportID, DateTime after, DateTime before)
        {
            // The parameter is named in the plural, but this call always sends a single sport.
            AddCallParameter("sport-ids", sportID.ToString());
            AddCallParameter("after", EpochSeconds(after).ToString());
            AddCallParameter("before", EpochSeconds(before).ToString());
            // Leaving markets out means the limit is never sent, so the server's default applies.
            if (!IncludeMarkets)
                AddCallParameter("markets-limit", "0");
            // bool.ToString sends "True" or "False".
            AddCallParameter("include-event-participants", IncludeEventParticipants.ToString());
            AddCallParameter("include-prices", IncludePrices.ToString());
            // Only this one page is asked for; events beyond 500 in the window are not requested.
            AddCallParameter("per-page", "500");
        }

        private static long EpochSeconds(DateTime time)
        {
            // ToUniversalTime treats an Unspecified time as local. For example, 1970-01-01
            // 00:01:40 UTC sends 100.
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        public class Events : MultiLineResultSet
        {
            [JsonProperty(PropertyName = "events", NullValueHandling = NullValueHandling.Ignore)]
            public List<GetEvent.Event> EventList { get; set; }
        }
    }
}
