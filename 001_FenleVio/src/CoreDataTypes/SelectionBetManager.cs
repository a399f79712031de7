/*
 * Tracks the exchange bets placed on one selection, keyed by bet id, and derives position figures
 * and stop-loss sizes from them. Bet updates arrive either as single API bet objects or as runs of
 * MUBet entries walked with a shared ref iterator, and each is merged into the sorted bet
 * collection under a lock on the manager. Net stake, payouts and the bet lists built from that
 * collection feed the stop-loss calculations, which split the position across matched and
 * unmatched bets. Cancel, price-change and persistence actions pick unmatched bets by exact price
 * and hand them to API tasks. StopLossBet carries each computed portion, and Price holds one
 * ladder quote with change detection and display formatting.
 */
using System.Collections.Generic;
using System;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.Options;
using System.Windows.Forms;
using BetfairAPI.TaskBase;
namespace FenleVio.CoreDataTypes
{
    /// <summary>
    /// Pairs a bet with the size the stop loss should act on for it; Matched names the individual
    /// match the portion came from and is null for portions taken from unmatched bets.
    /// </summary>
    public class StopLossBet
    {
        public readonly Bet Bet;
        public readonly Double StopLossPortion;
        public readonly Match Matched;
        public StopLossBet(Bet bet, Double stopLossPosition,Match matched)
        {
            this.Bet = bet;
            this.StopLossPortion = stopLossPosition;
            this.Matched = matched;
        }
    }
    /// <summary>
    /// One quoted price level: the odds and the amount available at them.
    /// </summary>
    public class Price
    {
        
        private Double m_amountAvailable;
        private Double m_price;
        
        public Double AmountAvailable
        {
            get { return m_amountAvailable; }
        }
        
        public Double OddsAvailable
        {
            get { return m_price; }
        }
        /// <summary>
        /// Stores the new odds and amount and returns 1 if either differed from the stored pair, 0
        /// if both were equal.
        /// </summary>
        internal byte SetPrice(Double new_price, Double amountAvailable)
        {
            if (m_price != new_price || m_amountAvailable != amountAvailable)
            {   
                m_price = new_price;
                m_amountAvailable = amountAvailable;
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// A level counts as empty only when both the odds and the amount are zero; zero on just
        /// one of them does not.
        /// </summary>
        public Boolean IsNull()
        {
            if (m_price == 0 && m_amountAvailable == 0)
            {
                return true;
            }
            else
                return false;
        }
        
        /// <summary>
        /// Formats a price for display with the locale's decimal separator, returning "-" for
        /// either infinity.
        /// </summary>
        public static String FormatWith2DecimalPlaces(Double price)
        {
            if (price == Double.PositiveInfinity || price == Double.NegativeInfinity)
            {
                return "-";
            }
            String priceText = price.ToString();       
            // On Matchbook, prices strictly between 0 and 2 are padded to three decimals: with
            // separator ".", 1.5 becomes "1.500" and 1.25 becomes "1.250", while 1.125 is returned
            // unchanged.
            if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook && price < 2 && price > 0)
            {
                if (priceText[priceText.Length - 2].ToString() == TranslationManager.DecimalSeparator)
                {
                    return priceText + "00";
                }
                else if (priceText[priceText.Length - 3].ToString() == TranslationManager.DecimalSeparator)
                {
                    return priceText + "0";
                }
                else
                {
                    return priceText;
                }
            }
            else
            {
                // Elsewhere, whole numbers get two zero decimals and one-decimal prices get a
                // trailing zero: 3 becomes "3.00", 3.5 becomes "3.50", and 3.25 is returned as it
                // is.
                if (priceText.Contains(TranslationManager.DecimalSeparator.ToString()) == false)
                {
                    return priceText + TranslationManager.DecimalSeparator + "00";
                }
                else  if (priceText[priceText.Length - 3].ToString() == TranslationManager.DecimalSeparator)
                {
                    return priceText;
                }
                else
                {
                    return priceText + "0";
                }
            }
        }
    }
    public class SelectionBetManager
    {
        private readonly Selection Selection;
        /// <summary>
        /// Bets keyed and ordered by bet id; the bet lists and the tie-breaking in LastMatched
        /// follow this ascending order. SortedList.Add throws on a duplicate id, so each add path
        /// either checks the key first or expects the id to be new.
        /// </summary>
        private SortedList<long, Bet> ExchangeBets = new SortedList<long,Bet>();
        /// <summary>
        /// Stops already fired for this selection; MatchedStopLossBets leaves out any bet whose id
        /// appears here. Nothing in this class adds to the list.
        /// </summary>
        public readonly List<StopLossBet> AlreadyTriggeredStops = new List<StopLossBet>();
        
