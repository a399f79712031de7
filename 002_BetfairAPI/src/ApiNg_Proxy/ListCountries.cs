/*
 * Holds the parameters for listCountries: an optional market filter and a locale, each dropped
 * from the JSON when null. The constructor copies BetfairAPITask.Locale into Locale, so callers
 * only set it to override.
 */
using Newtonsoft.Json;
using static BetfairAPI.TaskBase.BetfairAPITask;

namespace BetfairAPI.ApiNg_Proxy
{
    using TaskBase;

    public class ListCountries
    {
        public ListCountries()
        {
            Locale = BetfairAPITask.Locale;
        }

        [JsonProperty(PropertyName = "filter", NullValueHandling = NullValueHandling.Ignore)]
        public MarketFilter filter { get; set; }

        [JsonProperty(PropertyName = "locale", NullValueHandling = NullValueHandling.Ignore)]
        public string Locale { get; set; }

    }
}
