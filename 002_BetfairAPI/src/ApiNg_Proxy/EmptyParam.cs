namespace BetfairAPI.ApiNg_Proxy
{
    /// <summary>
    /// Empty parameter object for requests without parameters
    /// </summary>
    public class EmptyParam
    {
    }
}
