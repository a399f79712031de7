/*
 * Handles a connection message by stamping the current UTC tick count as the stream manager's
 * last-message time, then storing the deserialized connection id.
 */
using System;
using BetfairAPI.Esa.types;
using Newtonsoft.Json;

namespace BetfairAPI.Esa.Stream
{
    public class ConnectionProcessor : IopProcessor
    {
        IStreamManager streamManager;
        public ConnectionProcessor(IStreamManager streamManager)
        {
            this.streamManager = streamManager;
        }
        public void Process(string message)
        {
            streamManager.LastMessage = DateTime.UtcNow.Ticks;
            var connectionMessage = JsonConvert.DeserializeObject<ConnectionMessage>(message);
            streamManager.ConnectionId = connectionMessage.ConnectionId;
        }
    }
}
