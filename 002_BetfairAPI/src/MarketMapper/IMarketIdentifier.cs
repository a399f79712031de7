/*
 * Identifies a market by event ID and market ID, with getBookmaker naming the source bookmaker.
 */
namespace BetfairAPI.MarketMapper
{
    public interface IMarketIdentifier
    {
        long EventID { get; set; }
        long MarketID { get; set; }
        string getBookmaker();
    }
}
