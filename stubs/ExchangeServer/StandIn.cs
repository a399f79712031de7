// Stands in, on 127.0.0.1 only, for the web servers the program calls: the exchange (identity, API-NG JSON-RPC,
// navigation menu; see Exchange.cs) and the maker's services: the update server's Download/ files, the
// forum's sign-in (LoginNg/LinkNg/LogoutNg), the settings and cloud upload/download and the subscription
// portal. URLs keep their paths; only scheme and host become http://127.0.0.1:PORT. With a stream port it also
// serves the exchange's stream there (Stream.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    public class StandIn
    {
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        readonly HttpListener listener = new HttpListener();
        readonly string filesFolder;
        readonly StreamServer stream;
        readonly ConcurrentDictionary<string, string> forumLinked = new ConcurrentDictionary<string, string>();   // forum id -> name
        readonly ConcurrentDictionary<string, string> forumSessions = new ConcurrentDictionary<string, string>(); // session id -> forum id
        readonly ConcurrentDictionary<string, byte[]> supportUploads = new ConcurrentDictionary<string, byte[]>(); // clientId -> zip
        readonly ConcurrentDictionary<string, byte[]> cloud = new ConcurrentDictionary<string, byte[]>();          // vendorClientId or share code -> zip
        long forumSessionId = 1000;

        public Exchange Exchange { get; }

        /// <param name="filesFolder">the update server's files (Versions.xml, Bulk.xml.gz, Icon.xml.gz, xl.dat); null serves none</param>
        /// <param name="dataFile">markets and accounts; null takes exchange.json beside this assembly</param>
        /// <param name="streamPort">the stream's port on 127.0.0.1; 0 serves no stream</param>
        public StandIn(int port, string filesFolder = null, string dataFile = null, int streamPort = 0)
        {
            this.filesFolder = filesFolder;
            Exchange = new Exchange(dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "exchange.json"));
            if (streamPort != 0) stream = new StreamServer(streamPort, Exchange);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>Test hook only: see Exchange.GrantSubscription.</summary>
        public void GrantSubscription(string vendorClientId, string token, DateTime expiryUtc) => Exchange.GrantSubscription(vendorClientId, token, expiryUtc);

        public void Start()
        {
            listener.Start();
            stream?.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    try { c = listener.GetContext(); } catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(c));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
            stream?.Stop();
        }

        public static void Main(string[] args)
        {
            int port = 0;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: ExchangeServer.exe <port> [<files folder> [<stream port>]]");
                Environment.Exit(2);
            }
            int streamPort = args.Length > 2 ? int.Parse(args[2]) : 0;
            new StandIn(port, args.Length > 1 ? args[1] : null, null, streamPort).Start();
            Console.WriteLine("Exchange stand-in listening on http://127.0.0.1:" + port + "/" + (streamPort != 0 ? ", its stream on tcp://127.0.0.1:" + streamPort + "/" : ""));
            Thread.Sleep(Timeout.Infinite);
        }

        void Handle(HttpListenerContext c)
        {
            var res = c.Response;
            try
            {
                var body = new MemoryStream();
                c.Request.InputStream.CopyTo(body);
                string type = "application/json";
                int status = 200;
                byte[] reply = Route(c.Request, c.Request.Url.AbsolutePath, body.ToArray(), ref status, ref type);
                if ((c.Request.Headers["Accept-Encoding"] ?? "").Contains("gzip"))
                {
                    var z = new MemoryStream();
                    using (var g = new GZipStream(z, CompressionMode.Compress)) g.Write(reply, 0, reply.Length);
                    reply = z.ToArray();
                    res.AddHeader("Content-Encoding", "gzip");
                }
                res.StatusCode = status;
                res.ContentType = type;
                res.Headers["Date"] = DateTime.UtcNow.ToString("r");
                res.ContentLength64 = reply.Length;
                res.OutputStream.Write(reply, 0, reply.Length);
            }
            catch (Exception e)
            {
                try { res.StatusCode = 500; var b = Encoding.UTF8.GetBytes(e.Message); res.OutputStream.Write(b, 0, b.Length); } catch (Exception) { }
            }
            finally { try { res.Close(); } catch (Exception) { } }
        }

        static byte[] Text(string s) => Encoding.UTF8.GetBytes(s);

        static byte[] Json(JToken t)
        {
            if (t is JContainer c)   // null fields are left out, as the program's classes write them
                foreach (var p in c.Descendants().OfType<JProperty>().Where(p => p.Value is JValue v && v.Value == null).ToList()) p.Remove();
            return Text(t.ToString(Formatting.None));
        }

        static NameValueCollection Form(byte[] body) => HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));

        byte[] Route(HttpListenerRequest req, string path, byte[] body, ref int status, ref string type)
        {
            string appKey = req.Headers["X-Application"], token = req.Headers["X-Authentication"];
            switch (path)
            {
                case "/api/login":
                    var f = Form(body);
                    return Json(Exchange.Login(f["username"] ?? req.QueryString["username"], f["password"] ?? req.QueryString["password"], appKey));
                case "/api/keepAlive": return Json(Exchange.Session(token, appKey, false));
                case "/api/logout": return Json(Exchange.Session(token, appKey, true));
                case "/exchange/betting/json-rpc/v1":
                case "/exchange/account/json-rpc/v1":
                case "/exchange/scores/json-rpc/v1":
                    return Json(JsonRpc(path.Split('/')[2], body, token));
            }
            if (Regex.IsMatch(path, "^/exchange/betting/rest/v1/[^/]+/navigation/menu\\.json$")) return Json(Exchange.Menu());

            type = "text/plain; charset=utf-8";
            switch (path)
            {
                case "/app/LoginNg.php":   // linked id: "<support content flag 0/1><session id>|<name>"; otherwise the forum asks to register
                    var id = Form(body)["id"] ?? "";
                    return Text(forumLinked.TryGetValue(id, out var name) ? "0" + NewForumSession(id) + "|" + name : "ACCOUNT_NOT_ASSIGNED");
                case "/app/LinkNg.php":    // registration links the id: "<session id>|<name>"
                    var link = Form(body);
                    var linkId = link["id"] ?? "";
                    forumLinked[linkId] = (link["firstname"] ?? "").Trim();
                    return Text(NewForumSession(linkId) + "|" + forumLinked[linkId]);
                case "/app/LogoutNg.php":
                    var lo = Form(body);
                    return Text(forumSessions.TryGetValue(lo["sessionID"] ?? "", out var owner) && owner == lo["id"] && forumSessions.TryRemove(lo["sessionID"], out _) ? "OK" : "NO_SESSION");
                case "/app/SettingsUploadNg.php":
                    supportUploads[req.Headers["clientId"] ?? ""] = FilePart(req, body);
                    return Text("OK");
                case "/app/CloudUploadNg.php":     // a shared profile is also found by its code: the double MD5 of the upper-cased client id
                    var sharer = HttpUtility.UrlDecode(req.Headers["vendorClientId"] ?? "");
                    cloud[sharer] = cloud[DoubleMD5(sharer.ToUpperInvariant())] = FilePart(req, body);
                    return Text("OK");
                case "/app/CloudDownloadNg.php":   // empty body: nothing stored for this client
                    type = "application/zip";
                    return cloud.TryGetValue(req.QueryString["vendorClientId"] ?? "", out var zip) ? zip : new byte[0];
                case "/Subscriptions/portal.php":
                    type = "text/html; charset=utf-8";
                    var who = Form(body)["vendorClientId"] ?? "";
                    var until = Exchange.ActiveSubscription(who);
                    return Text("<html><body><p>Client " + HttpUtility.HtmlEncode(who) + ": " + (until == null ? "no active subscription" : "subscribed until "
                        + until.Value.ToString("yyyy-MM-dd HH:mm") + " UTC") + ". Payments are not taken here.</p></body></html>");
            }
            if (path.StartsWith("/feeds_images/") || path.StartsWith("/LoadRunnerInfoChartAction/"))   // silks and runner charts: blank placeholders of their size
            {
                type = "image/png";
                using (var silk = path.StartsWith("/feeds_images/") ? new System.Drawing.Bitmap(34, 25) : new System.Drawing.Bitmap(270, 160))
                using (var png = new MemoryStream())
                {
                    using (var g = System.Drawing.Graphics.FromImage(silk)) g.Clear(System.Drawing.Color.White);
                    silk.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                    return png.ToArray();
                }
            }
            if (path.StartsWith("/Download/"))
            {
                var file = filesFolder == null ? null : Path.Combine(filesFolder, Path.GetFileName(HttpUtility.UrlDecode(path.Substring(10))));
                if (file != null && File.Exists(file)) { type = "application/octet-stream"; return File.ReadAllBytes(file); }
            }
            status = 404;
            return Text("Not found");
        }

        static string DoubleMD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                for (int i = 0; i < 2; i++) text = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            return text;
        }

        string NewForumSession(string id)
        {
            var s = Interlocked.Increment(ref forumSessionId).ToString();
            forumSessions[s] = id;
            return s;
        }

        JObject JsonRpc(string service, byte[] body, string token)
        {
            var reply = new JObject { ["jsonrpc"] = "2.0" };
            JObject rq = null;
            try
            {
                rq = JObject.Parse(Encoding.UTF8.GetString(body));
                reply["result"] = Exchange.Call(service, (string)rq["method"], rq["params"] as JObject ?? new JObject(), token);
            }
            catch (ApiError e)
            {
                string name = service == "account" ? "AccountAPINGException" : "APINGException";
                var data = new JObject { ["exceptionname"] = name };
                data[name] = new JObject
                    { ["errorCode"] = e.Message, ["errorDetails"] = e.Message, ["requestUUID"] = Guid.NewGuid().ToString() };
                reply["error"] = e.RpcCode == -32099 ? new JObject { ["code"] = e.RpcCode, ["message"] = e.Message, ["data"] = data }
                                                     : new JObject { ["code"] = e.RpcCode, ["message"] = e.Message };
            }
            catch (Exception e) when (e is JsonException || e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                reply["error"] = new JObject { ["code"] = rq == null ? -32700 : -32602, ["message"] = rq == null ? "Parse error" : "Invalid params: " + e.Message };
            }
            reply["id"] = rq?["id"];
            return reply;
        }

        /// <summary>The file of a multipart/form-data upload (what WebClient.UploadFile sends), or the raw body.</summary>
        static byte[] FilePart(HttpListenerRequest req, byte[] body)
        {
            var m = Regex.Match(req.ContentType ?? "", "boundary=\"?([^\";]+)");
            if (!m.Success) return body;
            string s = Latin1.GetString(body), boundary = "--" + m.Groups[1].Value;
            int start = s.IndexOf("\r\n\r\n", Math.Max(0, s.IndexOf(boundary, StringComparison.Ordinal)), StringComparison.Ordinal) + 4;
            int end = s.IndexOf("\r\n" + boundary, start, StringComparison.Ordinal);
            return start < 4 || end < 0 ? body : Latin1.GetBytes(s.Substring(start, end - start));
        }
    }
}
