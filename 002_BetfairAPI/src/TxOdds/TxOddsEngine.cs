using System.Collections.Generic;

namespace BetfairAPI.TxOdds
{
    /// <summary>
    /// Settings and events shared by the odds feed's requesters and clients.
    /// </summary>
    public static class TxOddsEngine
    {
        /// <summary>The feed account used by the requesters that take no credentials of their own.</summary>
        public static string IDENT;
        public static string PASSWORD;

        /// <summary>Raised with each notice of the feed clients (level and text).</summary>
        public static readonly VoidEventWithParam<TxOddsEngineNotification> Notify = new VoidEventWithParam<TxOddsEngineNotification>();
        /// <summary>Raised when a client has a new snapshot.</summary>
        public static readonly VoidEvent Updated = new VoidEvent();
    }

    public class TxOddsEngineNotification
    {
        /// <summary>INFO, ERROR or FATAL.</summary>
        public readonly string Level;
        public readonly string Message;

        public TxOddsEngineNotification(string level, string message)
        {
            Level = level;
            Message = message;
        }
    }

    /// <summary>
    /// One feed account and what it asks for.
    /// </summary>
    public class TxOddsUserInfo
    {
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>Comma-separated odds type ids, e.g. "0,1".</summary>
        public string OddsType { get; set; }
        public List<long> SportIds { get; set; } = new List<long>();
        /// <summary>Day ranges as the feed takes them ("first,count").</summary>
        public List<string> Days { get; set; } = new List<string>();
    }
}
