/*
 * Maps the contract elements of the odds feed XML: each runner's id, slug and name, with bids and
 * offers as lists of price entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BetfairAPI.Smarkets_Proxy
{
    public class price
    {
        [XmlAttribute("liability")]
        public double Liability;
        [XmlAttribute("backers_stake")]
        public double BackerStake;
        [XmlAttribute("percent")]
        public double Percent;
        [XmlAttribute("decimal")]
        public double Decimal;
    }


    public class OddsFeed_Runner
    {
        [XmlAttribute("id")]
        public int ID;
        [XmlAttribute("slug")]
        public string Slug;
        [XmlAttribute("name")]
        public string Name;

        /// <summary>
        /// These fields have no Xml attribute, so XmlSerializer maps them to elements named bids
        /// and offers by default.
        /// </summary>
        public List<price> bids;
        public List<price> offers;
    }
}
