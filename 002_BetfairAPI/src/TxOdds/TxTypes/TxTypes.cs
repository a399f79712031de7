using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace BetfairAPI.TxOdds.TxTypes
{
    // The odds feed's XML documents, with the members the requesters, cache and clients read. Numbers that the
    // cache parses itself are kept as text.

    /// <summary>
    /// Reads a feed document; null for no data.
    /// </summary>
    public static class TxXmlLoader<T> where T : class
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(T));

        public static T load(string data)
        {
            if (data == null)
                return null;
            using (StringReader reader = new StringReader(data))
                return (T)serializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// The odds feed's sport ids and odds types (bet kinds).
    /// </summary>
    public static class Sports
    {
        public enum SportTypeID
        {
            Golf = 13,
        }

        public enum SportsBet
        {
            ThreeWay = 0,
            MoneyLine = 1,
            Spread = 3,
            Totals = 4,
            AH = 5,
        }
    }

    [XmlRoot("matches")]
    public class Matches
    {
        [XmlAttribute("timestamp")] public string Timestamp { get; set; }
        [XmlElement("match")] public List<Match> Match { get; set; } = new List<Match>();
    }

    public class Match
    {
        [XmlAttribute("id")] public string Id { get; set; }
        [XmlAttribute("xsid")] public string XsId { get; set; }
        [XmlElement("time")] public DateTime StartTime { get; set; }
        [XmlElement("group")] public MatchGroup Group { get; set; }
        [XmlElement("hteam")] public Team HomeTeam { get; set; }
        [XmlElement("ateam")] public Team AwayTeam { get; set; }
        [XmlElement("bookmaker")] public List<Bookmaker> Bookmakers { get; set; } = new List<Bookmaker>();
    }

    public class MatchGroup
    {
        [XmlAttribute("id")] public string Id { get; set; }
        [XmlAttribute("mgid")] public string MasterGroupId { get; set; }
        [XmlAttribute("sid")] public string SportId { get; set; }
        [XmlText] public string Value { get; set; }
    }

    public class Team
    {
        [XmlAttribute("id")] public string id { get; set; }
        [XmlText] public string Value { get; set; }
    }

    public class Bookmaker
    {
        [XmlAttribute("bid")] public string BId { get; set; }
        [XmlAttribute("name")] public string Name { get; set; }
        [XmlElement("offer")] public List<Offer> Offers { get; set; } = new List<Offer>();
    }

    public class Offer
    {
        [XmlAttribute("id")] public string Id { get; set; }
        [XmlAttribute("bmoid")] public string BmoId { get; set; }
        [XmlAttribute("flags")] public string Flags { get; set; }
        [XmlAttribute("last_updated")] public DateTime LastUpdated { get; set; }
        [XmlAttribute("n")] public string N { get; set; }
        [XmlAttribute("ot")] public string OddsTypeId { get; set; }
        [XmlAttribute("otname")] public string OddsTypeName { get; set; }
        [XmlElement("odds")] public List<Odds> Odds { get; set; } = new List<Odds>();
    }

    /// <summary>
    /// One set of prices of an offer; which of o1..o4 are present depends on the odds type.
    /// </summary>
    public class Odds
    {
        [XmlElement("o1")] public OddsValue O1 { get; set; }
        [XmlElement("o2")] public OddsValue O2 { get; set; }
        [XmlElement("o3")] public OddsValue O3 { get; set; }
        [XmlElement("o4")] public OddsValue O4 { get; set; }
    }

    public class OddsValue
    {
        /// <summary>The decimal form, when the feed gives one beside the value.</summary>
        [XmlAttribute("dec")] public string Dec { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [XmlRoot("deleted_matches")]
    public class DeletedMatches
    {
        [XmlAttribute("timestamp")] public string Timestamp { get; set; }
        [XmlAttribute("time")] public DateTime Time { get; set; }
        [XmlElement("match")] public List<DeletedMatch> DelMatches { get; set; } = new List<DeletedMatch>();
    }

    public class DeletedMatch
    {
        [XmlAttribute("id")] public string Id { get; set; }
    }

    [XmlRoot("deleted_bet_offers")]
    public class DeletedBetOffers
    {
        [XmlAttribute("timestamp")] public string Timestamp { get; set; }
        [XmlAttribute("time")] public DateTime Time { get; set; }
        [XmlElement("bo")] public List<DeletedBetOffer> DelBetOffers { get; set; } = new List<DeletedBetOffer>();
    }

    public class DeletedBetOffer
    {
        [XmlAttribute("id")] public string Id { get; set; }
    }

    [XmlRoot("mgroups")]
    public class TxMainGroups
    {
        [XmlElement("mgroup")] public List<TxMainGroup> MGroups { get; set; } = new List<TxMainGroup>();
    }

    /// <summary>
    /// A competition (main group) of a sport and country.
    /// </summary>
    public class TxMainGroup
    {
        [XmlAttribute("id")] public long Id { get; set; }
        [XmlAttribute("sportid")] public long SportId { get; set; }
        [XmlAttribute("countryid")] public long Countryid { get; set; }
        [XmlText] public string Name { get; set; }
    }

    [XmlRoot("groups")]
    public class TxGroups
    {
        [XmlElement("group")] public List<TxGroup> Groups { get; set; } = new List<TxGroup>();
    }

    /// <summary>
    /// A league (group) of a main group.
    /// </summary>
    public class TxGroup
    {
        [XmlAttribute("id")] public long Id { get; set; }
        [XmlText] public string Name { get; set; }
    }

    [XmlRoot("countries")]
    public class TxCountries
    {
    }

    [XmlRoot("bookmakers")]
    public class TxBookmakers
    {
        [XmlElement("bookmaker")] public List<TxBookmaker> Bookmaker { get; set; } = new List<TxBookmaker>();
    }

    public class TxBookmaker
    {
        [XmlAttribute("id")] public long Id { get; set; }
        [XmlText] public string Name { get; set; }

        /// <summary>The id, as the odds requests list bookmakers.</summary>
        public override string ToString()
        {
            return Id.ToString();
        }
    }

    [XmlRoot("sports")]
    public class TxSports
    {
        [XmlElement("sport")] public List<TxSport> Sports { get; set; } = new List<TxSport>();
    }

    public class TxSport
    {
        [XmlAttribute("id")] public long Id { get; set; }
        [XmlText] public string Name { get; set; }
    }
}
