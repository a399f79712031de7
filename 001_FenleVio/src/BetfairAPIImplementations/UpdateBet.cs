/*
 * Sends a request that changes the price, size or persistence of one or more existing bets on one
 * market and selection, then applies the exchange's answer to the local bet objects. Each
 * constructor builds the UpdateBets request data and passes it to the UpdatesBetsTask base with
 * the market's exchange, key, bet type and selection key. It also stamps the market's LastBet time
 * and records the original bets and their new persistence types by position. OnSuccess either
 * re-reads the bets (Betdaq) or matches each result to its bet by id, applies it and registers any
 * replacement bet. ResponseDataError and LogResponseDataError flag and log failed results.
 */
using static FenleVio.Controls.MarketStauusControl;
using FenleVio.CoreDataTypes;
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.SportsExchangeTasks;
using BetfairAPI.TaskBase;
using System;
using System.Collections.Generic;
using Bet = FenleVio.CoreDataTypes.Bet;

namespace BetfairAPIImplementations
{
    /// <summary>
    /// Labels the action that triggered an update. Its ToString() name is written into the bet log
    /// as the source field, so renaming a member changes the logged text.
    /// </summary>
    public enum UpdateBetSource
    {
        MIN_BET_REDUCE,
        MIN_BET_MOVE,
        UNMATCHED_SP_BET_CONTROL,
        UNMATCHED_BET_CONTROL,
        UNMATCHED_BET_CONTROL_ALL_PERSISTENCE_MENU,
        LADDER_BET_COLUMN_CHANGE_BET_PERSISTENCE_MENU,
        LADDER_BET_COLUMN_CHANGE_BET_PERSISTENCE_ALL_MENU,
        LADDER_BET_COLUMN_CHANGE_BET_PERSISTENCE_ALL_RIGHT_MENU,
        LADDER_BET_COLUMN_CLICK
    }

    public class UpdateBet : UpdatesBetsTask
    {
        /// <summary>
        /// Set by every constructor and read only as the origin label in bet log entries.
        /// </summary>
        private UpdateBetSource Source;
        /// <summary>
        /// Parallel to Bets: slot j receives the bet created when update j returns a non-zero new
        /// bet id, and stays null otherwise.
        /// </summary>
        public Bet[] NewBets;
        /// <summary>
        /// Original bets in request order; index j lines up with NewBets[j],
        /// NewBetPersistenceTypes[j] and, in NewBetIds, with the j-th result.
        /// </summary>
        public readonly Bet[] Bets;
        /// <summary>
        /// Persistence each bet should have after the update, passed to OnUpdateBet in OnSuccess;
        /// the single-bet constructors fill exactly one slot.
        /// </summary>
        private BetPersistenceTypeEnum[] NewBetPersistenceTypes;

        /// <summary>
        /// Looks only at the first result: returns false when there is no response, no result array
        /// or a null first entry, and otherwise returns that entry's success flag.
        /// </summary>
        public Boolean Succeeded()
        {
            if (null == Response || null == Response.betResults || null == Response.betResults[0])
                return false;

            return Response.betResults[0].success;
        }

        /// <summary>
        /// Rebuilt on every read, with one entry per original bet. Each entry is the j-th result's
        /// newBetId, or 0 when there is no response, the j-th result is null or the result array is
        /// shorter than Bets. For example, two bets with a single result give {newBetId, 0}.
        /// </summary>
        private long?[] NewBetIds
        {
            get
            {
                long?[] newBetIds = new long?[Bets.Length];
                for (int j = 0; j < newBetIds.Length; j++)
                {
                    try
                    {
                        if (null == Response || null == Response.betResults[j])
                            newBetIds[j] = 0;
                        else
                            newBetIds[j] = Response.betResults[j].newBetId;
                    }
                    catch (IndexOutOfRangeException)
                    {
                        newBetIds[j] = 0;
                    }
                    
                }
                return newBetIds;
            }
        }

        /// <summary>
        /// Single-bet update with explicit price, size and persistence. The private GetUpdateBet
        /// overload clears both persistence fields when the market is suspended, but
        /// NewBetPersistenceTypes still keeps the requested value.
        /// </summary>
        public UpdateBet(Bet bet, double newPrice, double newSize, BetPersistenceTypeEnum newBetPersistenceType, UpdateBetSource source) :
            base(((FenleVio.CoreDataTypes.Market)bet.Selection.Market).MarketKey.Exchange,
            GetUpdateBet(bet, newPrice, newSize, newBetPersistenceType),
            ((FenleVio.CoreDataTypes.Market)bet.Selection.Market).MarketKey,
            bet.BetType,
            bet.Selection.SelectionKey)
        {
            this.NewBetPersistenceTypes = new BetPersistenceTypeEnum[] { newBetPersistenceType };
            Bets = new Bet[] { bet };
            NewBets = new Bet[1];
            ((FenleVio.CoreDataTypes.Market)bet.Selection.Market).LastBet = DateTime.Now;
            Source = source;
        }

