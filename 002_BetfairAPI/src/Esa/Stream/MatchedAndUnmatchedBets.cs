/*
 * Declares a type deriving from ApiNgTask that adds no members.
 */
namespace BetfairAPI.Esa.Stream
{
    using ApiNg_Proxy;

    public class MatchedAndUnmatchedBets : ApiNgTask
    {
        
    }
}
