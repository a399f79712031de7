using System;
using System.Collections.Generic;

namespace BetfairAPI.TxOdds.Cache
{
    /// <summary>
    /// Aggregate of Event name, start time and list of Bookmakers in date order
    /// </summary>
    public class MatchSnap
    {
        public long SportId { get; internal set; }

        /// <summary>
        /// Match Tottenham v Inter etc
        /// </summary>
        public long MGroupId { get; internal set; }

        /// <summary>
        /// Competition. eg Champions League
        /// </summary>
        public long GroupId { get; internal set; }

        /// <summary>
        /// Match ID
        /// </summary>
        public long EventId { get; internal set; }

        /// <summary>
        /// XScores Match Id = same as event id on BF and Matchbook. Different on Betdaq. use for the statistics
        /// </summary>
        public long XScoresMatchId { get; internal set; }

        /// <summary>
        /// Team name (index 1 is HOME)
        /// </summary>
        public string Away { get; internal set; }

        /// <summary>
        /// Team name (index 2 is AWAY)
        /// </summary>
        public string Home { get; internal set; }

        /// <summary>
        /// Match start time - READ ONLY
        /// </summary>
        public DateTime StartTime { get; internal set; }

        /// <summary>
        /// Group name
        /// </summary>
        public string Group { get; internal set; }

        /// <summary>
        /// The list of bookmakers for the event
        /// </summary>
        public IList<BookieSnap> BookMakers { get; internal set; }

        /// <summary>
        /// List of market keys for the event
        /// </summary>
        public IList<string> MarketKeys { get; internal set; }

        /// <summary>
        /// Only EventId is set here. Reference properties such as BookMakers and MarketKeys stay
        /// null until code in this assembly assigns them.
        /// </summary>
        public MatchSnap(long eventId)
        {
            this.EventId = eventId;
        }
    }
}
