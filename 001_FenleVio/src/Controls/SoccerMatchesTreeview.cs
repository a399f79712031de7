/*
 * Declares the soccer match tree: a MatchesTreeview with icon 5 and Name "SoccerMatchesTreeview".
 * On Betfair alone it orders markets through MatchesTreeviewNodeSorter, and its DisplayOptions are
 * of its own SoccerMatchesOptions type. The event type id follows BetdaqFlag at each access.
 */
namespace FenleVio.Controls
{
    public class SoccerMatchesTreeview : MatchesTreeview
    {
        public SoccerMatchesTreeview(NavigatorControl.NavigatorMenu menu)
            : base(5, menu)
        {
            Name = "SoccerMatchesTreeview";

            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair)
            {
                TreeViewNodeSorter = new MatchesTreeviewNodeSorter(this);
            }
        }

        public override string ToString()
        {
            return "Soccer Matches";
        }

        protected override EventsTreeOptions NewOptions
        {
            get
            {
                return new SoccerMatchesOptions();
            }
        }

        /// <summary>
        /// Hides the base property with new; the as cast gives null if the stored options are not
        /// SoccerMatchesOptions, which is the type NewOptions above returns.
        /// </summary>
        public new SoccerMatchesOptions DisplayOptions
        {
            get
            {
                return base.DisplayOptions as SoccerMatchesOptions;
            }
        }

        protected override long EventType
        {
            get
            {
                // Betdaq gives 100003, Matchbook -15, and Betfair or any other exchange 1.
                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq)
                {
                    return 100003;
                }
                else if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook)
                {
                    return -15;
                }
                else
                {
                    return 1;
                }
            }
        }

        public class SoccerMatchesOptions : MatchesTreeOptions
        {
            protected override EventsTreeOptions NewObjectOptions()
            {
                return new SoccerMatchesOptions();
            }

            /// <summary>
            /// Adds nothing to the base copy of the free text filter and market sort list.
            /// </summary>
            protected override void SetObject(object obj)
            {
                base.SetObject(obj);
            }
        }
    }
}