        public SelectionBetManager(Selection selection)
        {
            this.Selection = selection;
        }
        #region Update Bets 
        /// <summary>
        /// Merges one API bet. A known id is updated through Bet.UpdateBet, whose return becomes
        /// the result; an unknown id is wrapped in a new Bet, stored, and reported as 1.
        /// </summary>
        public int UpdateExchangeBet(BetfairAPI.Betfair.Sports.Exchange.Bet bet,Boolean UsingGetCurrentBets)
        {
            Bet existing_bet = null;
            int new_bet_matches = 0;
            lock (this)
            {   
                if (ExchangeBets.ContainsKey(bet.betId))
                {
                    existing_bet = ExchangeBets[bet.betId];
                }
                if (existing_bet != null)
                {
                    new_bet_matches = existing_bet.UpdateBet(bet, UsingGetCurrentBets);
                }
                if (existing_bet == null)
                {
                    existing_bet = new FenleVio.CoreDataTypes.Bet(bet, Selection,UsingGetCurrentBets);
                    ExchangeBets.Add(bet.betId, existing_bet);
                    new_bet_matches = 1;
                }
            }
            return new_bet_matches;
        }
        /// <summary>
        /// Consumes the run of consecutive MUBet entries whose asian line, selection id and
        /// handicap match this selection, so the array must be grouped by selection. The Bet
        /// constructor moves iterator past the entries it reads, and the loop stops at the first
        /// entry for another selection or at the end of the array, leaving iterator there for the
        /// caller.
        /// </summary>
        public void AddExchangeBets(MUBet[] bets, ref int iterator)
        {   
            lock (this)
            {   
                while (iterator < bets.Length && 
                    bets[iterator].asianLineId == Selection.SelectionKey.AsianLineId &&
                    bets[iterator].selectionId == Selection.SelectionKey.SelectionId &&
                    bets[iterator].handicap == Selection.SelectionKey.Handicap)
                {
                    // Add throws if this id is already tracked, so this path expects ids that are
                    // not yet in the collection.
                    ExchangeBets.Add(bets[iterator].betId, new Bet(bets, ref iterator, Selection));
                }
            }
        }
        /// <summary>
        /// Adds exactly one bet starting at iterator, without checking that the entry belongs to
        /// this selection.
        /// </summary>
        public void AddExchangeBet(MUBet[] bets, ref int iterator)
        {   
            lock (this)
            {
                ExchangeBets.Add(bets[iterator].betId, new Bet(bets, ref iterator,Selection));
            }
        }
        /// <summary>
        /// For a tracked id, Bet.UpdateBet reads its entries and advances iterator; an unknown id
        /// is skipped by stepping iterator on by one, and the method reports 0 new matches.
        /// </summary>
        public int UpdateExchangeBet(MUBet[] bets, ref int iterator)
        {
            int new_bet_matches = 0;
            lock (this)
            {
                if (ExchangeBets.Keys.Contains(bets[iterator].betId))
                {
                    new_bet_matches = ExchangeBets[bets[iterator].betId].UpdateBet(bets, ref iterator);
                }
                else { iterator++; }
            }
            return new_bet_matches;
        }
        /// <summary>
        /// Resyncs bets that are still marked unmatched here but are missing from the market's list
        /// of unmatched bets.
        /// </summary>
        public void ReconcileUnmatchedBets(GetMUBetsResp response, SortedList<long, MUBet> UnmatchedBets)
        {
            lock (this)
            {
                foreach (Bet bet in ExchangeBets.Values)
                {
                    Boolean UnmtachedMarketBet = UnmatchedBets.ContainsKey(bet.BetId);
                    if (bet.Unmatched && !UnmtachedMarketBet)
                    {
                        // On Betdaq the market is flagged to reload its bets. On Matchbook each
                        // such bet is fetched individually straight away; on other exchanges it is
                        // fetched only once more than half a second has passed since it was
                        // placed.
                        if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
                        {
                            bet.Selection.Market.ReloadBetdaqBets = true;
                        }
                        else if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook || bet.SuccessfullyPlaced.AddSeconds(0.5) < DateTime.Now)
                        {
                            bet.GetBet();
                        }
                    }
                }
            }
        }
        #endregion Update Bets 
        #region New bet 
        /// <summary>
        /// When a bet with the same id is already tracked, the stored instance is kept, and it only
        /// receives a copy of the new bet's tool options, provided those options are set.
        /// </summary>
        public void AddNewlyPlacedBet(Bet bet)
        {   
            lock (this)
            {
                if (ExchangeBets.Keys.Contains(bet.BetId) == false)
                {
                    ExchangeBets.Add(bet.BetId, bet);
                }
                else if (bet.BetToolsOptions != null)
                {
                    ExchangeBets[bet.BetId].BetToolsOptions = new FenleVio.Options.BetToolsOptions(bet.BetToolsOptions);
                }
            }
        }
        /// <summary>
        /// Records the bet produced by an update that returned a new bet id, and returns the stored
        /// instance for that id. If the id is already tracked, the initial bet's tool options and
        /// hedge flag move to it, and the initial bet's options are cleared so they sit on only one
        /// bet; otherwise a new Bet is built from the old bet and the result. newBetId must have a
        /// value, or reading .Value throws.
        /// </summary>
        public Bet AddUpdatedBet(Bet bet,UpdateBetsResult UpdateBetsResult,Bet InitialBet)
        {
            lock (this)
            {
                if (ExchangeBets.Keys.Contains((long)UpdateBetsResult.newBetId.Value))
                {
                    if (InitialBet.BetToolsOptions != null)
                    {
                        ExchangeBets[(long)UpdateBetsResult.newBetId.Value].BetToolsOptions = new FenleVio.Options.BetToolsOptions(InitialBet.BetToolsOptions);
                        ExchangeBets[(long)UpdateBetsResult.newBetId.Value].IsHedgedBet = InitialBet.IsHedgedBet;
                        InitialBet.BetToolsOptions = null;
                    }
                }
                else
                {
                    ExchangeBets.Add((long)UpdateBetsResult.newBetId.Value, new FenleVio.CoreDataTypes.Bet(bet, UpdateBetsResult));
                }
                return ExchangeBets[(long)UpdateBetsResult.newBetId.Value];
            }
        }
        #endregion New bet 
        #region Bet tools
        /// <summary>
        /// Lets each bet apply its own tool rules through KillIfRequired while the collection is
        /// locked.
        /// </summary>
        public void CheckBetTools()
        {
            lock (this)
            {
                foreach (Bet bet in ExchangeBets.Values)
                {
                    bet.KillIfRequired();
                }
            }
        }
        #endregion Bet tools


