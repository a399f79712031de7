using System;
using System.Collections.Generic;

namespace BetfairAPI.Betdaq.DataModels {
    /// <summary>
    /// One shared connection to the second exchange: its two SOAP services, sharing one header, and the market
    /// state the bet tasks need to fill in their requests (withdrawal sequences, selection reset counts,
    /// in-running flags and known orders by id). Each dictionary is locked by its user while read or written.
    /// </summary>
    public class BetdaqService {
        public static readonly BetdaqService Instance = new BetdaqService();

        private readonly ExternalApiHeader header = new ExternalApiHeader();

        public readonly SecureService Secure = new SecureService();
        public readonly ReadOnlyService ReadOnly = new ReadOnlyService();

        /// <summary>By market id; the key of each pair is the market's withdrawal sequence number.</summary>
        public readonly Dictionary<long, KeyValuePair<int, DateTime>> Withdrawals = new Dictionary<long, KeyValuePair<int, DateTime>>();
        /// <summary>Reset count by market id, then selection id.</summary>
        public readonly Dictionary<long, Dictionary<long, int>> SelectionResetCounts = new Dictionary<long, Dictionary<long, int>>();
        public readonly Dictionary<long, bool> InRunningMarkets = new Dictionary<long, bool>();
        /// <summary>By order handle, guarded by OrderLock.</summary>
        public readonly Dictionary<long, Order> Orders = new Dictionary<long, Order>();
        public readonly object OrderLock = new object();
        public readonly object UpdateBetsLock = new object();

        public string Currency { get; set; } = "GBP";

        public string Username {
            get { return header.username; }
            set { header.username = value; }
        }

        private BetdaqService() {
            Secure.ExternalApiHeaderValue = header;
            ReadOnly.ExternalApiHeaderValue = header;
        }

        /// <summary>
        /// Makes one call to either service and returns its reply; exceptions reach the caller.
        /// </summary>
        public T MakeWeightedCall<T>(Func<T> call) {
            return call();
        }
    }
}
