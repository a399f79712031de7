/*
 * Builds today's race card from the cached navigation tree in LeftHandMarketTask, with no remote
 * call. The subclasses give the event type id as a string, used to match the tree, and as a
 * number, used in the result. Execute finds the matching event type node. AddRaces then walks its
 * subtree and gathers today's WIN markets, each named after its race, and the result is wrapped in
 * a GetEventsResp whose header is stamped with the current time.
 */
namespace BetfairAPI.ApiNg_Proxy {
    using System.Windows.Forms;

    public abstract class TodaysCard : ApiNgTask {
        protected abstract string getEventTypeId();
        protected abstract long getEventTypeIdAsLong();

        public TodaysCard() {
        }

        /// <summary>
        /// Today's card from the navigation menu: the win market of every race of the event type
        /// that starts today (local), named by its venue, as market items under the card's own
        /// event type id.
        /// </summary>
        public Betfair.Sports.Global.GetEventsResp Execute() {
            System.Collections.Generic.List<Betfair.Sports.Global.MarketSummary> markets = new System.Collections.Generic.List<Betfair.Sports.Global.MarketSummary>();
            // Only the top-level children are checked. A node is used only if its type is
            // EVENT_TYPE and its id equals the subclass's string id.
            foreach (LeftHandMarketNode eventType in LeftHandMarketTask.Instance.LeftHandMarketData.Children) {
                if (eventType.Type == "EVENT_TYPE" && eventType.Id == getEventTypeId()) {
                    // The race starts as null, so markets reached before any RACE node are
                    // skipped.
                    AddRaces(eventType, null, markets);
                }
            }

            // As in EventsTask2, the header comes from a locally stamped result.
            ListMarketCatalogueResult result = new ListMarketCatalogueResult();
            // The time span is zero and every time is set to now, so the header reflects local
            // time rather than a server response.
            result.BetFairTimeSpan = System.TimeSpan.Zero;
            result.BetfairTime = System.DateTime.UtcNow;
            result.RequestTime = System.DateTime.UtcNow;
            result.ResponseTime = System.DateTime.UtcNow;

            return new Betfair.Sports.Global.GetEventsResp() {
                errorCode = Betfair.Sports.Global.GetEventsErrorEnum.OK,
                header = GlobalHeader(result),
                eventParentId = getEventTypeIdAsLong(),
                eventItems = new Betfair.Sports.Global.BFEvent[0],
                marketItems = markets.ToArray()
            };
        }

        /// <summary>
        /// Depth-first walk. race carries the nearest RACE ancestor down the tree, and only MARKET
        /// leaves under a race are collected.
        /// </summary>
        private void AddRaces(LeftHandMarketNode node, LeftHandMarketNode race, System.Collections.Generic.List<Betfair.Sports.Global.MarketSummary> markets) {
            if (node.Children == null) {
                return;
            }
            foreach (LeftHandMarketNode child in node.Children) {
                if (child.Type == "MARKET") {
                    // A market is kept only if it is a WIN market whose start time, converted to
                    // local time, falls on today's local date.
                    if (race != null && child.MarketType == "WIN" && child.MarketStartTime.ToLocalTime().Date == System.DateTime.Today) {
                        int winners;
                        // If NumberofWinners does not parse, winners is left at 0.
                        int.TryParse(child.NumberofWinners, out winners);
                        // A market on AU_EXCHANGE__ID gets exchange 2 and any other gets 1. The
                        // name is the race's venue, or the race name when the venue is null.
                        markets.Add(new Betfair.Sports.Global.MarketSummary() {
                            eventTypeId = getEventTypeIdAsLong(),
                            eventParentId = getEventTypeIdAsLong(),
                            exchangeId = child.ExchangeId == AU_EXCHANGE__ID ? 2 : 1,
                            marketId = IdConverter.ToBetfairMarketID(child.Id),
                            marketName = race.Venue ?? race.Name,
                            marketType = Betfair.Sports.Global.MarketTypeEnum.O,
                            marketTypeNg = child.MarketType,
                            numberOfWinners = winners,
                            startTime = child.MarketStartTime
                        });
                    }
                } else {
                    // A RACE child becomes the race for its subtree, and any other node passes the
                    // current race on.
                    AddRaces(child, child.Type == "RACE" ? child : race, markets);
                }
            }
        }
    }

    public class HorseRacingTodaysCard : TodaysCard {
        protected override string getEventTypeId() {
            return ApiNgTask.HORSE_EVENT_TYPE_ID;
        }

        protected override long getEventTypeIdAsLong() {
            // This numeric id goes into eventTypeId and eventParentId of each result.
            return 13;
        }
    }

    public class GreyhoundTodaysCard : TodaysCard {
        protected override string getEventTypeId() {
            return GREYHOUND_EVENT_TYPE_ID;
        }

        protected override long getEventTypeIdAsLong() {
            // This numeric id goes into eventTypeId and eventParentId of each result.
            return 15;
        }
    }
}