        #region************************ Bets Display ************************///
        public void ClearAll()
        {
            lock (this)
            {
                ExchangeBets.Clear();
            }
        }
        #region Stake Calcs
        /// <summary>
        /// Sum of IfWin over all tracked bets; 0 when there are none.
        /// </summary>
        public Double IfWin
        {
            get
            {
                Double IfWin = 0;
                lock (this)
                {
                    foreach (Bet bet in ExchangeBets.Values)
                    {
                        IfWin += bet.IfWin();
                    }
                }
                return IfWin;
            }
        }
        /// <summary>
        /// IfWin including the size of the bets
        /// </summary>
        public Double IfWinTotalPayout
        { 
            get
            {
                Double IfWin = 0;
                lock (this)
                {
                    foreach (Bet bet in ExchangeBets.Values)
                    {
                        IfWin += bet.IfWinTotalPayout();
                    }
                }
                return IfWin;
            }
        }

        #endregion Stake Calcs
        #region GET Bet Lines
        /// <summary>
        /// Each bet appends its own lines to bet_lines, in bet-id order.
        /// </summary>
        public void GetMatchedBetDisplayItems(BetDisplayLine.BDL_List bet_lines, Selection Selection, Boolean show_matches)
        {
            lock (this)
            {
                foreach (Bet bet in ExchangeBets.Values)
                {
                    bet.GetMatchedBetDisplayItems(bet_lines, Selection, show_matches);
                }
            }
        }
        public void GetUnmatchedBetDisplayItems(BetDisplayLine.BDL_List bet_lines, Selection Selection,Boolean SP)
        { 
            lock (this)
            {
                foreach (Bet bet in ExchangeBets.Values)
                {
                    bet.GetUnmatchedBetDisplayItems(bet_lines, Selection,SP);
                }
            }
        }
        #endregion GET Bet Lines
        #region Bet Lists

