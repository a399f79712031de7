/*
 * Declares an empty public class with no fields or methods.
 */
namespace BetfairAPI.Esa.Stream
{
    public class GetBet
    {

    }



}
