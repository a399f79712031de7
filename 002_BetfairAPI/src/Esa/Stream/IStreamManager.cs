using System.Collections.Concurrent;
using System.Net.Security;

namespace BetfairAPI.Esa.Stream
{
    /// <summary>
    /// What the reader and the op processors need of the stream manager that owns them.
    /// </summary>
    public interface IStreamManager
    {
        /// <summary>
        /// Ticks of the last message, for the manager's watchdog.
        /// </summary>
        long LastMessage { get; set; }

        ConcurrentDictionary<string, MarketDataCache> Markets { get; }

        SslStream BetfairStream { get; }

        string ConnectionId { get; set; }

        void CloseEsaStream();

        /// <summary>
        /// One complete message, without its line end.
        /// </summary>
        void MessageReceived(string message);
    }
}
