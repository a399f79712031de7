/*
 * Returns an odds type string, either a general one or one for a given sport ID.
 */
namespace BetfairAPI.TxOdds.Requesters
{
    public interface IOddsTypeRequester
    {
        string getOddsType();
        string getOddsTypeBySports(long sportId);
    }
}
