using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace BetfairAPI.TaskBase
{
    /// <summary>
    /// One call to an exchange. ExecuteTask runs it on the caller's thread; ExecuteTaskAsync hands
    /// it to API_Thread_Manager, which runs queued tasks on worker threads, highest priority first.
    /// A call ends in OnSuccess and NotifySuccess, or in NotifyFailure when the call throws, gives
    /// nothing back, or its header or data report an error.
    /// </summary>
    public abstract class BetfairAPITask
    {
        /// <summary>
        /// The exchanges, then the bookmakers the odds matcher can compare with (named by the odds-feed mapping).
        /// Betfair, Betdaq and Matchbook keep the values 0, 1 and 2.
        /// </summary>
        public enum ProductExchange { Betfair, Betdaq, Matchbook, Smarkets, BetfairSports, TxOdds }

        /// <summary>
        /// True for the exchanges (back and lay), false for the bookmakers.
        /// </summary>
        public static bool isExchange(ProductExchange exchange)
        {
            return exchange == ProductExchange.Betfair || exchange == ProductExchange.Betdaq
                || exchange == ProductExchange.Matchbook || exchange == ProductExchange.Smarkets;
        }

        public enum APITaskPriorityEnum { Low, Normal, Medium, High }

        /// <summary>
        /// A task that a RecursiveTask repeats: each round runs a fresh copy made by NewTask.
        /// </summary>
        public interface IRecursiveBetfairAPITask
        {
            BetfairAPITask NewTask { get; }
            APITaskPriorityEnum Priority { get; set; }
        }

        /// <summary>The exchange this build talks to; frmMain's static constructor sets it.</summary>
        public static readonly EnhancedType<ProductExchange> BetdaqFlag = new EnhancedType<ProductExchange>(ProductExchange.Betfair);
        /// <summary>While set, bets, funds and bet lists go to the built-in simulator.</summary>
        public static readonly BOOL TrainingMode = new BOOL(false);
        public static readonly BOOL BetfairPriceStreaming = new BOOL(false);
        public static readonly BOOL BetfairBetStreaming = new BOOL(false);
        public static readonly EnhancedType<string> BetdaqDomain = new EnhancedType<string>();
        /// <summary>Raised on every tick of the thread manager, before queued tasks are started.</summary>
        public static readonly VoidEvent QueueRecursiveCalls = new VoidEvent();
        public static string Locale = "en";
        /// <summary>The culture of the numbers in the exchanges' text data.</summary>
        public static readonly CultureInfo DecompressionCulture = new CultureInfo("en-US");
        public static int OddsRounding = 2;
        /// <summary>Local time less the exchange's time, from the Date of its last answer.</summary>
        public static TimeSpan BetfairTimeDifference = TimeSpan.Zero;

        public readonly VoidEventWithParam<BetfairAPITask> NotifySuccess = new VoidEventWithParam<BetfairAPITask>();
        public readonly VoidEventWithParam<BetfairAPITask> NotifyFailure = new VoidEventWithParam<BetfairAPITask>();
        public readonly APILogEntry APILogEntry = new APILogEntry();
        protected readonly ProductExchange productExchange;

        protected object Request;
        protected object Response;

        public bool Finished { get; private set; }

        /// <summary>True from the moment the task is started or queued until it has ended.</summary>
        public bool Executing { get; private set; }

        /// <summary>The last error the task logged.</summary>
        public string Error
        {
            get { return APILogEntry.ErrorMessage; }
        }

        protected BetfairAPITask(object request, ProductExchange exchange)
        {
            Request = request;
            productExchange = exchange;
        }

        /// <summary>The calls a minute that the exchange's free access allowed for this call.</summary>
        protected virtual int FreeAPIAllowedCallsPerMinute
        {
            get { return 0; }
        }

        protected abstract object MakeAPICall();

        /// <summary>The call made instead of MakeAPICall while TrainingMode is on.</summary>
        protected virtual object MakeSimulationModeAPICall()
        {
            return MakeAPICall();
        }

        protected virtual void PrepareHeader()
        {
        }

        protected virtual bool ResponseHeaderError()
        {
            return false;
        }

        protected virtual bool ResponseDataError()
        {
            return false;
        }

        protected virtual void LogResponseDataError()
        {
            LogResponseDataError("RESPONSE_DATA_ERROR", "");
        }

        protected void LogResponseDataError(string errorMessage, string minorErrorMessage)
        {
            Log(errorMessage, minorErrorMessage);
        }

        protected void LogResponseHeaderError(string errorMessage, string minorErrorMessage)
        {
            Log(errorMessage, minorErrorMessage);
        }

        private void Log(string errorMessage, string minorErrorMessage)
        {
            APILogEntry.ErrorMessage = errorMessage;
            APILogEntry.MinorErrorMessage = minorErrorMessage;
            ApiLogger.LogApiError(GetType().Name, errorMessage, minorErrorMessage);
        }

        protected virtual void OnSuccess()
        {
        }

        /// <summary>
        /// Tells a RecursiveTask that this round is over, so another may start.
        /// </summary>
        protected void MarkFinished()
        {
            Finished = true;
        }

        /// <summary>The session token of the given exchange.</summary>
        protected static string GetSession(ProductExchange exchange)
        {
            return exchange == ProductExchange.Betfair ? ApiNg_Proxy.WebClientDelegate.SSOID : null;
        }

        public void ExecuteTask()
        {
            Executing = true;
            try
            {
                Execute();
            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "ExecuteTask()", e);
                Log(e.GetType().Name, e.Message);
                Report(() => NotifyFailure.TriggerEvent(this));
            }
            finally
            {
                MarkFinished();
                Executing = false;
            }
        }

        public void ExecuteTaskAsync()
        {
            Executing = true;
            if (caller == null) caller = SynchronizationContext.Current ?? windowContext;
            if (caller is System.Windows.Forms.WindowsFormsSynchronizationContext) windowContext = caller;
            API_Thread_Manager.Queue(this);
        }

        /// <summary>
        /// A task queued from a window's thread ends there: OnSuccess and the notifications run
        /// through the SynchronizationContext that thread had, as the windows handling them expect.
        /// One queued from a thread with none (a timer's, a task's) ends on the window thread too.
        /// </summary>
        private SynchronizationContext caller;
        private static SynchronizationContext windowContext;

        private void Report(Action report)
        {
            if (caller == null || caller == SynchronizationContext.Current) report();
            else caller.Send(_ => report(), null);
        }

        /// <summary>The whole task: one call, or several where a subclass splits its request.</summary>
        protected virtual void Execute()
        {
            Call();
        }

        /// <summary>One call with its checks; true when it succeeded.</summary>
        protected bool Call()
        {
            PrepareHeader();
            Response = TrainingMode.Value ? MakeSimulationModeAPICall() : MakeAPICall();
            if (Response == null)
            {
                Log("NO_RESPONSE", "");
            }
            else if (!ResponseHeaderError())
            {
                if (!ResponseDataError())
                {
                    Report(() =>
                    {
                        OnSuccess();
                        NotifySuccess.TriggerEvent(this);
                    });
                    return true;
                }
                LogResponseDataError();
            }
            Report(() => NotifyFailure.TriggerEvent(this));
            return false;
        }

        /// <summary>
        /// Returns the text from after index up to the next separator, and leaves index on that
        /// separator (or past the end). Start with index -1. A backslash before the separator keeps
        /// it in the field; any other backslash (a menu path's "\Soccer\...") stays as it is.
        /// </summary>
        public static string NextField(string data, char separator, ref int index)
        {
            System.Text.StringBuilder field = new System.Text.StringBuilder();
            for (index++; index < data.Length && data[index] != separator; index++)
            {
                if (data[index] == '\\' && index + 1 < data.Length && data[index + 1] == separator)
                {
                    index++;
                }
                field.Append(data[index]);
            }
            return field.ToString();
        }

        public static double ConvertToDouble(string text)
        {
            return string.IsNullOrEmpty(text) ? 0 : double.Parse(text, DecompressionCulture);
        }

        /// <summary>
        /// Runs queued tasks on worker threads, highest priority first and oldest first within a
        /// priority. Weighted tasks together cost at most MaxCostPerSecond in any second.
        /// </summary>
        public static class API_Thread_Manager
        {
            public static int MaxCostPerSecond = 20;
            public static int BetdaqBetsDelay;
            public static int BetdaqPricesDelay;
            public static int HybridCompleteDelay;
            public static bool CompleteAsHybrid;

            private static readonly List<BetfairAPITask> queue = new List<BetfairAPITask>();
            private static readonly Queue<KeyValuePair<DateTime, int>> spent = new Queue<KeyValuePair<DateTime, int>>();
            private static Timer timer;
            private static bool killed;
            private static int ticking;

            /// <summary>Starts the ticks, unless KillTimer has ended them.</summary>
            internal static void Run()
            {
                lock (queue)
                {
                    if (timer == null && !killed) timer = new Timer(Tick, null, 50, 50);
                }
            }

            internal static void Queue(BetfairAPITask task)
            {
                Run();
                lock (queue)
                {
                    int i = 0;
                    while (i < queue.Count && Priority(queue[i]) >= Priority(task)) i++;
                    queue.Insert(i, task);
                }
                Dispatch();
            }

            private static APITaskPriorityEnum Priority(BetfairAPITask task)
            {
                return task is SportsExchangeWeightedTask weighted ? weighted.Priority : APITaskPriorityEnum.High;
            }

            private static void Tick(object state)
            {
                if (Interlocked.Exchange(ref ticking, 1) == 1) return;
                try
                {
                    QueueRecursiveCalls.TriggerEvent();
                    RecursiveTask.QueueDue();
                    Dispatch();
                }
                catch (Exception e)
                {
                    ErrorManager.LogException("API_Thread_Manager", "Tick()", e);
                }
                finally
                {
                    ticking = 0;
                }
            }

            private static void Dispatch()
            {
                lock (queue)
                {
                    DateTime now = DateTime.Now;
                    int cost = 0;
                    while (spent.Count > 0 && (now - spent.Peek().Key).TotalMilliseconds >= 1000) spent.Dequeue();
                    foreach (KeyValuePair<DateTime, int> item in spent) cost += item.Value;
                    for (int i = 0; i < queue.Count; i++)
                    {
                        BetfairAPITask task = queue[i];
                        int weight = task is SportsExchangeWeightedTask w ? w.Weight : 0;
                        if (weight > 0 && cost + weight > MaxCostPerSecond) continue;
                        cost += weight;
                        if (weight > 0) spent.Enqueue(new KeyValuePair<DateTime, int>(now, weight));
                        queue.RemoveAt(i--);
                        ThreadPool.QueueUserWorkItem(_ => task.ExecuteTask());
                    }
                }
            }

            /// <summary>Stops the ticks at exit; queued tasks no longer start.</summary>
            public static void KillTimer()
            {
                lock (queue)
                {
                    killed = true;
                    if (timer != null) timer.Dispose();
                    queue.Clear();
                }
            }
        }

        /// <summary>
        /// Repeats a task while started: a new copy of DefinitionTask is queued once MinimumInterval
        /// ms have passed since the last one started, while fewer than MaximumParrallelTasks are
        /// unfinished.
        /// </summary>
        public class RecursiveTask
        {
            /// <summary>While set, no repeated task is queued.</summary>
            public static bool SuspendRefresh = false;
            private static readonly List<RecursiveTask> started = new List<RecursiveTask>();

            public readonly IRecursiveBetfairAPITask DefinitionTask;
            public int MinimumInterval;
            public int MaximumParrallelTasks;
            private readonly List<BetfairAPITask> running = new List<BetfairAPITask>();
            private DateTime lastStart = DateTime.MinValue;
            private SynchronizationContext context;

            public RecursiveTask(IRecursiveBetfairAPITask definitionTask, int minimumInterval, int maximumParrallelTasks)
            {
                DefinitionTask = definitionTask;
                MinimumInterval = minimumInterval;
                MaximumParrallelTasks = maximumParrallelTasks;
            }

            /// <summary>Starts the rounds; each ends on the thread that started them (see ExecuteTaskAsync).</summary>
            public void Start()
            {
                context = SynchronizationContext.Current ?? context;
                API_Thread_Manager.Run();
                lock (started)
                {
                    if (!started.Contains(this)) started.Add(this);
                }
            }

            public void Stop()
            {
                lock (started)
                {
                    started.Remove(this);
                }
            }

            /// <summary>Queues a round now, whatever the interval.</summary>
            public void ExecuteNow()
            {
                lock (running)
                {
                    QueueRound();
                }
            }

            private void QueueRound()
            {
                BetfairAPITask task = DefinitionTask.NewTask;
                if (task is IRecursiveBetfairAPITask copy) copy.Priority = DefinitionTask.Priority;
                running.Add(task);
                lastStart = DateTime.Now;
                task.caller = context;
                task.ExecuteTaskAsync();
            }

            internal static void QueueDue()
            {
                if (SuspendRefresh) return;
                RecursiveTask[] due;
                lock (started)
                {
                    due = started.ToArray();
                }
                foreach (RecursiveTask recursive in due)
                {
                    lock (recursive.running)
                    {
                        recursive.running.RemoveAll(t => t.Finished);
                        if (recursive.running.Count < Math.Max(1, recursive.MaximumParrallelTasks)
                            && (DateTime.Now - recursive.lastStart).TotalMilliseconds >= recursive.MinimumInterval)
                        {
                            recursive.QueueRound();
                        }
                    }
                }
            }
        }
    }

    /// <summary>The last error a task logged.</summary>
    public class APILogEntry
    {
        public string ErrorMessage = "";
        public string MinorErrorMessage = "";
    }
}
