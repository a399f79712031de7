/*
 * Gathers an APICallOption for each kind of exchange call, together with the streaming, heartbeat
 * and weighted-cost settings, and pushes their values into BetfairAPITask and its
 * API_Thread_Manager. SetHandlers wires everything up: changes to the delay or thread count of
 * eight of the options go through the Changed event to OnChanged. OnChanged clamps those delays to
 * their exchange floors and copies the Betdaq and hybrid delays to the thread manager. SetHandlers
 * also runs each handler once, so current values take effect at once. SetMinExchangeTimes fills in
 * the floors that OnChanged enforces. UnmatchedExternal is copied and given floors but is not
 * wired to Changed or clamped by OnChanged.
 */
using FenleVio.CoreDataTypes;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.TaskBase;

namespace FenleVio.Options
{
    public class APICallOptions : ObjectOptions<APICallOptions>
    {

        /// <summary>
        /// Returns BetdaqPrices when BetdaqFlag is Betdaq and Prices for any other flag value.
        /// CurrentBets below makes the same choice between BetdaqBets and Bets.
        /// </summary>
        public APICallOption CurrentPrices
        {
            get
            {
                return (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq) ? BetdaqPrices : Prices;
            }
        }
        public APICallOption CurrentBets
        {
            get
            {
                return (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq) ? BetdaqBets : Bets;
            }
        }

        /// <summary>
        /// The arguments are display name, default delay and default thread count. The Betdaq and
        /// Betfair variants reuse the display names "Bets" and "Prices".
        /// </summary>
        public APICallOption Traded = new APICallOption("Traded Volume", 1000, 1);
        public APICallOption Prices = new APICallOption("Prices", 250, 3);
        public APICallOption Bets = new APICallOption("Bets", 350, 3);
        public APICallOption Funds = new APICallOption("Account Funds", 60000, 1);
        public APICallOption HybridComplete = new APICallOption("Complete Prices in Hybrid mode", 2000, 1);
        public APICallOption UnmatchedExternal = new APICallOption("External Bets", 10000, 1);

        /// <summary>
        /// SetObject copies this list by clearing it and adding the stored items, so the list
        /// instance itself is kept.
        /// </summary>
        public System.Collections.Generic.List<int> MPC_List = new System.Collections.Generic.List<int>();

        public System.Collections.Generic.List<int> DelayList = new System.Collections.Generic.List<int>();

        /// <summary>
        /// On Betfair this value becomes the thread manager's MaxCostPerSecond. On Betdaq,
        /// SetHandlers caps it at 15.
        /// </summary>
        public EnhancedType<int> MaxWeightedCost = new EnhancedType<int>(20);

        public APICallOption BetdaqBets = new APICallOption("Bets", 250, 3);
        public APICallOption BetdaqPrices = new APICallOption("Prices", 250, 3);
        public APICallOption LiveScores = new APICallOption("Live Scores", 1000, 1);

        public EnhancedType<bool> Streaming = new EnhancedType<bool>(true);
        public EnhancedType<bool> StreamingBets = new EnhancedType<bool>(false);

        public EnhancedType<bool> OnePoint4EFlag = new EnhancedType<bool>(false);
        public EnhancedType<bool> OnePoint4GFlag = new EnhancedType<bool>(false);

        /// <summary>
        /// Each call passes floors in the order Betfair, Betdaq, Betdaq VIP, and a floor of 0
        /// leaves that exchange unclamped. The Prices Betfair floor is read from Streaming at the
        /// moment of the call: 20 when streaming, 200 otherwise. A later change to Streaming does
        /// not recompute it here.
        /// </summary>
        public void SetMinExchangeTimes()
        {
            StreamingBets.Value = false;
            Traded.SetMinExchangeTimes(200, 1000, 0);
            Prices.SetMinExchangeTimes(Streaming.Value ? 20 : 200, 200, 100);
            Bets.SetMinExchangeTimes(200, 250, 250);
            Funds.SetMinExchangeTimes(30000, 1000, 1000);
            HybridComplete.SetMinExchangeTimes(500, 2000, 500);
            UnmatchedExternal.SetMinExchangeTimes(5000, 5000, 5000);
            BetdaqBets.SetMinExchangeTimes(0, 250, 250);
            BetdaqPrices.SetMinExchangeTimes(0, 200, 100);
            LiveScores.SetMinExchangeTimes(1000, 1000, 1000);
        }

