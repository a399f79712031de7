/*
 * A pending bet that places itself when a one-shot System.Timers.Timer elapses. The delay comes
 * from assigning PreOffTimeSpan, Today or Tomorrow, from PostOffTimeEstimated, or, for post-off
 * bets, from the market turning in play. Each of these builds a non-repeating timer and assigns it
 * through Timer, which stops and disposes the previous one. When the timer elapses, OnTimedEvent
 * calls PlaceBet. CancelBet, ExpiredBet and FailedBet set the bet's state, unsubscribe from
 * TurnedInplay, release the timer and clear Selection. Pre-off and post-off delays use the
 * Betfair-adjusted clock, while Today and Tomorrow use the local clock.
 */
using System;

using FenleVio.Options;

using BetfairAPI;
using BetfairAPI.TaskBase;

using FenleVio.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;

using BetfairAPIImplementations;

namespace FenleVio.Controls.PendingBets.TimedBets
{
    public class TimedBet : BetBase
    {
        private System.Timers.Timer timer;
        /// <summary>
        /// MinValue marks a span that has not been set.
        /// </summary>
        private TimeSpan preOffTimeSpan = TimeSpan.MinValue;
        private TimeSpan postOffTimeSpan = TimeSpan.MinValue;
        private DateTime today;
        private DateTime tomorrow;

        #region events

