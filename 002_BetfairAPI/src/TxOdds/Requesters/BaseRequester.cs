/*
 * Downloads feed text for the requester subclasses and sets SleepAmount, a suggested wait before
 * the next call, from the size of each reply. TimeStamp is only stored here; the subclasses that
 * poll for changes read and update it.
 */
using System;
using System.Net;

namespace BetfairAPI.TxOdds.Requesters
{
    public abstract class BaseRequester
    {
        public int SleepAmount { get; internal set; }
        public long TimeStamp { get; internal set; }

        public BaseRequester()
        {
            SleepAmount = 3;
            TimeStamp = 0;
        }

        protected string getData(string query)
        {
            try
            {
                var wc = new MyWebClient();
                var data = wc.DownloadString(query);
                // A null reply counts as length 1, which gives the minimum wait of 3.
                var length = (data == null) ? 1 : data.Length;
                SleepAmount = sleepAmount(length);
                return data;
            }
            catch (Exception)
            {
                // Any download failure sets a wait of 60 and makes the method return null.
                SleepAmount = 60;
            }
            return null;
        }

        protected int sleepAmount(long length)
        {
            // Both divisions are on longs and truncate: 130000 characters gives 130 / 25 = 5,
            // while 74999 gives 74 / 25 = 2, which is raised to the floor of 3.
            double amount = (length / 1000 / 25);
            amount = Math.Ceiling(amount);
            return (amount > 3) ? (int)amount : 3;
        }
    }

    public class MyWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address) as HttpWebRequest;
            // Lets replies arrive gzip or deflate compressed; they are expanded before
            // DownloadString decodes the text.
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            return request;
        }
    }
}