        protected override APICallOptions NewObjectOptions()
        {
            return new APICallOptions();
        }

        /// <summary>
        /// The "as" cast gives null for any object that isn't an APICallOptions, and the first
        /// member access then throws NullReferenceException. StreamingBets is forced to false
        /// instead of copied, and the exchange floors are not carried over.
        /// </summary>
        protected override void SetObject(object obj)
        {
            APICallOptions item = obj as APICallOptions;

            Traded.SetObject(item.Traded);
            Prices.SetObject(item.Prices);
            Bets.SetObject(item.Bets);
            Funds.SetObject(item.Funds);
            HybridComplete.SetObject(item.HybridComplete);
            UnmatchedExternal.SetObject(item.UnmatchedExternal);
            Heartbeat.Value = item.Heartbeat.Value;
            BetdaqPrices.SetObject(item.BetdaqPrices);
            BetdaqBets.SetObject(item.BetdaqBets);
            LiveScores.SetObject(item.LiveScores);
            MPC_List.Clear();
            MPC_List.AddRange(item.MPC_List);
            DelayList.Clear();
            DelayList.AddRange(item.DelayList);
            MaxWeightedCost.Value = item.MaxWeightedCost.Value;
            Streaming.Value = item.Streaming.Value;
            StreamingBets.Value = false;
            OnePoint4EFlag.Value = item.OnePoint4EFlag.Value;
            OnePoint4GFlag.Value = item.OnePoint4GFlag.Value;
        }

        private void OnHeartbeatChanged()
        {
            // The heartbeat interval is pushed only when the exchange is Betfair.
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair) HeartbeatTask.HeartbeatInterval = Heartbeat.Value;
        }

