/*
 * Keeps one TLS connection to the stream service open for a set of coupon markets, and
 * resubscribes whenever that set changes. AddMarkets and RemoveMarkets change the set and signal a
 * background thread. That thread writes a subscription for up to 200 market ids, opening and
 * authenticating the connection first when it is down. MessageReceived hands market change
 * messages to a new handler; on any failure it closes the connection and signals the thread again.
 * The running flag, the TLS stream and the market caches are shared between callers, the
 * subscription thread and the reader, and sslStreamLock guards opening and closing.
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
using System.Collections.Generic;
using System.Collections.Concurrent;

using BetfairAPI.ApiNg_Proxy;

namespace BetfairAPI.Esa.Stream
{
    public class CouponStreamManager : IStreamManager
    {
        /// <summary>
        /// The instance is built when the type is first used, and the private constructor starts
        /// the subscription thread, so the first touch of Instance also starts that thread.
        /// </summary>
        private static readonly CouponStreamManager instance = new CouponStreamManager();

        /// <summary>
        /// Maps a market id to its cache. AddMarkets installs an empty cache for each id,
        /// CloseEsaStream clears the cached results, and the keys decide every subscription
        /// message.
        /// </summary>
        private ConcurrentDictionary<string, MarketDataCache> markets = new ConcurrentDictionary<string, MarketDataCache>();
        private static Hashtable certificateErrors = new Hashtable();
        /// <summary>
        /// Volatile because it is written under sslStreamLock but read without a lock by
        /// TimerCallback, WriteMessageNow and the subscription thread.
        /// </summary>
        private volatile bool running = false;

        /// <summary>
        /// Auto-reset event, so several Set calls made before the thread wakes collapse into one
        /// wake-up and one subscription pass, and that pass reads the current keys.
        /// </summary>
        private static AutoResetEvent SubscribeToMarketsEvent = new AutoResetEvent(false);
        private Thread SubscribeToMarketsThread;

        private StreamReader streamReader;
        private SslStream sslStream;
        /// <summary>
        /// Serialises opening and closing, so a teardown cannot dispose the stream while another
        /// thread is still building it.
        /// </summary>
        private object sslStreamLock = new object();

        public static CouponStreamManager Instance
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
        /// <summary>
        /// Tick count of the last activity; it starts at DateTime.MinValue ticks, which is 0, and
        /// AddMarkets refreshes it.
        /// </summary>
        private long lastMessage;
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
        /// Initializes a new instance of the <see cref="CouponStreamManager"/> class.
        /// </summary>
        private CouponStreamManager()
        {
            streamReader = new StreamReader(this);
            DateTime a = DateTime.MinValue;
            LastMessage = a.Ticks;

            // Background thread, so it does not keep the process alive; it blocks on the event
            // until Set is called.
            SubscribeToMarketsThread = new Thread(SubscribeToMarkets);

            SubscribeToMarketsThread.IsBackground = true;

            SubscribeToMarketsThread.Start();
        }

        public void TimerCallback(Object state)
        {
            TimeSpan ts = DateTime.Now.Subtract(new DateTime(LastMessage));
            // Reconnects only when the stream is down, markets are still wanted and the gap since
            // LastMessage exceeds the seconds threshold. It clears leftovers, reopens, then
            // signals a resubscription.
            if (!running && Markets.Count > 0 && ts.Seconds > 3)
            {
                running = false;
                CloseEsaStream();
                OpenEsaStream();
                Set();
            }
        }

        /// <summary>
        /// Opens the esa stream.
        /// </summary>
        public void OpenEsaStream()
        {
            // lockTaken lets the finally block release the monitor only if Enter actually acquired
            // it.
            bool lockTaken = false;
            try
            {
                Monitor.Enter(sslStreamLock, ref lockTaken);
                // Each step runs only if the one before it succeeded, so running becomes true only
                // after the connect and TLS handshake, the reader start and the authentication
                // write all succeed.
                if (openStream("stream-api.betfair.com", "betfair.com"))
                {
                    if (startReading())
                    {
                        // authenticate reports success once the request is written and flushed,
                        // not when the server answers.
                        if (authenticate())
                        {
                            running = true;
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(sslStreamLock);
            }

            // A failed step can leave a half-built stream behind, so it is torn down. This runs
            // after the lock is released, and CloseEsaStream takes the lock itself.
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
                    // Cleared first, so anything reading Running sees the stream as down before
                    // the caches are emptied.
                    running = false;

                    foreach (KeyValuePair<string, MarketDataCache> kv in markets)
                    {
                        if (kv.Value != null)
                        {
                            // Each cache's own lock is taken inside sslStreamLock; other code that
                            // holds a cache lock and then waits for sslStreamLock could deadlock
                            // against this.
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
                        // because openStream passes leaveInnerStreamOpen as false.
                        sslStream.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("CouponStreamManager", "CloseEsaStream()", ex);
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
            // Accepts the certificate only when no policy errors were reported; a name mismatch,
            // chain error or missing certificate refuses the connection.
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
                ErrorManager.LogException("CouponStreamManager", "authenticate()", ex);
            }

            return ret;
        }

        private bool openStream(string machineName, string serverName)
        {
            bool ret = false;
            TcpClient tcpClient = null;
            try
            {
                // The connect is synchronous and throws on failure, and the catch turns that into
                // a false result.
                tcpClient = new TcpClient(machineName, 443);

                // To change the internal buffer size of tcpClient, set the ReceiveBufferSize property. The returned value is platform-dependent.
                // If you requested the system to use the default values, the buffer size is set by processing of the socket API layer.
                // If you use Internet applications that transfer large amounts of data over high-speed or long-distance, non-local networks, 
                // you may need to use a larger default buffer size (for at least the client application) for optimal performance. 
                tcpClient.ReceiveBufferSize = 2048 * 1000;

                // To change the receive/send time out of tcpClient, set the ReceiveTimeout and SendTimeout properties.
                tcpClient.ReceiveTimeout = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;
                tcpClient.SendTimeout = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;
                tcpClient.GetStream();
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
                // On any failure the TCP client is closed and false is returned; the exception is
                // not logged.
                if (tcpClient != null)
                {
                    tcpClient.Close();
                }
            }

            return ret;
        }

        public void AddMarkets(List<string> marketIds)
        {
            // Refreshing LastMessage makes the timer's gap measure from now.
            LastMessage = DateTime.Now.Ticks;

            foreach (string s in marketIds)
            {
                // Indexer assignment replaces the cache of a repeated id with a fresh empty one.
                markets[s] = new MarketDataCache();
            }

            // Wakes the subscription thread, which resends the whole current key set.
            Set();
        }

        public void RemoveMarkets(List<string> marketIds)
        {
            MarketDataCache dummy;
            foreach(string marketId in marketIds)
            {
                // TryRemove ignores ids that are not present.
                markets.TryRemove(marketId, out dummy);
            }

            // The thread then resubscribes the remaining ids, or closes the stream if none remain.
            Set();
        }

        private void WriteMessageNow(RequestMessage requestMessage)
        {
            // A write with the stream down first tries a full open. If that fails, the message is
            // dropped without logging.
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
                    // A failed write closes the stream; nothing here retries or signals again.
                    ErrorManager.LogException("CouponStreamManager", "WriteMessageNow()", ex);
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
                ErrorManager.LogException("CouponStreamManager", "startReading()", ex);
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
                    // Only market change messages are handled, each by a new handler bound to this
                    // manager; all other ops are parsed and ignored.
                    if(response.Op == "mcm")
                    {
                        CouponMarketChangeHandler mc = new CouponMarketChangeHandler(this);
                        mc.Execute(message);
                    }
                }
            }
            catch (Exception)
            {
                // Any parse or handler failure closes the connection and signals the thread, whose
                // next write reopens and resubscribes if markets remain.
                try
                {
                    CloseEsaStream();
                }
                catch(Exception) { }

                Set();
            }
        }

        private void SubscribeToMarkets()
        {
            // WaitOne has no timeout, so the loop lasts for the life of the process and makes one
            // pass per signal.
            while (SubscribeToMarketsEvent.WaitOne())
            {   
                if (!markets.IsEmpty)
                {
                    MarketSubscriptionMessage msm = new MarketSubscriptionMessage();
                    msm.Op = "marketSubscription";
                    msm.Id = 5;
                    msm.MarketFilter = new MarketFilter();
                    msm.MarketFilter.MarketIds = new List<string>();
                    msm.SegmentationEnabled = true;
                    int i = 0;
                    foreach (string key in markets.Keys)
                    {
                        // The check runs before each add, so indexes 0 to 199 are added. With 250
                        // markets, 200 are subscribed, picked in dictionary enumeration order.
                        if (i++ >= 200)
                        {
                            break;
                        }
                        msm.MarketFilter.MarketIds.Add(key);
                    }

                    msm.MarketDataFilter = new MarketDataFilter();
                    msm.MarketDataFilter.Fields = new List<MarketDataFilter.FieldsEnum>();

                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.EXBESTOFFERSDISP);
                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.EXMARKETDEF);
                    msm.MarketDataFilter.Fields.Add(MarketDataFilter.FieldsEnum.EXTRADEDVOL);
                    msm.MarketDataFilter.LadderLevels = 3;

                    WriteMessageNow(msm);
                } else
                {
                    // With no markets left, the connection is closed instead of subscribing.
                    CloseEsaStream();
                }
            }
        }

        public void Set()
        {
            // The event is static; AddMarkets, RemoveMarkets, TimerCallback and MessageReceived
            // all call Set to request a pass.
            CouponStreamManager.SubscribeToMarketsEvent.Set();
        }
    }
}
