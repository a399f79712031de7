/*
 * Tracks the markets the user has asked to open, keyed by MarketKey, and moves each one through a
 * fetch-then-show sequence. OpenMarket registers an OpenMarketInfo and starts an asynchronous
 * GetMarket while no Market object is held. When MarketOpened fires, OnMarketOpened attaches the
 * market, and ProcessMarketOpenInfo raises the grid, ladder or selection events the request asked
 * for. Closing goes through CanCloseMarket for optional warning prompts, then CloseMarket, which
 * drops per-exchange caches, raises MarketClosed, updates the recent-markets list and disposes the
 * market. The static Markets list is the shared state: it is locked in the open and close paths,
 * and other helpers read it directly.
 */
using System;
using System.Collections.Generic;
using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.Betfair.Sports;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio;
using FenleVio.Controls;
using BetfairAPI.TaskBase;
using BetfairAPIImplementations;
using BetfairAPI.Esa.Client;
using BetfairAPI.ApiNg_Proxy;
using FenleVio.Forms;
using MatchbookAPI;
using BetfairAPI.Betdaq.Proxy.Tasks;
using static FenleVio.Controls.Toolbar;
using FenleVio.CoreDataTypes;

namespace FenleVio.CoreDataTypes
{
    public class MarketManager
    {
        public enum OpenMarketSourceEnum
        {
            Navigator,
            QuickMenu,
            Coupon
        }

        public enum OpenMarketViewEnum
        {
            None,
            Grid,
            Ladder,
            Both
        }

        /// <summary>
        /// One open request as it passes from its source to the display events. Market stays null
        /// until the fetched market is attached by OnMarketOpened. MarketAlreadyOpen is set when a
        /// later request reuses a Market that is already held.
        /// </summary>
        public class OpenMarketInfo
        {
            public readonly MarketKey MarketKey;
            public OpenMarketViewEnum OpenMarketView;
            public readonly OpenMarketSourceEnum OpenMarketSource;
            /// <summary>
            /// Zero means no selection to bring forward; ProcessMarketOpenInfo skips the selection
            /// step in that case.
            /// </summary>
            public int ShowSelectionId;
            public BetTypeEnum BetType;
            public Market Market;
            /// <summary>
            /// Read only in the selection step of ProcessMarketOpenInfo, and only when its
            /// BetExecution is Bet_Control.
            /// </summary>
            public PriceButtons.BetClickInfo BetInfo;
            public bool MarketAlreadyOpen;

            public OpenMarketInfo(MarketKey marketKey, OpenMarketViewEnum view, OpenMarketSourceEnum source)
            {
                MarketKey = marketKey;
                OpenMarketView = view;
                OpenMarketSource = source;
            }
        }

        /// <summary>
        /// An entry whose Market is null is a fetch still pending. IsOpen and OpenMarketCount count
        /// such entries too.
        /// </summary>
        private static readonly SortedList<MarketKey, OpenMarketInfo> Markets;
        public static readonly VoidEventWithParam<Market> GridShow;
        public static readonly VoidEventWithParam<Market> LadderShow;

        /// <summary>
        /// As a static constructor this runs once, before the first use of any static member.
        /// Events raised before MarketManager is first touched therefore reach none of these
        /// handlers.
        /// </summary>
        static MarketManager()
        {
            Markets = new SortedList<MarketKey, OpenMarketInfo>();
            GridShow = new VoidEventWithParam<Market>();
            LadderShow = new VoidEventWithParam<Market>();
            EventsTreeview.MarketSelected.EventHandlers += OpenMarket;
            Market.MarketOpened.EventHandlers += OnMarketOpened;
            BetfairAPITask.QueueRecursiveCalls.EventHandlers += CheckBetTools;
        }

        public static void OpenMarket(OpenMarketInfo info)
        {
            // Coupon requests ignore the view they were built with and take the user's default
            // coupon view option.
            if(info.OpenMarketSource == OpenMarketSourceEnum.Coupon)
                info.OpenMarketView = FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.DefaultCouponMarketOpen.Value;

            MarketKey marketKey = info.MarketKey;

            lock (Markets)
            {
                // A fetch starts when the key is unknown, or when it is known but its Market is
                // still null. In the second case the new info replaces the old one, so the newest
                // request's view is the one used, and another GetMarket is issued.
                if (!Markets.ContainsKey(marketKey) || Markets[marketKey].Market == null)
                {
                    if (!Markets.ContainsKey(marketKey))
                        Markets.Add(marketKey, null);
                    Markets[marketKey] = info;

                    {
                        var getmarket = new BetfairAPIImplementations.GetMarket(marketKey, BetfairAPITask.BetdaqFlag.Value);
                        getmarket.ExecuteTaskAsync();
                    }
                    // Nothing is shown yet; display waits for OnMarketOpened, which handles
                    // Market.MarketOpened.
                    return;
                }
                
                
                // The new request takes over the held Market and is flagged MarketAlreadyOpen,
                // which lets ProcessMarketOpenInfo raise LadderShow. If the same info object is
                // passed again, it is left unchanged.
                if (Markets[marketKey] != info)
                {
                    info.Market = Markets[marketKey].Market;
                    Markets[marketKey] = info;
                    Markets[marketKey].MarketAlreadyOpen = true;
                }
                
                ProcessMarketOpenInfo(Markets[marketKey].Market);
            }
        }