        private void OnMaxWeightedCostChanged()
        {
            // On Betdaq the cost per second is fixed at 16 with SpecialBus and 6 without, and
            // MaxWeightedCost is ignored.
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq) BetfairAPI.TaskBase.BetfairAPITask.API_Thread_Manager.MaxCostPerSecond = ApplicationOptionsManager.APICallOptions.SpecialBus ? 16 : 6;
            else BetfairAPI.TaskBase.BetfairAPITask.API_Thread_Manager.MaxCostPerSecond = MaxWeightedCost.Value;
        }

        public readonly VoidEvent Changed = new VoidEvent();

        /// <summary>
        /// ApplyMinExchangeTimes can assign MinimumDelay, which can fire Changed and re-enter here.
        /// That second pass finds every delay at or above its floor, assigns nothing, and so stops.
        /// </summary>
        private void OnChanged()
        {
            Traded.ApplyMinExchangeTimes();
            Prices.ApplyMinExchangeTimes();
            Bets.ApplyMinExchangeTimes();
            Funds.ApplyMinExchangeTimes();
            HybridComplete.ApplyMinExchangeTimes();
            BetdaqPrices.ApplyMinExchangeTimes();
            BetdaqBets.ApplyMinExchangeTimes();
            LiveScores.ApplyMinExchangeTimes();
            // These copies run after clamping, so the thread manager receives the clamped delays.
            BetfairAPI.TaskBase.BetfairAPITask.API_Thread_Manager.BetdaqBetsDelay = BetdaqBets.MinimumDelay.Value;
            BetfairAPI.TaskBase.BetfairAPITask.API_Thread_Manager.BetdaqPricesDelay = BetdaqPrices.MinimumDelay.Value;
            BetfairAPI.TaskBase.BetfairAPITask.API_Thread_Manager.HybridCompleteDelay = HybridComplete.MinimumDelay.Value;
        }

        public void OnLadderPriceDisplayChanged()
        {
            // CompleteAsHybrid is true only when the ladder PriceDisplay is Incomplete. This
            // method is not subscribed anywhere in this class.
            BetfairAPI.TaskBase.BetfairAPITask.API_Thread_Manager.CompleteAsHybrid = ApplicationOptionsManager.LadderOptions.PriceDisplay.Value == BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Incomplete;
        }

        public void SetHandlers()
        {
            // Subscribing and then calling once applies the current values without waiting for a
            // change.
            Changed.EventHandlers += OnChanged;
            OnChanged();

            // Both settings of each wired option forward to Changed.TriggerEvent, so a
            // thread-count change also re-runs the delay clamping.
            Traded.MaxParrallelThreads.OnChanged.EventHandlers += Changed.TriggerEvent;
            Traded.MinimumDelay.OnChanged.EventHandlers += Changed.TriggerEvent;
            Prices.MaxParrallelThreads.OnChanged.EventHandlers += Changed.TriggerEvent;
            Prices.MinimumDelay.OnChanged.EventHandlers += Changed.TriggerEvent;
            Bets.MaxParrallelThreads.OnChanged.EventHandlers += Changed.TriggerEvent;
            Bets.MinimumDelay.OnChanged.EventHandlers += Changed.TriggerEvent;
            Funds.MaxParrallelThreads.OnChanged.EventHandlers += Changed.TriggerEvent;
            Funds.MinimumDelay.OnChanged.EventHandlers += Changed.TriggerEvent;
            HybridComplete.MaxParrallelThreads.OnChanged.EventHandlers += Changed.TriggerEvent;
            HybridComplete.MinimumDelay.OnChanged.EventHandlers += Changed.TriggerEvent;
            BetdaqPrices.MaxParrallelThreads.OnChanged.EventHandlers += Changed.TriggerEvent;
            BetdaqPrices.MinimumDelay.OnChanged.EventHandlers += Changed.TriggerEvent;
            BetdaqBets.MaxParrallelThreads.OnChanged.EventHandlers += Changed.TriggerEvent;
            BetdaqBets.MinimumDelay.OnChanged.EventHandlers += Changed.TriggerEvent;
            LiveScores.MaxParrallelThreads.OnChanged.EventHandlers += Changed.TriggerEvent;
            LiveScores.MinimumDelay.OnChanged.EventHandlers += Changed.TriggerEvent;

            MaxWeightedCost.OnChanged.EventHandlers += OnMaxWeightedCostChanged;
            OnMaxWeightedCostChanged();
            Heartbeat.OnChanged.EventHandlers += OnHeartbeatChanged;
            OnHeartbeatChanged();
            Streaming.OnChanged.EventHandlers += OnStreamingChanged;
            OnStreamingChanged();
            StreamingBets.OnChanged.EventHandlers += OnStreamingBetsChanged;
            OnStreamingBetsChanged();
            // Done after the handlers are attached. For example, a stored cost of 20 on Betdaq
            // becomes 15.
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq && MaxWeightedCost.Value > 15)
                MaxWeightedCost.Value = 15;
        }

        public void OnStreamingChanged()
        {
            BetfairAPITask.BetfairPriceStreaming.Value = Streaming.Value;
        }

        public void OnStreamingBetsChanged()
        {
            // Bet streaming is always switched off, whatever StreamingBets holds.
            BetfairAPITask.BetfairBetStreaming.Value = false;
        }

        /// <summary>
        /// A one-time change guarded by OnePoint4EFlag and applied only on Betfair. It turns price
        /// streaming on, cuts Prices to one thread and raises the HybridComplete delay to at least
        /// 2000. Once SetHandlers has run, each assignment fires its handlers.
        /// </summary>
        public void OnePoint4E_Upgrade()
        {
            if ((BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair) && (!OnePoint4EFlag.Value))
            {
                OnePoint4EFlag.Value = true;
                Streaming.Value = true;
                Prices.MaxParrallelThreads.Value = 1;
                if (HybridComplete.MinimumDelay.Value < 2000)
                    HybridComplete.MinimumDelay.Value = 2000;
            }
        }

        /// <summary>
        /// This also sets OnePoint4EFlag, so a later OnePoint4E_Upgrade call is skipped. It turns
        /// streaming off and returns Prices to its defaults of 250 and 3.
        /// </summary>
        public void OnePoint4G_Upgrade()
        {
            if ((BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair) && (!OnePoint4GFlag.Value))
            {
                OnePoint4EFlag.Value = true;
                OnePoint4GFlag.Value = true;
                Streaming.Value = false;
                Prices.RestoreDefault();
                if (HybridComplete.MinimumDelay.Value < 2000)
                    HybridComplete.MinimumDelay.Value = 2000;
            }
        }

        /// <summary>
        /// Every APICallOption made with the parameterless constructor subscribes its
        /// RestoreDefault to this event.
        /// </summary>
        public static readonly BOOL RestoreDefaults = new BOOL();

        public EnhancedType<int> Heartbeat = new EnhancedType<int>(0);

        /// <summary>
        /// When true, Betdaq uses the VIP delay floors and a cost per second of 16.
        /// </summary>
        public bool SpecialBus = false;

    }

}
