using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace MatchbookAPI
{
    /// <summary>
    /// HTTP verb of a write call.
    /// </summary>
    public enum CallTypes
    {
        POST,
        PUT,
    }

    /// <summary>
    /// REST client of the third exchange. Every call sends the session token in the "session-token" header;
    /// replies are JSON, and an error reply (HTTP 4xx/5xx) is read into the same reply type, whose Errors then
    /// hold the server's messages.
    /// </summary>
    public static class MatchbookApiClient
    {
        /// <summary>Base of the exchange calls; ends with a separator.</summary>
        public static string BaseUrl = "https://api.matchbook.com/edge/rest/";
        /// <summary>Base of the session and lookup calls; ends with a separator.</summary>
        public static string SessionUrl = "https://api.matchbook.com/bpapi/rest/";

        /// <summary>The token of the signed-in session; null when signed out.</summary>
        public static string SessionToken { get; set; }

        private static GetAccount.Account account;

        /// <summary>
        /// The signed-in account, read from the exchange on first use.
        /// </summary>
        public static GetAccount.Account Account
        {
            get
            {
                if (account == null)
                    account = new GetAccount().CallAPI();
                return account;
            }
        }

        /// <summary>
        /// Ends the session (DELETE security/session). Nothing is sent when signed out, and a failed call is
        /// ignored, because this runs while the program closes.
        /// </summary>
        public static void Logout()
        {
            if (SessionToken == null)
                return;
            try
            {
                Send("DELETE", SessionUrl + "security/session", null);
            }
            catch (WebException)
            {
            }
            SessionToken = null;
            account = null;
        }

        /// <summary>
        /// Sends one request and returns the reply body, also for an error status.
        /// </summary>
        internal static string Send(string method, string url, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Accept = "application/json";
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            if (SessionToken != null)
                request.Headers.Add("session-token", SessionToken);
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json";
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// One call of the REST interface whose reply is read into T.
        /// </summary>
        public abstract class MatchbookAPICall<T>
        {
            /// <summary>
            /// Base of the reply types: the error groups the server sends instead of a result.
            /// </summary>
            public class ResponseData
            {
                [JsonProperty(PropertyName = "errors", NullValueHandling = NullValueHandling.Ignore)]
                public List<Error> Errors { get; set; }
            }

            public class Error
            {
                [JsonProperty(PropertyName = "messages", NullValueHandling = NullValueHandling.Ignore)]
                public List<string> Errors { get; set; }
            }

            /// <summary>
            /// A reply holding one page of a longer list.
            /// </summary>
            public class MultiLineResultSet : ResponseData
            {
                [JsonProperty(PropertyName = "total", NullValueHandling = NullValueHandling.Ignore)]
                public int Total { get; set; }
                [JsonProperty(PropertyName = "per-page", NullValueHandling = NullValueHandling.Ignore)]
                public int PerPage { get; set; }
                [JsonProperty(PropertyName = "offset", NullValueHandling = NullValueHandling.Ignore)]
                public int Offset { get; set; }
            }

            private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

            /// <summary>
            /// The path of the call below the base address.
            /// </summary>
            protected abstract string FunctionURL { get; }

            protected virtual string Url
            {
                get { return BaseUrl + FunctionURL; }
            }

            /// <summary>
            /// Adds a query parameter; parameters go out in the order added, escaped.
            /// </summary>
            protected void AddCallParameter(string name, string value)
            {
                parameters.Add(new KeyValuePair<string, string>(name, value));
            }

            protected string UrlWithParameters
            {
                get
                {
                    StringBuilder sb = new StringBuilder(Url);
                    char separator = '?';
                    foreach (KeyValuePair<string, string> p in parameters)
                    {
                        sb.Append(separator).Append(Uri.EscapeDataString(p.Key)).Append('=').Append(Uri.EscapeDataString(p.Value));
                        separator = '&';
                    }
                    return sb.ToString();
                }
            }

            public abstract T CallAPI();

            protected static T Read(string json)
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
        }

        /// <summary>
        /// A GET call.
        /// </summary>
        public abstract class MatchbookReadAPICall<T> : MatchbookAPICall<T>
        {
            public override T CallAPI()
            {
                return Read(Send("GET", UrlWithParameters, null));
            }
        }

        /// <summary>
        /// A POST or PUT call sending TRequest as its JSON body.
        /// </summary>
        public abstract class MatchbookWriteAPICall<TRequest, T> : MatchbookAPICall<T>
        {
            private readonly CallTypes callType;
            private readonly TRequest request;

            protected MatchbookWriteAPICall(CallTypes callType, TRequest request)
            {
                this.callType = callType;
                this.request = request;
            }

            public override T CallAPI()
            {
                return Read(Send(callType.ToString(), UrlWithParameters, JsonConvert.SerializeObject(request)));
            }
        }
    }
}
