/*
 * Parses one status message from the stream as JSON and, only when it reports SUCCESS, stamps the
 * stream manager's LastMessage with the current UTC time in ticks; any other status, or a null
 * result, is ignored.
 */
using System;
using BetfairAPI.Esa.types;
using Newtonsoft.Json;

namespace BetfairAPI.Esa.Stream {
    public class StatusProcessor : IopProcessor
    {
        private IStreamManager streamManager;

        public StatusProcessor(IStreamManager streamManager)
        {
            this.streamManager = streamManager;
        }

        public void Process(string message)
        {
            StatusMessage statusMessage = JsonConvert.DeserializeObject<StatusMessage>(message);

            if (statusMessage != null && statusMessage.StatusCode == StatusMessage.StatusCodeEnum.SUCCESS)
            {
                streamManager.LastMessage = DateTime.UtcNow.Ticks;
            }
        }
    }
}
