/*
 * Declares the tennis match tree: a MatchesTreeview with icon 93 that uses
 * MatchesTreeviewNodeSorter on Betfair only and keeps its settings in TennisMatchesOptions, a
 * subtype that adds no fields to MatchesTreeOptions.
 */
namespace FenleVio.Controls
{
    public class TennisMatchesTreeview : MatchesTreeview
    {
        public TennisMatchesTreeview(NavigatorControl.NavigatorMenu menu)
            : base(93, menu)
        {
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair)
            {
                // Without this sorter, Sort falls back to the TreeView's ordering by node text,
                // and the saved market type ordering is not applied.
                TreeViewNodeSorter = new MatchesTreeviewNodeSorter(this);
            }
        }

        public override string ToString()
        {
            return "Tennis Matches";
        }

        protected override EventsTreeOptions NewOptions
        {
            get
            {
                return new TennisMatchesOptions();
            }
        }

        public new TennisMatchesOptions DisplayOptions
        {
            get
            {
                return base.DisplayOptions as TennisMatchesOptions;
            }
        }

        protected override long EventType
        {
            get
            {
                // Checked in order: Betdaq gives 100005, Matchbook -9, and any other exchange 2.
                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq)
                {
                    return 100005;
                }
                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook)
                {
                    return -9;
                }
                else
                {
                    return 2;
                }
            }
        }

        public class TennisMatchesOptions : MatchesTreeOptions
        {
            /// <summary>
            /// Returns a tennis options object rather than the base type.
            /// </summary>
            protected override EventsTreeOptions NewObjectOptions()
            {
                return new TennisMatchesOptions();
            }

            protected override void SetObject(object obj)
            {
                base.SetObject(obj);
            }
        }
    }
}