        /// <summary>
        /// Builds a fresh list under the lock, in bet-id order, so callers can iterate or sort it
        /// without holding the lock.
        /// </summary>
        public List<Bet> UnmatchedBets
        {
            get
            {
                lock (this)
                {
                    List<Bet> UnmatchedBets = new List<Bet>();
                    foreach (KeyValuePair<long, Bet> kvp in ExchangeBets)
                    {
                        if (kvp.Value.Unmatched)
                        {
                            UnmatchedBets.Add(kvp.Value);
                        }
                    }
                    return UnmatchedBets;
                }
            }
        }
        /// <summary>
        /// Returns the bet with the latest LastMatchedDate, restricted to the given type when
        /// type_specific is true. DateTime.MinValue marks a bet that has never matched, and such
        /// bets are skipped. On equal dates the lower bet id wins because the comparison is strict.
        /// Returns null if no bet qualifies.
        /// </summary>
        public Bet LastMatched(Boolean type_specific, BetTypeEnum type)
        {
            Bet last_matched = null;
            lock (this)
            {
                foreach (Bet bet in ExchangeBets.Values)
                {
                    if (type_specific == false || type == bet.BetType)
                    {
                        if (bet.LastMatchedDate != DateTime.MinValue)
                        {
                            if (last_matched == null || last_matched.LastMatchedDate < bet.LastMatchedDate)
                            {
                                last_matched = bet;
                            }
                        }
                    }
                }
            }
            return last_matched;
        }
        /// <summary>
        /// Read from the global options on every call, so it chooses hedged stop-loss sizing even
        /// when selection-level tools are in use.
        /// </summary>
        private static Boolean HedgedStopLoss
        { 
            get { return ApplicationOptionsManager.BetToolsOptions.StopLossOptions.Hedged.Value; } 
        }

