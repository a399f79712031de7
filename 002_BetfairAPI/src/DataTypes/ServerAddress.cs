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
        private static ServerAddress current;
        private Uri baseAddress;

        private ServerAddress(Uri baseAddress)
        {
            this.baseAddress = baseAddress;
        }

        public static void Use(string baseAddress)
        {
            if (!string.IsNullOrEmpty(baseAddress))
            {
                // A prefix registers once; a later call points the registered one elsewhere.
                if (current == null)
                {
                    WebRequest.RegisterPrefix("https://", current = new ServerAddress(new Uri(baseAddress)));
                }
                else
                {
                    current.baseAddress = new Uri(baseAddress);
                }
            }
        }

        public WebRequest Create(Uri uri)
        {
            return WebRequest.CreateDefault(new Uri(baseAddress, uri.PathAndQuery));
        }
    }
}
