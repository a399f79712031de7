/*
 * Holds the polling settings for one kind of API call: a minimum delay and a maximum number of
 * parallel threads, each kept in an EnhancedType whose OnChanged event other code can subscribe
 * to. It also keeps the default values these settings return to. SetMinExchangeTimes stores a
 * floor delay for Betfair, Betdaq and Betdaq VIP. ApplyMinExchangeTimes later raises the delay to
 * the floor for whichever exchange BetfairAPITask.BetdaqFlag selects. SetObject copies the values
 * of a stored instance into this one.
 */
using FenleVio.CoreDataTypes;
using BetfairAPI.TaskBase;

namespace FenleVio.Options
{
    public class APICallOption
    {
        public string Name;
        public int DefaultDelay;
        public int DefaultParrallelThreads;

        /// <summary>
        /// Writes into the existing EnhancedType objects instead of replacing them, so handlers
        /// already attached to their OnChanged events stay attached. The exchange floors are not
        /// copied.
        /// </summary>
        public void SetObject(APICallOption item)
        {
            MinimumDelay.Value = item.MinimumDelay.Value;
            MaxParrallelThreads.Value = item.MaxParrallelThreads.Value;
            Name = item.Name;
            DefaultDelay = item.DefaultDelay;
            DefaultParrallelThreads = item.DefaultParrallelThreads;
        }

        public EnhancedType<int> MinimumDelay = new EnhancedType<int>(500);
        public EnhancedType<int> MaxParrallelThreads = new EnhancedType<int>(1);

        /// <summary>
        /// The floors start at 0, so until SetMinExchangeTimes is called, ApplyMinExchangeTimes
        /// never raises a non-negative delay.
        /// </summary>
        private int minBetfairDelay = 0;
        private int minBetdaqDelay = 0;
        private int minBetdaqVIPDelay = 0;

        public int MinBetfairDelay { get { return minBetfairDelay; } }
        public int MinBetdaqDelay { get { return minBetdaqDelay; } }
        public int MinBetdaqVIPDelay { get { return minBetdaqVIPDelay; } }

        public APICallOption()
        {
            // The chained assignment sets the current value and the default to 1000 at once. Only
            // this constructor subscribes RestoreDefault to APICallOptions.RestoreDefaults.
            MinimumDelay.Value = DefaultDelay = 1000;
            MaxParrallelThreads.Value = DefaultParrallelThreads = 3;
            APICallOptions.RestoreDefaults.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(RestoreDefault);
        }

        public APICallOption(string name, int delay, int threads)
        {
            Name = name;
            // The given delay and thread count become both the current values and the defaults
            // that RestoreDefault returns to.
            MinimumDelay.Value = DefaultDelay = delay;
            MaxParrallelThreads.Value = DefaultParrallelThreads = threads;
        }

        public void RestoreDefault()
        {
            MinimumDelay.Value = DefaultDelay;
            MaxParrallelThreads.Value = DefaultParrallelThreads;
        }

        public void ApplyMinExchangeTimes()
        {
            if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betdaq)
            {
                // A delay of exactly 101 is left alone. Any other value below the floor is raised:
                // with a floor of 200, a delay of 150 becomes 200, while 101 stays 101.
                if (MinimumDelay.Value < minBetfairDelay && MinimumDelay.Value != 101) MinimumDelay.Value = minBetfairDelay;
            }
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                // With SpecialBus set, the VIP floor applies; otherwise the standard Betdaq floor
                // does.
                if (ApplicationOptionsManager.APICallOptions.SpecialBus)
                {
                    if (MinimumDelay.Value < minBetdaqVIPDelay && MinimumDelay.Value != 101) MinimumDelay.Value = minBetdaqVIPDelay;
                }
                else
                {
                    if (MinimumDelay.Value < minBetdaqDelay && MinimumDelay.Value != 101) MinimumDelay.Value = minBetdaqDelay;
                }
            }
        }

        public void SetMinExchangeTimes(int BetfairDelay, int BetdaqDelay, int BetdaqVIPDelay)
        {
            minBetfairDelay = BetfairDelay;
            minBetdaqDelay = BetdaqDelay;
            minBetdaqVIPDelay = BetdaqVIPDelay;
        }

    }

}
