/*
 * Declares an empty class that has no members or behaviour of its own.
 */
namespace BetfairAPI.ApiNg_Proxy
{
    public class ApiNgBaseResponse
    {
    }
    
}