        /// <summary>
        /// Price-only update: size and persistence are carried over from the bet through the public
        /// GetUpdateBet overload, and the bet's current persistence is recorded as the new one.
        /// </summary>
        public UpdateBet(Bet bet, double newPrice, UpdateBetSource source) :
            base(((FenleVio.CoreDataTypes.Market)bet.Selection.Market).MarketKey.Exchange,
            GetUpdateBet(bet, newPrice),
            ((FenleVio.CoreDataTypes.Market)bet.Selection.Market).MarketKey,
            bet.BetType,
            bet.Selection.SelectionKey)
        {
            this.NewBetPersistenceTypes = new BetPersistenceTypeEnum[] { bet.PersistenceType };
            Bets = new Bet[] { bet };
            NewBets = new Bet[1];
            ((FenleVio.CoreDataTypes.Market)bet.Selection.Market).LastBet = DateTime.Now;
            Source = source;
        }

        /// <summary>
        /// Batch of prebuilt requests; the market key, bet type and selection key come from the
        /// first original bet only. originalBets[j] must correspond to updatedBets[j]. updatedBets
        /// needs at least as many entries as originalBets, or the copy loop throws.
        /// </summary>
        public UpdateBet(List<Bet> originalBets, List<UpdateBets> updatedBets, UpdateBetSource source) :
            base(((FenleVio.CoreDataTypes.Market)(originalBets[0].Selection.Market)).MarketKey.Exchange,
            updatedBets,
            ((FenleVio.CoreDataTypes.Market)(originalBets[0].Selection.Market)).MarketKey,
            originalBets[0].BetType,
            originalBets[0].Selection.SelectionKey)
        {
            ((FenleVio.CoreDataTypes.Market)(originalBets[0].Selection.Market)).LastBet = DateTime.Now;
            Bets = originalBets.ToArray();
            NewBets = new Bet[Bets.Length];
            NewBetPersistenceTypes = new BetPersistenceTypeEnum[Bets.Length];
            // Copy each request's new persistence by index so that OnSuccess can hand it to the
            // matching bet.
            for (int j = 0; j < NewBetPersistenceTypes.Length; j++)
            {
                NewBetPersistenceTypes[j] = updatedBets[j].newBetPersistenceType;
            }
            Source = source;
        }

