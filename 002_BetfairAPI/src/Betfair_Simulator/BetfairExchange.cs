/*
 * Simulates an exchange in memory: markets and bets are held by id, filled from price, volume and
 * close feeds, and queried through request/response objects shaped like exchange API calls for
 * funds, placing, updating, cancelling and listing bets. Nearly every entry point takes the shared
 * Lock, so feed updates and bet calls run one at a time. A market must be added through
 * ProcessMarket before bets can be placed on it. Bets are looked up only after AddBet registers
 * them. Handlers set the response header first, then fill the body, and log any exception. On an
 * exception they return the partly filled response.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;

namespace BetfairAPI.Betfair_Simulator
{
    public class BetfairExchange
    {
        /// <summary>
        /// Keyed by market id and shared with other classes in the assembly; any read or write
        /// should happen under Lock.
        /// </summary>
        internal readonly SortedList<long, BetfairMarket> Markets = new SortedList<long, BetfairMarket>();
        /// <summary>
        /// Holds every bet registered through AddBet, keyed by BetId; UpdateBets, CancelBets and
        /// GetBet find their bets here.
        /// </summary>
        private readonly SortedList<long, BetfairBet> ExchangeBets = new SortedList<long, BetfairBet>();
        /// <summary>
        /// One monitor guards both lists, the balance and the bet-id counter; C# lock is reentrant,
        /// so a thread already inside a handler can take it again without deadlocking.
        /// </summary>
        internal readonly Object Lock = new Object();
        private double balance;
        /// <summary>
        /// Counters use pre-increment, so the first id issued from each is 100001.
        /// </summary>
        private long nextBetId = 100000L;
        private long nextMatchId = 100000L;

        internal long NextBetID
        {
            get
            {
                long id;
                // The increment happens under Lock so two threads can never receive the same bet
                // id.
                lock (Lock) id = ++nextBetId;
                return id;
            }
        }

        internal long NextMatchId
        {
            // Unlike NextBetID this takes no lock, so callers on more than one thread should
            // already hold Lock to get distinct ids.
            get { return ++nextMatchId; }
        }

        internal double Balance
        {
            // Reading adds the summed exposure to the stored cash, e.g. stored 1000 and exposure
            // -50 read back as 950; setting stores the raw value, so a value written is not what
            // is read while any exposure exists.
            get { return balance + Exposure; }
            set { balance = value; }
        }

        private double Exposure
        {
            get
            {
                double exposure = 0.0;
                // Enumerates Markets, so the caller must hold Lock; GetAccountFunds does.
                foreach (BetfairMarket market in Markets.Values) exposure += market.BetfairMarketExposureCalculator.Exposure;
                return exposure;
            }
        }

        internal GetAccountFundsResp GetAccountFunds(GetAccountFundsReq request)
        {
            GetAccountFundsResp response = new GetAccountFundsResp();
            // Built outside the try, so a null request or header throws to the caller instead of
            // being logged.
            response.header = APIResponseHeader(request.header);
            try
            {
                lock (Lock)
                {
                    response.availBalance = Balance;
                }
            }
            catch (Exception Exception)
            {
                // On failure availBalance keeps its default and the response is still returned.
                ErrorManager.LogException(this, "GetAccountFunds()", Exception);
            }
            return response;
        }

        internal PlaceBetsResp PlaceBets(PlaceBetsReq request)
        {
            PlaceBetsResp response = new PlaceBetsResp();
            response.header = APIResponseHeader(request.header);
            try
            {
                lock (Lock)
                {
                // Status is checked only for the first bet's market; an unknown market id or an
                // empty bets array throws, is logged below, and yields a response with no
                // errorCode and no betResults.
                if (Markets[request.bets[0].marketId].MarketStatus == MarketStatusEnum.CLOSED)
                {
                    response.errorCode = PlaceBetsErrorEnum.EVENT_CLOSED;
                    return response;
                }
                if (Markets[request.bets[0].marketId].MarketStatus == MarketStatusEnum.SUSPENDED)
                {
                    response.errorCode = PlaceBetsErrorEnum.EVENT_SUSPENDED;
                    return response;
                }
                if (Markets[request.bets[0].marketId].MarketStatus == MarketStatusEnum.INACTIVE)
                {
                    response.errorCode = PlaceBetsErrorEnum.EVENT_INACTIVE;
                    return response;
                }
                List<PlaceBetsResult> responseBets = new List<PlaceBetsResult>();
                foreach (PlaceBets bet in request.bets)
                {
                    // Each bet goes to its own market's PlaceBet and results keep request order;
                    // bets for other markets skip the status checks above.
                    responseBets.Add(Markets[bet.marketId].PlaceBet(bet));
                }
                // Assigned only once every bet is placed, so if a later PlaceBet throws, earlier
                // bets may already exist while betResults stays unset.
                response.betResults = responseBets.ToArray();
                }
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "PlaceBets()", Exception);
            }
            return response;
        }

        internal UpdateBetsResp UpdateBets(UpdateBetsReq request)
        {
            UpdateBetsResp response = new UpdateBetsResp();
            response.header = APIResponseHeader(request.header);
            try
            {
                lock (Lock)
                {
                // The market of the first bet decides status for the whole request; all three
                // non-open statuses map to the same MARKET_STATUS_INVALID code.
                BetfairMarket market = ExchangeBets[request.bets[0].betId].ExchangeMarket;
                if (market.MarketStatus == MarketStatusEnum.CLOSED)
                {
                    response.errorCode = UpdateBetsErrorEnum.MARKET_STATUS_INVALID;
                    return response;
                }
                if (market.MarketStatus == MarketStatusEnum.SUSPENDED)
                {
                    response.errorCode = UpdateBetsErrorEnum.MARKET_STATUS_INVALID;
                    return response;
                }
                if (market.MarketStatus == MarketStatusEnum.INACTIVE)
                {
                    response.errorCode = UpdateBetsErrorEnum.MARKET_STATUS_INVALID;
                    return response;
                }

                // Each result is pre-filled as a success with nothing cancelled, then handed to
                // UpdateBet, which can overwrite these fields.
                response.betResults = new UpdateBetsResult[request.bets.Length];
                for (int ii = 0; ii < request.bets.Length; ii++)
                {
                    UpdateBets inputItem = request.bets[ii];
                    response.betResults[ii] = new UpdateBetsResult();
                    response.betResults[ii].betId = inputItem.betId;
                    response.betResults[ii].newPrice = inputItem.newPrice;
                    response.betResults[ii].newSize = inputItem.newSize;
                    response.betResults[ii].resultCode = UpdateBetsResultEnum.OK;
                    response.betResults[ii].sizeCancelled = 0.0;
                    response.betResults[ii].success = true;
                    BetfairBet newBet = ExchangeBets[inputItem.betId].UpdateBet(inputItem, response.betResults[ii]);
                    // A null from UpdateBet means no replacement bet was created, reported as id
                    // 0.
                    response.betResults[ii].newBetId = newBet == null ? 0 : newBet.BetId;
                }
                }
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "UpdateBets()", Exception);
            }
            return response;
        }

        internal CancelBetsResp CancelBets(CancelBetsReq request)
        {
            CancelBetsResp response = new CancelBetsResp();
            response.header = APIResponseHeader(request.header);
            try
            {
                lock (Lock)
                {
                    response.betResults = new CancelBetsResult[request.bets.Length];
                    for (int i = 0; i < request.bets.Length; i++)
                    {
                        CancelBets inputItem = request.bets[i];
                        // Remaining size is read before CancelBet so the response reports what was
                        // still outstanding at the moment of cancelling; an unknown betId throws
                        // and leaves later result slots null.
                        double cancelledSize = ExchangeBets[inputItem.betId].RemainingSize;
                        ExchangeBets[inputItem.betId].CancelBet();
                        response.betResults[i] = new CancelBetsResult();
                        response.betResults[i].betId = inputItem.betId;
                        response.betResults[i].resultCode = CancelBetsResultEnum.OK;
                        response.betResults[i].sizeCancelled = cancelledSize;
                        // Read after the cancel, so it reflects the bet's matched amount once
                        // cancelling is done.
                        response.betResults[i].sizeMatched = ExchangeBets[inputItem.betId].SizeMatched;
                        response.betResults[i].success = true;
                    }
                }
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "CancelBets()", Exception);
            }
            return response;
        }

        internal GetMUBetsResp GetMUBets(GetMUBetsReq request)
        {
            GetMUBetsResp response = new GetMUBetsResp();
            response.header = APIResponseHeader(request.header);
            try
            {
                List<MUBet> bets = new List<MUBet>();
                lock (Lock)
                {
                    // An unknown market gives an empty array and a record count of 0 rather than
                    // an error.
                    if (Markets.ContainsKey(request.marketId)) bets.AddRange(Markets[request.marketId].GetMUBets());
                }
                response.bets = bets.ToArray();
                response.totalRecordCount = bets.Count;
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "GetMUBets()", Exception);
            }
            return response;
        }

        internal GetBetResp GetBet(GetBetReq request)
        {
            GetBetResp response = new GetBetResp();
            try
            {
                lock (Lock)
                {
                    if (ExchangeBets.ContainsKey(request.betId))
                    {
                        // The whole response object is replaced by the bet's own GetBet result, so
                        // the header has to be set after this step or it would be lost.
                        response = ExchangeBets[request.betId].GetBet;
                    }
                }
                // For an unknown bet id the reply is an empty response carrying only this header.
                response.header = APIResponseHeader(request.header);
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "GetBet()", Exception);
            }
            return response;
        }

        private APIResponseHeader APIResponseHeader(APIRequestHeader APIRequestHeader)
        {
            APIResponseHeader response = new APIResponseHeader();
            response.sessionToken = APIRequestHeader.sessionToken;
            // Timestamp is local machine time, and the header always reports OK with an empty
            // minor code.
            response.timestamp = DateTime.Now;
            response.errorCode = APIErrorEnum.OK;
            response.minorErrorCode = "";
            return response;
        }

        /// <summary>
        /// Waits out a bet delay with Lock released, so prices and bets can move meanwhile and
        /// other threads are not held up; Lock is taken again before returning.
        /// </summary>
        internal void Delay(int milliseconds)
        {
            // The lock is released only if this thread holds it; Monitor.Exit drops a single level
            // of recursion, so a lock entered twice by this thread stays held while sleeping.
            bool held = System.Threading.Monitor.IsEntered(Lock);
            if (held) System.Threading.Monitor.Exit(Lock);
            try
            {
                System.Threading.Thread.Sleep(milliseconds);
            }
            finally
            {
                // Re-entered in finally so the caller's lock block later exits a lock it really
                // holds, even if Sleep is interrupted.
                if (held) System.Threading.Monitor.Enter(Lock);
            }
        }

        internal void AddBet(BetfairBet Bet)
        {
            lock (Lock)
            {
                // SortedList.Add throws on a duplicate BetId, and nothing here catches it.
                ExchangeBets.Add(Bet.BetId, Bet);
            }
        }

        internal void ProcessMarket(Market Market)
        {
            try
            {
                lock (Lock)
                {
                    // Only the first sighting of a market id creates a BetfairMarket; later calls
                    // with the same id leave the existing market unchanged.
                    if (!Markets.ContainsKey(Market.marketId)) Markets.Add(Market.marketId, new BetfairMarket(this, Market));
                }
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "ProcessMarket()", Exception);
            }
        }

        internal void ProcessTradedVolume(MarketTradedVolumeInfo MarketTradedVolumeInfo)
        {
            try
            {
                lock (Lock)
                {
                    // Volume for a market never registered through ProcessMarket is dropped
                    // without notice.
                    if (Markets.ContainsKey(MarketTradedVolumeInfo.MarketKey.MarketId)) Markets[MarketTradedVolumeInfo.MarketKey.MarketId].ProcessTradedVolume(MarketTradedVolumeInfo);
                }
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "ProcessTradedVolume()", Exception);
            }
        }

        public void ProcessPrices(MarketPricesInfo.SelectionPricesInfo SelectionPricesInfo, MarketKey MarketKey, MarketPricesInfo.UpdateTypeEnum UpdateType, MarketStatusEnum MarketStatus, int InPlayDelay, string RemovedRunners)
        {
            try
            {
                lock (Lock)
                {
                    // Prices for unknown markets are ignored; the market applies the status,
                    // in-play delay and removed runners along with the prices.
                    if (Markets.ContainsKey(MarketKey.MarketId)) Markets[MarketKey.MarketId].ProcessPrices(SelectionPricesInfo, MarketKey, UpdateType, MarketStatus, InPlayDelay, RemovedRunners);
                }
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "ProcessPrices()", Exception);
            }
        }

        public void CloseMarket(long MarketID)
        {
            try
            {
                lock (Lock)
                {
                    // Closing an unknown id does nothing.
                    if (Markets.ContainsKey(MarketID)) Markets[MarketID].CloseMarket();
                }
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "CloseMarket()", Exception);
            }
        }

        public bool CancelSoccerUnmatchedBets(long MarketID)
        {
            try
            {
                lock (Lock)
                {
                    // Returns the market's own result; an unknown market or an exception gives
                    // true.
                    if (Markets.ContainsKey(MarketID)) return Markets[MarketID].CancelSoccerUnmatchedBets();
                }
                return true;
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "CloseMarket()", Exception);
                return true;
            }
        }

        public BetfairMarketExposureCalculator PLDisplayInfo(int MarketID)
        {
            try
            {
                lock (Lock)
                {
                    // The int id widens to the long key, and the live calculator object is
                    // returned, not a copy, so callers read it after Lock is released; null means
                    // no such market or an error.
                    if (Markets.ContainsKey(MarketID)) return Markets[MarketID].BetfairMarketExposureCalculator;
                }
            }
            catch (Exception Exception)
            {
                ErrorManager.LogException(this, "PLDisplayInfo()", Exception);
            }
            return null;
        }
    }

}
