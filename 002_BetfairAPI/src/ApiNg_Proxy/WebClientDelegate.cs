/*
 * Wraps a DecompressWebClient whose request headers are fixed at construction. After each call it
 * records the server's Date header as UTC and the CF-Ray header. AppKey and SSOID are static and
 * read only in the constructor, so they must be set before an instance is made. Changing them
 * later does not affect existing instances.
 */
using System;
using System.Net;
using System.Text;

namespace BetfairAPI.ApiNg_Proxy
{
    public class WebClientDelegate
    {

        public static string AppKey;
        public static string SSOID;

        private DateTime timestamp;
        public DateTime Timestamp
        {
            get { return this.timestamp; }
            // Assignments are discarded; the value changes only when a response is processed.
            set { }
        }

        string rayid;
        public string RayId
        {
            get { return this.rayid; }
            set { }
        }

        DecompressWebClient webClient;

        /// <summary>
        /// Content-Type is JSON or form-encoded. Accept and X-Application are added only on
        /// request. X-Authentication is added only while SSOID is non-null.
        /// </summary>
        public WebClientDelegate(bool sendAppKey, bool sendAccept, bool jsonContentType, int Timeout, Boolean KeepAlive)
        {
            webClient = new DecompressWebClient(Timeout, KeepAlive);
            if (jsonContentType)
                webClient.Headers.Add("Content-Type", "application/json");
            else
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            if (sendAccept)
                webClient.Headers.Add("Accept", "application/json");
            if (sendAppKey)
                webClient.Headers.Add("X-Application", AppKey);
            if (SSOID != null)
                webClient.Headers.Add("X-Authentication", SSOID);
        }

        public string UploadString(string address, string method, string data)
        {
            // Failures of the request itself propagate to the caller; the try below guards only
            // the header parsing.
            var result = webClient.UploadString(address, method, data);
            try
            {
                if (webClient.ResponseHeaders.HasKeys())
                {
                    String timestampString = webClient.ResponseHeaders.Get("Date");
                    String format = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.RFC1123Pattern;

                    IFormatProvider iProv = System.Globalization.CultureInfo.InvariantCulture;

                    // The RFC1123 pattern matches 'GMT' as literal text, so the parsed value has
                    // Unspecified kind. ToLocalTime treats it as UTC and shifts it to local time,
                    // and ToUniversalTime shifts it back. The net result is the header's clock
                    // value marked as UTC.
                    this.timestamp = DateTime.ParseExact(timestampString, format, iProv).ToLocalTime();
                    this.timestamp = this.timestamp.ToUniversalTime();
                    try
                    {
                        this.rayid = webClient.ResponseHeaders.Get("CF-Ray");
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception)
            {
                // Reached when the Date header is missing (ParseExact throws on null) or
                // malformed. rayid then keeps whatever value it held before.
                this.timestamp = DateTime.UtcNow;
            }
            return result;
        }

        public string DownloadString(string address)
        {
            var result = webClient.DownloadString(address);
            try
            {
                if (webClient.ResponseHeaders.HasKeys())
                {
                    String timestampString = webClient.ResponseHeaders.Get("Date");
                    // Unlike UploadString, this parses with the current culture. Parse reads the
                    // GMT suffix and returns local time, which ToUniversalTime converts to UTC.
                    this.timestamp = DateTime.Parse(timestampString).ToUniversalTime();

                    try
                    {
                        this.rayid = webClient.ResponseHeaders.Get("CF-Ray");
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception)
            {
                this.timestamp = DateTime.UtcNow;
            }

            return result;
        }

    }
    /// <summary>
    /// Applies the timeout in milliseconds, the keep-alive setting and gzip/deflate decompression
    /// to every request. The constructor always overwrites the field defaults.
    /// </summary>
    public class DecompressWebClient : WebClient
    {
        private int Timeout = 6000;
        private Boolean KeepAlive = true;
        public DecompressWebClient(int Timeout, Boolean KeepAlive) : base()
        {
            this.Timeout = Timeout;
            this.KeepAlive = KeepAlive;

            Encoding = Encoding.UTF8;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            // The cast yields null for non-HTTP addresses, and the next line would then throw, so
            // addresses must be http or https.
            HttpWebRequest request = base.GetWebRequest(address) as HttpWebRequest;
            request.Timeout = Timeout;
            request.KeepAlive = KeepAlive;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            return request;
        }
    }
}