        /// <summary>
        /// Splits the current position across recent matched bets on the side that built it, giving
        /// the portion each match contributes to the stop loss. Returns an empty list when stop
        /// loss is inactive at the level in force (global or selection) or when the position is
        /// zero.
        /// </summary>
        public List<StopLossBet> MatchedStopLossBets
        {
            get
            {
                if ((ApplicationOptionsManager.BetToolsOptions.UseGlobalTools == true && ApplicationOptionsManager.BetToolsOptions.StopLossOptions.Active.Value == false) ||
                    (ApplicationOptionsManager.BetToolsOptions.UseGlobalTools == false && this.Selection.SelectionToolsSettings.StopLoss.Active.Value == false))
                {
                    return new List<StopLossBet>();
                }
                List<Bet> MatchedBets = new List<Bet>();
                // Hedged sizing measures the position by total payout; otherwise the position is
                // the net matched stake, with backs positive and lays negative.
                Double NetStake = HedgedStopLoss ? IfWinTotalPayout : this.NetStake;
                List<StopLossBet> StopLoss = new List<StopLossBet>();
                if (NetStake == 0)
                {
                    return StopLoss;
                }
                foreach(Bet bet in ExchangeBets.Values)
                {
                    if(bet.MatchedSize > 0)
                    {
                        // A positive position comes from backs and a negative one from lays, so
                        // only bets on that side are candidates.
                        if((NetStake > 0 && bet.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B) || (NetStake < 0 && bet.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L))
                        {
                            MatchedBets.Add(bet);
                        }
                    }
                }
                // Newest match date first, so the most recent matches absorb the position before
                // older ones.
                MatchedBets.Sort(MatchedDateComparer);
                // Iterates a copy because removing items from MatchedBets while enumerating it
                // would throw.
                foreach(Bet bet in MatchedBets.ToArray())
                {
                    foreach(StopLossBet sl in this.AlreadyTriggeredStops)
                    {
                        if (bet.BetId == sl.Bet.BetId)
                        {
                            MatchedBets.Remove(bet);
                        }
                    }
                }
                Double cumulative_value = 0;
                foreach (Bet bet in MatchedBets)
                {
                    foreach (Match matched in bet.Matches)
                    {
                        // Matches are used only until the absolute position is covered; any
                        // matches after that add nothing.
                        if (cumulative_value < Math.Abs(NetStake))
                        {
                            if (HedgedStopLoss)
                            {
                                // Hedged: the match's payout, size times price rounded to a whole
                                // amount (size 10 at 2.5 gives 25), is capped at what is left of
                                // the position and converted to a stake at the match's stop-loss
                                // price. Portions that round below 0.01 are dropped but still
                                // count toward the total.
                                Double value = (Double)Math.Round(matched.m_sizeMatched * matched.m_priceMatched);
                                if (value + cumulative_value > Math.Abs(NetStake))
                                {
                                    value = Math.Abs(NetStake) - cumulative_value;
                                }

                                if (Math.Round(value / matched.StopLossActualPrice(bet), 2) >= 0.01)
                                    StopLoss.Add(new StopLossBet(bet, (Double)(value / matched.StopLossActualPrice(bet)), matched));

                                cumulative_value += value;
                            }
                            else
                            {
                                // Unhedged: each match contributes its full size, and the last one
                                // is cut to the remainder. With a position of 30 and matches of 20
                                // then 25, the portions are 20 and 10.
                                StopLoss.Add(new StopLossBet(bet, (Double)(cumulative_value + matched.m_sizeMatched <= Math.Abs(NetStake) ? matched.m_sizeMatched : Math.Abs(NetStake) - cumulative_value),matched));
                                cumulative_value += matched.m_sizeMatched;
                            }
                        }
                    }
                }
                return StopLoss;
            }
        }

