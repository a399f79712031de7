/*
 * JSON data classes for sportsbook market details, with a small HTTP client for sportsbook calls.
 * MakeCall builds a fresh request delegate per call and sets its headers from the request's flags
 * and the shared static keys. It sends a POST or a GET, records the server's Date header as a UTC
 * timestamp, and deserializes the JSON reply with Newtonsoft.Json. The underlying WebClient
 * subclass applies the timeout, keep-alive and automatic gzip/deflate decompression to every
 * request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows.Forms;

using Newtonsoft.Json;



namespace BetfairAPI.SportsBook
{
    /// <summary>
    /// Names map one to one to JSON keys through JsonProperty.
    /// </summary>
    public class MarketDetails
    {
        [JsonProperty(PropertyName = "marketId")]
        public String MarketId { get; set; }

        [JsonProperty(PropertyName = "eventId")]
        public String EventId { get; set; }

        [JsonProperty(PropertyName = "marketName")]
        public String MarketName { get; set; }

        [JsonProperty(PropertyName = "marketType")]
        public String MarketType { get; set; }

        [JsonProperty(PropertyName = "marketStatus")]
        public String MarketStatus { get; set; }

        /// <summary>
        /// Parsed as an ISO 8601 date and time through IsoDateTimeConverter.
        /// </summary>
        [JsonProperty(PropertyName = "marketStartTime")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.IsoDateTimeConverter))]
        public DateTime MarketStartTime { get; set; }

        [JsonProperty(PropertyName = "inplay")]
        public Boolean Inplay { get; set; }

        [JsonProperty(PropertyName = "livePriceAvailable")]
        public Boolean LivePriceAvailable { get; set; }

        [JsonProperty(PropertyName = "guaranteedPriceAvailable")]
        public Boolean GuaranteedPriceAvailable { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a null here is left out when serializing, and a JSON null
        /// leaves the property at its default instead of overwriting it.
        /// </summary>
        [JsonProperty(PropertyName = "runnerDetails", NullValueHandling = NullValueHandling.Ignore)]
        public List<RunnerDetails> RunnerDetails { get; set; }

        [JsonProperty(PropertyName = "eachwayAvailable")]
        public Boolean EachwayAvailable { get; set; }

        [JsonProperty(PropertyName = "numberOfPlaces", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<Int32> NumberOfPlaces { get; set; }

        [JsonProperty(PropertyName = "placeFractionNumerator", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<Int32> PlaceFractionNumerator { get; set; }

        [JsonProperty(PropertyName = "placeFractionDenominator", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<Int32> PlaceFractionDenominator { get; set; }

        [JsonProperty(PropertyName = "legTypes", NullValueHandling = NullValueHandling.Ignore)]
        public List<LegType> LegTypes { get; set; }

        [JsonProperty(PropertyName = "linkedMarketId", NullValueHandling = NullValueHandling.Ignore)]
        public String LinkedMarketId { get; set; }

        [JsonProperty(PropertyName = "rule4Deductions", NullValueHandling = NullValueHandling.Ignore)]
        public List<Rule4Deduction> Rule4Deductions { get; set; }
    }

    public class Rule4Deduction
    {
        [JsonProperty(PropertyName = "deduction")]
        public decimal Deduction { get; set; }
       
      	[JsonProperty(PropertyName = "deductionPriceType")]
        public DeductionPriceType DeductionPriceType { get; set; }
       
      	[JsonProperty(PropertyName = "timeFrom", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.IsoDateTimeConverter))]
        public Nullable<DateTime> TimeFrom { get; set; }
       
      	[JsonProperty(PropertyName = "timeTo", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.IsoDateTimeConverter))]
        public Nullable<DateTime> TimeTo { get; set; }
       
      	[JsonProperty(PropertyName = "selectionId", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<Int64> SelectionId { get; set; }
    }

    public class RunnerDetails
    {
        [JsonProperty(PropertyName = "selectionId")]
        public Int64 SelectionId { get; set; }

        [JsonProperty(PropertyName = "selectionName")]
        public String SelectionName { get; set; }

        [JsonProperty(PropertyName = "runnerOrder")]
        public Int32 RunnerOrder { get; set; }

        [JsonProperty(PropertyName = "runnerStatus")]
        public String RunnerStatus { get; set; }

        [JsonProperty(PropertyName = "winRunnerOdds")]
        public SimpleOdds WinRunnerOdds { get; set; }

        [JsonProperty(PropertyName = "eachwayRunnerOdds")]
        public SimpleOdds EachwayRunnerOdds { get; set; }

        [JsonProperty(PropertyName = "handicap", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<decimal> Handicap { get; set; }

        [JsonProperty(PropertyName = "runnerResult", NullValueHandling = NullValueHandling.Ignore)]
        public RunnerResult RunnerResult { get; set; }
    }

    public class SimpleOdds
    {
        [JsonProperty(PropertyName = "decimal")]
        public Decimal Decimal { get; set; }

        [JsonProperty(PropertyName = "numerator")]
        public Int32 Numerator { get; set; }

        [JsonProperty(PropertyName = "denominator")]
        public Int32 Denominator { get; set; }
    }

    public class SportsBookService
    {
       
        /// <summary>
        /// One shared instance. MakeCall holds no fields, so concurrent calls do not share per-call
        /// state through it.
        /// </summary>
        public static readonly SportsBookService Instance = new SportsBookService();
       
        /// <summary>
        /// Each call creates its own client and headers. Network, HTTP and JSON errors are not
        /// caught here and reach the caller.
        /// </summary>
        public TResult MakeCall<TResult>(BetFairSportRequest request)
        {
            WebClientSportsBookDelegate JsonRequest = new WebClientSportsBookDelegate(request.sendAppKey, request.sendAccept, request.jsonContentType, request.Timeout, request.KeepAlive, request.paddyPower);
            String responseString;

            // The comparison is exact and case-sensitive, so any method string other than "POST"
            // goes out as a GET with no body.
            if (request.UrlMethod == "POST")
            {
                responseString = JsonRequest.UploadString(request.Url, request.UrlMethod, request.SerializeObject());
            }
            else
            {
                responseString = JsonRequest.DownloadString(request.Url);
            }

            TResult returnRes = JsonConvert.DeserializeObject<TResult>(responseString);

            JsonRequest = null;

            return returnRes;
        }
    }

    public class WebClientSportsBookDelegate
    {
        /// <summary>
        /// Shared by every instance and read when the constructor builds the headers. Changing them
        /// only affects delegates created afterwards.
        /// </summary>
        public static String BetfairAppKey;
        public static String BetfairSSOID;
        public static String PaddyPowerAppKey;
        public static String PaddyPowerSSOID;

        private DateTime _Timestamp; 
        public DateTime Timestamp 
        { 
            get 
            { 
                return _Timestamp; 
            } 
            set 
            {
            }
        }

        private DecompressWebClientSport webClient;
        
        /// <summary>
        /// Sets the content type to JSON or form-encoded. It then optionally adds Accept and the
        /// application key of the selected provider, and adds X-Authentication only when that
        /// provider's session id is non-null.
        /// </summary>
        public WebClientSportsBookDelegate(Boolean sendAppKey, Boolean sendAccept, Boolean jsonContentType, Int32 Timeout, Boolean KeepAlive, Boolean PaddyPower)
        {
            webClient = new DecompressWebClientSport(Timeout, KeepAlive);
            if(jsonContentType)
            {
                webClient.Headers.Add("Content-Type", "application/json");
            }
            else
            {
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            }
            if(sendAccept)
            {
                webClient.Headers.Add("Accept", "application/json");
            }
            if (sendAppKey)
            {
                // The PaddyPower flag decides which key is sent, and the same flag picks the
                // session id below.
                webClient.Headers.Add("X-Application", (PaddyPower ? PaddyPowerAppKey : BetfairAppKey));
            }
            if (PaddyPower && PaddyPowerSSOID != null)
            {
                webClient.Headers.Add("X-Authentication", PaddyPowerSSOID);
            }
            else if (!PaddyPower && BetfairSSOID != null)
            {
                webClient.Headers.Add("X-Authentication", BetfairSSOID);
            }
        }

        public String UploadString(String address, String method, String data)
        {
            // The call itself is outside the try, so request failures propagate. Only header
            // parsing falls back to the current time.
            String responseString = webClient.UploadString(address, method, data);
            try
            {
                if (webClient.ResponseHeaders.HasKeys())
                {
                    var x = webClient.ResponseHeaders.Get("Date");
                    String format = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.RFC1123Pattern;
                    IFormatProvider culture = System.Globalization.CultureInfo.InvariantCulture;
                    // ParseExact expects the RFC 1123 form. A missing Date header makes Get return
                    // null, so ParseExact throws and the catch uses UtcNow. The ToLocalTime and
                    // ToUniversalTime pair leaves the header's time expressed as UTC.
                    _Timestamp = DateTime.ParseExact(x, format, culture).ToLocalTime();
                    _Timestamp = _Timestamp.ToUniversalTime();
                }
            }
            catch (Exception)
            {
                _Timestamp = DateTime.UtcNow;
            }
            return responseString;
        }

        public String DownloadString(String address)
        {
			// Same as UploadString, but the Date header goes through DateTime.Parse, which
			// converts a GMT-suffixed value to local time before ToUniversalTime turns it back
			// into UTC.
			String responseString = webClient.DownloadString(address);
			
			try
			{
				if (webClient.ResponseHeaders.HasKeys())
				{
					var x = webClient.ResponseHeaders.Get("Date");
					_Timestamp = DateTime.Parse(x).ToUniversalTime();
				}
			}
			catch (Exception )
			{
                _Timestamp = DateTime.UtcNow;
			}
			return responseString;
        }
    }

    /// <summary>
    /// A WebClient whose requests use the given timeout in milliseconds and keep-alive setting. It
    /// decodes gzip or deflate replies automatically and reads text as UTF-8. The field defaults
    /// are always replaced by the constructor.
    /// </summary>
    public class DecompressWebClientSport : WebClient
    {
	      int Timeout = 6000;
	      bool KeepAlive = true;
	
	      public DecompressWebClientSport(int Timeout, Boolean KeepAlive)
	      {
	          this.Timeout = Timeout;
	          this.KeepAlive = KeepAlive;
	          this.Encoding = System.Text.Encoding.UTF8;
	      } 
	
	      protected override WebRequest GetWebRequest(Uri address)
	      {
	          // The settings below exist only on HttpWebRequest, so addresses must be HTTP or
	          // HTTPS.
	          HttpWebRequest Request = (base.GetWebRequest(address) as HttpWebRequest);
	          Request.Timeout = Timeout;
	          Request.KeepAlive = KeepAlive;
	          // Automatic decompression means callers get plain text back even when the server
	          // compresses its reply.
	          Request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
	          return Request;
	      }
    }
}
