/*
 * Small shared contracts: a menu that sets itself up, a first-to-third best price rank, and a
 * market subscriber that states its market and price update type.
 */
namespace FenleVio.CoreDataTypes
{
    public interface FenleVioMenu
    {
        void SetMenu();
    }

    public enum BestPrices
    {
        First,
        Second,
        Third
    }

    public interface IMarketSuscriber
    {
        BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum PriceUpdateType { get; }
        Market Market { get; }
    }
}