        /// <summary>
        /// Returns false only when the user answers No to a prompt. A null market, or the Neither
        /// option, returns true with no prompt. A position counts as open when QuickHedgeStake is
        /// at least 0.05 in size: -0.04 does not count, while 0.05 and -0.05 do.
        /// </summary>
        public static bool CanCloseMarket(Market market)
        {
            if (market == null)
                return true;
            if (FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.WarnOnMarketClose.Value == Options.ApplicationOptions.WarnOnMarketCloseEnum.Neither)
                return true;

            bool unmatchedBets = false;

            foreach (Selection selection in market.Selections)
                if (selection.BetManager.UnmatchedBets.Count > 0)
                    unmatchedBets = true;

            bool OpenPosition = false;

            foreach (Selection selection in market.Selections)
                if ((selection.QuickHedgeStake <= -.05) || (selection.QuickHedgeStake >= .05))
                    OpenPosition = true;

            // Picks at most one message. For example, with option Both, unmatched bets and no open
            // position, the first prompt shows. With both conditions true, the third prompt shows.
            // With option Unmatched_Bets and no unmatched bets, no prompt appears.
            if (((FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.WarnOnMarketClose.Value == Options.ApplicationOptions.WarnOnMarketCloseEnum.Unmatched_Bets) && unmatchedBets) || ((FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.WarnOnMarketClose.Value == Options.ApplicationOptions.WarnOnMarketCloseEnum.Both) && unmatchedBets && !OpenPosition))
            {
                if (OnTopMessageBox.Show(TranslationManager.Translate("Misc Controls", "You still have unmatched bets on this market.  Are you sure you want to close it?"), market.DisplayMarketName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No)
                    return false;
            }
            else if (((FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.WarnOnMarketClose.Value == Options.ApplicationOptions.WarnOnMarketCloseEnum.Open_Position) && OpenPosition) || ((FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.WarnOnMarketClose.Value == Options.ApplicationOptions.WarnOnMarketCloseEnum.Both) && !unmatchedBets && OpenPosition))
            {
                if (OnTopMessageBox.Show(TranslationManager.Translate("Misc Controls", "You still have an open position on this market.  Are you sure you want to close it?"), market.DisplayMarketName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No)
                    return false;
            }
            else if (((FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.WarnOnMarketClose.Value == Options.ApplicationOptions.WarnOnMarketCloseEnum.Both) && OpenPosition && unmatchedBets) && OnTopMessageBox.Show(TranslationManager.Translate("Misc Controls", "You still have unmatched bets & an open postition this market.  Are you sure you want to close it?"), market.DisplayMarketName, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No)
                        return false;

            return true;
        }

        /// <summary>
        /// Order matters here. Pending bets are cleared first. The registry and the per-exchange
        /// caches are cleared under the lock. MarketClosed is raised outside the lock and before
        /// Dispose, so its handlers still see a live market.
        /// </summary>
        public static void CloseMarket(Market Market)
        {
            if (Market == null)
                return;

            FenleVio.Controls.MainInfoPanel.Instance.PendingBetsControl.MarketClosingClearBets(Market);

            

            lock (Markets)
            {
                if (Markets.ContainsKey(Market.MarketKey))
                    Markets.Remove(Market.MarketKey);

                // Each exchange keeps its own cache keyed by MarketId; TheNonRunners uses the
                // string form of the id.
                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook)
                {
                    if (Cache.MarketBetsPlaced.Keys.Contains(Market.MarketKey.MarketId))
                        Cache.MarketBetsPlaced.Remove(Market.MarketKey.MarketId);
                }

                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
                    MarketTradedVolumeTask.Instance.CloseMarket(Market.MarketKey.MarketId);

                if(BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
                {
                    if (ApiNgService.Instance.TheListMarketBookResults.ContainsKey(Market.MarketKey.MarketId))
                        ApiNgService.Instance.TheListMarketBookResults.Remove(Market.MarketKey.MarketId);

                    if (ApiNgService.Instance.TheNonRunners.ContainsKey(Market.MarketKey.MarketId.ToString()))
                        ApiNgService.Instance.TheNonRunners.Remove(Market.MarketKey.MarketId.ToString());
                }
            }

            CoreDataTypes.Market.MarketClosed.TriggerEvent(Market);

            if(BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
                StreamManager.Instance.RemoveMarket(Market.MarketKey.EsaKey);

            // Removing an equal entry before inserting at index 0 keeps the list most-recent-first
            // without duplicates. The loop caps it at 20: with 21 entries, RemoveAt(20) drops the
            // oldest one.
            UserMarket RecentMarket = new UserMarket(Market);
            if (FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.RecentMarkets.Contains(RecentMarket))
                FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.RecentMarkets.Remove(RecentMarket);

            FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.RecentMarkets.Insert(0, RecentMarket);

            while (FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.RecentMarkets.Count > 20)
                FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.RecentMarkets.RemoveAt(20);

            // OnMarketOpened switches the GC to SustainedLowLatency, and the last close switches
            // it back to Interactive. The count is read after the lock has been released.
            if (Markets.Count == 0)
                System.Runtime.GCSettings.LatencyMode = System.Runtime.GCLatencyMode.Interactive;


            Market.Dispose();

            System.GC.Collect();

            RefreshAllToolbars.TriggerEvent();
        }

        /// <summary>
        /// An open market is taken out of the recent list; CloseMarket puts it back at the front
        /// when the market closes.
        /// </summary>
        private static void OnMarketOpened(Market Market)
        {
            System.Runtime.GCSettings.LatencyMode = System.Runtime.GCLatencyMode.SustainedLowLatency;
            FenleVio.Options.ApplicationOptionsManager.ApplicationOptions.RecentMarkets.Remove(new UserMarket(Market));

            lock (Markets)
            {
                // The nested null check prevents a NullReferenceException when an entry holds no
                // info object.
                if (Markets.ContainsKey(Market.MarketKey))
                    if (Markets[Market.MarketKey] != null)
                        Markets[Market.MarketKey].Market = Market;

                // A market whose key is no longer registered was closed before the fetch
                // completed, so there is no view to show.
                if (Markets.ContainsKey(Market.MarketKey) && Markets[Market.MarketKey] != null)
                    ProcessMarketOpenInfo(Markets[Market.MarketKey].Market);
            }
        }

        /// <summary>
        /// Indexes Markets by the market's key with no containment check, so the key must already
        /// be registered or a KeyNotFoundException is thrown. Both callers in this class invoke it
        /// while holding the Markets lock.
        /// </summary>
        public static void ProcessMarketOpenInfo(Market Market)
        {
            // On a first open, the ladder is raised here only when SuspendRefresh is true.
            // Otherwise only a repeat open raises it, and the first-time ladder is left to callers
            // such as OpenLadder.
            if ((Markets[Market.MarketKey].OpenMarketView == OpenMarketViewEnum.Ladder) || (Markets[Market.MarketKey].OpenMarketView == OpenMarketViewEnum.Both))
                if (Markets[Market.MarketKey].MarketAlreadyOpen || BetfairAPITask.RecursiveTask.SuspendRefresh == true)
                    LadderShow.TriggerEvent(Market);


            if ((Markets[Market.MarketKey].OpenMarketView == OpenMarketViewEnum.Grid) || (Markets[Market.MarketKey].OpenMarketView == OpenMarketViewEnum.Both))
                GridShow.TriggerEvent(Market);


            // The selection step runs only for view None or a Coupon source with a nonzero
            // ShowSelectionId. The matching selection is shown, and a Bet_Control bet toggle is
            // raised with BetInfo's type and price.
            if ((Markets[Market.MarketKey].OpenMarketView == OpenMarketViewEnum.None) || (Markets[Market.MarketKey].OpenMarketSource == OpenMarketSourceEnum.Coupon))
                if (Markets[Market.MarketKey].ShowSelectionId != 0)
                    foreach (Selection Selection in Markets[Market.MarketKey].Market.Selections)
                        if (Selection.SelectionKey.SelectionId == Markets[Market.MarketKey].ShowSelectionId)
                        {
                            MainInfoPanel.ShowSelection.TriggerEvent(Selection);
                            if (Markets[Market.MarketKey].BetInfo != null && (Markets[Market.MarketKey].BetInfo.BetExecution == FenleVio.Options.BetSubmissionOptions.BetExecution.Bet_Control))
                                MainInfoPanel.OnBetTogglex.TriggerEvent(new PlaceBetToggleEventInfo(Markets[Market.MarketKey].Market.selectionDisplayManager, Selection, Markets[Market.MarketKey].BetInfo.BetType, Markets[Market.MarketKey].BetInfo.Price, BetCategoryTypeEnum.E));
                        }
        }

        /// <summary>
        /// Takes a snapshot under the lock because CloseMarket removes entries from Markets. A
        /// pending entry has a null Market: CanCloseMarket returns true and CloseMarket returns at
        /// once, so that entry stays registered. Returns false if the user declined any close.
        /// </summary>
        public static bool CloseAllMarkets()
        {
            bool AllMarketsClosed = true;

            OpenMarketInfo[] CopyOfMarkets;
            lock (Markets)
            {
                CopyOfMarkets = new OpenMarketInfo[Markets.Count];
                Markets.Values.CopyTo(CopyOfMarkets, 0);
            }

            foreach (OpenMarketInfo info in CopyOfMarkets)
                if (CanCloseMarket(info.Market))
                    CloseMarket(info.Market);
                else
                    AllMarketsClosed = false;

            return AllMarketsClosed;
        }

        /// <summary>
        /// Includes entries whose fetch is still pending.
        /// </summary>
        public static int OpenMarketCount
        {
            get { return Markets.Count; }
        }

        public static bool IsOpen(MarketKey key)
        {
            return Markets.ContainsKey(key);
        }

        /// <summary>
        /// Raises LadderShow only for a registered market that is not CLOSED and whose request
        /// asked for Ladder or Both.
        /// </summary>
        public static void OpenLadder(Market Market)
        {
            if (Markets.ContainsKey(Market.MarketKey) && (Market.MarketStatus != MarketStatusEnum.CLOSED))
                if ((Markets[Market.MarketKey].OpenMarketView == OpenMarketViewEnum.Ladder) || (Markets[Market.MarketKey].OpenMarketView == OpenMarketViewEnum.Both))
                    LadderShow.TriggerEvent(Market);
        }

        /// <summary>
        /// Reads Markets without the lock. If enumeration throws, for example because the list
        /// changed meanwhile, it retries once from an empty list. A second failure returns whatever
        /// was gathered so far. Pending entries are skipped.
        /// </summary>
        public static List<Market> AllOpenMarkets()
        {
            List<Market> OpenMarkets = new List<Market>();
            try
            {
                foreach (OpenMarketInfo omi in Markets.Values)
                {
                    if (omi.Market != null)
                        OpenMarkets.Add(omi.Market);
                }
            }
            catch
            {
                try
                {
                    OpenMarkets.Clear();
                    foreach (OpenMarketInfo omi in Markets.Values)
                        if (omi.Market != null)
                            OpenMarkets.Add(omi.Market);
                }
                catch
                {

                }
            }

            return OpenMarkets;
        }

        /// <summary>
        /// Runs on each QueueRecursiveCalls trigger, and works from the snapshot list returned by
        /// AllOpenMarkets.
        /// </summary>
        public static void CheckBetTools()
        {
            foreach (Market market in AllOpenMarkets())
                foreach (Selection selection in market.Selections)
                    selection.BetManager.CheckBetTools();
        }

        public static void ClearSortPriceRetention()
        {
            foreach (OpenMarketInfo omi in Markets.Values)
                if (omi.Market != null)
                    omi.Market.ClearSortPriceRetention();
        }

        /// <summary>
        /// Builds up to 12 selection ids. The active selection goes first when it is greater than
        /// zero. Selections visible in the ladder are then taken from primary markets, and after
        /// those from non-primary markets, skipping the active id. For example: active id 5, 8
        /// visible selections in the primary market, then 3 taken from the others, giving 12.
        /// </summary>
        public static void BetDaqTradedVolumeSelections(long ActiveSelection)
        {
            List<long> SelectionsInView = new List<long>(12);
            if (ActiveSelection > 0)
                SelectionsInView.Add(ActiveSelection);

            // This local list hides the static Markets field for the rest of the method.
            List<Market> Markets = AllOpenMarkets();

            int SelectionsToTake = 12;

                foreach (Market market in Markets.FindAll(M => M.IsPrimaryMarket))
                {
                    if (SelectionsInView.Count == SelectionsToTake)
                        break;
                    foreach (Selection selection in market.Selections)
                        if (selection.VisibleInLadder && (selection.SelectionKey.SelectionId != ActiveSelection))
                        {
                            SelectionsInView.Add(selection.SelectionKey.SelectionId);
                            if (SelectionsInView.Count == SelectionsToTake)
                                break;
                        }
                }

            if (SelectionsInView.Count < SelectionsToTake)
                foreach (Market market in Markets.FindAll(M => !M.IsPrimaryMarket))
                {
                    if (SelectionsInView.Count == SelectionsToTake)
                        break;
                    foreach (Selection selection in market.Selections)
                        if (selection.VisibleInLadder && (selection.SelectionKey.SelectionId != ActiveSelection))
                        {
                            SelectionsInView.Add(selection.SelectionKey.SelectionId);
                            if (SelectionsInView.Count == SelectionsToTake)
                                break;
                        }
                }

            // Replaces the traded-volume task's selection list outright rather than merging into
            // it.
            MarketTradedVolumeTask.Instance.Selections = SelectionsInView;
        }
    }
}
