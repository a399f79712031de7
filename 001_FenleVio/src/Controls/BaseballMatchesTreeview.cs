/*
 * Declares the baseball match tree, a MatchesTreeview using icon 1, whose event type id depends on
 * the exchange currently set in BetdaqFlag.
 */
namespace FenleVio.Controls
{
    public class BaseballMatchesTreeview : MatchesTreeview
    {
        public BaseballMatchesTreeview(NavigatorControl.NavigatorMenu menu)
            : base(1, menu)
        {
        }

        public override string ToString()
        {
            return "Baseball Matches";
        }

        /// <summary>
        /// Returns -3 on Matchbook and 0 on Betdaq or any other exchange; MatchesTreeview passes
        /// this id both to the load call and to the fixture filter.
        /// </summary>
        protected override long EventType
        {
            get
            {
                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq)
                {
                    return 0;
                }
                else if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook)
                {
                    return -3;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
