/*
 * Handles order stream messages by recording the current UTC tick count as the stream manager's
 * last-message time and ignoring the message content.
 */
namespace BetfairAPI.Esa.Stream
{
    using System;


    public class OrderChangedProcessor : IopProcessor
    {
        private IStreamManager streamManager;

        public OrderChangedProcessor(IStreamManager streamManager)
        {
            this.streamManager = streamManager;
        }

        public void Process(string message)
        {
            this.streamManager.LastMessage = DateTime.UtcNow.Ticks;
        }
    }
}
