using System.Collections.Concurrent;
using System.Collections.Generic;
using BetfairAPI.Esa.Listeners;
using BetfairAPI.Esa.types;

namespace BetfairAPI.Esa.Cache
{
    /// <summary>
    /// The markets of a stream subscription, by market id, kept up to date from its change
    /// messages.
    /// </summary>
    public class MarketCache
    {
        private readonly ConcurrentDictionary<string, Market> markets = new ConcurrentDictionary<string, Market>();
        private readonly object changeLock = new object();
        /// <summary>
        /// The markets met so far in the image that follows a subscription; null outside one.
        /// </summary>
        private HashSet<string> imageMarkets;

        /// <summary>
        /// Null for a market the cache does not hold.
        /// </summary>
        public Market this[string marketId]
        {
            get
            {
                Market market;
                if (marketId != null && markets.TryGetValue(marketId, out market))
                {
                    return market;
                }
                return null;
            }
        }

        /// <summary>
        /// A market change flagged img is a full image of the market. So is the first change to a
        /// market in the image after a subscription (SUB_IMAGE, whole or in segments); once that
        /// image ends, markets it did not hold are dropped, as they are no longer subscribed.
        /// Heartbeats carry no changes.
        /// </summary>
        public void OnMarketChange(ChangeMessage<MarketChange> changeMessage)
        {
            lock (changeLock)
            {
                if (changeMessage.ChangeType == ChangeType.SUB_IMAGE &&
                    (changeMessage.SegmentType == SegmentType.NONE || changeMessage.SegmentType == SegmentType.SEG_START))
                {
                    imageMarkets = new HashSet<string>();
                }
                if (changeMessage.Items != null)
                {
                    foreach (MarketChange change in changeMessage.Items)
                    {
                        if (change == null || change.Id == null)
                        {
                            continue;
                        }
                        bool firstInImage = imageMarkets != null && imageMarkets.Add(change.Id);
                        Market market = markets.GetOrAdd(change.Id, id => new Market(id));
                        market.OnMarketChange(change, change.Img == true || firstInImage, changeMessage.Pt);
                    }
                }
                if (imageMarkets != null && changeMessage.ChangeType != ChangeType.HEARTBEAT &&
                    (changeMessage.SegmentType == SegmentType.NONE || changeMessage.SegmentType == SegmentType.SEG_END))
                {
                    foreach (string marketId in markets.Keys)
                    {
                        if (!imageMarkets.Contains(marketId))
                        {
                            Market removed;
                            markets.TryRemove(marketId, out removed);
                        }
                    }
                    imageMarkets = null;
                }
            }
        }

        /// <summary>
        /// Drops every market, so that no reader takes prices from a connection that has gone.
        /// </summary>
        public void Clear()
        {
            lock (changeLock)
            {
                markets.Clear();
                imageMarkets = null;
            }
        }
    }
}
