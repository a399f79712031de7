/*
 * Maps an event element of the odds feed XML and derives its place in an event hierarchy from its
 * URL. ParsedURL turns a date path into space-separated text and strips the time segment.
 * EventHierarchyNames splits that text into title-cased hierarchy names without the event's own
 * node. MyEventHierarchy then turns those names into a chain of IDs. SetMarketEvent must be called
 * after deserialization to link each market back to its event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace BetfairAPI.Smarkets_Proxy
{
    public class OddsFeed_Event : IComparable<OddsFeed_Event>
    {
        [XmlAttribute("id")]
        public long ID;

        [XmlAttribute("url")]
        public string URL;

        [XmlAttribute("type")]
        public string Type;

        [XmlAttribute("time")]
        public string Time;

        [XmlAttribute("slug")]
        public string Slug;

        [XmlAttribute("parent_slug")]
        public string ParentSlug;

        [XmlAttribute("parent")]
        public string Parent;

        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("date")]
        public string Date;

        [XmlElement("market")]
        public List<OddsFeed_Market> Markets;

        /* parse url to find event type, sport or racing */
        private List<string> EventHierarchyNames
        {
            get
            {
                List<string> l = new List<string>();

                l.AddRange(ParsedURL.Split(new char[] { '/' }));

                l.RemoveAt(0);
                if (l[0] == "sport")
                {
                    l.RemoveAt(0); // remove sport
                }
                // For horse racing other than antepost, a third segment shaped like "yyyy mm dd"
                // (10 chars, spaces at 4 and 7) becomes "second segment (yyyy mm dd)", which ties
                // the date to its parent name.
                if (l.Count > 2 && l[0] == "horse racing" && l[1] != "antepost" && l[2].Length == 10 && l[2].Substring(4, 1) == " " && l[2].Substring(7, 1) == " ")
                {
                    l[2] = l[1] + " (" + l[2] + ")";
                }

                for (int i = 0; i < l.Count; i++)
                {
                    // Title-cases each name after turning " vs. " into " vs ", then turns the
                    // resulting " Vs " into " v ".
                    l[i] = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(l[i].Replace(" vs. ", " vs ")).Replace(" Vs ", " v ");
                }
                // The last segment is the event itself, so only its ancestors stay. An empty list
                // after this makes EventTypeName throw.
                l.RemoveAt(l.Count - 1); // remove event name node
                return l;
            }
        }

        private string ParsedURL
        {
            get
            {
                string parsedA = URL;

                // Looks for four digits, '/', two digits, '/', two digits, with at least one
                // character after the match. Each hit rebuilds the string from the original URL,
                // so only the last match takes effect: "a/yyyy/mm/dd/x" becomes "a/yyyy-mm-dd/x".
                for (int i = 0; i < URL.Length - 10; i++)
                {
                    if (URL[i] >= '0' && URL[i] <= '9' && URL[i + 1] >= '0' && URL[i + 1] <= '9' && URL[i + 2] >= '0' && URL[i + 2] <= '9' && URL[i + 3] >= '0' && URL[i + 3] <= '9' &&
                        URL[i + 4] == '/' && URL[i + 5] >= '0' && URL[i + 5] <= '9' && URL[i + 6] >= '0' && URL[i + 6] <= '9' && URL[i + 7] == '/' &&
                        URL[i + 8] >= '0' && URL[i + 8] <= '9' && URL[i + 9] >= '0' && URL[i + 9] <= '9')
                    {
                        parsedA = URL.Substring(0, i + 4) + "-" + URL[i + 5] + URL[i + 6] + "-" + URL.Substring(i + 8);
                    }
                }
                parsedA = parsedA.Replace('-', ' ');
                // Every '-' is now a space. The first five characters of Time plus "/" are then
                // removed, e.g. "hh:mm/", so Time must have at least five characters.
                return parsedA.Replace(Time.Substring(0, 5) + "/", "");
            }
        }

        [XmlIgnore]
        public string EventTypeName
        {
            get
            {
                return EventHierarchyNames[0];
            }
        }
        [XmlIgnore]
        public long EventTypeID
        {
            get
            {
                return EventType.GetEventTypeID(this);
            }
        }
        [XmlIgnore]
        public List<long> MyEventHierarchy
        {
            get
            {
                List<string> names = EventHierarchyNames;
                List<long> retval = new List<long>();
                // Each later name is looked up with the event type ID and the previous level's ID,
                // so the result runs from the event type down, one ID per name.
                long etID = EventTypeID, lastID = etID;
                retval.Add(lastID);
                for (int i = 1; i < names.Count; i++)
                {
                    lastID = EventHierarchy.GetEventHierarchyID(etID, lastID, names[i]);
                    retval.Add(lastID);
                }
                return retval;
            }
        }
        [XmlIgnore]
        public DateTime MarketTime
        {
            get
            {
                // Parsed with the current culture, so Date and Time must be in a form it accepts.
                return DateTime.Parse(Date + " " + Time);
            }
        }

        public int CompareTo(OddsFeed_Event other)
        {
            // Orders events by Name using culture-sensitive string comparison.
            return Name.CompareTo(other.Name);
        }

        /// <summary>
        /// Event is XmlIgnore, so the back-reference is set only here. Markets must not be null.
        /// </summary>
        public void SetMarketEvent()
        {
            foreach (var mk in Markets)
            {
                mk.Event = this;
            }
        }
    }
}
