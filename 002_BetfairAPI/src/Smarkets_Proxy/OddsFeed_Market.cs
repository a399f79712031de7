/*
 * Maps a market element of the odds feed XML, with its contract elements as runners. It also
 * builds a display name from the slug and holds a back-reference to its event that the XML does
 * not fill.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BetfairAPI.Smarkets_Proxy
{
    public class OddsFeed_Market
    {
        [XmlAttribute("id")]
        public long ID;
        [XmlAttribute("slug")]
        public string Slug;
        [XmlAttribute("winners")]
        public int Winners; // = number of runners able to win
        [XmlAttribute("traded_volume")]
        public int TradedVolume;
        [XmlElement("contract")]
        public List<OddsFeed_Runner> Runners;
        [XmlIgnore]
        public string Name
        {
            get
            {
                // Hyphens become spaces before title-casing, so "to-win" gives "To Win".
                return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Slug.Replace("-"," "));
            }
        }
        [XmlIgnore]
        public OddsFeed_Event Event;
    }
}
