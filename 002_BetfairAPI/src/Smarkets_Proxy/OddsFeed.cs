/*
 * Downloads the gzip-compressed XML odds feed, deserializes it, and runs the event-type pass and
 * then the hierarchy pass with one shared start time. When the load succeeds it raises
 * LoadCompleted. Login answers with a fixed successful response and triggers a load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using BetfairAPI.Betfair.Sports.Global;
using System.IO.Compression;

namespace BetfairAPI.Smarkets_Proxy
{
    /// <summary>
    /// The XmlSerializer maps the root "odds" element to this class and each "event" child element
    /// to an entry in Events.
    /// </summary>
    [XmlRoot("odds")]
    public class OddsFeed
    {
        [XmlAttribute("timestamp")]
        public DateTime Timestamp;

        [XmlElement("event")]
        public List<OddsFeed_Event> Events;

        public static readonly VoidEvent LoadCompleted = new VoidEvent();

        /// <summary>
        /// Returns false on any exception, including one thrown during the update passes, and only
        /// raises LoadCompleted on success.
        /// </summary>
        public static bool Load()
        {
            try
            {
                WebClient client = new WebClient();
                Stream responseStream = client.OpenRead("http://odds.smarkets.com/oddsfeed.xml.gz?affiliate_key=YOUR_AFFILIATE_KEY");
                GZipStream gZipStream = new GZipStream(responseStream, CompressionMode.Decompress);
                StreamReader responseReader = new StreamReader(gZipStream, true);
                XmlSerializer serializer = new XmlSerializer(typeof(OddsFeed));
                OddsFeed Feed = (OddsFeed)serializer.Deserialize(responseReader);

                responseReader.Close();

                // The start time is taken after the download, so only lookups made during the two
                // passes below count as live.
                DateTime UpdateStart = DateTime.Now;
                EventType.UpdateEventTypes(Feed, UpdateStart);
                EventHierarchy.UpdateEventHierarchies(Feed, UpdateStart);

                responseReader.Dispose();
                responseStream.Dispose();
                gZipStream.Dispose();
                client.Dispose();

                LoadCompleted.TriggerEvent();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Does not read LoginReq. Every call succeeds with a fixed session token and currency, and
        /// the result of the feed load is ignored.
        /// </summary>
        public static BetfairAPI.Betfair.Sports.Global.LoginResp Login(BetfairAPI.Betfair.Sports.Global.LoginReq LoginReq)
        {
            LoginResp LoginResp = new LoginResp
            {
                errorCode = global::BetfairAPI.Betfair.Sports.Global.LoginErrorEnum.OK,
                currency = "GBP",
                minorErrorCode = "",
                ngErrorCode = ""
            };

            LoginResp.header = new global::BetfairAPI.Betfair.Sports.Global.APIResponseHeader
            {
                timestamp = DateTime.Now,
                sessionToken = "XXX",
                errorCode = global::BetfairAPI.Betfair.Sports.Global.APIErrorEnum.OK,
                minorErrorCode = ""
            };

            Load();

            return LoginResp;
        }
    }
}
