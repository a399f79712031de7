namespace BetfairAPI.RequestResponses
{
    /// <summary>
    /// The outcome of a request to the exchange; ResultEnum names the results the program reports
    /// by name (their names are the texts shown for them).
    /// </summary>
    public class RequestResponse
    {
        public enum ResultEnum
        {
            STAKE_TOO_SMALL
        }
    }
}
