/*
 * Process-wide service that sends Betfair HTTP requests and keeps two caches shared between
 * threads. MakeCall and MakeLoginCall each build a WebClientDelegate from the request's flags.
 * They send the serialized body by POST or fetch by GET, deserialize the JSON reply, and stamp it
 * with local send and receive times and the delegate's Timestamp. Each shared dictionary has its
 * own lock object. Clear swaps in fresh dictionaries and fresh locks, and the constructor calls it
 * so neither is null on first use.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace BetfairAPI.ApiNg_Proxy
{
    public class ApiNgService
    {
        // Thread-Safe Singleton Implementation
        public static readonly ApiNgService Instance = new ApiNgService();

        /// <summary>
        /// ListMarketBookResult entries keyed by a long id; read and write it only while holding
        /// TheListMarketBookResultsLock.
        /// </summary>
        public Dictionary<long, ListMarketBookResult> TheListMarketBookResults;
        public object TheListMarketBookResultsLock = new object();

        /// <summary>
        /// As RunnerName reads it, the outer key is a market id string and the inner map goes from
        /// selection id to runner name; guard it with TheNonRunnersLock.
        /// </summary>
        public Dictionary<string, Dictionary<long, string>> TheNonRunners;
        public object TheNonRunnersLock = new object();

        private ApiNgService()
        {
            Clear();
        }

        /// <summary>
        /// A runner's name from its market's catalogue (TheNonRunners, by market id without its
        /// prefix), else its selection id.
        /// </summary>
        public string RunnerName(string marketId, long selectionId)
        {
            // A missing market or missing selection falls back to the id text, so selection 47973
            // yields "47973".
            lock (TheNonRunnersLock)
                return TheNonRunners.TryGetValue(marketId, out Dictionary<long, string> names) && names.TryGetValue(selectionId, out string name) ? name : selectionId.ToString();
        }

        public TResult MakeCall<TResult>(BetFairRequest request) where TResult : BetFairTimestamp
        {
            var webClientDelegate = new WebClientDelegate(request.sendAppKey, request.sendAccept, request.jsonContentType,
                                                          request.Timeout, request.KeepAlive);
            // Both times come from local DateTime.Now, and their difference becomes
            // BetFairTimeSpan, covering the send plus the wait for the whole body.
            var requestTime = DateTime.Now;

            string responseString;

            if (request.UrlMethod == "POST")
            {
                responseString = webClientDelegate.UploadString(request.Url, request.UrlMethod, request.SerializeObject());
            }
            else
            {
                responseString = webClientDelegate.DownloadString(request.Url);
            }

            var responseTime = DateTime.Now;

            // A body that is JSON null gives a null response, which skips the stamping and reaches
            // the caller as null; network errors from the send propagate uncaught.
            var response = JsonConvert.DeserializeObject<TResult>(responseString);

            if (response != null)
            {
                response.RequestTime = requestTime;
                response.ResponseTime = responseTime;
                response.BetfairTime = webClientDelegate.Timestamp;
                response.BetFairTimeSpan = responseTime - requestTime;
            }

            webClientDelegate = null;

            return response;
        }

        public LoginResponse MakeLoginCall(LoginRequest loginRequest)
        {
            var webClientDelegate = new WebClientDelegate(loginRequest.sendAppKey, loginRequest.sendAccept,
                                                          loginRequest.jsonContentType, loginRequest.Timeout, loginRequest.KeepAlive);
            var requestTime = DateTime.Now;

            string responseString = null;
            if (loginRequest.UrlMethod == "POST")
            {
                responseString = webClientDelegate.UploadString(loginRequest.Url, loginRequest.UrlMethod,
                                                                loginRequest.SerializeObject());
            }
            else
            {
                responseString = webClientDelegate.DownloadString(loginRequest.Url);
            }

            var responseTime = DateTime.Now;

            // Occasionally An Awkward Betfair Error May Be Returned
            // Sort Of Firewall Bounce And We Need To Try Again
            try
            {
                var response = JsonConvert.DeserializeObject<LoginResponse>(responseString);

                if (response != null)
                {
                    response.RequestTime = requestTime;
                    response.ResponseTime = responseTime;
                    response.BetfairTime = webClientDelegate.Timestamp;
                    response.BetFairTimeSpan = responseTime - requestTime;
                }

                webClientDelegate = null;

                return response;

            }
            catch (JsonReaderException ex)
            {
                // Only a JSON parse failure lands here. If a body arrived and the delegate saw a
                // RayId, the caller gets a LoginResponse carrying only that id in Cloudflare, so
                // it can tell this bounce apart and retry. Any error while building that response
                // is swallowed, and the parse exception is rethrown.
                try
                {
                    if (responseString != null && webClientDelegate.RayId != null)
                    {
                        var response = new LoginResponse();

                        response.Cloudflare = webClientDelegate.RayId;
                        webClientDelegate = null;

                        return response;
                    }
                }
                catch (Exception)
                {
                }

                webClientDelegate = null;

                throw ex;
            }
        }

        /// <summary>
        /// Replaces both caches and both lock objects with new, empty instances; references taken
        /// before the call still point at the old ones.
        /// </summary>
        public void Clear()
        {
            TheListMarketBookResults = new Dictionary<long, ListMarketBookResult>();
            TheListMarketBookResultsLock = new object();

            TheNonRunners = new Dictionary<string, Dictionary<long, string>>();
            TheNonRunnersLock = new object();
        }
    }
}
