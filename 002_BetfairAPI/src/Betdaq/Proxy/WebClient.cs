using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;

namespace BetfairAPI.Betdaq.Proxy {
    /// <summary>
    /// HTTP client that retries on WebException and carries cookies from each response into later
    /// requests.
    /// </summary>
    class WebClient {
        public WebClient() {
            AllowAutoRedirect = true;
            Timeout = TimeSpan.FromSeconds(10);
            MaxAttempts = 1;
            Cookies = new CookieCollection();
        }

        public bool AllowAutoRedirect { get; set; }
        public TimeSpan Timeout { get; set; }
        public int MaxAttempts { get; set; }

        /// <summary>
        /// Sets the process-wide connection limit, affecting every request in the application, not
        /// only this client.
        /// </summary>
        public int ConcurrentConnections {
            get { return ServicePointManager.DefaultConnectionLimit; }
            set { ServicePointManager.DefaultConnectionLimit = value;  }
        }

        public CookieCollection Cookies { get; private set; }

        /// <summary>
        /// Returns null after MaxAttempts failures; with MaxAttempts of zero or less nothing is
        /// sent. Only WebException is retried, others propagate.
        /// </summary>
        public string Get(string address) {
            int i;
            for (i = 0; i < MaxAttempts; i++) {
                try {
                    return DoGet(address);
                } catch (WebException) { }
            }

            return null;
        }

        public string Post(string address, string data) {
            int i;
            for (i = 0; i < MaxAttempts; i++) {
                try {
                    return DoPost(address, data);
                } catch (WebException) { }
            }

            return null;
        }

        private string DoGet(string address) {
            HttpWebRequest request = GetRequest(address);
            request.Method = "GET";
            return GetResponse(request);
        }

        private string DoPost(string address, string data) {
            byte[] bData = Encoding.UTF8.GetBytes(data);
            HttpWebRequest request = GetRequest(address);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = bData.Length;

            using (Stream stream = request.GetRequestStream()) {
                stream.Write(bData, 0, bData.Length);
            }

            return GetResponse(request);
        }

        protected virtual HttpWebRequest GetRequest(string address) {
            HttpWebRequest o = (HttpWebRequest)WebRequest.Create(address);
            o.AllowAutoRedirect = AllowAutoRedirect;
            o.Timeout = (int)Timeout.TotalMilliseconds;
            o.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            // Each request opens a fresh connection.
            o.KeepAlive = false;

            /* We always set cookies here. If cookies (HttpWebRequest.CookieContainer) is NULL, then
             * the CookieCollection isn't populated with cookies from the response. Equally, I imagine
             * it causes cookies not to be passed with the request. By seeding this with an empty cookie
             * container, we always get cookies in responses with out breaking stuff, and that information
             * can be put back into the CookieCollection
             * 
             * We also add all of the cookies we already have */
            o.CookieContainer = new CookieContainer();
            // Requests only carry cookies already held in Cookies.
            o.CookieContainer.Add(Cookies);
            return o;
        }

        protected virtual string GetResponse(HttpWebRequest request) {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
                /* Add any cookies in the response into the cookie collection */
                Cookies.Add(response.Cookies);
                using (StreamReader reader = new StreamReader(response.GetResponseStream())) {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
