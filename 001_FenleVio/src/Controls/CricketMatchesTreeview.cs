/*
 * Declares the cricket match tree: a MatchesTreeview with icon 101 that orders markets with
 * MatchesTreeviewNodeSorter on Betfair only and swaps in its own options type, so DisplayOptions
 * yields CricketMatchesOptions. The event type id is read from BetdaqFlag on each access.
 */
namespace FenleVio.Controls
{
    public class CricketMatchesTreeview : MatchesTreeview
    {
        public CricketMatchesTreeview(NavigatorControl.NavigatorMenu menu)
            : base(101, menu)
        {
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair)
            {
                // On other exchanges no sorter is set, so Sort falls back to the TreeView's
                // ordering by node text.
                TreeViewNodeSorter = new MatchesTreeviewNodeSorter(this);
            }
        }

        public override string ToString()
        {
            return "Cricket Matches";
        }

        protected override EventsTreeOptions NewOptions
        {
            get
            {
                return new CricketMatchesOptions();
            }
        }

        /// <summary>
        /// Hides the base property with new, so only callers holding a CricketMatchesTreeview see
        /// this type; the as cast gives null if the stored options are not cricket options.
        /// </summary>
        public new CricketMatchesOptions DisplayOptions
        {
            get
            {
                return base.DisplayOptions as CricketMatchesOptions;
            }
        }

        protected override long EventType
        {
            get
            {
                // Betdaq gives 100007, Matchbook -110, and Betfair or any other exchange 4.
                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq)
                {
                    return 100007;
                }

                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook)
                {
                    return -110;
                }
                else
                {
                    return 4;
                }
            }
        }

        public class CricketMatchesOptions : MatchesTreeOptions
        {
            /// <summary>
            /// Returns a new cricket options object rather than the base options type.
            /// </summary>
            protected override EventsTreeOptions NewObjectOptions()
            {
                return new CricketMatchesOptions();
            }

            protected override void SetObject(object obj)
            {
                base.SetObject(obj);
            }
        }
    }
}