        /// <summary>
        /// Reports failure if the base check fails or if any single result has success false, so
        /// one rejected update in a batch marks the whole task as erroneous.
        /// </summary>
        protected override bool ResponseDataError()
        {
            if (base.ResponseDataError())
            {
                return true;
            }
            foreach (UpdateBetsResult betsResult in Response.betResults)
            {
                if (!(bool)betsResult.success)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each result, a failed entry is logged with resultCode on Betdaq or ngResultCode
        /// otherwise, and any other entry falls back to base logging. An API error event is raised
        /// once per entry.
        /// </summary>
        protected override void LogResponseDataError()
        {
            if (Response.betResults != null)
            {
                foreach (UpdateBetsResult betsResult in Response.betResults)
                {
                    if (betsResult != null && !(bool)betsResult.success)
                    {
                        if (ProductExchange.Betdaq == BetfairAPITask.BetdaqFlag)
                        {
                            LogResponseDataError(betsResult.resultCode.ToString());
                        }
                        else
                        {
                            LogResponseDataError(betsResult.ngResultCode);
                        }
                    }
                    else
                    {
                        base.LogResponseDataError();
                    }
                    // Only when BetdaqFlag selects Betfair is the raw response written to the bet
                    // log, as ERROR with bet id 0 and Source's name as the origin.
                    if (ProductExchange.Betfair == BetfairAPITask.BetdaqFlag)
                        BetLogger.LogBet(Response.header.requestTime, Response.header.responseTime, Response.header.BetFairTimeSpan, Response.header.timestamp, "UpdateBet", "ERROR", 0, Source.ToString(), Response.header.rawResponse);
                    APIErrorHandler.TriggerEvent(APILogEntry.ErrorMessage + " -- " + APILogEntry.MinorErrorMessage);
                }
            }
            else
            {
                // No per-result data: log the base error once, then write the same bet log entry
                // and raise the same error event as in the per-result branch.
                base.LogResponseDataError();
                if (ProductExchange.Betfair == BetfairAPITask.BetdaqFlag)
                    BetLogger.LogBet(Response.header.requestTime, Response.header.responseTime, Response.header.BetFairTimeSpan, Response.header.timestamp, "UpdateBet", "ERROR", 0, Source.ToString(), Response.header.rawResponse);
                APIErrorHandler.TriggerEvent(APILogEntry.ErrorMessage + " -- " + APILogEntry.MinorErrorMessage);

            }

        }

        /// <summary>
        /// The Betdaq branch does not parse results and re-reads the bets instead. The Betfair
        /// branch matches each result to an original bet by BetId through a nested scan. It logs
        /// each match as SUCCESS and applies it through OnUpdateBet with that bet's new
        /// persistence. When NewBetIds at the same index is non-zero, it asks the selection's
        /// BetManager to create the replacement bet.
        /// </summary>
        protected override void OnSuccess()
        {
            if (ProductExchange.Betdaq == BetfairAPITask.BetdaqFlag)
            {
                foreach (Bet bet in Bets)
                {
                    // Re-read each bet, then raise BetsChanged and MarkFinished before returning.
                    bet.GetBet();
                }
                FenleVio.CoreDataTypes.Market.BetsChanged.TriggerEvent((FenleVio.CoreDataTypes.Market)Bets[0].Selection.Market);
                MarkFinished();
                return;
            }
            else
            {
                foreach (UpdateBetsResult updateBetsResult in Response.betResults)
                {
                    for (int j = 0; j < Bets.Length; j++)
                    {
                        if (Bets[j].BetId == updateBetsResult.betId)
                        {
                            if (BetfairAPITask.BetdaqFlag.Value == ProductExchange.Betfair)
                                BetLogger.LogBet(Response.header.requestTime, Response.header.responseTime, Response.header.BetFairTimeSpan, Response.header.timestamp, "UpdateBet", "SUCCESS", Bets[j].BetId, Source.ToString(), Response.header.rawResponse);
                            Bets[j].OnUpdateBet(updateBetsResult, NewBetPersistenceTypes[j]);
                            // NewBetIds is recomputed on each access and reads position j of the
                            // result array; a value of 0 means no replacement id came back, so no
                            // new bet is added.
                            if (NewBetIds[j] != 0)
                            {
                                NewBets[j] = ((FenleVio.CoreDataTypes.Selection)Bets[j].Selection).BetManager.AddUpdatedBet(Bets[j], updateBetsResult, Bets[j]);
                            }
                        }
                    }
                }

            }

            // Notify listeners once for the first bet's market, after all results are applied,
            // then mark the task finished.
            FenleVio.CoreDataTypes.Market.BetsChanged.TriggerEvent((FenleVio.CoreDataTypes.Market)Bets[0].Selection.Market);
            MarkFinished();
        }

        /// <summary>
        /// Builds a price-only request. The price is rounded to OddsRounding places, and new and
        /// old size are both the bet's requested size rounded to 2 decimals, with persistence
        /// unchanged. For example, if OddsRounding were 2, a new price of 3.456 would be sent as
        /// 3.46.
        /// </summary>
        public static UpdateBets GetUpdateBet(Bet bet, double newPrice)
        {
            return new UpdateBets
            {
                betId = bet.BetId,
                newPrice = Math.Round(newPrice, BetfairAPITask.OddsRounding),
                oldPrice = Math.Round(bet.Price, BetfairAPITask.OddsRounding),
                newSize = Math.Round(bet.RequestedSize, 2),
                oldSize = Math.Round(bet.RequestedSize, 2),
                oldBetPersistenceType = bet.PersistenceType,
                newBetPersistenceType = bet.PersistenceType
            };
        }
        /// <summary>
        /// Builds a request with a new price and size, rounding the price to OddsRounding places
        /// and the size to 2 decimals, so 10.004 is sent as 10.00.
        /// </summary>
        private static UpdateBets GetUpdateBet(Bet bet, double newPrice, double newSize, BetPersistenceTypeEnum newBetPersistenceType)
        {

            UpdateBets update = new UpdateBets
            {
                betId = bet.BetId,
                newPrice = Math.Round(newPrice, BetfairAPITask.OddsRounding),
                newSize = Math.Round(newSize, 2),
                oldPrice = Math.Round(bet.Price, BetfairAPITask.OddsRounding),
                oldSize = Math.Round(bet.RequestedSize, 2)
            };
            // While the market is suspended, both persistence fields are sent as NONE whatever the
            // caller asked for; otherwise the old value comes from the bet and the new value from
            // the caller.
            if (((FenleVio.CoreDataTypes.Market)bet.Selection.Market).MarketStatus == MarketStatusEnum.SUSPENDED)
            {
                update.newBetPersistenceType = BetPersistenceTypeEnum.NONE;
                update.oldBetPersistenceType = BetPersistenceTypeEnum.NONE;
            }
            else
            {
                update.oldBetPersistenceType = bet.PersistenceType;
                update.newBetPersistenceType = newBetPersistenceType;
            }
            return update;
        }
    }
}
