using System;
using System.Net;

namespace BetfairAPI.DataTypes
{
    /// <summary>
    /// Points every https call the program makes (the exchange and the maker's services) at one
    /// other server, keeping each call's path and query: with "http://127.0.0.1:5080/",
    /// https://api.example/exchange/betting/json-rpc/v1 goes to
    /// http://127.0.0.1:5080/exchange/betting/json-rpc/v1. Without it the code's own URLs stand.
    /// </summary>
    public class ServerAddress : IWebRequestCreate
    {
        private Uri baseAddress;
        private static ServerAddress current;

        private ServerAddress(Uri baseAddress)
        {
            this.baseAddress = baseAddress;
        }

        /// <summary>
        /// A prefix registers once only (a second registration is refused), so a later address
        /// re-points the one registered.
        /// </summary>
        public static void Use(string baseAddress)
        {
            if (!string.IsNullOrEmpty(baseAddress))
            {
                if (current != null) current.baseAddress = new Uri(baseAddress);
                else WebRequest.RegisterPrefix("https://", current = new ServerAddress(new Uri(baseAddress)));
            }
        }

        public WebRequest Create(Uri uri)
        {
            return WebRequest.CreateDefault(new Uri(baseAddress, uri.PathAndQuery));
        }
    }
}
