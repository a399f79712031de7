/*
 * Builds the JSON body of a market-information request. The constructor puts its one market id in
 * marketIds, and SerializeObject writes every public field, including the nested Header defaults,
 * with Json.NET.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace BetfairAPI.Betdaq_Proxy.UI
{
    public class BetdaqMarketInfoRequest
    {
        /// <summary>
        /// Nothing here sets this field, so it is serialized as 0 unless the caller assigns it.
        /// </summary>
        public int integrationPartnerId;
        public Header header = new Header();
        public List<long> marketIds = new List<long>();
        public string language = "en";

        public BetdaqMarketInfoRequest(long marketId)
        {
            marketIds.Add(marketId);
        }
        public virtual string SerializeObject()
        {
            return JsonConvert.SerializeObject(this);
        }

    }

    public class Header
    {
        public int version = 2;
        public string fragmentLanguage = "Javascript";
        public string fragmentVersion = "";
        public string clientIdentifier = "GEC";
        
    }

       



}
