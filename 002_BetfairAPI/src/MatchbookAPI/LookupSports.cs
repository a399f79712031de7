/*
 * Describes a read call for the sports list and adds an in-play delay per sport, which is not
 * mapped from the reply but set afterwards. Callers must run Sports.SetInPlayDelay before
 * GetInPlayDelay, otherwise each listed sport reports 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MatchbookAPI
{
    public class LookupSports : MatchbookApiClient.MatchbookReadAPICall<LookupSports.Sports>
    {
        protected override string FunctionURL { get { return "lookups/sports"; } }
        
        public class Sport
        {
            [JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
            public string Name { get; set; }
            [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
            public string Type { get; set; }
            [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
            public long Id { get; set; }
            [JsonProperty(PropertyName = "short-name", NullValueHandling = NullValueHandling.Ignore)]
            public string ShortName { get; set; }
            /// <summary>
            /// Has no mapped JSON name; SetInPlayDelay fills it.
            /// </summary>
            public int InPlayDelay { get; set; }

            public void SetInPlayDelay()
            {
                // Id 8 gets 8, every other Id gets 6.
                this.InPlayDelay = Id == 8 ? 8 : 6;
            }
        }

        public class Sports : MatchbookApiClient.MatchbookAPICall<Sports>.MultiLineResultSet
        {
            [JsonProperty(PropertyName = "sports", NullValueHandling = NullValueHandling.Ignore)]
            public List<Sport> SportList { get; set; }

            public void SetInPlayDelay()
            {
                // Throws if SportList is null, as when the reply had no sports key.
                foreach (Sport s in SportList)
                {
                    s.SetInPlayDelay();
                }
            }

            public int GetInPlayDelay(long SportID)
            {
                foreach (Sport s in SportList)
                {
                    // Linear scan; with duplicate IDs the first match wins, and an unknown ID
                    // falls through to 6.
                    if (SportID == s.Id)
                        return s.InPlayDelay;
                }
                return 6;
            }
        }

    }
}
