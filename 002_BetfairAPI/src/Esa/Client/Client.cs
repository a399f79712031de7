using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.DataTypes;
using BetfairAPI.Esa.Listeners;
using BetfairAPI.Esa.Protocal;
using BetfairAPI.Esa.types;
using Newtonsoft.Json;

namespace BetfairAPI.Esa.Client
{
    /// <summary>
    /// One TLS connection to the stream (a plain one to the server of the StreamAddress setting):
    /// one JSON message a line each way. Requests wait for the status reply with their id; market
    /// changes go to ChangeHandler on the reader thread. It does not reconnect by itself: a lost
    /// connection leaves it DISCONNECTED until Start.
    /// </summary>
    public class Client
    {
        private readonly string host;
        private readonly int port;
        private readonly object startLock = new object();
        private readonly object streamLock = new object();
        private TcpClient tcpClient;
        private System.IO.Stream stream;
        private int lastRequestId;
        private readonly ConcurrentDictionary<int, RequestResponse> requests = new ConcurrentDictionary<int, RequestResponse>();
        private volatile ConnectionStatus status = ConnectionStatus.STOPPED;

        /// <summary>
        /// A stream server used in place of the exchange's (the StreamAddress setting, e.g.
        /// tcp://127.0.0.1:5180/), reached without TLS as a stand-in has no certificate this
        /// machine trusts. Null: the exchange's host over TLS.
        /// </summary>
        public static Uri Address { get; private set; }

        /// <summary>Sets Address; an empty setting leaves the exchange's host.</summary>
        public static void Use(string address)
        {
            Address = string.IsNullOrEmpty(address) ? null : new Uri(address);
        }

        /// <summary>The stream's host for the exchange's endpoint.</summary>
        public static string Host
        {
            get
            {
                // Only NewZealand and Brasil get their own hosts; every other endpoint uses the
                // default host.
                switch (BetfairExchangeManager.EndPoint)
                {
                    case BetfairEndPoint.NewZealand:
                        return "stream-api.betfair.com.au";
                    case BetfairEndPoint.Brasil:
                        return "stream-api.betfair.bet.br";
                    default:
                        return "stream-api.betfair.com";
                }
            }
        }

        public Client(string host, int port)
        {
            this.host = host;
            this.port = port;
            Timeout = TimeSpan.FromSeconds(30);
        }

        /// <summary>
        /// Called with each market change message, on the reader thread.
        /// </summary>
        public Action<ChangeMessage<MarketChange>> ChangeHandler;

        public event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged;

        /// <summary>
        /// How long a request waits for its status reply.
        /// </summary>
        public TimeSpan Timeout { get; set; }

        public ConnectionStatus Status
        {
            get { return status; }
        }

        public string ConnectionId { get; private set; }

        /// <summary>
        /// UTC time of the last message received.
        /// </summary>
        public DateTime LastMessage { get; private set; }

        /// <summary>
        /// Publish time of the last change message, in milliseconds since 1970-01-01 UTC.
        /// </summary>
        public long? PublishTime { get; private set; }

        /// <summary>
        /// Connects and authenticates with the logged-in session, unless already done. Throws
        /// when the server cannot be reached or refuses the session.
        /// </summary>
        public void Start()
        {
            lock (startLock)
            {
                if (status == ConnectionStatus.AUTHENTICATED || status == ConnectionStatus.SUBSCRIBED)
                {
                    return;
                }
                Disconnect();
                Connect();
                try
                {
                    SendRequest(new AuthenticationMessage { Op = "authentication", AppKey = WebClientDelegate.AppKey, Session = WebClientDelegate.SSOID });
                    SetStatus(ConnectionStatus.AUTHENTICATED);
                }
                catch (Exception)
                {
                    Disconnect();
                    throw;
                }
            }
        }

        public void Stop()
        {
            Disconnect();
            SetStatus(ConnectionStatus.STOPPED);
        }

        /// <summary>
        /// Drops the connection; requests still waiting for a reply are cancelled.
        /// </summary>
        public void Disconnect()
        {
            System.IO.Stream stream;
            TcpClient client;
            lock (streamLock)
            {
                stream = this.stream;
                client = tcpClient;
                this.stream = null;
                tcpClient = null;
            }
            if (stream == null)
            {
                return;
            }
            try
            {
                stream.Dispose();
                client.Close();
            }
            catch (Exception) { }
            foreach (int id in requests.Keys)
            {
                RequestResponse request;
                if (requests.TryRemove(id, out request))
                {
                    request.Cancelled();
                }
            }
            SetStatus(ConnectionStatus.DISCONNECTED);
        }

