using System;
using System.Net;

namespace FenleVioUpdate
{
    /// <summary>
    /// The maker's update server: Url is its address (ending in "/"), under which Download/ holds
    /// the data files. serversDown and databaseDown say whether the server can be reached now, so
    /// callers skip their web calls when it cannot.
    /// </summary>
    public class UrlManager
    {
        private static readonly UrlManager instance = new UrlManager();

        public static UrlManager Instance
        {
            get { return instance; }
        }

        public readonly string Url = "https://www.downloads.example/";

        /// <summary>
        /// How long a reachability check may take, in milliseconds.
        /// </summary>
        private const int Timeout = 5000;

        private UrlManager()
        {
        }

        /// <summary>
        /// True when the update server does not answer.
        /// </summary>
        public bool serversDown()
        {
            return !Answers(Url + "Download/Versions.xml");
        }

        /// <summary>
        /// True when the maker's web services (forum, settings) cannot be reached; they live on the
        /// same server.
        /// </summary>
        public bool databaseDown()
        {
            return !Answers(Url);
        }

        /// <summary>
        /// Any HTTP answer, even an error status, means the server is up; no answer within the
        /// timeout means it is down.
        /// </summary>
        private static bool Answers(string address)
        {
            try
            {
                WebRequest request = WebRequest.Create(address);
                request.Timeout = Timeout;
                using (request.GetResponse())
                {
                }
                return true;
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    e.Response.Close();
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
