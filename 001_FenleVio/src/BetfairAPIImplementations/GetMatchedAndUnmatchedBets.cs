using System;
using System.Collections.Generic;
using System.Windows.Forms;

using FenleVio.CoreDataTypes;
using FenleVio.CoreDataTypes.Managers;

using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using BetfairAPI.SportsExchangeTasks;
using BetfairAPI.Betfair.Sports.Exchange;
using Market = FenleVio.CoreDataTypes.Market;


namespace BetfairAPIImplementations
{
    /// <summary>
    /// Fetches matched and unmatched bets for a market, or across the exchange when built with
    /// market id 0.
    /// </summary>
    public class GetMatchedAndUnmatchedBets : GetMatchedAndUnmatchedBetsTask
    {
        private Market Market;

        /// <summary>
        /// Used for repeat requests; the copy constructor keeps the market and widens the time
        /// window.
        /// </summary>
        public override BetfairAPITask NewTask
        {
            get
            {
                return new GetMatchedAndUnmatchedBets(this);
            }
        }

        public GetMatchedAndUnmatchedBets(GetMatchedAndUnmatchedBets task)
            : base(task)
        {
            Market = task.Market;

            //Always to make sure all the data is there
            if (Market != null && Request.matchedSince > Market.LastMUBetResponse.ToLocalTime())
            {
                Request.matchedSince = Market.LastMUBetResponse.AddMinutes(-5).ToLocalTime();
            }
        }

        /// <summary>
        /// Gets bets of the given status
        /// </summary>
        /// <param name="market">Market</param>
        /// <param name="betStatus">Status of the bets to get</param>
        /// <param name="priority">Task priority</param>
        public GetMatchedAndUnmatchedBets(Market market, BetStatusEnum betStatus, APITaskPriorityEnum priority)
            : base(market.MarketKey, betStatus, priority)
        {
            Market = market;

            //orderBy is required by all methods in this task
            Request.sortOrder = SortOrderEnum.DESC;//default to sorting by time order DESC for latest first
            Request.orderBy = BetsOrderByEnum.BY_PLACE_TIME;

            // One page of up to 10000 records, newest first; older bets beyond that count are not
            // fetched.
            Request.startRecord = 0;
            Request.recordCount = 10000;

            //We need to make sure we always get the data to maintain display as well as bet sends
            //If someone has a lot of bets we may miss some.
        }

        /// <summary>
        /// Gets  a match bets task with a looking back capability
        /// </summary>
        /// <param name="market">Market</param>
        /// <param name="matchedAge">Timespan of how far back to look</param>
        /// <param name="priority">Task priority</param>
        public GetMatchedAndUnmatchedBets(Market market, TimeSpan matchedAge, APITaskPriorityEnum priority)
            : base(market.MarketKey, matchedAge, priority)
        {
            Market = market;

            //orderBy is required by all methods in this task
            Request.sortOrder = SortOrderEnum.DESC;//default to sorting by time order DESC for latest first
            Request.orderBy = BetsOrderByEnum.BY_PLACE_TIME;

            Request.startRecord = 0;
            Request.recordCount = 10000;
            
            //We need to make sure we always get the data to maintain display as well as bet sends
            //If someone has a lot of bets we may miss some.
        }

        /// <summary>
        /// Gets bets of the given status across the exchange
        /// </summary>
        /// <param name="Exchange">Exchange</param>
        /// <param name="betStatus">Status of the bets to get</param>
        /// <param name="priority">Task priority</param>
        public GetMatchedAndUnmatchedBets(BettingExchangeType Exchange, BetStatusEnum betStatus, APITaskPriorityEnum priority)
            : base(new MarketKey(Exchange, Convert.ToInt64(0)), betStatus, priority)
        {
            //orderBy is required by all methods in this task
            Request.sortOrder = SortOrderEnum.DESC;//default to sorting by time order DESC for latest first
            Request.orderBy = BetsOrderByEnum.BY_PLACE_TIME;

            Request.startRecord = 0;
            Request.recordCount = 10000;

            //We need to make sure we always get the data to maintain display as well as bet sends
            //If someone has a lot of bets we may miss some.
        }

        #region Event Handlers

        protected override void OnSuccess()
        {
            // Exchange-wide requests have no market to update.
            if (Market == null)
            {
                MarkFinished();
                return;
            }

            // No time filter means the full list that Market.ReloadBets asks for (matched and
            // unmatched) came back, so local bets are rebuilt rather than merged.
            if (Request.matchedSince == null && Request.betStatus == BetStatusEnum.MU)
            {
                //all unmatched, this is a full reset call
                Market.ProcessRefreshBets(Response.bets, Response.header.timestamp);
            }
            else
            {
                // Older responses are dropped so they cannot overwrite newer bet state.
                if (Market.LastMUBetResponse <= Response.header.timestamp)
                {
                    //Update, this includes both  Rest and Unmatched as a single call does
                    Market.ProcessUpdateBets(Response.bets, Response.header.timestamp);
                }

                if (Request.betStatus == BetStatusEnum.U)
                {
                    SortedList<long, MUBet> unmatchedBets = new SortedList<long, MUBet>();

                    if (Response.bets != null)
                    {
                        foreach (MUBet bet in Response.bets)
                        {
                            // Only open bets (status U) go into the reconcile set, keyed by bet
                            // id; a repeated id would make Add throw.
                            if (bet.betStatus == BetStatusEnum.U)
                                unmatchedBets.Add(bet.betId, bet);
                        }
                    }
                    Market.ReconcileUnmatchedBets(Response, unmatchedBets);
                }
            }

            MarkFinished();
        }
        #endregion


    }
}
