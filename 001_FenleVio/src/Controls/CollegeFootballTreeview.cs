/*
 * Declares the college football match tree, which shares icon 94 with the American football tree
 * and differs from it only in its name and Matchbook id.
 */
namespace FenleVio.Controls
{
    public class CollegeFootballTreeview : MatchesTreeview
    {
        public CollegeFootballTreeview(NavigatorControl.NavigatorMenu menu)
            : base(94, menu)
        {
        }

        public override string ToString()
        {
            return "NCAA Football Matches";
        }

        /// <summary>
        /// Returns -624 on Matchbook and 0 on Betdaq or any other exchange; the id is read again at
        /// each load and rebuild.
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
                    return -624;
                }
                else 
                { 
                    return 0; 
                }
            }
        }
    }
}
