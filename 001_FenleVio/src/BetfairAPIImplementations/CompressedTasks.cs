/*
 * Three task types link exchange API requests to application objects. The two price tasks hold a
 * Market and pass its key to the base task, along with a flag that is true when the virtual-bets
 * option is Full. On success they hand the decompressed prices to that market, drop the data and
 * mark themselves finished. GetEventTypes turns the event-type response into sorted tree nodes,
 * keeps the raw array in a static field and raises a static event with the nodes.
 */
using FenleVio.CoreDataTypes;
using BetfairAPI.SportsExchangeTasks;
using BetfairAPI.TaskBase;
using BetfairAPI.SportsGolbalTasks;
using static BetfairAPI.TaskBase.BetfairAPITask;

namespace BetfairAPIImplementations
{
    public class GetCompleteMarketPricesCompressed : BetfairAPI.SportsExchangeTasks.GetCompleteMarketPricesCompressedTask
    {
        Market Market;
        /// <summary>
        /// The virtual-bets flag is read once, here at construction, so a task built through
        /// NewTask reads the current option again.
        /// </summary>
        public GetCompleteMarketPricesCompressed(Market market, ProductExchange productExchange, APITaskPriorityEnum priority)
            : base(market.MarketKey, productExchange, priority, FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.ShowVirtualBets1.Value == FenleVio.Options.ApplicationOptions.VirtualBetsEnum.Full)
        {
            Market = market;
        }

        public override BetfairAPITask NewTask
        {
            get
            {
                // Returns a fresh task for the same market, exchange and priority rather than
                // reusing this instance.
                return new GetCompleteMarketPricesCompressed(Market, productExchange, Priority);
            }
        }
        protected override void OnSuccess()
        {
            base.OnSuccess();
            // Prices are applied before the field is cleared, so SetPrices still gets the data;
            // after this the task no longer holds it.
            Market.SetPrices(DecompressedData);
            DecompressedData = null;
            // Marking finished comes last, after base handling and the market update.
            MarkFinished();
        }
    }
    public class GetMarketPricesCompressed : BetfairAPI.SportsExchangeTasks.GetMarketPricesCompressedTask
    {
        Market Market;
        public GetMarketPricesCompressed(Market market, ProductExchange productExchange, APITaskPriorityEnum priority)
            : base(market.MarketKey, productExchange, priority, FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.ShowVirtualBets1.Value == FenleVio.Options.ApplicationOptions.VirtualBetsEnum.Full)
        {
            Market = market;
        }
        public override BetfairAPITask NewTask
        {
            get
            {
                return new GetMarketPricesCompressed(Market, productExchange, Priority);
            }
        }

        protected override void OnSuccess()
        {
            base.OnSuccess();
            Market.SetPrices(DecompressedData);
            DecompressedData = null;
            MarkFinished();
        }
    }

    public class GetEventTypes : GetEventTypesTask
    {
        public readonly FenleVio.Controls.EventsTreeview TreeView;
        public GetEventTypes(EventTypesEnum taskType, FenleVio.Controls.EventsTreeview treeView)
            : base(taskType)
        {
            TreeView = treeView;
        }

        public static VoidEventWithParam<FenleVio.Controls.EventTypeNode[]> NotifyCompleted = new VoidEventWithParam<FenleVio.Controls.EventTypeNode[]>();

        /// <summary>
        /// Static, so it is shared by every instance and overwritten on each success, with null if
        /// the response had no items.
        /// </summary>
        static BetfairAPI.Betfair.Sports.Global.EventType[] lastCall;
        public static BetfairAPI.Betfair.Sports.Global.EventType[] LastCall { get { return lastCall; } }
        protected override void OnSuccess()
        {
            lastCall = Response.eventTypeItems;
            FenleVio.Controls.EventTypeNode[] nodes = null;
            if (Response.eventTypeItems != null)
            {
                nodes = new FenleVio.Controls.EventTypeNode[Response.eventTypeItems.Length];
                for (int i = 0; i < Response.eventTypeItems.Length; i++)
                {
                    // Nodes keep the response order here; only the sort below reorders them.
                    if (Response.eventTypeItems[i].id == 13 || Response.eventTypeItems[i].id == 15) //horse racing or greyhound racing
                    {
                        nodes[i] = new FenleVio.Controls.RacingCardNode(Response.eventTypeItems[i]);
                    }
                    else
                    {
                        nodes[i] = new FenleVio.Controls.EventTypeNode(Response.eventTypeItems[i]);
                    }
                }
            }
            // A response without items sends null to subscribers instead of an empty array.
            if (nodes != null)
                System.Array.Sort(nodes);
            // Subscribers are notified before base success handling and before the task is marked
            // finished.
            NotifyCompleted.TriggerEvent(nodes);
            base.OnSuccess();
            MarkFinished();
        }
    }
}
