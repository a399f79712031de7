namespace BetfairAPI.ApiNg_Proxy {
    using System.Windows.Forms;

    /// <summary>
    /// Subclasses supply the event type id both as text and as a number; the two must match.
    /// </summary>
    public abstract class TodaysCard : ApiNgTask {
        protected abstract string getEventTypeId();
        protected abstract long getEventTypeIdAsLong();

        public TodaysCard() {
        }
    }

    public class HorseRacingTodaysCard : TodaysCard {
        protected override string getEventTypeId() {
            return ApiNgTask.HORSE_EVENT_TYPE_ID;
        }

        protected override long getEventTypeIdAsLong() {
            // Must agree with HORSE_EVENT_TYPE_ID.
            return 13;
        }
    }

    public class GreyhoundTodaysCard : TodaysCard {
        protected override string getEventTypeId() {
            return GREYHOUND_EVENT_TYPE_ID;
        }

        protected override long getEventTypeIdAsLong() {
            // Must agree with GREYHOUND_EVENT_TYPE_ID.
            return 15;
        }
    }
}
