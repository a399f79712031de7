/*
 * Checks the task base classes through small subclasses whose API calls return answers chosen by
 * each test. Each task must end in exactly one success or failure, and training mode must take the
 * simulator call instead of the server. Tasks queued from a timer thread must still finish on the
 * window thread, polled tasks must stop when told, and queued calls must keep priority order under
 * a cost limit. Field parsing and key equality are checked too. Poll and Weighted keep their
 * counters in static fields, so the counts carry over between instances and are read by the tests
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using Xunit;

namespace FenleVio.Tests
{
    public class TaskTests
    {
        /// <summary>A call whose answer and simulator answer the test chooses.</summary>
        private class FundsCall : SportsExchangeTask
        {
            /// <summary>
            /// ServerCalls and SimulatorCalls show which path ExecuteTask took; Successes counts
            /// OnSuccess runs.
            /// </summary>
            public int ServerCalls, SimulatorCalls, Successes;
            /// <summary>
            /// Both call paths return this object, so setting an error code or null here drives the
            /// failure path.
            /// </summary>
            public object Answer = new GetAccountFundsResp { errorCode = GetAccountFundsErrorEnum.OK };

            public FundsCall() : base(BettingExchangeType.UK, new GetAccountFundsReq(), ProductExchange.Betfair) { }

            protected override object MakeAPICall() { ServerCalls++; return Answer; }
            protected override object MakeSimulationModeAPICall() { SimulatorCalls++; return Answer; }
            /// <summary>
            /// A non-OK code makes the task fail; the test shows the log entry then reads
            /// RESPONSE_DATA_ERROR.
            /// </summary>
            protected override bool ResponseDataError() { return ((GetAccountFundsResp)Response).errorCode != GetAccountFundsErrorEnum.OK; }
            protected override void OnSuccess() { Successes++; }
        }

        [Fact]
        public void ATaskEndsInSuccessOrFailureOnce()
        {
            FundsCall good = new FundsCall();
            int notified = 0, failed = 0;
            good.NotifySuccess.EventHandlers += task => notified++;
            good.NotifyFailure.EventHandlers += task => failed++;
            good.ExecuteTask();
            Assert.Equal(1, good.Successes);
            Assert.Equal(1, notified);
            Assert.Equal(0, failed);
            // Finished is set once the task has ended, after the success handlers have run.
            Assert.True(good.Finished);

            FundsCall bad = new FundsCall { Answer = new GetAccountFundsResp { errorCode = GetAccountFundsErrorEnum.API_ERROR } };
            bad.NotifyFailure.EventHandlers += task => failed++;
            bad.ExecuteTask();
            Assert.Equal(0, bad.Successes);
            Assert.Equal(1, failed);
            Assert.Equal("RESPONSE_DATA_ERROR", bad.APILogEntry.ErrorMessage);

            // A null answer also fails; failed is shared by both tasks, so it goes from 1 to 2.
            FundsCall none = new FundsCall { Answer = null };
            none.NotifyFailure.EventHandlers += task => failed++;
            none.ExecuteTask();
            Assert.Equal(2, failed);
        }

        /// <summary>The API-NG funds call with the exchange's reply chosen by the test.</summary>
        private class FundsReply : BetfairAPI.ApiNg_Proxy.AccountFundsTask
        {
            public FundsReply() : base(BettingExchangeType.UK) { }

            /// <summary>
            /// Exposes the protected convertResponse so a hand-built reply can be converted without
            /// a network call.
            /// </summary>
            public GetAccountFundsResp Convert(BetfairAPI.ApiNg_Proxy.AccountFundsResult reply) { return convertResponse(reply); }
        }

        [Fact]
        public void AFundsReplyWithAnErrorIsAnErrorNotAZeroBalance()
        {
            GetAccountFundsResp answer = new FundsReply().Convert(new BetfairAPI.ApiNg_Proxy.AccountFundsResult
            {
                Error = new BetfairAPI.ApiNg_Proxy.BetFairError { Code = "-32099", Message = "INVALID_SESSION_INFORMATION" }
            });
            // A reply carrying an error must become API_ERROR with the error message in
            // ngErrorCode, not an OK answer with a zero balance.
            Assert.Equal(GetAccountFundsErrorEnum.API_ERROR, answer.errorCode);
            Assert.Equal("INVALID_SESSION_INFORMATION", answer.ngErrorCode);
        }

        [Fact]
        public void ATaskEndsOnTheWindowThreadAlsoWhereATimerQueuedIt()
        {
            // The test's thread as the program's window thread is.
            SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            int window = Thread.CurrentThread.ManagedThreadId;
            FundsCall fromWindow = new FundsCall(), fromTimer = new FundsCall();
            int? windowTaskEndedOn = null, timerTaskEndedOn = null;
            fromWindow.NotifySuccess.EventHandlers += task => windowTaskEndedOn = Thread.CurrentThread.ManagedThreadId;
            fromTimer.NotifySuccess.EventHandlers += task => timerTaskEndedOn = Thread.CurrentThread.ManagedThreadId;
            fromWindow.ExecuteTaskAsync();
            // The timer callback runs once on a pool thread (due 0, period Infinite), so fromTimer
            // is queued from another thread; its success handler must still report the test
            // thread's id.
            using (new Timer(state => fromTimer.ExecuteTaskAsync(), null, 0, Timeout.Infinite))
            {
                ControlsTests.WaitFor(() => windowTaskEndedOn != null && timerTaskEndedOn != null);
            }
            Assert.Equal(window, windowTaskEndedOn);
            Assert.Equal(window, timerTaskEndedOn);
        }

        [Fact]
        public void TrainingModeTakesTheSimulatorCall()
        {
            FundsCall call = new FundsCall();
            try
            {
                // Reset in finally, so a failing call cannot leave training mode on; the second
                // ExecuteTask below then reaches the server path.
                BetfairAPITask.TrainingMode.Value = true;
                call.ExecuteTask();
            }
            finally
            {
                BetfairAPITask.TrainingMode.Value = false;
            }
            Assert.Equal(1, call.SimulatorCalls);
            Assert.Equal(0, call.ServerCalls);
            call.ExecuteTask();
            Assert.Equal(1, call.ServerCalls);
        }

        /// <summary>A polled call that counts its rounds.</summary>
        private class Poll : SportsExchangeMarketWeightedRecursiveTask
        {
            /// <summary>
            /// Static and raised with Interlocked, because rounds run on worker threads and each
            /// round is a new Poll instance.
            /// </summary>
            public static int Rounds;

            public Poll() : base(new MarketKey(BettingExchangeType.UK, 1), new GetAccountFundsReq(), APITaskPriorityEnum.High, ProductExchange.Betfair) { }

            /// <summary>
            /// Each round runs a fresh Poll returned here.
            /// </summary>
            public override BetfairAPITask NewTask { get { return new Poll(); } }
            protected override object MakeAPICall() { Interlocked.Increment(ref Rounds); return new object(); }
        }

        [Fact]
        public void ARecursiveTaskRepeatsUntilStopped()
        {
            // Over 1.5 seconds the count must land in the wide range 3 to 16 to allow for thread
            // scheduling; after Stop and a 300 ms pause for any round still running, it must not
            // grow over another 500 ms.
            BetfairAPITask.RecursiveTask polling = new BetfairAPITask.RecursiveTask(new Poll(), 100, 1);
            polling.Start();
            Thread.Sleep(1500);
            polling.Stop();
            Thread.Sleep(300);
            int rounds = Poll.Rounds;
            Assert.InRange(rounds, 3, 16);
            Thread.Sleep(500);
            Assert.Equal(rounds, Poll.Rounds);
        }

        /// <summary>A weighted call that notes the order the calls ran in.</summary>
        private class Weighted : SportsExchangeMarketWeightedRecursiveTask
        {
            /// <summary>
            /// Static and locked, because the calls run on worker threads and append as each one
            /// runs.
            /// </summary>
            public static readonly List<string> Ran = new List<string>();
            private readonly string name;

            public Weighted(string name, APITaskPriorityEnum priority) : base(new MarketKey(BettingExchangeType.UK, 2), new GetAccountFundsReq(), priority, ProductExchange.Betfair) { this.name = name; }

            /// <summary>
            /// Returns itself, so each Weighted runs as the same instance.
            /// </summary>
            public override BetfairAPITask NewTask { get { return this; } }
            protected override object MakeAPICall() { lock (Ran) Ran.Add(name); return new object(); }
        }

        [Fact]
        public void QueuedCallsRunByPriorityWithinTheCostLimit()
        {
            int limit = BetfairAPITask.API_Thread_Manager.MaxCostPerSecond;
            try
            {
                // A limit of 1 per second lets one call through at a time; the old limit is
                // restored in finally because MaxCostPerSecond is static.
                BetfairAPITask.API_Thread_Manager.MaxCostPerSecond = 1;
                new Weighted("first", BetfairAPITask.APITaskPriorityEnum.Low).ExecuteTaskAsync();
                new Weighted("low", BetfairAPITask.APITaskPriorityEnum.Low).ExecuteTaskAsync();
                new Weighted("high", BetfairAPITask.APITaskPriorityEnum.High).ExecuteTaskAsync();
                // 3.5 seconds gives all three calls time to run under the one-per-second limit.
                Thread.Sleep(3500);
            }
            finally
            {
                BetfairAPITask.API_Thread_Manager.MaxCostPerSecond = limit;
            }
            // The first call takes the second's cost; of the two left waiting the high one goes first.
            Assert.Equal(3, Weighted.Ran.Count);
            Assert.True(Weighted.Ran.IndexOf("high") < Weighted.Ran.IndexOf("low"));
        }

        [Fact]
        public void NextFieldReadsEscapedFieldsInTurn()
        {
            // The index starts at -1, before the first character; each NextField call moves it to
            // the separator that ended the field.
            int index = -1;
            string data = "Red\\~Rum~1.5~";
            // The escaped tilde in Red\~Rum stays in the field as a literal, so the first field is
            // Red~Rum; the second is 1.5, and the index ends on the final tilde, at data.Length -
            // 1.
            Assert.Equal("Red~Rum", BetfairAPITask.NextField(data, '~', ref index));
            Assert.Equal(1.5, BetfairAPITask.ConvertToDouble(BetfairAPITask.NextField(data, '~', ref index)));
            Assert.Equal(data.Length - 1, index);
        }

        [Fact]
        public void KeysCompareByValue()
        {
            MarketKey key = new MarketKey(BettingExchangeType.UK, 123);
            Dictionary<MarketKey, string> markets = new Dictionary<MarketKey, string> { { key, "open" } };
            // MarketKey is compared by value, so a new key with the same exchange and id finds the
            // stored entry; a different exchange with the same id is a different key.
            Assert.True(markets.ContainsKey(new MarketKey(BettingExchangeType.UK, 123)));
            Assert.True(key != new MarketKey(BettingExchangeType.AUS, 123));
            Assert.Equal("1.123", key.EsaKey);
            Assert.True(key.CompareTo(new MarketKey(BettingExchangeType.UK, 124)) < 0);

            SelectionKey line = new SelectionKey(47972, 0, -1.5);
            // The tests expect a key made without a handicap to compare equal to one with handicap
            // -1.5, one with +1.5 to differ, and selection id 1 to sort before 47972.
            Assert.Equal(0, new SelectionKey(47972, 0).CompareTo(line));
            Assert.NotEqual(0, new SelectionKey(47972, 0, 1.5).CompareTo(line));
            Assert.True(new SelectionKey(1, 0).CompareTo(line) < 0);
        }
    }
}
