/*
 * Declares an empty complete market prices type with no members.
 */
namespace BetfairAPI.Esa.Stream
{
    public class MarketPricesComplete
    {
        
    }
}
