/*
 * Declares timing properties for a call: request, response and server times, their span, and a
 * Cloudflare string.
 */
using Newtonsoft.Json;
using System;

namespace BetfairAPI.ApiNg_Proxy
{
    public interface BetFairTimestamp
    {
        DateTime RequestTime { get; set; }
        DateTime ResponseTime { get; set; }
        DateTime BetfairTime { get; set; }
        TimeSpan BetFairTimeSpan { get; set; }
        string Cloudflare { get; set; }
    }

}
