/*
 * Reads the stream asynchronously and hands each complete text line to the stream manager. Start
 * clears leftover state and issues the first read. Each callback decodes what arrived, passes
 * every line ending in Environment.NewLine to MessageReceived, keeps any partial line, and then
 * issues the next read. End of stream or any exception closes the stream through CloseEsaStream
 * and stops the cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Security;

namespace BetfairAPI.Esa.Stream
{
    public class StreamReader
    {
        private IStreamManager streamManager;
        StringBuilder readData = new StringBuilder();
        byte[] rbuffer = new byte[2048000];
        /// <summary>
        /// The decoder is stateful: it holds the bytes of a UTF-8 character split across two reads,
        /// so it is reset together with readData.
        /// </summary>
        Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();

        public StreamReader(IStreamManager streamManager)
        {
            this.streamManager = streamManager;
        }

        public void Start()
        {
            readData.Clear();
            decoder.Reset();
            streamManager.BetfairStream.BeginRead(rbuffer, 0, rbuffer.Length, new AsyncCallback(ReadCallback), streamManager.BetfairStream);
        }

        private void ReadCallback(IAsyncResult ar)
        {
            try
            {
                int bytes = 0;
                SslStream currentStream = (SslStream)ar.AsyncState;
                bytes = currentStream.EndRead(ar);

                if (bytes == 0)
                {
                    streamManager.CloseEsaStream();
                    return;
                }

                char[] chars = new char[decoder.GetCharCount(this.rbuffer, 0, bytes)];
                decoder.GetChars(this.rbuffer, 0, bytes, chars, 0);
                readData.Append(chars);

                int index = readData.ToString().IndexOf(Environment.NewLine);

                while(index != -1)
                {
                    streamManager.MessageReceived(readData.ToString().Substring(0,index));
                    // Drops the line and its separator, leaving any incomplete tail in readData
                    // for the next read.
                    readData.Remove(0, index + Environment.NewLine.Length);
                    index = readData.ToString().IndexOf(Environment.NewLine);
                }

                // The next read begins only after all complete lines are handled, so a single read
                // is pending per cycle.
                currentStream.BeginRead(rbuffer, 0, rbuffer.Length, new AsyncCallback(ReadCallback), currentStream);
            }
            catch (Exception)
            {
                streamManager.CloseEsaStream();
            }
        }
    }
}
