/*
 * Declares the exchange region and market status enums with explicit numeric values.
 */
namespace BetfairAPI
{
    public enum BettingExchangeType
    {
        UK = 1,
        AUS = 2,
    }

    public enum MarketStatusEnum
    {
        ACTIVE = 0,
        INACTIVE = 1,
        CLOSED = 2,
        SUSPENDED = 3,
        INPLAY = 4
    }
}