        /// <summary>
        /// Sends the request with the next id and waits for its status. Throws StatusException
        /// for a failure, TimeoutException when no reply comes, and AggregateException when the
        /// connection goes first.
        /// </summary>
        public StatusMessage SendRequest(RequestMessage message)
        {
            int id = Interlocked.Increment(ref lastRequestId);
            message.Id = id;
            RequestResponse request = new RequestResponse(id, message, null);
            requests[id] = request;
            try
            {
                Write(message.ToJson());
                if (!request.Task.Wait(Timeout))
                {
                    throw new TimeoutException("No status for " + message.Op + " request " + id);
                }
            }
            finally
            {
                RequestResponse removed;
                requests.TryRemove(id, out removed);
            }
            if (request.Result.StatusCode != StatusMessage.StatusCodeEnum.SUCCESS)
            {
                throw new StatusException(request.Result);
            }
            if (message is MarketSubscriptionMessage)
            {
                SetStatus(ConnectionStatus.SUBSCRIBED);
            }
            return request.Result;
        }

        private void Connect()
        {
            Uri address = Address;
            TcpClient client = address == null ? new TcpClient(host, port) : new TcpClient(address.Host, address.Port);
            try
            {
                client.ReceiveBufferSize = 2048 * 1000;
                // A read that waits this long ends the connection; the heartbeat asked for on
                // subscription keeps a healthy one well within it.
                client.ReceiveTimeout = (int)Timeout.TotalMilliseconds;
                client.SendTimeout = (int)Timeout.TotalMilliseconds;
                System.IO.Stream stream = client.GetStream();
                if (address == null)
                {
                    SslStream sslStream = new SslStream(stream, false, ValidateServerCertificate, null);
                    sslStream.AuthenticateAsClient(host);
                    stream = sslStream;
                }
                lock (streamLock)
                {
                    tcpClient = client;
                    this.stream = stream;
                }
            }
            catch (Exception)
            {
                client.Close();
                throw;
            }
            ConnectionId = null;
            LastMessage = DateTime.UtcNow;
            SetStatus(ConnectionStatus.CONNECTED);
            Thread reader = new Thread(Read);
            reader.IsBackground = true;
            reader.Start(stream);
        }

        /// <summary>
        /// Any certificate error rejects the server.
        /// </summary>
        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private void Write(string json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json + "\r\n");
            lock (streamLock)
            {
                if (stream == null)
                {
                    throw new IOException("The stream is not connected");
                }
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();
            }
        }

        /// <summary>
        /// Reads lines until the connection ends. A line that cannot be read or applied drops the
        /// connection, as the caches may no longer match the server.
        /// </summary>
        private void Read(object state)
        {
            System.IO.Stream stream = (System.IO.Stream)state;
            try
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    ProcessLine(line);
                }
            }
            catch (Exception ex)
            {
                if (stream == this.stream)
                {
                    ErrorManager.LogException("Client", "Read():" + ConnectionId, ex);
                }
            }
            if (stream == this.stream)
            {
                Disconnect();
            }
        }

        private void ProcessLine(string line)
        {
            LastMessage = DateTime.UtcNow;
            ResponseMessage response = JsonConvert.DeserializeObject<ResponseMessage>(line);
            switch (response.Op)
            {
                case "connection":
                    ConnectionId = JsonConvert.DeserializeObject<ConnectionMessage>(line).ConnectionId;
                    break;
                case "status":
                    StatusMessage statusMessage = JsonConvert.DeserializeObject<StatusMessage>(line);
                    RequestResponse request;
                    if (statusMessage.Id != null && requests.TryGetValue(statusMessage.Id.Value, out request))
                    {
                        request.ProcesStatusMessage(statusMessage);
                    }
                    if (statusMessage.ConnectionClosed == true)
                    {
                        throw new StatusException(statusMessage);
                    }
                    break;
                case "mcm":
                    MarketChangeMessage marketChangeMessage = JsonConvert.DeserializeObject<MarketChangeMessage>(line);
                    if (marketChangeMessage.Pt != null)
                    {
                        PublishTime = marketChangeMessage.Pt;
                    }
                    if (ChangeHandler != null)
                    {
                        ChangeHandler(ChangeMessageFactory.ToChangeMessage(marketChangeMessage));
                    }
                    break;
            }
        }

        private void SetStatus(ConnectionStatus newStatus)
        {
            ConnectionStatus oldStatus = status;
            status = newStatus;
            if (oldStatus != newStatus && ConnectionStatusChanged != null)
            {
                ConnectionStatusChanged(this, new ConnectionStatusEventArgs { Old = oldStatus, New = newStatus, ConnectionID = ConnectionId });
            }
        }
    }
}
