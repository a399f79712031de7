// Stands in for the exchange's stream (ESA) on 127.0.0.1, over plain TCP (no TLS): one JSON message a line each
// way. It sends the connection message; answers authentication (the session token of one of its logins; any other
// is refused with the protocol's FAILURE status and the connection closed) and a market subscription by market ids,
// with a full image of each market from the exchange's markets, prices and orders, then the changes as its orders
// trade or its prices change, and heartbeats. Only the messages and fields the program's stream classes send and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    public partial class Exchange
    {
        /// <summary>The stream's check of a session: null for one a login gave, else the protocol's error code.</summary>
        public string StreamSessionError(string session)
        {
            lock (sync) return string.IsNullOrEmpty(session) ? "NO_SESSION" : sessions.ContainsKey(session) ? null : "INVALID_SESSION_INFORMATION";
        }

        static JArray Pairs(IEnumerable<double[]> ladder) => new JArray(ladder.Select(l => new JArray(l[0], Math.Round(l[1], 2))));

        static JArray Levels(IEnumerable<double[]> ladder, int levels) => new JArray(ladder.Take(levels).Select((l, i) => new JArray(i, l[0], Math.Round(l[1], 2))));

        /// <summary>A full image of each of the markets it has, with the fields asked for (the stream's EX_... names).</summary>
        public Dictionary<string, JObject> StreamImages(IEnumerable<string> ids, ICollection<string> fields, int levels)
        {
            lock (sync)
            {
                var images = new Dictionary<string, JObject>();
                foreach (var m in ids.Distinct().Where(markets.ContainsKey).Select(id => markets[id]))
                {
                    var mc = new JObject { ["id"] = m.Id };
                    if (fields.Contains("EX_MARKET_DEF"))
                        mc["marketDefinition"] = new JObject { ["status"] = m.Status, ["betDelay"] = m.InPlay ? m.BetDelay : 0, ["bspMarket"] = m.Bsp, ["inPlay"] = m.InPlay,
                            ["numberOfWinners"] = m.Winners, ["discountAllowed"] = true, ["marketBaseRate"] = 5.0, ["runners"] = new JArray(m.Runners.Select(r =>
                            {
                                var d = new JObject { ["id"] = r.Id, ["sortPriority"] = r.SortPriority, ["status"] = r.Status };
                                if (r.Handicap != 0) d["hc"] = r.Handicap;
                                if (r.AdjustmentFactor != null) d["adjustmentFactor"] = r.AdjustmentFactor;
                                if (r.Status == "REMOVED") d["removalDate"] = loaded;
                                return d;
                            })) };
                    if (fields.Contains("EX_TRADED_VOL")) mc["tv"] = Math.Round(m.Runners.Sum(r => r.TotalMatched), 2);
                    mc["rc"] = new JArray(m.Runners.Select(r =>
                    {
                        var rc = new JObject { ["id"] = r.Id };
                        if (r.Handicap != 0) rc["hc"] = r.Handicap;
                        if (fields.Contains("EX_ALL_OFFERS")) { rc["atb"] = Pairs(r.Back); rc["atl"] = Pairs(r.Lay); }
                        if (fields.Contains("EX_BEST_OFFERS")) { rc["batb"] = Levels(r.Back, levels); rc["batl"] = Levels(r.Lay, levels); }
                        if (fields.Contains("EX_BEST_OFFERS_DISP")) { rc["bdatb"] = Levels(r.Back, levels); rc["bdatl"] = Levels(r.Lay, levels); }
                        if (fields.Contains("EX_TRADED")) rc["trd"] = Pairs(r.Traded.OrderBy(t => t[0]));
                        if (fields.Contains("EX_LTP") && r.LastPriceTraded != null) rc["ltp"] = r.LastPriceTraded;
                        if (fields.Contains("EX_TRADED_VOL")) rc["tv"] = r.TotalMatched;
                        return rc;
                    }));
                    images[m.Id] = mc;
                }
                return images;
            }
        }
    }

    /// <summary>The stream's listener; each connection is served on its own threads.</summary>
    public class StreamServer
    {
        readonly TcpListener listener;
        readonly Exchange exchange;
        readonly List<TcpClient> clients = new List<TcpClient>();
        int connections;

        public StreamServer(int port, Exchange exchange)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.exchange = exchange;
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient c;
                    try { c = listener.AcceptTcpClient(); } catch (Exception) { return; }
                    lock (clients) clients.Add(c);
                    var connection = new Connection(c, exchange, "stand-in-" + Interlocked.Increment(ref connections));
                    new Thread(connection.Read) { IsBackground = true }.Start();
                    new Thread(connection.Publish) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (clients) foreach (var c in clients) c.Close();
        }

        class Connection
        {
            readonly object sync = new object();
            readonly TcpClient client;
            readonly Stream stream;
            readonly Exchange exchange;
            bool open = true, authenticated;
            int subscription;   // the subscription's request id, 0 while there is none
            List<string> ids;
            HashSet<string> fields;
            int levels;
            long heartbeatMs;
            Dictionary<string, JObject> sent;   // the markets as the client now holds them
            DateTime last = DateTime.UtcNow;

            public Connection(TcpClient client, Exchange exchange, string id)
            {
                this.client = client;
                this.exchange = exchange;
                stream = client.GetStream();
                Send(new JObject { ["op"] = "connection", ["connectionId"] = id });
            }

            void Send(JObject message)
            {
                var bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\r\n");
                lock (sync) { stream.Write(bytes, 0, bytes.Length); last = DateTime.UtcNow; }
            }

            void Close()
            {
                open = false;
                client.Close();
            }

            /// <summary>The status reply to a request; a failure closes the connection.</summary>
            void Status(JToken id, string error = null, string text = null)
            {
                var status = new JObject { ["op"] = "status", ["id"] = id, ["statusCode"] = error == null ? "SUCCESS" : "FAILURE", ["connectionClosed"] = error != null };
                if (error != null) { status["errorCode"] = error; status["errorMessage"] = text; }
                Send(status);
                if (error != null) Close();
            }

            JObject Change(string ct, IEnumerable<JObject> markets)
            {
                var mcm = new JObject { ["op"] = "mcm", ["id"] = subscription, ["pt"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
                if (ct != null) mcm["ct"] = ct;
                if (markets != null) mcm["mc"] = new JArray(markets);
                return mcm;
            }

            public void Read()
            {
                try
                {
                    var reader = new StreamReader(stream, Encoding.UTF8);
                    string line;
                    while (open && (line = reader.ReadLine()) != null)
                    {
                        var rq = JObject.Parse(line);
                        switch ((string)rq["op"])
                        {
                            case "authentication":
                                var error = exchange.StreamSessionError((string)rq["session"]);
                                authenticated = error == null;
                                Status(rq["id"], error, error == null ? null : "The session is not one of a login");
                                break;
                            case "marketSubscription":
                                if (!authenticated) { Status(rq["id"], "NOT_AUTHORIZED", "Not authenticated"); break; }
                                lock (sync)
                                {
                                    ids = rq["marketFilter"]?["marketIds"]?.Select(x => (string)x).ToList() ?? new List<string>();
                                    fields = new HashSet<string>(rq["marketDataFilter"]?["fields"]?.Select(x => (string)x) ?? new string[0]);
                                    levels = (int?)rq["marketDataFilter"]?["ladderLevels"] ?? 3;
                                    heartbeatMs = (long?)rq["heartbeatMs"] ?? 5000;
                                    Status(rq["id"]);
                                    subscription = (int)rq["id"];
                                    sent = exchange.StreamImages(ids, fields, levels);
                                    Send(Change("SUB_IMAGE", sent.Values.Select(m => { var image = (JObject)m.DeepClone(); image["img"] = true; return image; })));
                                }
                                break;
                            default:
                                Status(rq["id"], "INVALID_REQUEST", "Not an operation of this stream");
                                break;
                        }
                    }
                }
                catch (Exception) { }   // a line that is no JSON, or the connection gone
                Close();
            }

            /// <summary>Every 100 ms: the changes since the last message, or a heartbeat once heartbeatMs has passed without one.</summary>
            public void Publish()
            {
                try
                {
                    while (open)
                    {
                        Thread.Sleep(100);
                        lock (sync)
                        {
                            if (subscription == 0) continue;
                            var now = exchange.StreamImages(ids, fields, levels);
                            var changes = now.Values.Select(m => Delta(sent[(string)m["id"]], m)).Where(d => d != null).ToList();
                            sent = now;
                            if (changes.Count > 0) Send(Change(null, changes));
                            else if ((DateTime.UtcNow - last).TotalMilliseconds >= heartbeatMs) Send(Change("HEARTBEAT", null));
                        }
                    }
                }
                catch (Exception) { Close(); }
            }

            /// <summary>What changed from one image of a market to the next; null for nothing. A ladder sends only
            /// the entries that differ, and one that has gone with size 0 ([price, 0] or [level, 0, 0]).</summary>
            static JObject Delta(JObject was, JObject now)
            {
                var delta = new JObject { ["id"] = now["id"] };
                foreach (var p in now.Properties().Where(p => p.Name != "id" && p.Name != "rc" && !JToken.DeepEquals(was[p.Name], p.Value)))
                    delta[p.Name] = p.Value;
                var rcs = new JArray();
                foreach (JObject r in now["rc"])
                {
                    var old = was["rc"].OfType<JObject>().First(o => JToken.DeepEquals(o["id"], r["id"]) && JToken.DeepEquals(o["hc"], r["hc"]));
                    var rc = new JObject();
                    foreach (var p in r.Properties().Where(p => !JToken.DeepEquals(old[p.Name], p.Value)))
                    {
                        if (!(p.Value is JArray ladder)) { rc[p.Name] = p.Value; continue; }
                        var before = ((JArray)old[p.Name]).OfType<JArray>().ToList();
                        var changed = new JArray(ladder.Where(e => !before.Any(b => JToken.DeepEquals(b, e))));
                        foreach (var b in before.Where(b => !ladder.Any(e => JToken.DeepEquals(e[0], b[0]))))
                            changed.Add(new JArray(b.Select((v, i) => i == 0 ? v : new JValue(0))));
                        rc[p.Name] = changed;
                    }
                    if (rc.Count == 0) continue;
                    rc.AddFirst(new JProperty("id", r["id"]));
                    if (r["hc"] != null) rc["hc"] = r["hc"];
                    rcs.Add(rc);
                }
                if (rcs.Count > 0) delta["rc"] = rcs;
                return delta.Count > 1 ? delta : null;
            }
        }
    }
}
