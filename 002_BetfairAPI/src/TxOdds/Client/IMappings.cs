/*
 * Lookups from TxOdds market IDs and string keys to match IDs, keys, odds types and market
 * suffixes, plus a Save call.
 */
namespace BetfairAPI.TxOdds.Client
{
    public interface IMappings
    {
        string oddsTypeByKey(string key);
        long txMarketIdToMatchId(long marketId);
        string getMarketSuffix(string key);
        string txMarketIdToKey(long marketId);
        void Save();
    }
}