        /// <summary>
        /// Gives the unmatched stake that goes beyond what is needed to close the position. Bets on
        /// the same side as the position are listed whole. Bets on the closing side count toward
        /// the position in price order, and only the excess beyond it is listed.
        /// </summary>
        public List<StopLossBet> UnmatchedStopLossBets
        {
            get
            {
                if ((ApplicationOptionsManager.BetToolsOptions.UseGlobalTools == true && ApplicationOptionsManager.BetToolsOptions.StopLossOptions.Active.Value == false) ||
                    (ApplicationOptionsManager.BetToolsOptions.UseGlobalTools == false && this.Selection.SelectionToolsSettings.StopLoss.Active.Value == false))
                {
                    return new List<StopLossBet>();
                }
                List<Bet> UnmatchedBets = this.UnmatchedBets;
                Double NetStake = HedgedStopLoss ? IfWinTotalPayout : this.NetStake;
                // Backs sort by rising price and lays by falling price, and equal prices go to the
                // most recently placed bet first.
                UnmatchedBets.Sort(UnmatchedPriceComparer);
                List<Bet> Unmatched = new List<Bet>();
                List<StopLossBet> UnmatchedStopLoss = new List<StopLossBet>();
                // Ignore unmatched bets that we are going the wrong way on.
                foreach (Bet bet in UnmatchedBets)
                {
                    // Lays close a positive position and backs close a negative one; with a zero
                    // position, every bet falls to the else branch.
                    if ((NetStake > 0 && bet.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L) ||
                        (NetStake < 0 && bet.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B))
                    {
                        Unmatched.Add(bet);
                    }
                    else // add going the wrong way to the stake so it gets excluded
                    {
                        // Hedged sizing converts the remaining payout into a stake at the bet's
                        // stop-loss price; unhedged sizing uses the remaining size.
                        UnmatchedStopLoss.Add(new StopLossBet(bet, HedgedStopLoss ? bet.RemainingSize * bet.Price / bet.StopLossActualPrice() : bet.RemainingSize, null));
                    }
                }
                Double running_net_stake = 0;
                foreach (Bet bet in Unmatched)
                {
                    if (HedgedStopLoss)
                    {
                        // The payout is rounded to cents for the comparison, while the running
                        // total below adds the payout rounded to a whole amount.
                        Double TotalPayout = (Double)Math.Round(bet.RemainingSize * bet.Price, 2);
                        // If we are over the required difference on the payouts
                        // Then we reduce by the over amount

                        if (running_net_stake + TotalPayout > Math.Abs(NetStake))
                        {
                            // This checks that the over amount is not more than the amount being considered here.   Running total hadn't been added for this bet yet though.
                            if (Math.Abs(NetStake) > running_net_stake && TotalPayout >= Math.Round((Math.Abs(NetStake) - running_net_stake),2))
                            {
                                // When this bet crosses the position, the part still needed to
                                // close it is taken off and only the rest is listed; if the
                                // position was already covered, the whole payout is listed.
                                TotalPayout -= (Double)(Math.Abs(NetStake) - running_net_stake);
                            }

                            if ((Double)(TotalPayout / bet.StopLossActualPrice()) >= 0.01)
                                UnmatchedStopLoss.Add(new StopLossBet(bet, (Double)(TotalPayout / bet.StopLossActualPrice()), null));
                        }
                        running_net_stake += (Double)Math.Round(bet.RemainingSize * bet.Price);
                    }
                    else
                    {
                        // Unhedged example: with a position of 30 and closing lays of 20, 15 and
                        // 10 remaining, the first gives nothing, the second lists 5 (20+15-30),
                        // and the third, reached after the total is covered, lists all 10.
                        if (running_net_stake >= Math.Abs(NetStake))
                        {
                            UnmatchedStopLoss.Add(new StopLossBet(bet, bet.RemainingSize, null));
                        }
                        else if (running_net_stake + bet.RemainingSize > Math.Abs(NetStake))
                        {

                            UnmatchedStopLoss.Add(new StopLossBet(bet, (running_net_stake + bet.RemainingSize) - Math.Abs(NetStake), null));
                        }
                        running_net_stake += bet.RemainingSize;
                    }
                }
                return UnmatchedStopLoss;
            }
        }

