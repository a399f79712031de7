/*
 * Declares the American football match tree: a MatchesTreeview with icon 94 whose label and
 * exchange event type id depend on the exchange set in BetdaqFlag, which is read afresh on every
 * call.
 */
namespace FenleVio.Controls
{
    public class AmericianFootballTreeview : MatchesTreeview
    {
        public AmericianFootballTreeview(NavigatorControl.NavigatorMenu menu)
            : base(94, menu)
        {
        }

        public override string ToString()
        {
            // On Matchbook the name is "Pro Football Matches"; Betdaq, Betfair and any other
            // exchange get the second text.
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook)
            {
                return "Pro Football Matches";
            }
            else
            {
                return "Americian Football Matches";
            }
        }

        /// <summary>
        /// Only Matchbook gets a nonzero id here, -438; Betdaq and every other exchange get 0.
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
                    return -438;
                }
                else 
                {
                    return 0;
                }
            }
        }
    }
}