        /// <summary>
        /// Each assignment subscribes OnTimedEvent to the new timer. Any earlier timer is
        /// stopped and released first, so only the latest timer stays armed.
        /// </summary>
        public System.Timers.Timer Timer
        {
            set
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer.Elapsed -= OnTimedEvent;
                    timer.Dispose();
                }
                timer = value;
                timer.Elapsed += OnTimedEvent;
            }
        }

        public TimeSpan PreOffTimeSpan
        {
            get { return preOffTimeSpan; }
            // The field is stored before the range check, so it keeps the new value even when the
            // setter throws.
            set
            {
                preOffTimeSpan = value;

                // Shifts local time by BetfairTimeDifference so it can be compared with the
                // market's start time.
                DateTime betfairTimeNow = DateTime.Now.Subtract(BetfairAPITask.BetfairTimeDifference);

                DateTime marketStartTime = Selection.Market.InPlayStartTime.ToLocalTime();

                DateTime wishedStartTime = marketStartTime.Subtract(preOffTimeSpan);

                // Example: the market starts at 15:00 local time and PreOffTimeSpan is 5 minutes,
                // so the target is 14:55. If the adjusted time now is 14:50, the timer gets 300000
                // ms.
                TimeSpan timeToBet = wishedStartTime.Subtract(betfairTimeNow);

                // A target already in the past, or exactly now, throws, and no timer is created.
                if (timeToBet.TotalMilliseconds <= 0)
                {
                    throw new Exception("Pre Off Time Error");
                }

                System.Timers.Timer timer = new System.Timers.Timer();
                timer.Enabled = true;
                // AutoReset false makes the timer fire only once.
                timer.AutoReset = false;
                timer.Interval = timeToBet.TotalMilliseconds;
                Timer = timer;
            }
        }

       

        public DateTime Today
        {
            get { return today; }
            set
            {
                today = value;

                // Measured against plain DateTime.Now, not the Betfair-adjusted clock.
                TimeSpan timeToBet = today.Subtract(DateTime.Now);

                if (timeToBet.TotalMilliseconds <= 0)
                {
                    throw new Exception("Today Time Error");
                }

                System.Timers.Timer timer = new System.Timers.Timer();
                timer.Enabled = true;
                timer.AutoReset = false;
                timer.Interval = timeToBet.TotalMilliseconds;
                Timer = timer;
            }
        }

        public DateTime Tomorrow
        {
            get { return tomorrow; }
            set
            {
                tomorrow = value;

                // Unlike Today, this setter has no check that the time lies in the future before
                // the interval is set.
                TimeSpan timeToBet = tomorrow.Subtract(DateTime.Now);

                System.Timers.Timer timer = new System.Timers.Timer();
                timer.Enabled = true;
                timer.AutoReset = false;
                timer.Interval = timeToBet.TotalMilliseconds;
                Timer = timer;
            }
        }
        #endregion

        public bool Cancelled
        {
            // True for a bet that is expired or failed; CancelBet sets Expired, so a cancelled bet
            // also counts.
            get { return Expired || Failed; }
        }
        #region public methods
        public TimedBet(int dripChunks, int dripInterval, PendingBetTypeEnum timedBetType, double price, double amount, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum betType, bool menuBet, bool isHedgedBet, Selection selection)
              : base(dripChunks, dripInterval, timedBetType, price, amount, betType, menuBet, isHedgedBet, selection)
        {
            // The subscription is removed again in CancelBet, ExpiredBet and FailedBet.
            Market.TurnedInplay.EventHandlers += AtMarketTurnedInPlay;
        }

        /// <summary>
        /// Does not raise PendingBetsChanged itself; TimedBetCommands.CancelButtonClicked raises it
        /// after calling this method.
        /// </summary>
        public override void CancelBet()
        {
            try
            {
                Expired = true;

                RemoveEventHandlers();

                Market.TurnedInplay.EventHandlers -= AtMarketTurnedInPlay;

                if (timer != null)
                {
                    timer.Stop();
                    timer.Elapsed -= OnTimedEvent;
                    timer.Dispose();
                }
                Selection = null;

            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "CancelBet()", e);
            }
        }

        /// <summary>
        /// Unlike CancelBet and FailedBet, this method does not call RemoveEventHandlers.
        /// </summary>
        public override void ExpiredBet()
        {
            try
            {
                Expired = true;

                Market.TurnedInplay.EventHandlers -= AtMarketTurnedInPlay;

                if (timer != null)
                {
                    timer.Stop();
                    timer.Elapsed -= OnTimedEvent;
                    timer.Dispose();
                }

                Selection = null;

                PendingBetsControl.PendingBetsChanged.TriggerEvent();

            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "ExpiredBet()", e);
            }
        }

        public override void FailedBet()
        {
            try
            {
                Failed = true;

                RemoveEventHandlers();

                Market.TurnedInplay.EventHandlers -= AtMarketTurnedInPlay;

                if (timer != null)
                {
                    timer.Stop();
                    timer.Elapsed -= OnTimedEvent;
                    timer.Dispose();
                }
                Selection = null;

                PendingBetsControl.PendingBetsChanged.TriggerEvent();

            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "FailedBet()", e);
            }
        }

        public void AtMarketTurnedInPlay(Market mkt)
        {
            try
            {
                // Reacts only to this bet's own market, only while the bet has not expired, and
                // only for POST_OFF_TIME bets.
                if (mkt == this.Selection.Market && Expired == false && PendingBetType == PendingBetTypeEnum.POST_OFF_TIME)
                {
                    // add the post off time to now
                    DateTime betfairTimeNow = DateTime.Now.Subtract(BetfairAPITask.BetfairTimeDifference);

                    DateTime wishedStartTime = betfairTimeNow.Add(PostOffTimeSpan);

                    // Both sides use the same betfairTimeNow, so the interval works out to exactly
                    // PostOffTimeSpan. For example, a span of 2 minutes gives 120000 ms.
                    TimeSpan timeToBet = wishedStartTime.Subtract(betfairTimeNow);

                    System.Timers.Timer timer = new System.Timers.Timer();
                    timer.Enabled = true;
                    timer.AutoReset = false;
                    timer.Interval = timeToBet.TotalMilliseconds;
                    Timer = timer;
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException(this, "AtMarketTurnedInPlay()", e);
            }
        }

        /// <summary>
        /// Runs when the timer elapses. Exceptions from PlaceBet are logged here and not thrown
        /// further.
        /// </summary>
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                PlaceBet(PlaceBetSource.MULTIBET_TIMED_BET);
            }
            catch (Exception x)
            {
                ErrorManager.LogException(this, "OnTimedEvent()", x);
            }
        }

        /// <summary>
        /// Used when the real in-play moment is not known: it schedules the bet from the market's
        /// listed start time plus PostOffTimeSpan. EstimatedPostOff is set even if the check below
        /// then rejects the time.
        /// </summary>
        public void PostOffTimeEstimated()
        {
            if (PendingBetType == PendingBetTypeEnum.POST_OFF_TIME)
            {
                EstimatedPostOff = true;

                DateTime betfairTimeNow = DateTime.Now.Subtract(BetfairAPITask.BetfairTimeDifference);

                DateTime marketStartTime = Selection.Market.InPlayStartTime.ToLocalTime();

                DateTime wishedStartTime = marketStartTime.Add(PostOffTimeSpan);

                TimeSpan timeToBet = wishedStartTime.Subtract(betfairTimeNow);

                // Unlike the property setters, an out-of-range time shows a modal error dialog and
                // returns, without throwing.
                if (timeToBet.TotalMilliseconds <= 0)
                {
                    new ErrorMessageBox(TranslationManager.Translate("MultiBet Error", "Post Off Time Error")).ShowDialog();
                    return;                    
                }

                System.Timers.Timer timer = new System.Timers.Timer();
                timer.Enabled = true;
                timer.AutoReset = false;
                timer.Interval = timeToBet.TotalMilliseconds;
                Timer = timer;
            }
        }

        /// <summary>
        /// Places the bet at once, but only for NOW_TIME bets; any other type makes the call do
        /// nothing.
        /// </summary>
        public void BetNow()
        {
            if (PendingBetType == PendingBetTypeEnum.NOW_TIME)
            {
                PlaceBet(PlaceBetSource.MULTIBET_TIMED_BET_NOW);
            }
        }
        #endregion
    }
}