        /// <summary>
        /// Sorts by newest MatchedDate first; on the same date, backs go by rising price and lays
        /// by falling price, judged by b1's type.
        /// </summary>
        public int MatchedDateComparer(Bet b1, Bet b2)
        {
            if (b1.MatchedDate != b2.MatchedDate)
            {
                return b2.MatchedDate.CompareTo(b1.MatchedDate);
            }
            else if (b1.Price != b2.Price)
            {
                if (b1.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B)
                    return b1.Price.CompareTo(b2.Price);
                else
                    return b2.Price.CompareTo(b1.Price);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Orders by price first (backs rising, lays falling, judged by b1's type), then by newest
        /// placed first.
        /// </summary>
        public int UnmatchedPriceComparer(Bet b1, Bet b2)
        {
            if (b1.Price != b2.Price)
            {
                if (b1.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B)
                    return b1.Price.CompareTo(b2.Price);
                else
                    return b2.Price.CompareTo(b1.Price);
            }
            else if (b1.DatePlaced != b2.DatePlaced)
            {
                return b2.DatePlaced.CompareTo(b1.DatePlaced);
            }
            else
            {
                return 0;
            }
        }
        #endregion Unmatched bet flashing
        #region moved from betmanager
        /// <summary>
        /// Passes the last traded price on to each bet.
        /// </summary>
        public void SetBestTradedSinceMatch(double LTP)
        {
            lock (this)
            {
                foreach (Bet bet in ExchangeBets.Values)
                {
                    bet.SetBestTradedSinceMatch(LTP);
                }
            }
        }
        /// <summary>
        /// Sums matched size per match, adding backs and subtracting lays, rounded to 2 places; a
        /// back matched for 10 and a lay matched for 4 give 6.
        /// </summary>
        public Double NetStake
        {
            get
            {
                Double NetStake = 0;
                lock (this)
                {
                    foreach (Bet bet in ExchangeBets.Values)
                    {
                        foreach (Match matched in bet.Matches)
                        {
                            NetStake += (bet.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B ? 1 : -1) * matched.m_sizeMatched;
                        }
                    }
                }
                return Math.Round(NetStake, 2);
            }
        }
        /// <summary>
        /// Net stake plus the unmatched bets that are not of BetType.
        /// </summary>
        /// <param name="BetType"></param>
        /// <returns></returns>
        public Double NetStakeMinusUnmatched(BetTypeEnum BetType)
        {
            // Starts from the matched net stake and adds the remaining size of unmatched bets of
            // the other type, using the same sign rule. For example, a net of 6 with a lay of 5
            // still unmatched and BetType B gives 1.
            Double NetStake = this.NetStake;
            lock (this)
            {
                foreach (Bet bet in ExchangeBets.Values)
                {
                    if (bet.Unmatched && bet.BetType != BetType)
                    {
                        NetStake += (bet.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B ? 1 : -1) * bet.RemainingSize;
                    }
                }
            }
            return Math.Round(NetStake, 2);
        }
        #region GET Bet Actions

        /// <summary>
        /// Picks unmatched bets whose price equals price exactly; with last_only, it keeps just the
        /// most recently placed one. Asynch chooses between background and blocking execution of
        /// one CancelBets task, and the return is the number of bets sent, not the number confirmed
        /// cancelled.
        /// </summary>
        public int CancelBets(Double price, Boolean last_only, Boolean Asynch)
        {
            List<Bet> bets = new List<Bet>();
            foreach (Bet bet in UnmatchedBets)
            {
                if (bet.Price == price)
                {
                    if (last_only == false || bets.Count == 0)
                    {
                        bets.Add(bet);
                    }
                    else 
                    {
                        if (bets[0].DatePlaced < bet.DatePlaced)
                        {
                            bets.Clear();
                            bets.Add(bet);
                        }
                    }
                }
            }
            if (bets.Count > 0) 
            {
                if (Asynch)
                {
                    new BetfairAPIImplementations.CancelBets(Selection.Market, bets).ExecuteTaskAsync();
                }
                else
                {
                    new BetfairAPIImplementations.CancelBets(Selection.Market, bets).ExecuteTask();
                }
            }
            return bets.Count;
        }

        /// <summary>
        /// Selects bets the same way as CancelBets, then moves the allowed ones to newPrice in one
        /// asynchronous update task, forwarding its success and failure to the given events. The
        /// return counts the selected bets, including any dropped by the stake check.
        /// </summary>
        public int ChangeBetsPrice(Double price, Boolean last_only, Double newPrice, 
            VoidEventWithParam<BetfairAPITask> NotifySuccess,
            VoidEventWithParam<BetfairAPITask> NoitfyError, BetfairAPIImplementations.UpdateBetSource source)
        {
            List<Bet> bets = new List<Bet>();

            foreach (Bet bet in UnmatchedBets)
            {
                if (bet.Price == price)
                {
                    if (last_only == false || bets.Count == 0)
                    {
                        bets.Add(bet);
                    }
                    else
                    {
                        if (bets[0].DatePlaced < bet.DatePlaced)
                        {
                            bets.Clear();
                            bets.Add(bet);
                        }
                    }
                }
            }
            List<Bet> allowedBets = new List<Bet>();
            foreach (Bet bet in bets)
            {
                // When the option is cancel-then-hedge and any selected bet is a hedge, the whole
                // request becomes a blocking cancel at price. The return is then -1 if anything
                // was cancelled, otherwise 0, and no price change is sent.
                if (ApplicationOptionsManager.BetSubmissionOptions.OnHedgeBetDragDrop.Value == BetSubmissionOptions.OnHedgeBetDragEnum.Cancel_Then_Hedge 
                    && bet.IsHedgedBet == true)
                {   
                    return this.CancelBets(price, last_only, false) > 0 ? -1 : 0;                    
                }
                else if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
                {                    
                    // On Betfair, each bet must pass the minimum-stake check for its requested
                    // size at the new price; a bet that fails raises STAKE_TOO_SMALL and is left
                    // out.
                    if (MinBetAbuseManager.ProfitRatioCorrect(newPrice, bet.RequestedSize))
                    {
                        allowedBets.Add(bet);
                    }
                    else
                    {
                        FenleVio.Controls.MarketStauusControl.APIErrorHandler.TriggerEvent("STAKE_TOO_SMALL");
                    }
                }
                else
                {
                    allowedBets.Add(bet);
                }
            }
            if (allowedBets.Count > 0)
            {
                List<UpdateBets> updateBets = new List<UpdateBets>();
                foreach (Bet bet in allowedBets)
                {   
                    updateBets.Add(BetfairAPIImplementations.UpdateBet.GetUpdateBet(bet, newPrice));
                }
                BetfairAPIImplementations.UpdateBet UpdateBets = new BetfairAPIImplementations.UpdateBet(allowedBets, updateBets, source);
                UpdateBets.NotifyFailure.EventHandlers += new VoidEventWithParam<BetfairAPITask>.DataChangedDelegate<BetfairAPITask>(NoitfyError.TriggerEvent);
                UpdateBets.NotifySuccess.EventHandlers += new VoidEventWithParam<BetfairAPITask>.DataChangedDelegate<BetfairAPITask>(NotifySuccess.TriggerEvent);
                UpdateBets.ExecuteTaskAsync();    
                          
            }
            return bets.Count;
        }
        
        /// <summary>
        /// A price of 0 targets every unmatched bet. With all_same_type and a non-zero price, the
        /// code finds the side of the first bet by id at that price, matched or not, and changes
        /// all unmatched bets on that side too; if no bet has that price, nothing changes.
        /// </summary>
        public void ChangeBetPersistence(Double price, BetPersistenceTypeEnum BetPersistenceType, Boolean all_same_type, BetfairAPIImplementations.UpdateBetSource source)
        {
            BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum side = BetTypeEnum.B;
            Boolean found = false;
            if (price != 0 & all_same_type)
            {
                foreach (Bet bet in ExchangeBets.Values)
                {
                    if (bet.Price == price)
                    {
                        found = true;
                        side = bet.BetType;
                        break;
                    }
                }
                if (found == false)
                {
                    return;
                }
            }

            foreach (Bet bet in UnmatchedBets)
            {
                if (price == 0 || price == bet.Price)
                {
                    bet.ChangeBetPersistence(BetPersistenceType, source);
                }
                else if (found && bet.BetType == side)
                {
                    bet.ChangeBetPersistence(BetPersistenceType, source);
                }
            }
        }
        #endregion GET Bet Actions
        #endregion
        #region Open Bets
        /// <summary>
        /// True as soon as any bet has a matched size above zero.
        /// </summary>
        public bool HasPosition()
        {
            foreach (Bet bet in ExchangeBets.Values)
            {
                if (bet.MatchedSize > 0)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Returns the tracked bet with that id, or null if there is none.
        /// </summary>
        public Bet GetBet(Int64 BetID)
        {
            lock (this)
            {
                if (ExchangeBets.Keys.Contains(BetID))
                {
                    return ExchangeBets[BetID];
                }
            }
            return null;
        }
        /// <summary>
        /// Asks each bet to cancel its own tools while the collection is locked.
        /// </summary>
        public void CancelTools()
        {
            lock (this)
            {
                foreach (Bet bet in ExchangeBets.Values)
                {
                    bet.CancelTools();
                }
            }
        }
        public Int32 BetCount
        {
            get { return ExchangeBets.Count; }
        }        
        #endregion
        #endregion************************ Bets Display ************************///
    }
}
