/*
 * Keeps one TLS connection to the stream service for price markets, routes each incoming message
 * by its op field to a processor, and keeps the server's subscription in step with the market set.
 * A timer ticking every second reconnects when too long has passed since LastMessage. It skips
 * overlapping ticks and does nothing while price streaming is turned off. A successful open
 * signals a background thread, which writes a subscription for every cached market id, opening the
 * connection first if it is down. The running flag, the TLS stream and the market caches are
 * shared by the timer, the subscription thread, the reader and callers, and sslStreamLock guards
 * opening and closing.
 */
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Collections;
using System.IO;
using System.Text;
using BetfairAPI.Esa.types;

using Newtonsoft.Json;
using BetfairAPI;
using BetfairAPI.TaskBase;
using System.Collections.Generic;
using System.Collections.Concurrent;

using BetfairAPI.ApiNg_Proxy;

namespace BetfairAPI.Esa.Stream
{
    public class StreamManager : IStreamManager
    {
        /// <summary>
        /// The instance is built when the type is first used, and the constructor starts both the
        /// timer and the subscription thread, so the first touch of Instance starts both.
        /// </summary>
        private static readonly StreamManager instance = new StreamManager();
        private ConcurrentDictionary<string, MarketDataCache> markets = new ConcurrentDictionary<string, MarketDataCache>();
        /// <summary>
        /// Maps the op string of an incoming message to its processor. It is filled once in the
        /// constructor and only read after that.
        /// </summary>
        private Dictionary<string, IopProcessor> opHandlers = new Dictionary<string, IopProcessor>();
        private static Hashtable certificateErrors = new Hashtable();
        /// <summary>
        /// Volatile because it is written under sslStreamLock but read without a lock by the timer,
        /// WriteMessageNow and callers of Running.
        /// </summary>
        private volatile bool running = false;

        /// <summary>
        /// Auto-reset event, so signals raised before the thread wakes merge into one subscription
        /// pass over the current keys.
        /// </summary>
        private static AutoResetEvent SubscribeToMarketsEvent = new AutoResetEvent(false);
        private Thread SubscribeToMarketsThread;
        private StreamReader streamReader;
        private SslStream sslStream;
        /// <summary>
        /// Serialises opening and closing, so the timer's reconnect and a lazy open from
        /// WriteMessageNow cannot overlap.
        /// </summary>
        private object sslStreamLock = new object();

        public static StreamManager Instance
        {
            get
            {
                return instance;
            }
        }

        public SslStream BetfairStream
        {
            get
            {
                return sslStream;
            }

            private set
            {

            }
        }
        private long lastMessage;
        private Timer statusTimer;
        /// <summary>
        /// 0 when no timer check is running and 1 while one is. It is switched with Interlocked, so
        /// overlapping ticks skip instead of queueing.
        /// </summary>
        private int timerCallbackBusy = 0;
        private CancellationTokenSource cts = new CancellationTokenSource();

        public long LastMessage
        {
            get
            {
                return lastMessage;
            }

            set
            {
                lastMessage = value;
            }
        }
        public ConcurrentDictionary<string, MarketDataCache> Markets
        {
            get
            {
                return markets;
            }

            private set
            {

            }
        }

        public bool Running
        {
            get
            {
                return running;
            }

            private set { }
        }

