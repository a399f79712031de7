/*
 * Holds the client-side state of one exchange market: its fixed description, its selections keyed
 * by SelectionKey, its status, prices, traded volume, silks, live scores and bets. The constructor
 * builds this state from a GetMarketResp and creates recurring API tasks. Their results come back
 * through SetPrices, SetMarketTradedVolume, SetSilks, setLiveScores and the bet-processing
 * methods, which update the selections and then raise the shared static events that views listen
 * to. PriceUpdateType, derived from subscribers in SubscriberChanged, decides which price tasks
 * run, and BetsRefreshInProgress both locks bet processing and marks an outstanding full bet
 * reload. Dispose stops the tasks and detaches the handlers the constructor attached to static
 * events.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using FenleVio.Sounds;
using static FenleVio.Controls.MarketControl;
using FenleVio;
using static FenleVio.Graphs.MarketOverviewGraph;
using FenleVio.Controls;
using FenleVio.Options;
using FenleVio.Controls.LiveInfo;
using FenleVio.Controls.LiveInfo.JsonObjects;

using BetfairAPIImplementations;

using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using BetfairAPI.Betfair;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.Betdaq;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair_Simulator;
using DataTypes = BetfairAPI.DataTypes;
using MarketStatusEnum = BetfairAPI.MarketStatusEnum;
using ZedGraph;

using BetfairAPI.Esa.Stream;
using BetfairAPI.Esa.Client;
using BetfairAPI.ApiNg_Proxy;
using CancelBets = BetfairAPIImplementations.CancelBets;
using APIResponse = BetfairAPI.Betfair.Sports.Exchange.APIResponse;

using static BetfairAPI.TaskBase.BetfairAPITask;

namespace FenleVio.CoreDataTypes
{
    /// <summary>
    /// Markets order by MarketKey through CompareTo, so sorted containers of markets follow the key
    /// order rather than the market name or time.
    /// </summary>
    public class Market : IComparable<Market>, IDisposable, IMarketPriceChange
    {
        /// <summary>
        /// One list is shared by every Market. SubscriberChanged scans the whole list and only
        /// counts entries whose Market is the instance being recomputed, so a subscriber is
        /// registered once no matter how many markets are open.
        /// </summary>
        private static readonly List<IMarketSuscriber> Subscribers = new List<IMarketSuscriber>();

        /// <summary>
        /// Every market fires these static events, passing itself as the argument, so handlers must
        /// check which market changed. OnBetsChanged does this with its market == this check.
        /// </summary>
        public static readonly VoidEventWithParam<Market> BetsChanged = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> TickOffsetOptionsUpdated = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> PricesChanged = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> TradedVolumeChanged = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> RunnersChanged = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> StatusChanged = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> MarketOpened = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> MarketClosed = new VoidEventWithParam<Market>();

        public static readonly VoidEventWithParam<Market> RemovedRunnersChanged = new VoidEventWithParam<Market>();

        public static readonly VoidEventWithParam<Market> SilksRetrieved = new VoidEventWithParam<Market>();

        public static readonly VoidEventWithParam<Market> FirstPricesRetrieved = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> TurnedInplay = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> AfterPricesRetrieved = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> AfterRunnerRemoved = new VoidEventWithParam<Market>();
        public static readonly VoidEventWithParam<Market> LiveScoresChanged = new VoidEventWithParam<Market>();

        /// <summary>
        /// Used as a request for data rather than a notification: UpdateGraphs raises it with an
        /// empty list, and each handler appends the GraphUpdater entries it wants refreshed.
        /// </summary>
        public static readonly VoidEventWithParam<List<GraphUpdater>> GetActiveBetfairGraphs = new VoidEventWithParam<List<GraphUpdater>>();

        /// <summary>
        /// Captured once at construction. Its Changed event is wired to OnAPISettingChanged, which
        /// copies the current delays and thread limits into the recursive tasks.
        /// </summary>
        private readonly FenleVio.Options.APICallOptions APICallOptions = ApplicationOptionsManager.APICallOptions;

        public readonly MarketKey MarketKey;
        public readonly string CountryISO3;

        private readonly CouponLink[] CouponLinks;

        private bool discountAllowed;
        public readonly long?[] EventHierarchy;
        public readonly long EventTypeId;
        public readonly double Interval;
        private long lastMarketRefresh;
        private readonly int LicenceId;
        private float marketBaseRate;
        public readonly string MarketDescription;
        private readonly bool MarketDescriptionHasDate;
        private readonly DateTime MarketDisplayTime;
        private MarketStatusEnum marketStatus;
        private readonly DateTime MarketSuspendTime;
        public readonly DateTime MarketTime;
        public readonly MarketTypeEnum MarketType;
        public readonly MarketTypeVariantEnum MarketTypeVariant;
        public readonly double MaxUnitValue;
        public readonly string MenuPath;
        public readonly double MinUnitValue;
        public readonly string Name;
        private int numberOfWinners;
        public readonly long ParentEventId;
        private readonly bool RunnersMayBeAdded;
        private readonly string Timezone;
        public readonly string Unit;
        public readonly DateTime DateOpened;
        public readonly Icon CountryIconKey;

        /// <summary>
        /// Local-clock times of the last change into and out of SUSPENDED. The MarketStatus setter
        /// uses them to suppress the suspend sound and the unsuspend bet reload when the same
        /// transition happened within the previous 5 seconds.
        /// </summary>
        private DateTime LastSuspended = DateTime.MinValue;
        private DateTime LastIPUnsuspend = DateTime.MinValue;

        private bool CrossMatchingMarket;
        public readonly Selection FirstSelection;

        /// <summary>
        /// The backing field alone starts nothing. The constructor assigns through the
        /// PriceUpdateType property, and that setter starts or stops the price tasks.
        /// </summary>
        private DataTypes.MarketPricesInfo.UpdateTypeEnum priceUpdateType = DataTypes.MarketPricesInfo.UpdateTypeEnum.Complete;
        private string CurrencyCode;
        private int delay;
        private long RefreshTimeInMilliseconds;
        private string marketInfo;
        private string removedRunners;
        private bool bsp_market = false;
        public bool UseCompletePrices = true;

        public readonly bool DataDelayed;
        public readonly string OverUnderType;
        public readonly bool CorrectScoreMarket;

        /// <summary>
        /// Both hold exchange timestamps taken from price updates, and DateTime.MinValue means the
        /// event has not been seen yet. InPlayStartTime and DisplayMarketStatus only trust
        /// FirstInPlayRefresh when it is more than 2 seconds after FirstPriceRefresh.
        /// </summary>
        private DateTime FirstPriceRefresh = DateTime.MinValue;
        private DateTime FirstInPlayRefresh = DateTime.MinValue;
        /// <summary>
        /// Stays true until SetPrices receives a usable first update. At that point it is cleared
        /// once, and the ladder is opened and the first-price events are raised.
        /// </summary>
        private bool firstPrice = true;
        private bool showGraphs = false;

        private readonly MarketSoundManager MarketSoundManager;
        private DateTime lastStandardPriceUpdate = DateTime.MinValue;
        private DateTime lastCompletePriceUpdate = DateTime.MinValue;
        /// <summary>
        /// Only moves forward: the LastAPIRefresh setter keeps the later of the stored value and
        /// the new one, whichever of the price, complete-price or traded-volume setters feeds it.
        /// </summary>
        private DateTime lastAPIRefresh = DateTime.MinValue;
        private readonly RecursiveTask RecursiveMarketPricesCompressedTask;
        private readonly RecursiveTask RecursiveCompleteMarketPricesCompressedTask;
        private readonly RecursiveTask RecursiveLiveScoresTask;
        /// <summary>
        /// Number of selections that were missing from an ACTIVE price update since the market was
        /// loaded. SetPrices compares new update sizes against Selections.Count minus this value,
        /// so a runner removal is reported only once.
        /// </summary>
        private int RemovedRunnersSinceLoaded;
        public List<Score> LiveScores;

        public readonly Controls.EventNode EventNode;

        private DateTime LastAPIResponse = DateTime.MinValue;

        public readonly OddsManager OddsManager;
        public readonly PLDisplayInfo PLDisplayInfo;

        public readonly SelectionDisplayManager selectionDisplayManager;

        /// <summary>
        /// The master store of selections, keyed by SelectionKey. Public access goes through
        /// Selections, which returns a freshly sorted copy, so callers cannot change this list.
        /// </summary>
        private readonly SortedList<SelectionKey, Selection> selections = new SortedList<SelectionKey, Selection>();

        private bool turnInPlayEnabled;

        private readonly RecursiveTask RecursiveMarketTradedVolumeTask;
        private DateTime lastTradedVolumeUpdate = DateTime.MinValue;

        private MarketDisplayDetailV2 SilkInfo;

        private readonly RecursiveTask RecursiveBetsTask;
        /// <summary>
        /// Starts at the local time shifted by BetfairTimeDifference, which is the same clock
        /// correction used by PlaySounds and DisplayMarketStatus. It is later overwritten with the
        /// API time of each bet response.
        /// </summary>
        private DateTime lastMUBetResponse = DateTime.Now - BetfairAPITask.BetfairTimeDifference;

        /// <summary>
        /// True while a full bet reload started by ReloadBets or ValidateBets is outstanding. It is
        /// also the lock object for all bet processing, so refresh, update, reconcile and reload
        /// never interleave.
        /// </summary>
        public readonly BOOL BetsRefreshInProgress = new BOOL(false);
        /// <summary>
        /// Maps each bet id to the selection that holds the bet. ProcessUpdateBets uses it to route
        /// incremental updates, and getBetTransferData uses it to find the bets to snapshot before
        /// a full reload.
        /// </summary>
        private readonly SortedList<long, Selection> KnownBets = new SortedList<long, Selection>();
        public bool ReloadBetdaqBets;

        public DateTime LastBet = DateTime.MinValue;
        private DateTime LastBetChange = DateTime.MinValue;

        /// <summary>
        /// A single timer for all markets, created in the static constructor. UpdateGraphs
        /// refreshes one graph per tick and retunes the interval to the number of active graphs.
        /// </summary>
        private static System.Windows.Forms.Timer GraphRefreshTimer;

        /// <summary>
        /// Only created for EventTypeId 1 on ProductExchange.Betfair. It forces a full bet reload
        /// every 30 seconds and is disposed in Dispose.
        /// </summary>
        private System.Threading.Timer ReloadBetsTimeTimer;

        private readonly List<MarketOverviewSelection> marketOverviewSelections = new List<MarketOverviewSelection>();

        /// <summary>
        /// Ignores a subscriber that is already in the list. When a new subscriber already points
        /// at a market, that market recomputes its PriceUpdateType at once, which may start or stop
        /// price tasks.
        /// </summary>
        public static void Subscribe(IMarketSuscriber subscriber)
        {
            if (!Subscribers.Contains(subscriber))
            {
                Subscribers.Add(subscriber);

                if (subscriber.Market != null)
                    subscriber.Market.SubscriberChanged();
            }
        }

        /// <summary>
        /// The market is recomputed after removal, so dropping the last subscriber that asked for
        /// Complete prices can move the market down to Incomplete or Updated.
        /// </summary>
        public static void Unsubscribe(IMarketSuscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                Subscribers.Remove(subscriber);
                if (subscriber.Market != null)
                    subscriber.Market.SubscriberChanged();
            }
        }

        /// <summary>
        /// Derives the price mode from this market's subscribers with a fixed precedence: Complete
        /// beats Incomplete, and Incomplete beats Updated. For example, subscribers asking for
        /// Updated and Incomplete give Incomplete, and adding one asking for Complete gives
        /// Complete.
        /// </summary>
        public void SubscriberChanged()
        {
            // Updated is the result when no subscriber asks for more, including when the market
            // has no subscribers at all.
            DataTypes.MarketPricesInfo.UpdateTypeEnum new_type = DataTypes.MarketPricesInfo.UpdateTypeEnum.Updated;
            
            foreach (IMarketSuscriber subscriber in Subscribers)
                if (subscriber.Market == this)
                    if (subscriber.PriceUpdateType == DataTypes.MarketPricesInfo.UpdateTypeEnum.Incomplete)
                        new_type = DataTypes.MarketPricesInfo.UpdateTypeEnum.Incomplete;

            // The second pass runs after the Incomplete pass, so any Complete request overrides
            // Incomplete regardless of where it sits in the list.
            foreach (IMarketSuscriber subscriber in Subscribers)
                if (subscriber.Market == this)
                    if (subscriber.PriceUpdateType == DataTypes.MarketPricesInfo.UpdateTypeEnum.Complete)
                        new_type = DataTypes.MarketPricesInfo.UpdateTypeEnum.Complete;

            // Returning early avoids re-running the PriceUpdateType setter, which would restart
            // tasks and reset their intervals even though nothing changed.
            if (new_type == PriceUpdateType)
                return;

            PriceUpdateType = new_type;
        }
#region IComparable Members
        public int CompareTo(Market y)
        {
            return MarketKey.CompareTo(y.MarketKey);
        }

        #endregion
        /// <summary>
        /// Copies the response into fields, builds selections, creates the recursive price,
        /// traded-volume, bet and optional live-score tasks, and starts the first fetches. It then
        /// raises MarketOpened. If the response already reports CLOSED, the market is closed and
        /// dropped from the recent and saved lists, and the constructor returns before the periodic
        /// bet-reload timer is set up.
        /// </summary>
        public Market(GetMarketResp response, BettingExchangeType exchange)
        {
            LastAPIRefresh = ((APIResponse)response).header.timestamp;
            BetfairAPI.Betfair.Sports.Exchange.Market market = response.market;

            MarketKey = new MarketKey(exchange, market.marketId);
            // Assigns the field directly instead of using the MarketStatus setter, because the
            // setter stops the recursive tasks on CLOSED and those tasks do not exist yet at this
            // point.
            this.marketStatus = market.marketStatus;
            DateOpened = DateTime.Now;
            LastAPIResponse = ((APIResponse)response).header.timestamp;
            CountryISO3 = market.countryISO3;
            discountAllowed = market.discountAllowed;
            EventTypeId = market.eventTypeId;
            lastMarketRefresh = market.lastRefresh;
            marketBaseRate = market.marketBaseRate;
            MarketDescription = market.marketDescription;
            MarketDescriptionHasDate = market.marketDescriptionHasDate;
            MarketDisplayTime = market.marketDisplayTime;

            MarketSuspendTime = market.marketSuspendTime;
            MarketTime = market.marketTime;
            MarketType = market.marketType;
            MarketTypeVariant = market.marketTypeVariant;
            MenuPath = market.menuPath;


            Name = market.name;
            numberOfWinners = market.numberOfWinners;
            ParentEventId = market.parentEventId;
            Unit = market.unit;

            MaxUnitValue = (double)market.maxUnitValue;
            MinUnitValue = (double)market.minUnitValue;
            Interval = (double)market.interval;

            RunnersMayBeAdded = market.runnersMayBeAdded;
            Timezone = market.timezone;
            LicenceId = market.licenceId;

            bsp_market = market.bspMarket;
            turnInPlayEnabled = market.turnInPlayEnabled;
            // DataDelayed, OverUnderType and CorrectScoreMarket are only filled when
            // ProductExchange.Betfair is active. For other exchanges they keep their defaults:
            // false, null and false.
            if (BetdaqFlag.Value == ProductExchange.Betfair)
            {
                DataDelayed = market.dataDelayed;
                // Only these nine type strings are kept. Any other market leaves OverUnderType
                // null, which makes both PreviousOverUnderString and NextOverUnderString return
                // null.
                if (
                    (market.marketTypeNg == "OVER_UNDER_05") ||
                    (market.marketTypeNg == "OVER_UNDER_15") ||
                    (market.marketTypeNg == "OVER_UNDER_25") ||
                    (market.marketTypeNg == "OVER_UNDER_35") ||
                    (market.marketTypeNg == "OVER_UNDER_45") ||
                    (market.marketTypeNg == "OVER_UNDER_55") ||
                    (market.marketTypeNg == "OVER_UNDER_65") ||
                    (market.marketTypeNg == "OVER_UNDER_75") ||
                    (market.marketTypeNg == "OVER_UNDER_85")
                    ) OverUnderType = market.marketTypeNg;

                CorrectScoreMarket = market.marketTypeNg == "CORRECT_SCORE";
            }

            MarketSoundManager = new MarketSoundManager(MarketTime, LastAPIRefresh);
            
           
            #region countrycodes
            // Scans every country row and does not stop at the first match, so the last row with a
            // matching code sets the icon. Any failure, such as a cast failure, is logged and
            // leaves CountryIconKey null without aborting construction.
            try
            {
                foreach (DB_To_XML_Converter.XMLROW x in ((DB_To_XML_Converter.XMLTable)FenleVio.Controls.RacingCardNode.Countries).Rows)
                {
                    DB_To_XML_Converter.CountryData cd = (DB_To_XML_Converter.CountryData)x;
                    if (CountryISO3 == cd.CountryCode)
                    {
                        CountryIconKey = IconManager.GetIcon(cd.Icon);
                        
                        
                    }
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "Market()", e);
            }

            #endregion

            // Selections are created in response order, and the first one becomes FirstSelection.
            // A repeated SelectionKey in the runners would make SortedList.Add throw an
            // ArgumentException out of the constructor.
            if (market.runners != null)
                if (market.runners.Length > 0)
                {
                    for (int i = 0; i < market.runners.Length; i++)
                    {
                        Selection selection = new Selection(market.runners[i], this);

                        selections.Add(selection.SelectionKey, selection);

                        if (FirstSelection == null)
                            FirstSelection = selection;
                    }
                }
            // EventHierarchy and CouponLinks stay null when the response has no entries, so
            // readers must check for null.
            if (market.eventHierarchy != null && market.eventHierarchy.Length != 0)
            {
                EventHierarchy = new long?[market.eventHierarchy.Length];
                for (int i = 0; i < market.eventHierarchy.Length; i++)
                {
                    EventHierarchy[i] = market.eventHierarchy[i];
                }
            }
            if (market.couponLinks != null && market.couponLinks.Length != 0)
            {
                CouponLinks = new CouponLink[market.couponLinks.Length];
                for (int i = 0; i < market.couponLinks.Length; i++)
                {
                    CouponLinks[i]=new CouponLink();
                    CouponLinks[i].couponId = market.couponLinks[i].couponId;
                    CouponLinks[i].couponName = market.couponLinks[i].couponName;
                }
            }
            // Chosen from the event type, the market type and the unit range and interval, so
            // markets with the same parameters can share the ladder definition returned by
            // GetOddsRangeManager.
            OddsManager = OddsManager.GetOddsRangeManager(EventTypeId, MarketType, MinUnitValue, MaxUnitValue, Interval);

            this.PLDisplayInfo = FenleVio.CoreDataTypes.PLDisplayInfo.NewPLDisplayInfo(this);

            selectionDisplayManager = new SelectionDisplayManager(this, false);
            // Streaming is only requested for the UK exchange while ProductExchange.Betfair is
            // active. EsaRunning and EsaHealthy report the stream state under the same product
            // condition.
            if (BetdaqFlag.Value == ProductExchange.Betfair && exchange == BettingExchangeType.UK)
                BetfairAPI.Esa.Client.StreamManager.Instance.AddMarket(MarketKey.EsaKey);

            // Both price tasks are only created here. Whether they run is decided by the
            // PriceUpdateType setter, which starts the standard task, the complete task, or both.
            RecursiveMarketPricesCompressedTask = new RecursiveTask(new GetMarketPricesCompressed(this, BetfairAPITask.BetdaqFlag.Value, BetfairAPITask.APITaskPriorityEnum.High), APICallOptions.CurrentPrices.MinimumDelay.Value, APICallOptions.CurrentPrices.MaxParrallelThreads.Value);
            RecursiveMarketPricesCompressedTask.DefinitionTask.Priority = BetfairAPITask.APITaskPriorityEnum.High;

            RecursiveCompleteMarketPricesCompressedTask = new RecursiveTask(new GetCompleteMarketPricesCompressed(this, BetfairAPITask.BetdaqFlag.Value, BetfairAPITask.APITaskPriorityEnum.High), APICallOptions.CurrentPrices.MinimumDelay.Value, APICallOptions.CurrentPrices.MaxParrallelThreads.Value);

            // The live-score task exists only for EventTypeId 2 under ProductExchange.Betfair.
            // Everywhere else it is null, which is why every use of RecursiveLiveScoresTask is
            // null-checked.
            if (BetfairAPITask.BetdaqFlag.Value == ProductExchange.Betfair)
                if (EventTypeId == 2)
                {
                    RecursiveLiveScoresTask = new RecursiveTask(new GetLiveScores(this, BetfairAPITask.APITaskPriorityEnum.High), APICallOptions.LiveScores.MinimumDelay.Value, APICallOptions.LiveScores.MaxParrallelThreads.Value);
                    RecursiveLiveScoresTask.DefinitionTask.Priority = RecursiveTaskPriority;
                }

            // This guard also protects the order of construction. For a CLOSED market the setter
            // would stop the traded-volume and bet tasks, which are still null at this point.
            if (MarketStatus != MarketStatusEnum.CLOSED)
                PriceUpdateType = DataTypes.MarketPricesInfo.UpdateTypeEnum.Complete;

            // The recurring bet task asks for matched bets up to 2 minutes old. RefreshData widens
            // that to 12 hours for one forced run.
            RecursiveBetsTask = new RecursiveTask(new GetMatchedAndUnmatchedBets(this, new TimeSpan(0, 2, 0), RecursiveTaskPriority), APICallOptions.CurrentBets.MinimumDelay.Value, APICallOptions.CurrentBets.MaxParrallelThreads.Value);

            // Must come after RecursiveBetsTask is assigned, because ReloadBets stops that task
            // before launching the one-shot full bet fetch.
            ReloadBets();


           
           
            // In TrainingMode the traded-volume task uses the current-price delay and thread limit
            // instead of the traded-volume settings. OnAPISettingChanged applies the same choice
            // when settings change.
            int trmva = TrainingMode.Value == true ? APICallOptions.CurrentPrices.MinimumDelay.Value : APICallOptions.Traded.MinimumDelay.Value;
            int trpva = TrainingMode.Value == true ? APICallOptions.CurrentPrices.MaxParrallelThreads.Value : APICallOptions.Traded.MaxParrallelThreads.Value;
                   
            RecursiveMarketTradedVolumeTask = new RecursiveTask(new GetMarketTradedVolumeCompressed(this, BetfairAPITask.APITaskPriorityEnum.High), trmva, trpva);
            // With ProductExchange.Betdaq the shared proxy traded-volume task also receives the
            // chosen minimum interval, so it follows the same pacing as this market's task.
            if (BetfairAPITask.BetdaqFlag.Value == ProductExchange.Betdaq)
            {
                BetfairAPI.Betdaq.Proxy.Tasks.MarketTradedVolumeTask.Instance.MinimumInterval = trmva;
            }

            if (MarketStatus != MarketStatusEnum.CLOSED)
                if (BetfairAPITask.BetdaqFlag.Value != ProductExchange.Matchbook)
                    RecursiveMarketTradedVolumeTask.Start();

            // Silks and the parent event's market list are fetched in the background. Their
            // results arrive later, through SetSilks and through the EventNode children that
            // NextOverUnder and PreviousOverUnder search.
            new GetSilksV2(this).ExecuteTaskAsync();

            // A minimal event built from ParentEventId and DisplayEventName is enough to give
            // EventNode an id and a caption.
            BFEvent marketEvent = new BFEvent();
            marketEvent.eventId = this.ParentEventId;
            marketEvent.eventName = this.DisplayEventName;

            EventNode = new EventNode(marketEvent, null);

            new GetEvents(this.EventNode, null).ExecuteTaskAsync();

            try
            {
                FenleVio.Controls.MainInfoPanel.MarketChangedx.TriggerEvent(this.selectionDisplayManager);
            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "Market(BFExchange.GetMarketResp response, BetfairAPI.BettingExchangeType  exchange)", e);
            }
            // MarketOpened fires before the closed check, so listeners also see a market that is
            // closed immediately below.
            MarketOpened.TriggerEvent(this);
            // These handlers keep the instance reachable from static events until Dispose removes
            // them.
            FenleVio.Options.TickOffsetOptions.Updated.EventHandlers += TickOffsetOptions_Updated;
            APICallOptions.Changed.EventHandlers += new VoidEvent.VoidDelegate(OnAPISettingChanged);

            Market.BetsChanged.EventHandlers += OnBetsChanged;

            TrainingMode.OnChanged.EventHandlers += OnAPISettingChanged;

            // For a market already closed at load: it is closed in MarketManager, removed from
            // RecentMarkets and MyMarkets, and the user sees a modal error. The return skips both
            // the immediate traded-volume fetch and the reload timer.
            if (response.market.marketStatus == MarketStatusEnum.CLOSED)
            {
                MarketManager.CloseMarket(this);
                ApplicationOptionsManager.ApplicationOptions.RecentMarkets.Remove(new UserMarket(this));
                ApplicationOptionsManager.ApplicationOptions.MyMarkets.Remove(new UserMarket(this));
                MyMarketsTreeView.UpdateMyMarkets.TriggerEvent();
                new FenleVio.Forms.ErrorMessageBox(TranslationManager.Translate("API Errors / Status","Market is Closed")).ShowDialog();
                return;
            }
            else
                RecursiveMarketTradedVolumeTask.ExecuteNow();

            // Every 30 seconds on a thread-pool thread, ReloadBetsTimeTimer_Tick starts a full bet
            // reload. ReloadBets takes the BetsRefreshInProgress lock, so timer calls do not
            // overlap an outstanding reload.
            if (BetfairAPITask.BetdaqFlag.Value == ProductExchange.Betfair)
            {
                if (EventTypeId == 1)
                { 
                    ReloadBetsTimeTimer = new System.Threading.Timer(ReloadBetsTimeTimer_Tick, null, 30000, 30000);
                }
            }
        }

        /// <summary>
        /// Steps one line down the fixed sequence from OVER_UNDER_05 to OVER_UNDER_85. For example,
        /// OVER_UNDER_35 gives OVER_UNDER_25. The lowest entry, a null type and an unknown type all
        /// return null.
        /// </summary>
        public string PreviousOverUnderString()
        {
            if (this.OverUnderType == null)
                return null;

            if (this.OverUnderType == "OVER_UNDER_05")
            {
                return null;
            }
            if (this.OverUnderType == "OVER_UNDER_15")
            {
                return "OVER_UNDER_05";
            }
            if (this.OverUnderType == "OVER_UNDER_25")
            {
                return "OVER_UNDER_15";
            }
            if (this.OverUnderType == "OVER_UNDER_35")
            {
                return "OVER_UNDER_25";
            }
            if (this.OverUnderType == "OVER_UNDER_45")
            {
                return "OVER_UNDER_35";
            }
            if (this.OverUnderType == "OVER_UNDER_55")
            {
                return "OVER_UNDER_45";
            }
            if (this.OverUnderType == "OVER_UNDER_65")
            {
                return "OVER_UNDER_55";
            }
            if (this.OverUnderType == "OVER_UNDER_75")
            {
                return "OVER_UNDER_65";
            }
            if (this.OverUnderType == "OVER_UNDER_85")
            {
                return "OVER_UNDER_75";
            }

            return null;
        }

        /// <summary>
        /// Steps one line up the same sequence. For example, OVER_UNDER_25 gives OVER_UNDER_35.
        /// OVER_UNDER_85, a null type and an unknown type return null.
        /// </summary>
        public string NextOverUnderString()
        {
            if (this.OverUnderType == null)
                return null;

            if (this.OverUnderType == "OVER_UNDER_85")
            {
                return null;
            }
            if (this.OverUnderType == "OVER_UNDER_75")
            {
                return "OVER_UNDER_85";
            }
            if (this.OverUnderType == "OVER_UNDER_65")
            {
                return "OVER_UNDER_75";
            }
            if (this.OverUnderType == "OVER_UNDER_55")
            {
                return "OVER_UNDER_65";
            }
            if (this.OverUnderType == "OVER_UNDER_45")
            {
                return "OVER_UNDER_55";
            }
            if (this.OverUnderType == "OVER_UNDER_35")
            {
                return "OVER_UNDER_45";
            }
            if (this.OverUnderType == "OVER_UNDER_25")
            {
                return "OVER_UNDER_35";
            }
            if (this.OverUnderType == "OVER_UNDER_15")
            {
                return "OVER_UNDER_25";
            }
            if (this.OverUnderType == "OVER_UNDER_05")
            {
                return "OVER_UNDER_15";
            }

            return null;
        }

        /// <summary>
        /// Searches this event's tree nodes for the market summary whose OverUnderType equals the
        /// next line and builds its key. It returns null when there is no next line, when no
        /// matching node has been added yet, or when any exception occurs during the scan.
        /// </summary>
        public MarketKey NextOverUnder()
        {
            try
            {
                string next = NextOverUnderString();
                if (next == null)
                    return null;
                foreach (TreeNode node in this.EventNode.Nodes)
                {
                    if (node is MarketSummaryNode)
                    {
                        if (((MarketSummaryNode)node).OverUnderType == next)
                        {
                            return new MarketKey(((MarketSummaryNode)node).Tag as MarketSummary);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Mirror of NextOverUnder for the line below. It searches the EventNode children and also
        /// swallows exceptions, returning null.
        /// </summary>
        public MarketKey PreviousOverUnder()
        {
            try
            {
                string previous = PreviousOverUnderString();
                if (previous == null)
                    return null;
                foreach (TreeNode node in this.EventNode.Nodes)
                {
                    if (node is MarketSummaryNode)
                    {
                        if (((MarketSummaryNode)node).OverUnderType == previous)
                        {
                            return new MarketKey(((MarketSummaryNode)node).Tag as MarketSummary);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Relays the global tick-offset options change as a per-market event, so listeners receive
        /// the Market it applies to.
        /// </summary>
        private void TickOffsetOptions_Updated()
        {
            Market.TickOffsetOptionsUpdated.TriggerEvent(this);
        }

        /// <summary>
        /// Releases icons, silks and selections, stops every recursive task and detaches the
        /// instance handlers. After this, SetPrices and the bet methods would start or stop tasks
        /// that are no longer scheduled.
        /// </summary>
        public void Dispose()
        {
            if (this.EventTypeIcon != null)
                this.EventTypeIcon.Dispose();
            if (this.SilkInfo != null&&this.SilkInfo.racingSilks!=null)
                foreach (RacingSilkV2 silk in this.SilkInfo.racingSilks)
                    silk.Dispose();
            foreach (Selection selection in Selections)
                selection.Dispose();

            // All four tasks are created together in the constructor, so a non-null price task
            // means the other three exist as well.
            if (this.RecursiveMarketPricesCompressedTask != null)
            {
                RecursiveMarketTradedVolumeTask.Stop();
                RecursiveCompleteMarketPricesCompressedTask.Stop();
                RecursiveMarketPricesCompressedTask.Stop();
                RecursiveBetsTask.Stop();
            }
            if (this.RecursiveLiveScoresTask != null)
            {
                RecursiveLiveScoresTask.Stop();
            }

            this.APICallOptions.Changed.EventHandlers -= new VoidEvent.VoidDelegate(OnAPISettingChanged);
            TrainingMode.OnChanged.EventHandlers -= OnAPISettingChanged;

            Market.BetsChanged.EventHandlers -= OnBetsChanged;
            FenleVio.Options.TickOffsetOptions.Updated.EventHandlers -= TickOffsetOptions_Updated;

            if (this.ReloadBetsTimeTimer != null)
                this.ReloadBetsTimeTimer.Dispose();
        }



        /// <summary>
        /// Runs once, on the first use of the Market type, and starts the shared graph timer. Being
        /// a Windows Forms timer, it raises Tick on the thread that created it, which needs a
        /// message loop.
        /// </summary>
        static Market()
        {
            GraphRefreshTimer = new System.Windows.Forms.Timer();
            GraphRefreshTimer.Interval = 1000;
            GraphRefreshTimer.Tick += UpdateGraphs;

            GraphRefreshTimer.Start();
        }

        /// <summary>
        /// Called by System.Threading.Timer on a thread-pool thread, not on the UI thread.
        /// </summary>
        public void ReloadBetsTimeTimer_Tick(object state)
        {
          ReloadBets();
        }

        public bool DiscountAllowed
        {
            get { return this.discountAllowed; }
        }
        public float MarketBaseRate
        {
            get { return this.marketBaseRate; }
        }

        /// <summary>
        /// The setter does more than store the value. Entering SUSPENDED plays a sound and can
        /// cancel simulated unmatched bets; leaving SUSPENDED reloads bets; any change raises
        /// StatusChanged; and CLOSED stops every task and closes the market in the simulator.
        /// </summary>
        public MarketStatusEnum MarketStatus
        {
            get { return marketStatus; }
            set
            {
                // The sound is skipped when the previous suspension was under 5 seconds ago.
                // LastSuspended is updated either way, so rapid toggling stays silent.
                if (value == MarketStatusEnum.SUSPENDED&&marketStatus!=MarketStatusEnum.SUSPENDED)
                {
                    if ((DateTime.Now - LastSuspended).TotalSeconds > 5)
                    {
                        SoundManager.SuspendedSound.Play();
                    }
                    if (BetfairAPITask.BetdaqFlag.Value == ProductExchange.Betfair)
                        if (this.EventTypeId == 1)
                            if (TrainingMode.Value)
                            {
                                if (BetfairSimulator.GetExchange(MarketKey.Exchange).CancelSoccerUnmatchedBets(MarketKey.MarketId))
                                    ReloadBets();
                            }
                    LastSuspended = DateTime.Now;
                }

                // Bets are reloaded when the market leaves suspension, unless the previous
                // unsuspend was within 5 seconds.
                if (value != MarketStatusEnum.SUSPENDED && marketStatus == MarketStatusEnum.SUSPENDED)
                {
                    if ((DateTime.Now - LastIPUnsuspend).TotalSeconds > 5)
                    {
                        ReloadBets();
                    }
                    LastIPUnsuspend = DateTime.Now;
                }

                if (value != marketStatus)
                {
                    marketStatus = value;
                    Market.StatusChanged.TriggerEvent(this);
                }

                // This runs on every assignment of CLOSED, not only on the first change, so
                // repeated CLOSED updates stop the tasks again and repeat the simulator close.
                if (value == MarketStatusEnum.CLOSED)
                {
                    RecursiveMarketPricesCompressedTask.Stop();
                    RecursiveCompleteMarketPricesCompressedTask.Stop();
                    RecursiveMarketTradedVolumeTask.Stop();
                    RecursiveBetsTask.Stop();

                    MenuSafety.IgnoreAppFocusChange.Value = false;
                    
                    PricesChanged.TriggerEvent(this);

                    if (this.RecursiveLiveScoresTask != null)
                    {
                       RecursiveLiveScoresTask.Stop();
                    }


                    BetfairSimulator.GetExchange(MarketKey.Exchange).CloseMarket(MarketKey.MarketId);
                }
            }
        }
        
        public int NumberOfWinners
        {
            get { return this.numberOfWinners; }
        }
        
        /// <summary>
        /// Forces immediate runs of whichever price tasks the current mode uses, following the same
        /// mapping as the PriceUpdateType setter: Updated and Incomplete run the standard task,
        /// Complete and Incomplete run the complete task. Traded volume and bets are also run at
        /// once.
        /// </summary>
        public void RefreshData()
        {
            if (PriceUpdateType == BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Updated || PriceUpdateType == BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Incomplete)
                RecursiveMarketPricesCompressedTask.ExecuteNow();
            if (PriceUpdateType == BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Complete || PriceUpdateType == BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Incomplete)
                RecursiveCompleteMarketPricesCompressedTask.ExecuteNow();

            RecursiveMarketTradedVolumeTask.ExecuteNow();
            
            ((GetMatchedAndUnmatchedBets)RecursiveBetsTask.DefinitionTask).MatchedAge = new TimeSpan(12, 0, 0);
            // The matched-bet age is set to 12 hours just before this forced run and put back to
            // the 2-minute value from the constructor right after the call.
            RecursiveBetsTask.ExecuteNow();
            ((GetMatchedAndUnmatchedBets)RecursiveBetsTask.DefinitionTask).MatchedAge = new TimeSpan(0, 2, 0);
        }

        /// <summary>
        /// Decides which price tasks run. Complete runs only the complete-price task at
        /// CurrentPrices pacing. Incomplete runs both, with the complete task slowed to
        /// HybridComplete pacing. Updated runs only the standard task. A CLOSED market stops
        /// everything but still records the value.
        /// </summary>
        public DataTypes.MarketPricesInfo.UpdateTypeEnum PriceUpdateType
        {
            get { return priceUpdateType; }
            set
            {
                // On a closed market every task is stopped, including bets and live scores, so
                // assigning any mode there never restarts polling.
                if (this.MarketStatus == MarketStatusEnum.CLOSED)
                {

                    RecursiveMarketPricesCompressedTask.Stop();
                    RecursiveCompleteMarketPricesCompressedTask.Stop();
                    RecursiveMarketTradedVolumeTask.Stop();
                    RecursiveBetsTask.Stop();
                    if (this.RecursiveLiveScoresTask != null)
                        RecursiveLiveScoresTask.Stop();

                    priceUpdateType = value;
                    return;
                }

                if (value == BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Complete)
                {
                    RecursiveMarketPricesCompressedTask.Stop();
                    RecursiveCompleteMarketPricesCompressedTask.MinimumInterval = APICallOptions.CurrentPrices.MinimumDelay.Value;
                    RecursiveCompleteMarketPricesCompressedTask.MaximumParrallelTasks = APICallOptions.CurrentPrices.MaxParrallelThreads.Value;
                    RecursiveCompleteMarketPricesCompressedTask.Start();
                }

                if (value == BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Incomplete)
                {
                    RecursiveMarketPricesCompressedTask.Start();
                    RecursiveCompleteMarketPricesCompressedTask.MinimumInterval = APICallOptions.HybridComplete.MinimumDelay.Value;
                    RecursiveCompleteMarketPricesCompressedTask.MaximumParrallelTasks = APICallOptions.HybridComplete.MaxParrallelThreads.Value;
                    RecursiveCompleteMarketPricesCompressedTask.Start();
                }

                if (value == BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Updated)
                {
                    RecursiveMarketPricesCompressedTask.Start();
                    RecursiveCompleteMarketPricesCompressedTask.Stop();
                }

                // Live scores restart on every assignment while the market is open.
                // OnAPISettingChanged relies on this when it reassigns PriceUpdateType to itself.
                if (this.RecursiveLiveScoresTask != null)
                    RecursiveLiveScoresTask.Start();

                priceUpdateType = value;
            }
        }
        
        public int Delay
        {
            get { return delay; }
        }

        /// <summary>
        /// Raises RemovedRunnersChanged only when the text actually changes and the new value is
        /// neither empty nor null, so clearing the list is silent.
        /// </summary>
        private string RemovedRunners
        {
            set
            {
                bool changed = (removedRunners != value);
                removedRunners = value;
                if (changed)
                    if (value != "" && value != null)
                        RemovedRunnersChanged.TriggerEvent(this);
            }
        }
        public string NonRunners
        {
            get { return removedRunners; }
        }

        public bool BSPMarket
        {
            get { return bsp_market; }
        }
        
        public bool EsaRunning
        {
            get { return BetdaqFlag.Value == ProductExchange.Betfair && BetfairAPI.Esa.Client.StreamManager.Instance.Running; }
        }

        public bool EsaHealthy
        {
            get { return BetdaqFlag.Value == ProductExchange.Betfair && BetfairAPI.Esa.Client.StreamManager.Instance.Healthy; }
        }

        /// <summary>
        /// Builds a new list of each selection's BasePrices, following the Selections sort order.
        /// </summary>
        public List<BetfairAPI.DataTypes.MarketPricesInfo.SelectionPricesInfo> BaseSelectionPrices
        {
            get
            {
                List<BetfairAPI.DataTypes.MarketPricesInfo.SelectionPricesInfo> output = new List<BetfairAPI.DataTypes.MarketPricesInfo.SelectionPricesInfo>();
                foreach (Selection selection in Selections)
                {
                    output.Add(selection.BasePrices);
                }
                return output;
            }
        }

        /// <summary>
        /// True only when ProductExchange.Betfair is active, virtual bets are set to Top_3, and the
        /// last price update flagged cross-matching.
        /// </summary>
        public bool CrossMatch
        {
            get { return BetdaqFlag.Value == ProductExchange.Betfair && ApplicationOptionsManager.ApplicationOptions.ShowVirtualBets1.Value == ApplicationOptions.VirtualBetsEnum.Top_3 && CrossMatchingMarket; }
        }

        public bool FirstPrice
        {
            get { return firstPrice; }
        }
        public bool ShowGraphs
        {
            get { return showGraphs; }
        }

        /// <summary>
        /// Called by SetPrices before each update is applied, so recently-traded markers only
        /// reflect the latest update.
        /// </summary>
        private void ClearRecentlyTraded()
        {
            foreach (Selection selection in selections.Values)
                selection.ClearRecentlyTraded();
        }
        /// <summary>
        /// Each of these timestamp setters also feeds LastAPIRefresh, which keeps the latest time
        /// from any source.
        /// </summary>
        private DateTime LastStandardPriceUpdate
        {
            get { return lastStandardPriceUpdate; }
            set
            {
                lastStandardPriceUpdate = value;
                LastAPIRefresh = value;
            }
        }
        private DateTime LastCompletePriceUpdate
        {
            get { return lastCompletePriceUpdate; }
            set
            {
                lastCompletePriceUpdate = value;
                LastAPIRefresh = value;
            }
        }
        /// <summary>
        /// Never moves backwards. For example, stored 12:00:05 and new 12:00:03 keep 12:00:05,
        /// while a new 12:00:07 replaces it.
        /// </summary>
        private DateTime LastAPIRefresh
        {
            get { return lastAPIRefresh; }
            set
            {
                lastAPIRefresh = lastAPIRefresh > value ? lastAPIRefresh : value;
            }
        }

        /// <summary>
        /// Uses the faster CurrentBets delay while bets changed in the last 5 seconds or any
        /// unmatched bet exists, and the slower UnmatchedExternal delay otherwise. If reading the
        /// options throws, it falls back to 500 ms, provided the bets task exists.
        /// </summary>
        public void SetBetRetrievalInterval()
        {
            try
            {
                if ((LastBetChange.AddSeconds(5) > DateTime.Now) || HasUnmatchedBets)
                    RecursiveBetsTask.MinimumInterval = ApplicationOptionsManager.APICallOptions.CurrentBets.MinimumDelay.Value;
                else
                    RecursiveBetsTask.MinimumInterval = ApplicationOptionsManager.APICallOptions.UnmatchedExternal.MinimumDelay.Value;
            }
            catch (Exception)
            {
                if (RecursiveBetsTask != null)
                {
                    RecursiveBetsTask.MinimumInterval = 500;
                }
            }
        }

        /// <summary>
        /// Stores the scores and raises LiveScoresChanged only for a non-empty result whose first
        /// entry reports SUCCESS. Any other result, including null, stops the live-score task until
        /// the PriceUpdateType setter starts it again.
        /// </summary>
        public void setLiveScores(ListScoresResult listScoresResult)
        {
            if (RecursiveLiveScoresTask != null)
            {
                RecursiveLiveScoresTask.MinimumInterval = APICallOptions.LiveScores.MinimumDelay.Value;
                if (listScoresResult != null && listScoresResult.Result != null && listScoresResult.Result.Count > 0 && listScoresResult.Result[0].ResponseCode == ResponseCode.SUCCESS)
                {
                    LiveScores = listScoresResult.Result;
                    Market.LiveScoresChanged.TriggerEvent(this);                
                }
                else RecursiveLiveScoresTask.Stop();
            }
        }

        /// <summary>
        /// The central price path: records timestamps, updates the status through the MarketStatus
        /// setter, detects the move to in-play, applies per-selection prices, and performs
        /// first-price setup. It then raises PricesChanged, checks for removed runners and plays
        /// the timed sounds.
        /// </summary>
        public void SetPrices(DataTypes.MarketPricesInfo MarketPricesInfo)
        {
            // Cross-matching and the bet polling interval are updated before the key check, so
            // they also change for an update that belongs to another market.
            CrossMatchingMarket = MarketPricesInfo.crossMatching;
            SetBetRetrievalInterval();
            if (MarketPricesInfo.MarketKey != this.MarketKey)
                return;

            // Standard updates feed LastStandardPriceUpdate, and every other update type feeds
            // LastCompletePriceUpdate.
            if (MarketPricesInfo.UpdateType == BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Updated)
                LastStandardPriceUpdate = MarketPricesInfo.Timestamp;
            else
                LastCompletePriceUpdate = MarketPricesInfo.Timestamp;

            if (LastAPIResponse < MarketPricesInfo.Timestamp)
            {

                LastAPIResponse = MarketPricesInfo.Timestamp;
            }
            if (FirstPriceRefresh == DateTime.MinValue)
            {
                FirstPriceRefresh = MarketPricesInfo.Timestamp;
            }

            // Goes through the setter, so a status in the update can play sounds, reload bets, or
            // stop all tasks on CLOSED.
            MarketStatus = MarketPricesInfo.MarketStatus;

            // The first non-suspended, non-closed update with a positive in-play delay marks the
            // start of play. No sound plays when that update is also the very first price, meaning
            // the market was already in play when it was opened.
            if (FirstInPlayRefresh == DateTime.MinValue && MarketPricesInfo.InPlayDelay > 0 && MarketStatus != MarketStatusEnum.SUSPENDED && MarketStatus != MarketStatusEnum.CLOSED)
            {
                FirstInPlayRefresh = MarketPricesInfo.Timestamp;
                if (FirstInPlayRefresh != FirstPriceRefresh)
                    FenleVio.Sounds.SoundManager.InPlaySound.Play();

                delay = MarketPricesInfo.InPlayDelay;
                TurnedInplay.TriggerEvent(this);
            }

            // A standard update with zero delay clears the in-play mark once more than 5 seconds
            // have passed since it was set, so a brief zero-delay update does not undo the
            // detection.
            if ((MarketPricesInfo.UpdateType == DataTypes.MarketPricesInfo.UpdateTypeEnum.Updated))
                if (FirstInPlayRefresh != DateTime.MinValue && MarketPricesInfo.InPlayDelay == 0)
                {
                    if ((MarketPricesInfo.Timestamp - FirstInPlayRefresh).TotalSeconds > 5)
                        FirstInPlayRefresh = DateTime.MinValue;
                }

            delay = MarketPricesInfo.InPlayDelay;

            // Assigning through the RemovedRunners setter raises RemovedRunnersChanged only when
            // the non-runner text actually changes.
            RemovedRunners = MarketPricesInfo.RemovedRunnerInfo;

            ClearRecentlyTraded();
            // Currency, winner count, market info and the refresh time are only taken from
            // standard updates.
            if (MarketPricesInfo.UpdateType == DataTypes.MarketPricesInfo.UpdateTypeEnum.Updated)
            {
                CurrencyCode = MarketPricesInfo.CurrencyCode;
                numberOfWinners = MarketPricesInfo.NumberOfWinners;
                marketInfo = MarketPricesInfo.MarketInfo;

                RefreshTimeInMilliseconds = MarketPricesInfo.RefreshTimeInMilliseconds;
            }

            // Prices for keys that match no local selection are dropped without error.
            foreach (BetfairAPI.DataTypes.MarketPricesInfo.SelectionPricesInfo selectionPrices in MarketPricesInfo.SelectionPrices)
            {
                Selection selection = this.selection(selectionPrices.SelectionKey);
                long SelectionId = selectionPrices.SelectionKey.SelectionId;
                if (selection != null)
                    selection.SetPrices(selectionPrices, MarketPricesInfo.UpdateType);
            }
            // Polling priority is re-evaluated on every update: Normal while this market is the
            // primary market in the layout, Low otherwise.
            RecursiveCompleteMarketPricesCompressedTask.DefinitionTask.Priority = RecursiveTaskPriority;
            RecursiveMarketPricesCompressedTask.DefinitionTask.Priority = RecursiveTaskPriority;

            // In Complete mode, the first-price setup waits for a Complete update. In the other
            // modes the first Updated update is enough. Overview selections are built before
            // FirstPricesRetrieved fires and the ladder opens.
            if (firstPrice)
                if ((MarketPricesInfo.UpdateType == DataTypes.MarketPricesInfo.UpdateTypeEnum.Complete && PriceUpdateType == BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum.Complete) || (MarketPricesInfo.UpdateType == DataTypes.MarketPricesInfo.UpdateTypeEnum.Updated))
                {
                    firstPrice = false;

                    PopulateMarketOverviewSelections();

                    FirstPricesRetrieved.TriggerEvent(this);
                    MarketManager.OpenLadder(this);
                    showGraphs = true;
                    AfterPricesRetrieved.TriggerEvent(this);
                }

           
            MenuSafety.IgnoreAppFocusChange.Value = false;
            PricesChanged.TriggerEvent(this);

            // Runner removal is detected when an ACTIVE, non-empty update has fewer prices than
            // the expected count. For example, with 10 selections and none removed, 9 prices sets
            // RemovedRunnersSinceLoaded to 1; the next 9-price update gives 9 < 9, which is false,
            // so it does not fire again. An Incomplete-mode update that is not of the Updated type
            // is never checked.
            if (PriceUpdateType != DataTypes.MarketPricesInfo.UpdateTypeEnum.Incomplete || MarketPricesInfo.UpdateType == DataTypes.MarketPricesInfo.UpdateTypeEnum.Updated)
                if (MarketPricesInfo.SelectionPrices.Count > 0)
                    if (MarketPricesInfo.SelectionPrices.Count < Selections.Count - RemovedRunnersSinceLoaded && MarketStatus == MarketStatusEnum.ACTIVE)
                    {
                        // The count of removed runners is stored here, and later checks measure
                        // against Selections.Count minus this value.
                        RemovedRunnersSinceLoaded = Selections.Count - MarketPricesInfo.SelectionPrices.Count;
                        RunnersChanged.TriggerEvent(this);

                        // Depending on the user option, the market is either reopened in its
                        // current view, or its prices, overview selections and bets are rebuilt in
                        // place.
                        if (ApplicationOptionsManager.ApplicationOptions.OnRunnersRemoved.Value == ApplicationOptions.OnRunnersRemovedEnum.Close_and_Open_Market)
                        {
                            MarketManager.OpenMarketViewEnum view = MarketControlManager.CurrentView(this);
                            MarketManager.CloseMarket(this);
                            MarketManager.OpenMarket(new MarketManager.OpenMarketInfo(MarketKey, view, MarketManager.OpenMarketSourceEnum.Navigator));
                        }
                        else
                        {
                            foreach (Selection selection in Selections)
                                selection.ClearPrices();

                            marketOverviewSelections.Clear();
                            ReloadBets();
                            PopulateMarketOverviewSelections();
                            AfterRunnerRemoved.TriggerEvent(this);
                        }

                        MainInfoPanel.RemovedRunner.TriggerEvent(this);
                    }

            // Called after every price update, so sound timing follows the price polling rate. The
            // time passed is adjusted by BetfairTimeDifference.
            PlaySounds();
        }

        public void PlaySounds()
        {
            MarketSoundManager.PlaySounds(DateTime.Now - BetfairAPITask.BetfairTimeDifference, Delay);
        }

        /// <summary>
        /// Converts the configured percentage to a fraction. For example, 2 becomes 0.02. The Asian
        /// rate applies only under ProductExchange.Matchbook for EventTypeId -4 markets whose Name
        /// starts with "Handicap".
        /// </summary>
        public double MatckbookStandardCommissionRate
        {
            get
            {
                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook)
                    if (this.EventTypeId == -4 && this.Name.StartsWith("Handicap"))
                        return ApplicationOptionsManager.DefaultStakingOptions.MatchbookAsianComissionRate.Value / 100.0;

                return ApplicationOptionsManager.DefaultStakingOptions.MatchbookStandardComissionRate.Value / 100.0;
            }
        }

        /// <summary>
        /// Each call copies the store and sorts it with Selection.SortOrderBetfair. Index-based
        /// code such as the two-selection hedge properties relies on this order, and every access
        /// pays for a new sort.
        /// </summary>
        public List<Selection> Selections
        {
            get
            {
                List<Selection> output = new List<Selection>();
                foreach (Selection selection in selections.Values)
                    output.Add(selection);

                output.Sort(Selection.SortOrderBetfair);

                return output;
            }

        }
        /// <summary>
        /// An exact dictionary hit is only tried for keys that have a handicap. Every other key
        /// falls back to a linear scan that accepts a selection whose key CompareTo reports as
        /// equal.
        /// </summary>
        private Selection selection(SelectionKey Key)
        {
            if (Key.HasHandicap)
                if (selections.ContainsKey(Key))
                    return selections[Key];

            foreach (Selection selection in selections.Values)
                if (selection.SelectionKey.CompareTo(Key) == 0)
                    return selection;

            return null;
        }
        /// <summary>
        /// Builds a key with handicap 0, so it takes the linear scan in selection.
        /// </summary>
        public Selection FindSelection(int selectionId)
        {
            return selection(new SelectionKey(selectionId, 0));
        }

        /// <summary>
        /// True for market type O with anything other than exactly one winner, including zero
        /// winners.
        /// </summary>
        public bool IsMultiWinnerMarket
        {
            get { return (this.MarketType == MarketTypeEnum.O) && (this.numberOfWinners != 1); }
        }

        public bool HasSubscribers
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Compares against the market currently held by the main layout. RecursiveTaskPriority
        /// uses this result to choose Normal or Low priority.
        /// </summary>
        public bool IsPrimaryMarket
        {
            get
            {
                return MainInfoPanel.Instance.LayoutManager.Market == this;
            }
        }

        /// <summary>
        /// True if "Keep Bets" is an option for this market
        /// </summary>
        public bool IsKeepBetsMarket
        {
            // True when turn-in-play is enabled on the market and EventTypeId is not 4339.
            // DefaultBetPersistenceType and IsRaceTimerMarket build on it.
            get
            {
                return EventTypeId != 4339 && turnInPlayEnabled;
            }
        }

        /// <summary>
        /// True if the Race Traces are going to be available
        /// </summary>
        public bool IsRaceTimerMarket
        {
            get { return EventTypeId == 7 && IsKeepBetsMarket && !IsMultiWinnerMarket; }
        }
        public bool IsLiveScoresMarket
        {
            get
            { return this.EventTypeId == 2; }
        }
        /// <summary>
        /// Compares Name against a fixed set of localized names. A name outside that set gives
        /// false even when CorrectScoreMarket was set from the type string.
        /// </summary>
        public bool IsCorrectScoreMarket
        {
            get
            {
                return Name == "Correct Score" || Name == "Точен резултат" || Name == "Přesný výsledek" || Name == "Ciffertips" || Name == "Endstand" || Name == "Ακριβές Σκορ" || Name == "Marcador final" || Name == "Tulosveto" || Name == "Risultato Esatto" || Name == "Riktig resultat" || Name == "Dokładny wynik" || Name == "Resultado exacto" || Name == "Результат" || Name == "Rätt resultat" || Name == "Doğru Sonuç" || Name == "正确比分" || Name == "正確比分";
            }
        }

        public bool IsNextGoalMarket
        {
            get { 
                return 
                    Name == "Next Goal" || Name == "Следващ гол" || Name == "Další gól" || Name == "Næste mål" || Name == "Nächstes Tor" || Name == "Επόμενο Γκολ" || Name == "Próximo gol" || Name == "Seuraava maali" || Name == "Prossimo goal" || Name == "Neste mål" || Name == "Następny gol" || Name == "Próximo golo" || Name == "Следующий гол" || Name == "Nästa mål" || Name == "Bir Sonraki Gol" || Name == "下一个进球" || Name == "下一個入球";
            }
        }


        private APITaskPriorityEnum RecursiveTaskPriority
        {
            get
            {
                if (!IsPrimaryMarket)
                    return APITaskPriorityEnum.Low;

                return APITaskPriorityEnum.Normal;
            }
        }

        private DateTime LastTradedVolumeUpdate
        {
            get { return lastTradedVolumeUpdate; }
            set
            {
                lastTradedVolumeUpdate = value;
                LastAPIRefresh = value;
            }
        }

        /// <summary>
        /// Ignores data for another market and data whose timestamp is not newer than the last
        /// applied volume, so an older response arriving late cannot overwrite a newer one. Unknown
        /// selection keys are skipped.
        /// </summary>
        public void SetMarketTradedVolume(DataTypes.MarketTradedVolumeInfo info)
        {
            this.RecursiveMarketTradedVolumeTask.DefinitionTask.Priority = RecursiveTaskPriority;
            if (info.MarketKey.CompareTo(this.MarketKey) != 0 || this.LastTradedVolumeUpdate >= info.Timestamp)
                return;

            foreach (DataTypes.MarketTradedVolumeInfo.SelectionTradedVolumeInfo volumeInfo in info.TradedVolumeInfo)
            {
                Selection selection = this.selection(volumeInfo.SelectionKey);
                if (selection != null)
                    selection.SetMarketTradedVolume(volumeInfo);
            }

            LastTradedVolumeUpdate = info.Timestamp;
            MenuSafety.IgnoreAppFocusChange.Value = false;
            Market.TradedVolumeChanged.TriggerEvent(this);
        }

        /// <summary>
        /// Only EventTypeId 7 and 4339 markets can have silks. Stored SilkInfo is enough; otherwise
        /// the first sorted selection's RacingSilks decides.
        /// </summary>
        public bool HasSilks
        {
            get
            {
                if (EventTypeId != 7 && EventTypeId != 4339)
                    return false;
                if (this.SilkInfo != null)
                    return true;

                if (Selections.Count == 0)
                    return false;

                return ((Selection)Selections[0]).RacingSilks != null;
            }
        }

        /// <summary>
        /// Matches silks to selections by SelectionId alone, without handicap. For EventTypeId
        /// 100004 the saddle cloth and its suffix are kept from the silk the selection had before.
        /// A reply with no silks changes nothing and raises no event.
        /// </summary>
        public void SetSilks(MarketDisplayDetailV2 marketDisplayDetailV2)
        {
            if (marketDisplayDetailV2.racingSilks != null)
            {
                this.SilkInfo = marketDisplayDetailV2;
                foreach (RacingSilkV2 racingSilk in marketDisplayDetailV2.racingSilks)
                {
                    foreach (Selection selection in selections.Values)
                    {
                        if (selection.SelectionKey.SelectionId == racingSilk.selectionId)
                        {
                            RacingSilkV2 oldSilk = selection.RacingSilks;
                            selection.RacingSilks = racingSilk;
                            if (this.EventTypeId == 100004)
                                if (oldSilk != null && selection.RacingSilks != null)
                                {
                                    selection.RacingSilks.saddleCloth = oldSilk.saddleCloth;
                                    selection.RacingSilks.SaddleClothSuffix = oldSilk.SaddleClothSuffix;
                                }
                        }
                    }
                }
                Market.SilksRetrieved.TriggerEvent(this);
            }
        }

        public DateTime LastMUBetResponse
        {
            get { return lastMUBetResponse; }
        }

        /// <summary>
        /// Replaces all bets with the supplied list, but only while a full reload is marked in
        /// progress. Before clearing, it snapshots per-bet local state from KnownBets and copies it
        /// onto the rebuilt bets. It then clears the flag and resumes the recurring bet task unless
        /// the market is closed.
        /// </summary>
        public void ProcessRefreshBets(MUBet[] bets, DateTime APITime)
        {
            // Under ProductExchange.Matchbook the per-market placed-bets cache is cleared before
            // the rebuild.
            if (BetfairAPITask.BetdaqFlag.Value == ProductExchange.Matchbook)
            {
                if (MatchbookAPI.Cache.MarketBetsPlaced.Keys.Contains(this.MarketKey.MarketId))
                {
                    MatchbookAPI.Cache.MarketBetsPlaced[this.MarketKey.MarketId].BetsPlaced.Clear();
                }
            }
            lastMUBetResponse = APITime;

            lock (BetsRefreshInProgress)
            {
                if (BetsRefreshInProgress == true)
                {
                    SortedList<long, BetTransferData> oldBetTransferData = getBetTransferData();
                    ClearAllBets();


                    // AddExchangeBets consumes a run of bets and advances index itself. The loop
                    // only increments index when no selection matches, so an unknown selection
                    // cannot stall it.
                    for (int index = 0; bets != null && index < bets.Length;)
                    {
                        Selection selection = this.selection(new SelectionKey(bets[index].selectionId, bets[index].asianLineId, bets[index].handicap));
                        if (selection != null)
                        {
                            // index is updated on IN out paramater!!!!
                            selection.BetManager.AddExchangeBets(bets, ref index);
                            transferBetData(selection, oldBetTransferData);
                        }
                        else
                            index++;
                    }
                    oldBetTransferData.Clear();
                    BetsRefreshInProgress.Toggle();
                    if (MarketStatus != MarketStatusEnum.CLOSED)
                        RecursiveBetsTask.Start();
                }
                
            }

            // Profit and loss are recalculated and BetsChanged is raised even when no reload was
            // in progress and nothing was rebuilt.
            SetProfitLoss();

            MenuSafety.IgnoreAppFocusChange.Value = false;
           
            BetsChanged.TriggerEvent(this);
        }

        /// <summary>
        /// Applies incremental bet changes unless a full reload is outstanding, in which case the
        /// batch is dropped. Known bets are updated in place. Unknown bet ids are collected once
        /// each and turned into new Bet objects.
        /// </summary>
        public void ProcessUpdateBets(MUBet[] bets, DateTime APITime)
        {
            RecursiveBetsTask.DefinitionTask.Priority = RecursiveTaskPriority;
            lastMUBetResponse = APITime;

            SortedList<long, MUBet> UnknowBets = new SortedList<long, MUBet>();

            // in count is created to signal market.PLInfo to update
            int inCount = 0;
            lock (BetsRefreshInProgress)
            {
                if (BetsRefreshInProgress == false)
                {
                    for (int index = 0; bets != null && index < bets.Length;)
                    {
                        // UpdateExchangeBet advances index and returns a count of changes. The sum
                        // decides whether profit and loss are recomputed at all.
                        if (KnownBets.ContainsKey(bets[index].betId))
                            inCount += KnownBets[bets[index].betId].BetManager.UpdateExchangeBet(bets, ref index);
                        else
                        {
                            if (!UnknowBets.ContainsKey(bets[index].betId))
                                UnknowBets.Add(bets[index].betId, bets[index]);
                            index++;
                        }
                    }

                    foreach (MUBet bet in UnknowBets.Values)
                    {
                        Selection selection = this.selection(new SelectionKey(bet.selectionId, bet.asianLineId, bet.handicap));
                        if (selection != null)
                        {
                            Bet newBet = new Bet(bet, selection);
                            newBet.GetBet();
                        }
                    }
                }
            }

            // Nothing is raised when no known bet reported a change.
            if (inCount > 0)
            {
                SetProfitLoss();

                MenuSafety.IgnoreAppFocusChange.Value = false;

                BetsChanged.TriggerEvent(this);
            }
        }

        /// <summary>
        /// Under ProductExchange.Betfair, a full rebuild from this response is forced when
        /// KnownBets disagrees with either the exchange's bet count or the total held by the
        /// selections' bet managers.
        /// </summary>
        public void ValidateBets(GetMUBetsResp response, DateTime APITime)
        {
            int kbCount = 0;
            foreach (Selection selection in Selections)
                kbCount += selection.BetManager.BetCount;

            if (BetfairAPITask.BetdaqFlag.Value == ProductExchange.Betfair)
                if (KnownBets.Count != response.BetCount || KnownBets.Count != kbCount)
                {
                    BetsRefreshInProgress.Value = true;
                    ProcessRefreshBets(response.bets, APITime);
                }
        }
        public void SetProfitLoss()
        {
            if (this.PLDisplayInfo != null)
                this.PLDisplayInfo.SetProfitLoss();
        }

        /// <summary>
        /// The flag is reset first. If anything sets it while the selections reconcile under the
        /// bets lock, a full reload follows once the lock is released.
        /// </summary>
        public void ReconcileUnmatchedBets(GetMUBetsResp response, SortedList<long, MUBet> UnmatchedBets)
        {
            ReloadBetdaqBets = false;
            lock (BetsRefreshInProgress)
                foreach (Selection selection in selections.Values)
                    selection.BetManager.ReconcileUnmatchedBets(response, UnmatchedBets);

            if (ReloadBetdaqBets)
            {
                ReloadBets();
            }
        }

        /// <summary>
        /// Clears the in-progress flag and starts a new reload at once, so a failed full fetch is
        /// retried until one succeeds. Monitor locks are re-entrant, so the nested lock in
        /// ReloadBets does not block.
        /// </summary>
        public void OnBetRefreshError(BetfairAPITask task)
        {
            lock(BetsRefreshInProgress)
            {
                if (BetsRefreshInProgress.Value)
                    BetsRefreshInProgress.Toggle();

                ReloadBets();
            }
        }

        /// <summary>
        /// Restart the bet refresh process to refresh ALL bets.
        /// </summary>
        public void ReloadBets()
        {
            // A reload already outstanding makes this a no-op. Otherwise the recurring task is
            // paused until ProcessRefreshBets resumes it, and a one-shot high-priority fetch of
            // matched and unmatched bets is launched with OnBetRefreshError as its failure
            // handler.
            lock (BetsRefreshInProgress)
            {
                if (BetsRefreshInProgress.Value == false)
                {
                    RecursiveBetsTask.Stop();
                    BetsRefreshInProgress.Toggle();
                    BetfairAPITask task = new GetMatchedAndUnmatchedBets(this, BetStatusEnum.MU, APITaskPriorityEnum.High);
                    task.NotifyFailure.EventHandlers += OnBetRefreshError;
                    task.ExecuteTaskAsync();
                }
            }
        }
        /// <summary>
        /// Looks up each snapshotted bet id in this selection and restores the saved state where
        /// the bet is present again. Ids that belong to other selections are simply not found here.
        /// </summary>
        private void transferBetData(Selection selection, SortedList<long, BetTransferData> oldBetTransferData)
        {
            foreach (long betId in oldBetTransferData.Keys)
            {
                Bet bet = selection.BetManager.GetBet(betId);
                if (bet != null)
                    oldBetTransferData[betId].transferData(bet);
            }
        }
        /// <summary>
        /// Snapshot of per-bet state held on Bet objects: offsets, tool options, queue-position
        /// figures and the creation date. ProcessRefreshBets would otherwise lose this state when
        /// it clears and rebuilds the bets.
        /// </summary>
        class BetTransferData
        {
            public long betId;
            public FenleVio.Options.BetToolsOptions betToolsOptions;
            public double offsetBets;
            public double queueInitAmount;
            public double queueAmount;
            public double queueTraded;
            public double queuePercent;
            public DateTime createdDate;

            public BetTransferData(Bet bet)
            {
                betId = bet.BetId;
                offsetBets = bet.OffsetBets;
                // Tool options are copied into a new object rather than shared, so changes made
                // while the reload runs do not reach the snapshot.
                betToolsOptions = bet.BetToolsOptions==null ? null : new FenleVio.Options.BetToolsOptions(bet.BetToolsOptions);
                
                queueInitAmount = bet.m_queueInitAmount;
                queueAmount = bet.m_queueAmount;
                queueTraded = bet.m_queueTraded;
                queuePercent = bet.m_queuePercent;
                createdDate = bet.CreateDate;
            }

            /// <summary>
            /// Writes back only when the ids match, so passing a different bet leaves it untouched.
            /// </summary>
            public void transferData(Bet bet)
            {
                if (bet != null)
                {
                    if (bet.BetId == this.betId)
                    {
                        bet.OffsetBets = this.offsetBets;
                        bet.BetToolsOptions = this.betToolsOptions;
                        
                        bet.m_queueInitAmount = this.queueInitAmount;
                        bet.m_queueAmount = this.queueAmount;
                        bet.m_queueTraded = this.queueTraded;
                        bet.m_queuePercent = this.queuePercent;
                        bet.CreateDate = this.createdDate;
                    }
                }
            }
        }
        /// <summary>
        /// Must run before ClearAllBets, because it reads bets through KnownBets and the
        /// selections' bet managers.
        /// </summary>
        private SortedList<long, BetTransferData> getBetTransferData()
        {
            SortedList<long, BetTransferData> btData = new SortedList<long, BetTransferData>();
            foreach (KeyValuePair<long, Selection> kp in KnownBets)
            {
                long betId = kp.Key;
                Selection selection = kp.Value;
                if (selection != null)
                {
                    Bet bet = selection.BetManager.GetBet(betId);
                    if (bet != null)
                        btData.Add(betId, new BetTransferData(bet));
                }
            }
            return btData;
        }

        /// <summary>
        /// Empties every selection's bet manager and the bet-id map, under the map's own lock.
        /// </summary>
        public void ClearAllBets()
        {
            foreach (Selection selection in selections.Values)
                selection.BetManager.ClearAll();
            lock (KnownBets)
                KnownBets.Clear();
        }
        /// <summary>
        /// //implements KnownBets.Add(betId, selection);
        /// </summary>
        /// <param name="betId"></param>
        /// <param name="selection"></param>
        public void MapBet(long betId, Selection selection)
        {
            // The first mapping for an id wins, and later duplicates are ignored.
            lock (KnownBets)
                if (!KnownBets.ContainsKey(betId))
                    KnownBets.Add(betId, selection);
        }

        /// <summary>
        /// Checked in this order: an in-play delay forces NONE; then an SP market that also allows
        /// keeping bets, an SP market only, a keep-bets market only; any other market gets NONE.
        /// </summary>
        public BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum DefaultBetPersistenceType()
        {
            if (Delay > 0)
                return BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.NONE;
            else if (BSPMarket && IsKeepBetsMarket)
                return ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceSPandIP;
            else if (BSPMarket)
                return ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceSP;
            else if (IsKeepBetsMarket)
                return ApplicationOptionsManager.ApplicationOptions.DefaultPersistenceIP;
            else
                return BetfairAPI.Betfair.Sports.Exchange.BetPersistenceTypeEnum.NONE;
        }

        /// <summary>
        /// Takes the unmatched bets of one selection or of the whole market. Cancel_All_Back_Bets
        /// drops lay bets from the list and Cancel_All_Lay_Bets drops back bets. The loop walks an
        /// array copy so removals are safe. An empty result sends no request.
        /// </summary>
        public void CancelAllBets(CancelBetsEnum CancelBets, bool Asynch, Selection Selection)
        {
            List<Bet> cancel = Selection == null ? this.UnmatchedBets : Selection.BetManager.UnmatchedBets;

            if (CancelBets != CancelBetsEnum.Cancel_All_Bets)
            {
                foreach (Bet bet in cancel.ToArray())
                {
                    if (((bet.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B) && (CancelBets == CancelBetsEnum.Cancel_All_Lay_Bets)) ||
                        ((bet.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L) && (CancelBets == CancelBetsEnum.Cancel_All_Back_Bets)))
                    {
                        cancel.Remove(bet);
                    }
                }
            }

            if (cancel.Count > 0)
            {
                if (Asynch)
                    new CancelBets(this, cancel).ExecuteTaskAsync();
                else
                    new CancelBets(this, cancel).ExecuteTask();
            }
        }

        /// <summary>
        /// Handler on the shared static event, so it filters for this market. The time it records
        /// keeps SetBetRetrievalInterval on the fast delay for 5 seconds.
        /// </summary>
        private void OnBetsChanged(Market market)
        {
            if (market == this)
                LastBetChange = DateTime.Now;
        }

        /// <summary>
        /// Locks on the instance and concatenates each selection's unmatched bets in Selections
        /// order, returning a new list.
        /// </summary>
        public List<Bet> UnmatchedBets
        {
            get
            {
                lock (this)
                {
                    List<Bet> bets = new List<Bet>();
                    foreach (Selection selection in this.Selections)
                        bets.AddRange(selection.BetManager.UnmatchedBets);

                    return bets;
                }
            }
        }

        public void ChangeBetPersistence(BetPersistenceTypeEnum BetPersistenceType, UpdateBetSource source)
        {
            foreach (Selection selection in Selections)
                selection.BetManager.ChangeBetPersistence(0, BetPersistenceType, false, source);
        }

        /// <summary>
        /// A null market gives false. Market types L and R never show bet profit and loss.
        /// </summary>
        public static bool ShowBetPL(Market Market)
        {
            if (Market == null)
                return false;

            return Market.MarketType != MarketTypeEnum.L && Market.MarketType != MarketTypeEnum.R;
        }


        public double TotalAmountMatched
        {
            get
            {
                double output = 0;
                foreach (Selection selection in selections.Values)
                    output += selection.TotalAmountMatched;
                return output;
            }
        }

        /// <summary>
        /// Sums 100 / best back price over selections that have a price, rounded to one decimal.
        /// For example, two runners at 2.0 give 50 + 50 = 100.0. Selections priced at 0 are left
        /// out rather than dividing by zero.
        /// </summary>
        public double BookBack
        {
            get
            {
                double output = 0;
                foreach (Selection selection in selections.Values)
                    if (selection.BestBackPrice != 0)
                        output += 100.0 / selection.BestBackPrice;

                return System.Math.Round(output, 1);
            }
        }

        /// <summary>
        /// Same calculation on best lay prices. For example, lays at 1.5 and 3.0 give 66.67 +
        /// 33.33, which rounds to 100.0.
        /// </summary>
        public double BookLay
        {
            get
            {
                double output = 0;
                foreach (Selection selection in selections.Values)
                    if (selection.BestLayPrice != 0)
                        output += 100.0 / selection.BestLayPrice;

                return System.Math.Round(output, 1);
            }
        }

        public double BookProfitLoss
        {
            get
            {
                double output = 0;
                foreach (Selection selection in selections.Values)
                    output += selection.BookProfitLoss();

                return output;
            }
        }

        /// <summary>
        /// Uses the detected in-play time only when it came more than 2 seconds after the first
        /// price. Otherwise, including when in-play was never detected, it returns the scheduled
        /// MarketTime.
        /// </summary>
        public DateTime InPlayStartTime
        {
            get
            {
                if (FirstPriceRefresh.AddSeconds(2) < FirstInPlayRefresh)
                    return FirstInPlayRefresh;

                return MarketTime;
            }
        }

        public int MaxTradedLength
        {
            get { return 5; }
        }
        public int MaxStakeLength
        {
            get
            {
                return 5;
            }
        }
        /// <summary>
        /// Type O uses 4 characters and type A uses 5. Every other type asks the odds ladder.
        /// </summary>
        public int MaxPriceLength
        {
            get
            {
                if (this.MarketType == MarketTypeEnum.O)
                    return 4;
                if (this.MarketType == MarketTypeEnum.A)
                    return 5;

                return OddsManager.MaxPriceLength();
            }
        }
        /// <summary>
        /// Takes the last backslash-separated segment of MenuPath. For example, "A\B\C" gives "C".
        /// A path without backslashes is returned whole, and an empty path gives "". For
        /// EventTypeId 7 and 4339 the segment is passed through EventNode.Venue and, when the
        /// description carries a date, prefixed with the local display time as "HH:mm  ".
        /// </summary>
        public string DisplayEventName
        {
            get
            {
                int index = MenuPath.Length - 1;
                if (index != -1)
                    if (MenuPath.Contains("\\"))
                        while (MenuPath[index] != '\\')
                            index--;

                string display = index==-1 ? "" : MenuPath.Substring(index + 1);

                if (this.EventTypeId == 7 || this.EventTypeId == 4339)
                {
                    display = EventNode.Venue(display, true);
                }

                if (EventTypeId == 7 || EventTypeId == 4339)
                    if (MarketDescriptionHasDate && MarketDisplayTime != DateTime.MinValue)
                    {
                        DateTime dt = MarketDisplayTime;
                        dt=dt.ToLocalTime();
                        display = dt.ToString("HH:mm") + "  " + display;
                    }

                return display;
            }
        }
        public string DisplayMarketName
        {
            get { return DisplayEventName + " - " + this.Name; }
        }
        public string DisplayWinners
        {
            get { return TranslationManager.Translate("Market Control", "Winners") + ": (" + numberOfWinners.ToString() + ")"; }
        }
        /// <summary>
        /// Local short date, two spaces, then local hour and minute of the scheduled time.
        /// </summary>
        public string DisplayMarketTime
        {
            get
            {
                DateTime dt = MarketTime;
                dt=dt.ToLocalTime();
                string output = dt.ToShortDateString() + "  ";
                dt = MarketTime;
                dt=dt.ToLocalTime();
                output += dt.ToString("HH:mm");
                return output;
            }
        }
        /// <summary>
        /// Treats RefreshTimeInMilliseconds as milliseconds after 1970-01-01. ToLocalTime treats
        /// that unspecified DateTime as UTC, so a value of 0 shows midnight UTC converted to local
        /// time.
        /// </summary>
        public string DisplayLastPriceRefresh
        {
            get
            {
                DateTime dt = new DateTime(1970, 1, 1);
                dt=dt.AddMilliseconds(RefreshTimeInMilliseconds);
                dt=dt.ToLocalTime();
                return dt.ToLongTimeString();
            }
        }
        public string DisplayTotalMatched
        {
            get
            {
                if (TotalAmountMatched != 0)
                    return TranslationManager.CurrencyDisplayMajorUnitOnly(TotalAmountMatched);
                return "";
            }
        }
        public Icon EventTypeIcon
        {
            get { return IconManager.GetIconByEventId(this.EventTypeId); }
        }

        /// <summary>
        /// Shown only for type O markets with a non-zero winner count; otherwise the text is empty.
        /// </summary>
        public string DisplayBookBack
        {
            get
            {
                if ((this.MarketType == MarketTypeEnum.O) && (this.numberOfWinners != 0))
                    return BookBack.ToString() + "%";

                return "";
            }
        }

        public string DisplayBookLay
        {
            get
            {
                if ((this.MarketType == MarketTypeEnum.O) && (this.numberOfWinners != 0))
                    return BookLay.ToString() + "%";

                return "";
            }
        }
        /// <summary>
        /// With two-runner hedging active, the larger of the two selections' book figures replaces
        /// the market sum. After net adjustment, values within ±0.005 show as empty, and the sign
        /// is dropped from the displayed amount.
        /// </summary>
        public string DisplayBookProfitLoss
        {
            get
            {
                double pl = BookProfitLoss;
                if (TradesharkHedge)
                {
                    pl = Selections[0].BookProfitLoss() > Selections[1].BookProfitLoss() ? Selections[0].BookProfitLoss() : Selections[1].BookProfitLoss();
                }
                pl = PLDisplayInfo.GetProfitLossNet(pl, this);
                if (pl < 0.005 && pl >= -0.005)
                    return "";

                return TranslationManager.CurrencyDisplay(System.Math.Abs(pl));
            }
        }

        /// <summary>
        /// Formats the absolute length of a time span and drops a leading zero hour. For example, 5
        /// min 30 s becomes "05:30", 1 h 2 min 3 s stays "01:02:03", and 1 day 2 h 3 min 4 s
        /// becomes "1:02:03:04".
        /// </summary>
        private string MarketClockString(TimeSpan difference)
        {
            difference = difference.Duration();
            string output = (difference.Days == 0 ? "" : difference.Days.ToString() + ":") + new DateTime(1900, 1, 1, difference.Hours, difference.Minutes, difference.Seconds).ToString("HH:mm:ss");
            if (output.Substring(0, 3) == "00:")
                return output.Substring(3, output.Length - 3);

            if (output.Substring(0, 4) == "-00:")
                return "-" + output.Substring(4, output.Length - 4);

            return output;
        }

        /// <summary>
        /// In play, it shows the elapsed time since the detected start, or the time since the
        /// scheduled start wrapped in asterisks when no start was detected. Any status other than
        /// ACTIVE shows its translated name. An ACTIVE market counts down to the start, then shows
        /// "-" and the time elapsed once the latest API response is at or after the scheduled time.
        /// </summary>
        public string DisplayMarketStatus
        {
            get
            {
                MarketStatusEnum status = MarketStatus;

                // Local time shifted by BetfairTimeDifference, so the clocks follow the exchange's
                // time rather than the PC's.
                DateTime now = DateTime.Now - BetfairAPI.TaskBase.BetfairAPITask.BetfairTimeDifference;
                if (status == MarketStatusEnum.INPLAY)
                {
                    if (FirstPriceRefresh.AddSeconds(2) < FirstInPlayRefresh)
                        return MarketClockString(now - InPlayStartTime.ToLocalTime());

                    return "*" + MarketClockString(now - MarketTime.ToLocalTime()) + "*";
                }

                if (status != MarketStatusEnum.ACTIVE)
                    return TranslationManager.Translate("API Errors / Status", marketStatus.ToString());

                if (MarketTime <= LastAPIResponse)
                    return "-" + MarketClockString(now - MarketTime.ToLocalTime());
                return MarketClockString(MarketTime.ToLocalTime() - now);
            }
        }
        /// <summary>
        /// Formats with up to two decimals, normalises to '.', pads by market type, then swaps in
        /// the display separator. For type O, 2.5 becomes "2.50", 10 becomes "10.0" and 25 stays
        /// "25". For type A, 1.9 becomes "1.90". For other types, 0.5 formats as ".5" and becomes
        /// "0.5".
        /// </summary>
        public string DisplayLadderPrice(double price)
        {
            string output = price.ToString("#.##");
            output = output.Replace(",", ".");

            if (this.MarketType == MarketTypeEnum.O)
            {
                if (price < 3.99999)
                {
                    if (!output.Contains("."))
                        output += ".00";
                    else if (output[output.Length - 2] == '.')
                        output += "0";
                }
                // Values already padded by the rule above contain a dot, so this rule only adds
                // ".0" to whole numbers from 4 up to just below 20.
                if (price < 19.99999)
                {
                    if (!output.Contains("."))
                        output += ".0";
                }
                return output.Replace(".", TranslationManager.DecimalSeparator);
            }
            else if (this.MarketType == MarketTypeEnum.A)
            {
                if (!output.Contains("."))
                    output += ".00";
                else if (output[output.Length - 2] == '.')
                    output += "0";

                return output.Replace(".", TranslationManager.DecimalSeparator);
            }
            else
            {
                if (!output.Contains("."))
                    output += ".0";

                if (output[0] == '.')
                    output = '0' + output;

                return output.Replace(".", TranslationManager.DecimalSeparator);
            }
        }

        

        /// <summary>
        /// Collects display lines from every selection, or only from required_selection when one is
        /// given. Each selection's bet manager appends to the shared list.
        /// </summary>
        public void GetMatchedBetDisplayItems(BetDisplayLine.BDL_List bet_lines, bool show_matches, Selection required_selection)
        {
            foreach (Selection selection in selections.Values)
                if (required_selection == null || selection == required_selection)
                    selection.BetManager.GetMatchedBetDisplayItems(bet_lines, selection, show_matches);
        }

        public void GetUnmatchedBetDisplayItems(BetDisplayLine.BDL_List bet_lines, Selection required_selection, bool SP)
        {
            foreach (Selection selection in selections.Values)
                if (required_selection == null || selection == required_selection)
                    selection.BetManager.GetUnmatchedBetDisplayItems(bet_lines, selection, SP);
        }
        /// <summary>
        /// Stops at the first selection that has an unmatched bet.
        /// </summary>
        private bool HasUnmatchedBets
        {
            get
            {
                foreach (Selection selection in selections.Values)
                    if (selection.BetManager.UnmatchedBets.Count > 0)
                        return true;

                return false;
            }
        }

        /// <summary>
        /// Reapplies the current option values to the bet, live-score and traded-volume tasks.
        /// TrainingMode swaps the traded-volume pacing to the current-price settings.
        /// </summary>
        public void OnAPISettingChanged()
        {
            RecursiveBetsTask.MaximumParrallelTasks = APICallOptions.CurrentBets.MaxParrallelThreads.Value;
            RecursiveBetsTask.MinimumInterval = APICallOptions.CurrentBets.MinimumDelay.Value;
            
            if (RecursiveLiveScoresTask != null)
            {
                RecursiveLiveScoresTask.MinimumInterval = APICallOptions.LiveScores.MinimumDelay.Value;
                RecursiveLiveScoresTask.MaximumParrallelTasks = APICallOptions.LiveScores.MaxParrallelThreads.Value;
            }
            if (TrainingMode.Value == true)
            {
                RecursiveMarketTradedVolumeTask.MaximumParrallelTasks = APICallOptions.CurrentPrices.MaxParrallelThreads.Value;
                RecursiveMarketTradedVolumeTask.MinimumInterval = APICallOptions.CurrentPrices.MinimumDelay.Value;
            }
            else
            {
                RecursiveMarketTradedVolumeTask.MaximumParrallelTasks = APICallOptions.Traded.MaxParrallelThreads.Value;
                RecursiveMarketTradedVolumeTask.MinimumInterval = APICallOptions.Traded.MinimumDelay.Value;
                if (BetfairAPITask.BetdaqFlag.Value == ProductExchange.Betdaq)
                {
                    BetfairAPI.Betdaq.Proxy.Tasks.MarketTradedVolumeTask.Instance.MinimumInterval = APICallOptions.Traded.MinimumDelay.Value;
                }
            }
            // Assigning the property to itself re-runs the setter, which copies the new price
            // intervals into the tasks and starts or stops them for the current mode.
            PriceUpdateType = PriceUpdateType;
        }
       
        /// <summary>
        /// Each tick refreshes just one graph: the one whose current graph was updated longest ago,
        /// loaded on a thread-pool thread. It does nothing when auto-refresh is 0 or
        /// ProductExchange.Matchbook is active.
        /// </summary>
        public static void UpdateGraphs(object sender, EventArgs e)
        {
            if (FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.GraphAutoRefresh.Value == 0)
                return;
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Matchbook)
                return;

            List<GraphUpdater> graphUpdaters = new List<GraphUpdater>();

            Market.GetActiveBetfairGraphs.TriggerEvent(graphUpdaters);

            DateTime time = DateTime.MaxValue;
            GraphUpdater graphUpdater = null;

            // Starting from DateTime.MaxValue, the entry with the oldest LastUpdated wins, and the
            // earliest one listed wins a tie.
            foreach (GraphUpdater gu in graphUpdaters)
            {
                    if (gu.Selection.GetCurrentGraph(gu.Inverse, gu.Period).LastUpdated < time)
                    {
                        graphUpdater = gu;
                        time = gu.Selection.GetCurrentGraph(gu.Inverse, gu.Period).LastUpdated;
                    }
            }

            if (graphUpdater != null)
            {
                ThreadPool.QueueUserWorkItem(delegate(object o)
                {
                    graphUpdater.Selection.GetGraph(graphUpdater.Inverse, graphUpdater.Period);
                   }
                );
            }

            // Spreads the configured period over all graphs. For example, 10 s with 4 graphs gives
            // a 2500 ms tick, so each graph is refreshed about every 10 s. An integer result of 0
            // keeps the old interval, and no graphs resets it to 1000 ms.
            if (graphUpdaters.Count > 0)
            {
                int newInterval = FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.GraphAutoRefresh.Value * 1000 / graphUpdaters.Count;
                if (newInterval != GraphRefreshTimer.Interval)
                    if (newInterval != 0)
                        GraphRefreshTimer.Interval = newInterval;
            }
            else
                GraphRefreshTimer.Interval = 1000;
        }

        #region Graph Update

        /// <summary>
        /// Identifies one graph by selection, inverse flag and period. Handlers use Contains to
        /// avoid adding the same graph twice to the UpdateGraphs request.
        /// </summary>
        public class GraphUpdater
        {
            public readonly Selection Selection;
            public readonly bool Inverse;
            public readonly string Period;

            public GraphUpdater(Selection selection, bool inverse, string period)
            {
                this.Selection = selection;
                this.Inverse = inverse;
                this.Period = period;
            }

            /// <summary>
            /// Compares the selection by reference and the flag and period by value.
            /// </summary>
            public static bool Contains(List<GraphUpdater> list, Selection Selection, bool Inverse, string Period)
            {
                foreach (GraphUpdater graphUpdater in list)
                {
                    if (graphUpdater.Selection == Selection && graphUpdater.Inverse == Inverse && graphUpdater.Period == Period)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion


        public List<MarketOverviewSelection> MarketOverviewSelections
        {
            get { return marketOverviewSelections; }
        }
        /// <summary>
        /// Rebuilds one overview entry per displayed selection, sorts them, and hides all but the
        /// configured top count. For example, 8 entries with top 3 hide indices 3 to 7 when
        /// descending and 0 to 4 when ascending. With fewer entries than the top count, nothing is
        /// hidden.
        /// </summary>
        public void PopulateMarketOverviewSelections()
        {
            marketOverviewSelections.Clear();

            foreach (Selection selection in selectionDisplayManager.Selections)
            {
                marketOverviewSelections.Add(new MarketOverviewSelection(selection));
            }

            SortMarketOverviewSelections();

            if (ApplicationOptionsManager.GraphOptions.SortDirection.Value == GraphOptions.SortDirectionEnum.Descending)
            {
                for (uint index = (uint)ApplicationOptionsManager.GraphOptions.MarketOverviewShowTop.Value; index < marketOverviewSelections.Count; index++)
                    marketOverviewSelections[(int)index].LineItem.IsVisible = false;
            }
            else
            {
                // The int minus uint expression is evaluated as long, so a smaller list yields a
                // negative bound and the loop does not run.
                for (uint index = 0; index < marketOverviewSelections.Count - (uint)ApplicationOptionsManager.GraphOptions.MarketOverviewShowTop.Value; index++)
                    marketOverviewSelections[(int)index].LineItem.IsVisible = false;
            }
        }
        public void SortMarketOverviewSelections()
        {
            marketOverviewSelections.Sort(new MarketOverviewSelection.MarketOverviewSelectionComparer());
        }

        public void ClearSortPriceRetention()
        {
            foreach (Selection selection in Selections)
            {
                selection.ClearSortPriceRetention();
            }
        }

        /// <summary>
        /// Applies only with the option on, a type O market, exactly two selections and one winner.
        /// The other hedge members index Selections[0] and Selections[1] and assume these
        /// conditions.
        /// </summary>
        public bool TradesharkHedge
        {
            get
            {
                return ApplicationOptionsManager.ApplicationOptions.TradeSharkHedging == true &&
                    MarketType == MarketTypeEnum.O && Selections.Count == 2 && NumberOfWinners == 1;
            }
        }
        public double TradesharkHedgeDifference
        {
            get
            {
                return Math.Abs(this.PLDisplayInfo.GetIfWinSelection(Selections[0]) - this.PLDisplayInfo.GetIfWinSelection(Selections[1]));
            }
        }
        /// <summary>
        /// Picks whichever of the two selections has the higher if-win figure. A tie returns the
        /// second one.
        /// </summary>
        public Selection TradeSharkHedgeHighest
        {
            get
            {
                if (this.PLDisplayInfo.GetIfWinSelection(Selections[0]) > this.PLDisplayInfo.GetIfWinSelection(Selections[1]))
                    return Selections[0];
                else
                    return Selections[1];
            }
        }
        /// <summary>
        /// Returns the other selection of the pair. A selection that is not in the market gives the
        /// first one.
        /// </summary>
        public Selection TradeSharkHedgeLowest(Selection Selection)
        {
            if (Selections[0] != Selection)
                return Selections[0];
            else
                return Selections[1];
        }
        /// <summary>
        /// Hedges on the higher selection when the lower has no back price, or when the higher's
        /// lay price is below 100 / (100 - 100 / lower back). For example, a lower back of 3.0
        /// gives 100 / 66.67 = 1.5, so a lay of 1.4 picks the higher and 1.6 picks the lower.
        /// </summary>
        public Selection TradeSharkSelectionToHedge()
        {
            Selection SelectionHighest = TradeSharkHedgeHighest;
            Selection SelectionLowest = TradeSharkHedgeLowest(SelectionHighest);

            // Handle 0.0 as Lay 0.0
            if (SelectionLowest.BestBackPrice == 0.0 || (SelectionHighest.BestLayPrice != 0.0 && SelectionHighest.BestLayPrice < 100.0 / (100 - 100.0 / SelectionLowest.BestBackPrice)))
            {
                return SelectionHighest;
            }
            else
            {
                return SelectionLowest;
            }
        }



        /// <summary>
        /// Pushes the same setting to every selection's tool settings.
        /// </summary>
        public void SetSelectionToolNumber(SelectionToolsSettings.SelectionToolSetting setting)
        {
            foreach (Selection selection in Selections)
            {
                selection.SelectionToolsSettings.SetSelectionToolNumber(setting);
            }
        }

        public void SetSelectionToolState(SelectionToolsSettings.SelectionToolEnum SelectionTool,bool value)
        {
            foreach (Selection selection in Selections)
            {
                selection.SelectionToolsSettings.SetSelectionToolState(SelectionTool, value);
            }
        }

    /// <summary>
    /// Cancel all tools
    /// </summary>
    public void CancelTools()
    {
        foreach (Selection selection in Selections)
        {
            selection.CancelTools();
        }

        // After each selection cancels its own tools, the global bet-tool options get their hedge
        // cancellation as well.
        ApplicationOptionsManager.BetToolsOptions.CancelToolsOnHedge();
    }

    #region Inplay variables

    public FenleVio.Controls.LiveInfo.JsonObjects.Event InPlayResult { get; set; }

    /// <summary>
    /// Passes through to InPlayResult.State. Reads give null and writes are ignored while either
    /// object is missing.
    /// </summary>
    public List<UpdateDetail> UpdateDetails
    {
        get 
        {
            if (InPlayResult != null && InPlayResult.State != null)
                return InPlayResult.State.UpdateDetails;
            
            return null;
        }
        set 
        {
            if (InPlayResult != null && InPlayResult.State != null)
                InPlayResult.State.UpdateDetails = value;
        }
    }
    #endregion

    /// <summary>
    /// CancelAllBets reads this: Cancel_All_Bets keeps every unmatched bet, and the other two
    /// values keep only back or only lay bets.
    /// </summary>
    public enum CancelBetsEnum
    {
        Cancel_All_Bets,
        Cancel_All_Back_Bets,
        Cancel_All_Lay_Bets
    };
}
}
