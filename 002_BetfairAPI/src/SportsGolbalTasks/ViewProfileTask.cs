using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.TaskBase;

namespace BetfairAPI.SportsGolbalTasks
{
    /// <summary>
    /// The account's profile (name, country, currency). Instance is read on first use, and again
    /// on each use until a read has succeeded. BetdaqFlag picks Betdaq, Matchbook or the Betfair
    /// API-NG proxy; the profile comes from the server in simulation mode too.
    /// </summary>
    public class ViewProfileTask : SportsGlobalTask<ViewProfileTask>
    {
        private static readonly object instanceLock = new object();
        private static ViewProfileTask instance;
        private bool succeeded;

        public static ViewProfileTask Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new ViewProfileTask();
                    }
                    if (!instance.succeeded)
                    {
                        instance.ExecuteTask();
                    }
                    return instance;
                }
            }
        }

        private ViewProfileReq Request { get { return base.Request as ViewProfileReq; } }

        public ViewProfileResp Response
        {
            get { return base.Response as ViewProfileResp; }
        }

        /// <summary>First name and surname; empty before a profile has been read.</summary>
        public string FullName
        {
            get { return Response == null ? "" : Response.firstName + " " + Response.surname; }
        }

        protected sealed override int FreeAPIAllowedCallsPerMinute
        {
            get { return 6000; }
        }

        public ViewProfileTask()
            : base(new ViewProfileReq(), BetfairAPITask.BetdaqFlag.Value)
        {
        }

        protected sealed override object MakeAPICall()
        {
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
            {
                return new Betdaq.Proxy.Tasks.ProfileTask().Execute();
            }
            else if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
            {
                return MatchbookAPI.ViewProfile.VeiwProfile(Request);
            }
            else
            {
                return new ApiNg_Proxy.AccountDetailsTask().Execute(Request);
            }
        }

        protected override bool ResponseDataError()
        {
            return !Response.errorCode.Equals(ViewProfileErrorEnum.OK);
        }

        protected override void LogResponseDataError()
        {
            LogResponseDataError(Response.errorCode.ToString(), Response.minorErrorCode);
        }

        protected override void OnSuccess()
        {
            succeeded = true;
        }
    }
}
