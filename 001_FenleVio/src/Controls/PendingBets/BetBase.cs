/*
 * Abstract pending bet that submits its stake through Ladder, either as one bet or split into
 * timed chunks on a background thread. It then tracks the exchange responses to decide when the
 * bet is done. At construction it resolves which bet tools options apply from the floating
 * dutching settings and subscribes to the ladder's submit results and the market's runner-removal
 * event. Every placed bet is collected in placedBets, and the success and error handlers inspect
 * that list. RemoveEventHandlers clears it and unsubscribes. Subclasses supply CancelBet,
 * ExpiredBet and FailedBet.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPIImplementations;

using System;
using System.Collections.Generic;

using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using FenleVio.Controls.Dutching;
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;
using System.Threading;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls.PendingBets
{


    public abstract class BetBase
    {
        public BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum BetType
        {
            get;
            set;
        }

        public string SelectionLabel
        {
            get;
            set;
        }

        public string OddsLabel
        {
            get;
            set;
        }

        public string StakeLabel
        {
            get;
            set;
        }

        public bool Failed
        {
            get;
            set;
        }

        public PendingBetTypeEnum PendingBetType
        {
            get;
            set;
        }

        public TimeSpan PostOffTimeSpan
        {
            get;
            set;
        }

        public bool EstimatedPostOff
        {
            get;
            set;
        }

        public Selection Selection
        {
            get;
            set;
        }

        public bool Trickling
        {
            get;
            set;
        }

        public double Price
        {
            get;
            set;
        }

        public double Amount
        {
            get;
            set;
        }

        public bool MenuBet
        {
            get;
            set;
        }

        public bool HedgedBet
        {
            get;
            set;
        }

        public bool Expired
        {
            get;
            set;
        }

        public bool UseOptions
        {
            get;
            set;
        }

        public TickOffsetOptions TickOffsetOptions
        {
            get;
            set;
        }

        public FillOrKillOptions FillOrKillOptions
        {
            get;
            set;
        }

        public StopLossOptions StopLossOptions
        {
            get;
            set;
        }
        //In drip Properties!
        public int DripChunks
        {
            get;
            set;
        }

        public int DripInterval
        {
            get;
            set;
        }


        public PlaceBet PlacedBet
        {
            get;
            set;
        }

        /// <summary>
        /// Returns −1 until PlacedBet is set. In the trickle path PlacedBet is never assigned, so
        /// it stays −1 there.
        /// </summary>
        public virtual long BetId
        {
            get
            {
                if (PlacedBet != null)
                {
                    return PlacedBet.BetId;
                }
                return -1;
            }
        }

        /// <summary>
        /// Holds each submitted PlaceBet, including null results, until RemoveEventHandlers clears
        /// it. Both response handlers read it.
        /// </summary>
        private List<PlaceBet> placedBets = new List<PlaceBet>();
        /// <summary>
        /// Serialises single placement with the whole trickle run. A trickle holds it across its
        /// sleeps.
        /// </summary>
        private readonly object Lock = new object();



        /// <summary>
        /// The stake label is left empty for an infinite or NaN amount instead of being formatted
        /// as currency.
        /// </summary>
        public BetBase(int dripChunks, int dripInterval, PendingBetTypeEnum timedBetType, double price, double amount, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum betType, bool menuBet, bool isHedgedBet, Selection selection)
            
        {

            DripChunks = dripChunks;
            DripInterval = dripInterval;

            PendingBetType = timedBetType;
            Price = price;
            Amount = amount;
            BetType = betType;
            MenuBet = menuBet;
            HedgedBet = isHedgedBet;
            Selection = selection;
            SelectionLabel = selection.DisplayName;
            OddsLabel = price.ToString();
            StakeLabel = double.IsInfinity(amount) || double.IsNaN(amount) ? "" : TranslationManager.CurrencyDisplay(amount);
            construstBetToolsOptions();

            // These subscriptions live until RemoveEventHandlers runs, on all-success, on an error
            // or at the end of a trickle with an empty list.
            Ladder.SubmitBetError.EventHandlers += OnSubmitBetError;
            Ladder.SubmitBetSuccess.EventHandlers += OnSubmitBetSuccess;
            Market.AfterRunnerRemoved.EventHandlers += onRunnersRemoved;
        }

        /// <summary>
        /// Starts from the application's bet tools options for this selection each time a bet is
        /// submitted. It then overrides only the parts this bet fixed at construction, so null
        /// members keep the application values at submit time.
        /// </summary>
        BetToolsOptions createBetToolsOptions()
        {
            BetToolsOptions newOptions = new BetToolsOptions(ApplicationOptionsManager.BetToolsOptions, Selection);
            if (FillOrKillOptions != null)
            {
                newOptions.FillOrKillOptions = FillOrKillOptions;
            }

            if (TickOffsetOptions != null)
            {
                newOptions.TickOffsetOptions = TickOffsetOptions;
            }

            if (StopLossOptions != null)
            {
                newOptions.StopLossOptions = StopLossOptions;
            }
            return newOptions;
        }

        /// <summary>
        /// Sets UseOptions and the three option members that createBetToolsOptions later applies.
        /// </summary>
        void construstBetToolsOptions()
        {
            BetToolsOptions newOptions = new BetToolsOptions(ApplicationOptionsManager.BetToolsOptions);          

            // With both tick offset and fill-or-kill set to OFF, no bet tools options are used at
            // all, and bets go through plain SubmitBet.
            if (ApplicationOptionsManager.FloatingDutchingOptions.TickOffsetOptions.Value == BetToolsOptionsEnum.OFF && ApplicationOptionsManager.FloatingDutchingOptions.FillKillOptions.Value == BetToolsOptionsEnum.OFF)
            {
                UseOptions = false;
                TickOffsetOptions = null;
                FillOrKillOptions = null;
                StopLossOptions = null;
                return;
            }

            // Stop loss is always carried but switched off, so dutch bets never inherit an active
            // stop loss.
            UseOptions = true;
            StopLossOptions = new StopLossOptions(newOptions.StopLossOptions);
            StopLossOptions.Active.Value = false;


            // OFF keeps an inactive TickOffsetOptions object. LIVE leaves it null so submission
            // uses the application setting of that moment. CURRENT_GLOBAL builds one now from the
            // application options.
            switch (ApplicationOptionsManager.FloatingDutchingOptions.TickOffsetOptions.Value)
            {
                case BetToolsOptionsEnum.OFF:
                    TickOffsetOptions = new TickOffsetOptions(newOptions.TickOffsetOptions);
                    TickOffsetOptions.Active.Value = false;
                    break;
                case BetToolsOptionsEnum.LIVE:
                    TickOffsetOptions = null;
                    break;
                case BetToolsOptionsEnum.CURRENT_GLOBAL:
                    TickOffsetOptions = new TickOffsetOptions(newOptions.TickOffsetOptions);
                    break;                
            }

            switch (ApplicationOptionsManager.FloatingDutchingOptions.FillKillOptions.Value)
            {
                case BetToolsOptionsEnum.OFF:
                    FillOrKillOptions = new FillOrKillOptions(newOptions.FillOrKillOptions);
                    FillOrKillOptions.Active.Value = false;
                    break;
                case BetToolsOptionsEnum.LIVE:
                    FillOrKillOptions = null;
                    break;
                case BetToolsOptionsEnum.CURRENT_GLOBAL:
                    FillOrKillOptions = new FillOrKillOptions(newOptions.FillOrKillOptions);
                    break;                
            }
        }

        /// <summary>
        /// Does nothing while a trickle is running. One chunk or fewer places a single bet under
        /// the lock, and more chunks start the trickle thread.
        /// </summary>
        protected void PlaceBet(PlaceBetSource source)
        {
            if (Trickling)
            {
                //The Trickle has already handled it
                return;
            }

            if (DripChunks <= 1)
            {
                lock (Lock)
                {
                    // An expired bet is never resubmitted. After one submission ExpiredBet marks
                    // this single placement as finished.
                    if (!Expired)
                    {
                        if (!UseOptions)
                        {
                            PlacedBet = Ladder.SubmitBet(Price, Amount, BetType, UseOptions, MenuBet, HedgedBet, Selection, source);
                        }
                        else
                        {
                            PlacedBet = Ladder.SubmitConditionalBet(Price, Amount, BetType, createBetToolsOptions(), MenuBet, HedgedBet, Selection, source);
                        }
                        placedBets.Add(PlacedBet);

                        ExpiredBet();
                    }
                }
            }
            else
            {
                // A background thread so it does not keep the process alive. The caller returns
                // immediately, and the trickle sleeps between chunks.
                new Thread(trickle)
                {
                    IsBackground = true
                }.Start();
            }
        }

        void trickle()
        {
            lock (Lock)
            {
                Trickling = true;
                TimeSpan span = new TimeSpan(0, 0, DripInterval);
                // For example, an amount of 10 in 3 chunks gives 3.33 per chunk. After two chunks
                // 3.34 remains, and the last chunk takes exactly that remainder so rounding leaves
                // nothing over.
                double tempAmount = Math.Round(Amount / DripChunks, 2);
                
                // Amount and DripChunks are consumed as chunks go out. The loop also stops as soon
                // as the bet expires or is marked failed.
                while (Amount > 0 && !Expired && !Failed)
                {
                    if (!UseOptions)
                    {
                        placedBets.Add(Ladder.SubmitBet(Price, tempAmount, BetType, UseOptions, MenuBet, HedgedBet, Selection, PlaceBetSource.MULTIBET_TRICKLE));
                    }
                    else
                    {
                        placedBets.Add(Ladder.SubmitConditionalBet(Price, tempAmount, BetType, createBetToolsOptions(), MenuBet, HedgedBet, Selection, PlaceBetSource.MULTIBET_TRICKLE));
                    }

                    Amount -= tempAmount;
                    DripChunks--;
                    // Once one chunk remains it takes the whole remaining amount, so the sum of
                    // the chunks equals the original stake.
                    if (DripChunks == 1)
                    {
                        tempAmount = Amount;
                    }
                    
                    // Listeners are notified and the thread waits only while stake remains, so
                    // there is no wait after the last chunk.
                    if (Amount > 0)
                    {
                        PendingBetsControl.PendingBetsChanged.TriggerEvent();
                        Thread.Sleep(span);
                    }
                }

                Trickling = false;

                // Success events are ignored while Trickling is true, so the responses are
                // evaluated once here after the flag is cleared.
                OnSubmitBetSuccess(null);
                // Handlers stay subscribed while chunk responses are still outstanding.
                if (placedBets.Count == 0)
                {
                    RemoveEventHandlers();
                }

                ExpiredBet();
            }
        }

        void onRunnersRemoved(Market market)
        {
            try
            {
                // Cancels only when this bet is still live and its selection name appears in the
                // market's non-runners.
                if (!Expired && market.NonRunners != null && market.NonRunners.Contains(Selection.Name))
                {
                    CancelBet();
                }
            }
            catch(Exception ex)
            {
                ErrorManager.LogException(this, "onRunnersRemoved()", ex);
            }
        }

        void OnSubmitBetError(BetfairAPITask task)
        {            
            bool foundError = false;          
            // Any single non-OK response fails the whole bet. Responses still null are not counted
            // as errors.
            foreach (PlaceBet pb in placedBets)
            {
                if (pb != null && pb.Response != null && pb.Response.errorCode != PlaceBetsErrorEnum.OK)
                {
                    foundError = true;
                    break;
                }
            }

            if(foundError)
            {                
                FailedBet();
                RemoveEventHandlers();
            }            
        }

        /// <summary>
        /// Re-entrancy guard, because ExpiredBet or RemoveEventHandlers inside the handler could
        /// raise further events.
        /// </summary>
        bool inBetSuccess = false;
        void OnSubmitBetSuccess(BetfairAPITask task)
        {
            // Also returns early while a trickle is running and when nothing has been placed yet
            // or the list was already cleared.
            if (inBetSuccess || Trickling || placedBets.Count == 0)
            {
                return;
            }

            try
            {
                inBetSuccess = true;
                // The map starts with every placed bet keyed by BetId and drops those with an OK
                // response. Anything left is still pending or failed. Add throws on a repeated
                // BetId, and the catch below absorbs that.
                Dictionary<long, PlaceBet> betsPlacedBetsIDs = new Dictionary<long, PlaceBet>();
                foreach (PlaceBet pb in placedBets)
                {
                    if (pb != null)
                    {
                        betsPlacedBetsIDs.Add(pb.BetId, pb);
                    }
                }

                foreach (PlaceBet pb in placedBets)
                {
                    if (pb != null && pb.Response != null && pb.Response.errorCode == PlaceBetsErrorEnum.OK)
                    {
                        betsPlacedBetsIDs.Remove(pb.BetId);
                        
                    }
                }

                // An empty map means every placed bet answered OK, so the bet is marked expired
                // and stops listening.
                if (betsPlacedBetsIDs.Count == 0)
                {
                    //if we are here then all the bets were successfull
                    ExpiredBet();
                    RemoveEventHandlers();
                    
                }
                betsPlacedBetsIDs.Clear();
            }
            catch (Exception) //just in case some of the object made are invalid we can drop out safely
            {
                
            }
            inBetSuccess = false;
        }
        

        /// <summary>
        /// The list is cleared here as well, so later handlers see no placed bets and return early.
        /// </summary>
        protected void RemoveEventHandlers()
        {
            placedBets.Clear();            
            Ladder.SubmitBetError.EventHandlers -= OnSubmitBetError;
            Ladder.SubmitBetSuccess.EventHandlers -= OnSubmitBetSuccess;
            Market.AfterRunnerRemoved.EventHandlers -= onRunnersRemoved;
        }

        public abstract void CancelBet();

        public abstract void ExpiredBet();

        public abstract void FailedBet();
    }
}