        private string connectionId = "";
        public string ConnectionId
        {
            get
            {
                return connectionId;
            }
            set
            {
                connectionId = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamManager"/> class.
        /// </summary>
        private StreamManager()
        {
            // Only these four ops are known; a message with any other op throws in
            // MessageReceived, which closes the stream.
            opHandlers.Add("status", new StatusProcessor(this));
            opHandlers.Add("connection", new ConnectionProcessor(this));
            opHandlers.Add("mcm", new MarketChangedProcessor(this));
            opHandlers.Add("ocm", new OrderChangedProcessor(this));
            streamReader = new StreamReader(this);
            DateTime a = DateTime.MinValue;
            LastMessage = a.Ticks;
            // First tick after 5000 ms, then one every 1000 ms.
            statusTimer = new Timer(TimerCallback, null, 5000, 1000);
            SubscribeToMarketsThread = new Thread(SubscribeToMarkets);

            SubscribeToMarketsThread.IsBackground = true;

            SubscribeToMarketsThread.Start();
        }

        public void TimerCallback(Object state)
        {
            // While price streaming is off, ticks do nothing, so a dropped stream stays down.
            if (BetfairAPITask.BetfairPriceStreaming.Value == false)
            {
                return;
            }

            // Only one check runs at a time; ticks that arrive while a reconnect is in progress
            // are skipped.
            if (Interlocked.CompareExchange(ref timerCallbackBusy, 1, 0) != 0)
            {
                return;
            }

            try
            {
            TimeSpan ts = DateTime.Now.Subtract(new DateTime(LastMessage));

            // When the gap since LastMessage is past the threshold, the stream is marked down,
            // torn down and reopened; a successful open also requests a resubscription.
            if (ts.Seconds > 3)
            {
                running = false;
                CloseEsaStream();
                OpenEsaStream();
            }
            }
            finally
            {
                Interlocked.Exchange(ref timerCallbackBusy, 0);
            }
        }

        /// <summary>
        /// Opens the esa stream.
        /// </summary>
        public void OpenEsaStream()
        {
            bool lockTaken = false;
            try
            {
                // lockTaken lets the finally block release the monitor only if Enter actually
                // acquired it.
                Monitor.Enter(sslStreamLock, ref lockTaken);
                // Each step runs only if the one before it succeeded, and authenticate counts as
                // success once its request is flushed, not when the server replies.
                if (openStream("stream-api.betfair.com", "betfair.com"))
                {
                    if (startReading())
                    {
                        if (authenticate())
                        {
                            running = true;
                            // Signals the subscription thread, so the current market set is sent
                            // on each newly opened connection.
                            SubscribeToMarketsEvent.Set();
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(sslStreamLock);
            }

            // A failed step can leave a half-built stream behind, so it is torn down after the
            // lock is released; CloseEsaStream takes the lock itself.
            if (!running)
            {
                CloseEsaStream();
            }
        }

        /// <summary>
        /// Closes the esa stream.
        /// </summary>
        public void CloseEsaStream()
        {
            try
            {
                lock(sslStreamLock)
                {
                    // Cleared first, so readers of Running see the stream as down before the
                    // caches are emptied.
                    running = false;

                    foreach (KeyValuePair<string, MarketDataCache> kv in markets)
                    {                        
                        if (kv.Value != null)
                        {
                            // Each cache's own lock is taken inside sslStreamLock; code that locks
                            // in the other order could deadlock against this.
                            lock (kv.Value.LockObject)
                            {
                                kv.Value.ListMarketBookResultChanged = true;
                                kv.Value.ListMarketBookResult = null;
                                kv.Value.MarketPrices = null;
                            }
                        }
                    }

                    if (sslStream != null)
                    {
                        // Disposing the TLS stream also closes the network stream beneath it,
                        // because leaveInnerStreamOpen was false.
                        sslStream.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("StreamManager", "CloseEsaStream()", ex);
            }
        }

        private bool subscribeToOrders()
        {
            return true;
        }

        public void AddMarket(string marketId, IMarketPriceChange market)
        {
            // Refreshing LastMessage makes the timer's gap measure from now.
            LastMessage = DateTime.Now.Ticks;

            // A repeated id gets a fresh empty cache in place of its old one.
            markets[marketId] = new MarketDataCache();

            // A resubscription is requested only while price streaming is on; otherwise the id
            // waits for the next pass.
            if (BetfairAPITask.BetfairPriceStreaming.Value == true)
            {
                SubscribeToMarketsEvent.Set();
            }
        }

        /// <summary>
        /// Removal does not signal the thread, so the server keeps streaming these ids until the
        /// next subscription pass.
        /// </summary>
        public void RemoveMarket(List<string> marketIds)
        {
            foreach(string marketId in marketIds)
            {
                RemoveMarket(marketId);
            }
        }

        public void RemoveMarket(string marketId)
        {
            try
            {
                MarketDataCache cache = null;
                markets.TryRemove(marketId, out cache);
            }
            catch (Exception ex)
            {
                // The connection id is added to the method name so the log shows which connection
                // the failure belongs to.
                string methodName = "RemoveMarket():" + connectionId;
                ErrorManager.LogException("StreamManager", methodName, ex);
            }
        }

        /// <summary>
        /// Validates the server certificate.
        /// </summary>
        private bool ValidateServerCertificate(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // Accepts the certificate only when no policy errors were reported; any error refuses
            // the connection.
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            // Do not allow this client to communicate with unauthenticated servers.
            return false;
        }

        private bool authenticate()
        {
            bool ret = false;
            try
            {
                AuthenticationMessage am = new AuthenticationMessage();
                am.Op = "authentication";
                am.Id = 1;
                am.AppKey = WebClientDelegate.AppKey;
                am.Session = WebClientDelegate.SSOID;

                string json = am.ToJson();
                // Requests are JSON objects, each ended with CRLF.
                sslStream.Write(Encoding.UTF8.GetBytes(json + "\r\n"));
                sslStream.Flush();
                ret = true;
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("StreamManager", "authenticate()", ex);
            }

            return ret;
        }

        private bool openStream(string machineName, string serverName)
        {
            bool ret = false;
            TcpClient tcpClient = null;
            try
            {
                // The connect is synchronous and throws on failure, which the catch turns into
                // false.
                tcpClient = new TcpClient(machineName, 443);

                // To change the internal buffer size of tcpClient, set the ReceiveBufferSize property. The returned value is platform-dependent.
                // If you requested the system to use the default values, the buffer size is set by processing of the socket API layer.
                // If you use Internet applications that transfer large amounts of data over high-speed or long-distance, non-local networks, 
                // you may need to use a larger default buffer size (for at least the client application) for optimal performance. 
                tcpClient.ReceiveBufferSize = 2048 * 1000;

                // To change the receive/send time out of tcpClient, set the ReceiveTimeout and SendTimeout properties.
                tcpClient.ReceiveTimeout = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;
                tcpClient.SendTimeout = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;
                sslStream = new SslStream(
                    tcpClient.GetStream(),
                    false,
                    new RemoteCertificateValidationCallback(ValidateServerCertificate),
                    null
                );

                // The server name must match the name on the server certificate.
                sslStream.AuthenticateAsClient(serverName);
                ret = true;
            }
            catch (Exception)
            {
                // On failure the TCP client is closed and false is returned; the exception is not
                // logged.
                if (tcpClient != null)
                {
                    tcpClient.Close();
                }
            }

            return ret;
        }

        private void WriteMessageNow(RequestMessage requestMessage)
        {
            // A write with the stream down first tries a full open. A successful open also signals
            // the event, so the thread makes one more pass after this write.
            if (!running)
            {
                OpenEsaStream();
            }

            if (running)
            {
                try
                {
                    string json = requestMessage.ToJson();
                    sslStream.Write(Encoding.UTF8.GetBytes(json + "\r\n"));
                    sslStream.Flush();
                }
                catch (Exception ex)
                {
                    // A failed write closes the stream; reopening is left to the timer or to the
                    // next write.
                    ErrorManager.LogException("StreamManager", "WriteMessageNow()", ex);
                    CloseEsaStream();
                }
            }
        }

        private bool startReading()
        {
            bool ret = false;
            try
            {
                streamReader.Start();
                ret = true;
            }
            catch (Exception ex)
            {
                // A reader that fails to start is logged and reported as false, which stops
                // OpenEsaStream before authentication.
                ErrorManager.LogException("StreamManager", "startReading()", ex);
            }

            return ret;
        }

        public void MessageReceived(string message)
        {
            try
            {
                ResponseMessage response = JsonConvert.DeserializeObject<ResponseMessage>(message);

                if (response != null)
                {
                    // The indexer throws KeyNotFoundException for an unknown op and
                    // ArgumentNullException for a null op, and both land in the catch below.
                    opHandlers[response.Op].Process(message);
                }
            }
            catch (Exception ex)
            {
                string methodName = "MessageReceived():" + connectionId;

                // The raw message becomes the text of a wrapping exception, so the log shows which
                // message failed.
                if (message != null)
                {
                    Exception inner = new Exception(message, ex);
                    ErrorManager.LogException("StreamManager", methodName, inner);
                }
                else
                {
                    ErrorManager.LogException("StreamManager", methodName, ex);
                }

                try
                {
                    // The stream is closed but not reopened here; the timer's check or the next
                    // write brings it back.
                    CloseEsaStream();
                }
                catch(Exception) { }
            }
        }

        private void SubscribeToMarkets()
        {
            // WaitOne has no timeout, so the loop lasts for the life of the process and makes one
            // pass per signal.
            while (SubscribeToMarketsEvent.WaitOne())
            {
                MarketSubscriptionMessage msm = new MarketSubscriptionMessage();
                msm.Op = "marketSubscription";
                msm.Id = 5;
                msm.MarketFilter = new MarketFilter();
                msm.MarketFilter.MarketIds = new List<string>();
                msm.HeartbeatMs = 500;
                msm.SegmentationEnabled = true;

                if (!markets.IsEmpty)
                {
                    // Every cached id is sent, with no cap on the count.
                    foreach (string key in markets.Keys)
                    {
                        msm.MarketFilter.MarketIds.Add(key);
                    }

                    msm.MarketDataFilter = new MarketDataFilter();
                    msm.MarketDataFilter.Fields = new List<MarketDataFilter.FieldsEnum>();

                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.EXALLOFFERS);
                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.EXBESTOFFERS);
                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.EXBESTOFFERSDISP);
                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.EXMARKETDEF);
                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.EXLTP);
                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.EXTRADEDVOL);
                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.EXTRADED);
                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.SPTRADED);
                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.SPPROJECTED);
                    msm.MarketDataFilter.LadderLevels = 3;
                }
                else
                {
                    // With no markets, the filter holds the single id "-1" instead of an empty
                    // list, and no data filter is set.
                    msm.MarketFilter.MarketIds.Add("-1");
                }

                // Goes through WriteMessageNow, so a pass made while the stream is down opens it
                // first.
                WriteMessageNow(msm);
            }
        }

        public void Set()
        {
            // The event is static; AddMarket, OpenEsaStream and outside callers use it to request
            // a subscription pass.
            StreamManager.SubscribeToMarketsEvent.Set();
        }
    }
}
