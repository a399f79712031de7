/*
 * Declares the basketball match tree, a MatchesTreeview using icon 81, whose event type id depends
 * on the exchange currently set in BetdaqFlag.
 */
namespace FenleVio.Controls
{
    public class BasketballMatchesTreeview : MatchesTreeview
    {
        public BasketballMatchesTreeview(NavigatorControl.NavigatorMenu menu)
            : base(81, menu)
        {
        }

        public override string ToString()
        {
            return "Basketball Matches";
        }

        /// <summary>
        /// Returns -4 on Matchbook and 0 on Betdaq or any other exchange; MatchesTreeview passes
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
                    return -4;
                }
                else 
                {
                    return 0;
                }
            }
        }
    }
}
