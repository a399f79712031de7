/*
 * Keeps one exchange bet for a Selection. A bet can be built from a user control or tool settings
 * (betId 0, placed later), from an exchange Bet record, or from a run of MUBet rows sharing one
 * betId. The UpdateBet overloads merge fresh exchange data into the local fields and into a
 * SortedList of Match objects keyed by transactionId. They then rebuild the remaining size,
 * matched size and average price, and play a match sound when the match count changes outside a
 * bets refresh. Results from placement, update and cancel tasks arrive through
 * SetFromPlaceBetResult, OnUpdateBet and OnCancelBet. OffsetIfRequired may then place an opposite
 * bet some ticks away, while KillIfRequired cancels unmatched bets that have outlived their
 * fill-or-kill time.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPIImplementations;
using BetfairAPI.TaskBase;
using FenleVio.Controls;
using FenleVio.Options;
using FenleVio.Sounds;
using CancelBets = BetfairAPIImplementations.CancelBets;
using PlaceBets = BetfairAPI.Betfair.Sports.Exchange.PlaceBets;
using MarketTypeEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeEnum;
using MarketTypeVariantEnum = BetfairAPI.Betfair.Sports.Global.MarketTypeVariantEnum;

namespace FenleVio.CoreDataTypes
{
	public class Bet
	{
		/// <summary>
		/// Rewrites a bet before it is sent, then steers it back in two updates. The constructor
		/// saves the real price and stake, sets the stake to TranslationManager.MinnimumStake and
		/// picks a placeholder price. ProcessBet first restores the real stake at the placeholder
		/// price, then moves the bet to the real price.
		/// </summary>
		public class BelowMinnimumBetManager
		{
			/// <summary>
			/// Price and stake as the caller asked for them, captured before the constructor
			/// overwrites the bet's own fields.
			/// </summary>
			readonly double Price;
			readonly double Stake;
			readonly Bet InitialBet;

			/// <summary>
			/// Stays null until ProcessBet's first update succeeds; it then holds the price-move
			/// update.
			/// </summary>
			private UpdateBet finalBet;

			public UpdateBet FinalBet { get { return finalBet; } }

			/// <summary>
			/// This changes the passed bet in place. Because GetPlaceBet reads m_requestedSize and
			/// m_price, these rewritten values are the ones sent if the bet is placed after this
			/// runs.
			/// </summary>
			public BelowMinnimumBetManager(Bet bet)
			{
				InitialBet = bet;
				Price = bet.Price;
				Stake = bet.RequestedSize;
				bet.m_requestedSize = TranslationManager.MinnimumStake;
				// Back bets take the market's highest odds, rounded to OddsRounding places. Lay
				// bets take a price from MinBetAbuseManager.betfairOddsHack, computed from the
				// original stake.
				if (bet.BetType == BetTypeEnum.B)
					bet.m_price = Math.Round(bet.Selection.Market.OddsManager.HighestOdds, BetfairAPITask.OddsRounding);
				else
					bet.m_price = MinBetAbuseManager.betfairOddsHack(Stake);
			}

			public void ProcessBet()
			{
				// The first update keeps the placeholder price now on the bet but restores the
				// original stake, with the bet's current persistence type.
				UpdateBet ub = new UpdateBet(InitialBet, InitialBet.m_price, Stake, InitialBet.m_betPersistenceType, UpdateBetSource.MIN_BET_REDUCE);
				ub.ExecuteTask();
				// The price is moved back only if the stake change succeeded; otherwise the bet
				// stays at the placeholder price with the restored stake.
				if (ub.Succeeded())
					(finalBet = new UpdateBet(InitialBet, Price, UpdateBetSource.MIN_BET_MOVE)).ExecuteTask();
			}
		}

		private int m_asianLineId;
		private double m_avgPrice;
		private long m_betId;
		private BetStatusEnum m_betStatus;
		private BetTypeEnum m_betType;
		public DateTime m_cancelledDate;
		private DateTime m_lapsedDate;
		private double m_handicap;
		private long m_marketId;
		private string m_marketName;
		private string m_fullMarketName;
		private MarketTypeEnum m_marketType;
		private MarketTypeVariantEnum m_marketTypeVariant;
		/// <summary>
		/// Matches are keyed by exchange transactionId, so a repeated report of the same match
		/// updates or replaces an entry instead of adding a second one.
		/// </summary>
		private SortedList<long, Match> m_matches = new SortedList<long, Match>();
		/// <summary>
		/// Builds a new List from the values on each call, so adding to or removing from the
		/// returned list does not change m_matches.
		/// </summary>
		public List<Match> Matches { get { return new List<Match>(m_matches.Values); } }
		private DateTime m_matchedDate;
		private double m_matchedSize;
		private DateTime m_placedDate;
		private double m_price;
		private double m_profitAndLoss;
		private long m_selectionId;
		private string m_selectionName;
		private DateTime m_settledDate;
		private double m_remainingSize;
		private double m_requestedSize;
		private DateTime m_voidedDate;
		private long m_transactionId;
		private BetCategoryTypeEnum m_betCategoryType;
		private BetPersistenceTypeEnum m_betPersistenceType;
		private double m_bspLiability;
		public readonly Selection Selection;
		public BetToolsOptions BetToolsOptions;
		/// <summary>
		/// The queue fields are set from the ladder stake on the opposite side at this bet's price,
		/// and from half the amount traded at that price.
		/// </summary>
		public double m_queueInitAmount;
		public double m_queueAmount;
		public double m_queueTraded;
		public double m_queuePercent;

		/// <summary>
		/// This is required to supress the options firing for particular Bets. 
		/// Specifically RdFirst Bets and other Hedge Bets like those from the Acca Banker.
		/// </summary>
		bool SuppressOptions = false;
		/// <summary>
		/// Running total of this bet's matched stake already covered by tick-offset bets.
		/// OffsetIfRequired compares against it so that each matched amount is offset once.
		/// </summary>
		public double OffsetBets = 0;
		public bool IsHedgedBet;

		/// <summary>
		/// Extra stop-loss ticks applied after the selection's own setting in StopLossActualPrice.
		/// New Match objects also receive this value.
		/// </summary>
		public int CustomStopLossTicks = 0;

		/// <summary>
		/// Build Queue Bets need to know whether a cancellation is in fact a cancellation and not just 
		/// a size reduction whilst a move is in progress.
		/// Each bet update send the info that there is a pending cancellation so that if it does turn out 
		/// to be a bet amount update, a new Bet Identifier can be requested
		/// </summary>
		public bool DefinitelyCancelled = false;

		/// <summary>
		/// Start point for the fill-or-kill timer in KillIfRequired.
		/// </summary>
		public DateTime CreateDate = DateTime.Now;
		/// <summary>
		/// Time of the last cancel sent by KillIfRequired. Starting at MinValue lets the first
		/// attempt through.
		/// </summary>
		DateTime Killed = DateTime.MinValue;

		/// <summary>
		/// Shared by every constructor. The key fields are copied from the selection only when one
		/// is given. A zero betId means the bet is not yet placed, so mapping it into the market
		/// waits for SetFromPlaceBetResult.
		/// </summary>
		private Bet(long betId, Selection selection)
		{
			this.m_betId = betId;
			this.Selection = selection;
			if (this.Selection != null)
			{
				this.m_asianLineId = this.Selection.SelectionKey.AsianLineId;
				this.m_handicap = this.Selection.SelectionKey.Handicap;
				this.m_marketId = this.Selection.Market.MarketKey.MarketId;
				this.m_selectionId = this.Selection.SelectionKey.SelectionId;
			}
			if (betId != 0)
				this.Selection.Market.MapBet(betId, selection);
		}

		/// <summary>
		/// Stays MinValue until a successful placement result is applied.
		/// </summary>
		public DateTime SuccessfullyPlaced = DateTime.MinValue;

		/// <summary>
		/// The identity fields are copied before UpdateBet is called, so UpdateBet's identity check
		/// passes and the remaining fields come from the same record.
		/// </summary>
		public Bet(BetfairAPI.Betfair.Sports.Exchange.Bet bet, Selection Selection, bool UsingGetCurrentBets)
			: this(bet.betId, Selection)
		{
			this.m_asianLineId = bet.asianLineId;
			this.m_handicap = bet.handicap;
			this.m_marketId = bet.marketId;
			this.m_selectionId = bet.selectionId;
			this.m_betType = bet.betType;
			this.m_marketType = bet.marketType;
			this.m_marketTypeVariant = bet.marketTypeVariant;
			this.UpdateBet(bet, UsingGetCurrentBets);
		}

		/// <summary>
		/// Static, so one flag is shared by all Bet instances. It lets the MUBet UpdateBet overload
		/// clear its matches and rerun at most once before accepting the data.
		/// </summary>
		static bool UpdateBetRetry = false;

		/// <summary>
		/// Returns 0 when the record belongs to another bet or nothing has changed. Returns 1 after
		/// copying the new values and merging the matches.
		/// </summary>
		public int UpdateBet(BetfairAPI.Betfair.Sports.Exchange.Bet bet, bool UsingGetCurrentBets)
		{
			// Any difference in identity or market type means the record is not this bet, and the
			// method returns 0 without changing anything.
			if (this.m_asianLineId != bet.asianLineId ||
				this.m_betId != bet.betId ||
				this.m_handicap != bet.handicap ||
				this.m_marketId != bet.marketId ||
				this.m_selectionId != bet.selectionId ||
				this.m_betType != bet.betType ||
				this.m_marketType != bet.marketType ||
				this.m_marketTypeVariant != bet.marketTypeVariant)
			{
				return 0;
			}
			//Get Current was returning matched bets erronousily
			if (UsingGetCurrentBets)
			{
				// Example: the old state is requested 5, remaining 5, matched 0, and the incoming
				// record has a new status with requested 3, matched 3, remaining 0. The record
				// becomes requested 8, matched 3, remaining 5. The caller's record object is
				// modified.
				if ((this.m_betStatus != bet.betStatus)// tha status has changed.
					&& bet.requestedSize != m_requestedSize)// hack: the new requested size is not the same as the previous.
				{
					// this messing around with amounts is to account for bad get current bets data from the Exchange.
					// In some cases it doesn't mention that some bets have been matched, just them in the number matched.
					// Because we're updating the current bet, the number matched is replaced by the current remaining 
					// amount which may not be correct.
					// We just have to hope that new data is correct and the original bet is obsolete and contributing  
					// nothing to the overall makeup of the bet.
					bet.remainingSize += this.m_remainingSize;
					bet.requestedSize += this.m_requestedSize;
					bet.matchedSize += this.m_matchedSize;
				}
				//else we'll just have to cross our fingers.
			}
			// The bet is compared with every field of the record, so an unchanged report costs no
			// match merge, sound or return of 1.
			if (this.m_avgPrice == bet.avgPrice &&
				this.m_betStatus == bet.betStatus &&
				this.m_cancelledDate == bet.cancelledDate &&
				this.m_lapsedDate == bet.lapsedDate &&
				this.m_marketName == bet.marketName &&
				this.m_fullMarketName == bet.fullMarketName &&
				this.m_matchedDate == bet.matchedDate &&
				this.m_matchedSize == bet.matchedSize &&
				this.m_placedDate == bet.placedDate &&
				this.m_price == bet.price &&
				this.m_profitAndLoss == bet.profitAndLoss &&
				this.m_selectionName == bet.selectionName &&
				this.m_settledDate == bet.settledDate &&
				this.m_remainingSize == bet.remainingSize &&
				this.m_requestedSize == bet.requestedSize &&
				this.m_voidedDate == bet.voidedDate &&
				this.m_handicap == bet.handicap &&
				this.m_betCategoryType == bet.betCategoryType &&
				this.m_betPersistenceType == bet.betPersistenceType &&
				this.m_bspLiability == bet.bspLiability.Value)
			{
				return 0;
			}

			this.m_avgPrice = bet.avgPrice;
			this.m_betStatus = bet.betStatus;
			this.m_cancelledDate = bet.cancelledDate;
			this.m_lapsedDate = bet.lapsedDate;
			this.m_marketName = bet.marketName;
			this.m_fullMarketName = bet.fullMarketName;
			this.m_matchedDate = bet.matchedDate;
			this.m_matchedSize = bet.matchedSize;
			this.m_placedDate = bet.placedDate;
			this.m_price = bet.price;
			this.m_profitAndLoss = bet.profitAndLoss;
			this.m_selectionName = bet.selectionName;
			this.m_settledDate = bet.settledDate;
			this.m_remainingSize = bet.remainingSize;
			this.m_requestedSize = bet.requestedSize;
			this.m_voidedDate = bet.voidedDate;
			this.m_handicap = bet.handicap;
			this.m_betCategoryType = bet.betCategoryType;
			this.m_betPersistenceType = bet.betPersistenceType;
			this.m_bspLiability = bet.bspLiability.Value;
			// When BetdaqFlag is not Betdaq, the requested size is rebuilt as the remaining size
			// plus each reported match. Example: remaining 4 with matches of 3 and 3 ends at 10.
			if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betdaq)// betfair
				this.m_requestedSize = this.m_remainingSize;

			// Count taken before the merge, used to pick the sound: full match, first match or a
			// further match.
			int countMatches = this.m_matches.Count;

			if (bet.matches != null && bet.matches.Length != 0)
			{
				for (
					int i = 0;
					i < bet.matches.Length;
					i++)
				{
					if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betdaq) // betfair
						this.m_requestedSize += bet.matches[i].sizeMatched;

					// An existing transaction is updated in place; an unseen one becomes a new
					// Match that holds a reference to this bet.
					if (m_matches.ContainsKey(bet.matches[i].transactionId))
						this.m_matches[bet.matches[i].transactionId].Update(bet.matches[i]);
					else
						m_matches.Add(bet.matches[i].transactionId, new Match(bet.matches[i], this));
					// Remaining size is recomputed after every match, from the requested size
					// built up so far minus all matched amounts.
					RecalculateRemainingSize();
				}
			}
			// Sounds play only when matches were added and no market-wide bets refresh is running.
			if (m_matches.Count != countMatches && Selection.Market.BetsRefreshInProgress == false)
			{//there are new matches, no need to play the sounds in the initial matched bets load
				if (FullyMatched)
					SoundManager.FullMatchSound.Play();
				else if (countMatches == 0)
					SoundManager.FirstMatchSound.Play();
				else
					SoundManager.SubMatchSound.Play();
			}
			return 1;
		}


		/// <summary>
		/// Consumes every consecutive row from iterator that shares that row's betId, and leaves
		/// iterator on the first row of the next bet so the caller can continue. Example: a U row
		/// of 4 at 3.0 and a matched row of 6 at 2.9 give requested 10, price 3.0 and remaining 4,
		/// in either row order.
		/// </summary>
		public Bet(MUBet[] bets,
			ref int iterator, Selection selection)
			: this(bets[iterator].betId, selection)
		{
			this.m_asianLineId = bets[iterator].asianLineId;
			this.m_betCategoryType = bets[iterator].betCategoryType;
			this.m_betPersistenceType = bets[iterator].betPersistenceType;
			this.m_betStatus = bets[iterator].betStatus;
			this.m_betType = bets[iterator].betType;
			this.m_bspLiability = bets[iterator].bspLiability.Value;
			this.m_handicap = bets[iterator].handicap;
			this.m_marketId = bets[iterator].marketId;
			this.m_placedDate = bets[iterator].placedDate;
			this.m_selectionId = bets[iterator].selectionId;

			// Slightly ugly code here. Done like this so that it can be used in a single place.
			// to make the code maintainable.
			// this loop continues while the betId is the same
			while (iterator < bets.Length && this.m_betId == bets[iterator].betId)
			{
				// Every row adds to the requested size, whether it is the unmatched part or a
				// match.
				this.m_requestedSize += bets[iterator].size;
				if (bets[iterator].betStatus == BetStatusEnum.U) // if it is an unmatched bet, add it's price and remaining size
				{
					this.m_price = bets[iterator].price;
					this.m_remainingSize = bets[iterator].size;
					this.m_transactionId = bets[iterator].transactionId;
				}
				else //if it is a matched partial match, add its match
				{
					// SortedList.Add throws on a duplicate key, so matched rows within one run
					// must have distinct transactionIds.
					this.m_matches.Add(bets[iterator].transactionId, new Match(bets[iterator], CustomStopLossTicks));
					RecalculateRemainingSize();
				}
				iterator++;
			}

			// Unlike the update paths, this does not compare match counts: any construction
			// outside a refresh plays one of the three sounds.
			if (Selection.Market.BetsRefreshInProgress == false)
			{
				if (FullyMatched)
					SoundManager.FullMatchSound.Play();
				else if (m_matches.Count == 0)
					SoundManager.FirstMatchSound.Play();
				else
					SoundManager.SubMatchSound.Play();
			}

			// Sets matched size and average price from the collected matches, and caps the
			// remaining size.
			CalculateMatchTotals();

			this.m_queueAmount = this.Selection.LadderStake(this.m_price, this.m_betType == BetTypeEnum.B ? BetTypeEnum.L : BetTypeEnum.B);
			this.m_queueInitAmount = this.m_queueAmount;
			this.m_queueTraded = this.Selection.Traded(this.m_price) / 2.0;
		}

		/// <summary>
		/// Only identity and placement fields are filled. Sizes, price and matches stay at their
		/// defaults until an UpdateBet call supplies them.
		/// </summary>
		public Bet(MUBet bet, Selection selection)
			: this(bet.betId, selection)
		{
			this.m_asianLineId = bet.asianLineId;
			this.m_betCategoryType = bet.betCategoryType;
			this.m_betPersistenceType = bet.betPersistenceType;
			this.m_betStatus = bet.betStatus;
			this.m_betType = bet.betType;
			this.m_bspLiability = bet.bspLiability.Value;
			this.m_handicap = bet.handicap;
			this.m_marketId = bet.marketId;
			this.m_placedDate = bet.placedDate;
			this.m_selectionId = bet.selectionId;
		}


		/// <summary>
		/// Consumes the same kind of betId run as the array constructor. Returns how many changes
		/// were detected: persistence, unmatched size or placed date, and new or changed matches.
		/// </summary>
		public int UpdateBet(
			MUBet[] bets, ref int iterator)
		{
			int returnCount = 0;
			int firstIterator = iterator;
			int clientMatchCount = 0;
			double totalSize = 0;

			// Match count before the merge, used for the sound choice below.
			double oldCount = m_matches.Count;
			// Slightly ugly code here. Done like this so that it can be used in a single place.
			// to make the code maintainable.
			// this loop continues while the betId is the same
			while (iterator < bets.Length && this.m_betId == bets[iterator].betId)
			{
				if (bets[iterator].betPersistenceType != m_betPersistenceType)
				{
					this.m_betPersistenceType = bets[iterator].betPersistenceType;
					returnCount++;
				}
				totalSize += bets[iterator].size;
				if (bets[iterator].betStatus == BetStatusEnum.U) // if it is an unmatched bet, add it's price and remaining size
				{
					// A fresh unmatched row makes Cancelled false again, unless a cancel has been
					// confirmed.
					if (!DefinitelyCancelled)
						this.m_cancelledDate = DateTime.MinValue;
					// Both sides are rounded to 2 places first, so 4.999 against 5.0 counts as no
					// change.
					if (Math.Round(this.m_remainingSize, 2) != Math.Round(bets[iterator].size, 2) || this.m_placedDate != bets[iterator].placedDate)
					{
						this.m_remainingSize = bets[iterator].size;
						this.m_placedDate = bets[iterator].placedDate;
						// increase return count
						returnCount++;
					}
				}
				else //if it is a matched partial match, add its match
				{
					clientMatchCount++;
					if (m_matches.Keys.Contains(bets[iterator].transactionId))
					{
						// A changed match is rebuilt from the row but keeps its own
						// CustomStopLossTicks, not the bet's current value.
						if (m_matches[bets[iterator].transactionId].Changed(bets[iterator]))
						{
							m_matches[bets[iterator].transactionId] = new Match(bets[iterator], m_matches[bets[iterator].transactionId].CustomStopLossTicks);
							returnCount++;
						}
					}
					else
					{
						m_matches.Add(bets[iterator].transactionId, new Match(bets[iterator], CustomStopLossTicks));
						RecalculateRemainingSize();
						returnCount++;
					}
				}

				iterator++;
			}

			// When the rows add up to less than the requested size on a category E bet that is not
			// cancelled, GetBet asks the exchange for this bet's full details in the background.
			if (totalSize < m_requestedSize &&
				m_betCategoryType == BetCategoryTypeEnum.E &&
				!Cancelled)
				GetBet();

			RecalculateRemainingSize();

			// clientMatchCount counts the matched rows seen in this call. A different stored
			// count, for example a match kept from an earlier report that is no longer in the
			// rows, triggers one replay from firstIterator with the matches cleared.
			if (clientMatchCount != m_matches.Count)
			{
				// There's a timing issue where by it is possible that a Bet has a Match detected by update that is not yet in 
				// Get bets. This can cause the bet to have  matches totalling more than the full bet amount.
				// The simplest solution is to remove all the matches and update again.
				if (UpdateBetRetry)
				{
					// second time around, simply accept the amended data.
					UpdateBetRetry = false;
				}
				else
				{
					UpdateBetRetry = true;
					iterator = firstIterator;
					m_matches.Clear();
					return UpdateBet(bets, ref iterator);
				}
			}
			else
				UpdateBetRetry = false;

			if (m_matches.Count != oldCount && Selection.Market.BetsRefreshInProgress == false)
			{//there are new matches, no need to play the sounds in the initial matched bets load
				if (FullyMatched)
					SoundManager.FullMatchSound.Play();
				else if (oldCount == 0)
					SoundManager.FirstMatchSound.Play();
				else
					SoundManager.SubMatchSound.Play();
			}

			// Totals are recomputed only when something changed, but the offset check below runs
			// on every call.
			if (returnCount > 0)
				CalculateMatchTotals();
			OffsetIfRequired();
			return returnCount;
		}

		/// <summary>
		/// Remaining equals requested minus the sum of matched sizes. Example: requested 10 with
		/// matches of 3 and 2 gives 5.
		/// </summary>
		private void RecalculateRemainingSize()
		{
			double remainingSize = this.m_requestedSize;
			foreach (Match m in this.m_matches.Values)
				remainingSize -= m.m_sizeMatched;
			this.m_remainingSize = remainingSize;
		}


		/// <summary>
		/// Builds a stake-weighted average price. Example: 2 at 3.0 and 3 at 4.0 give 18 / 5 = 3.6.
		/// m_matchedDate only moves later. The remaining size is then capped at requested minus
		/// matched.
		/// </summary>
		private void CalculateMatchTotals()
		{
			double totalMatched = 0.0;
			this.m_matchedSize = 0;
			foreach (Match m in this.m_matches.Values)
			{
				totalMatched += (m.m_sizeMatched * m.m_priceMatched);
				this.m_matchedSize += m.m_sizeMatched;

				if (this.m_matchedDate < m.m_matchedDate)
					this.m_matchedDate = m.m_matchedDate;
			}
			this.m_avgPrice = this.m_matchedSize > 0 ? totalMatched / this.m_matchedSize : 0.0;

			if (m_remainingSize > m_requestedSize - m_matchedSize)
				m_remainingSize = m_requestedSize - m_matchedSize;
		}



		/// <summary>
		/// Always suppresses tool options and clears BetToolsOptions. OffsetIfRequired builds its
		/// offset bets with this constructor, so an offset bet never starts an offset of its own.
		/// </summary>
		public Bet(Selection Selection,
		   BetTypeEnum betType, double Price, double Stake,
		   BetPersistenceTypeEnum betPersistenceTypeEnum, bool isHedgedBet)
			: this(0, Selection)
		{
			this.IsHedgedBet = isHedgedBet;
			this.m_betType = betType;
			this.m_betCategoryType = BetCategoryTypeEnum.E;
			this.m_price = Price;
			this.m_requestedSize = Stake;
			this.m_betPersistenceType = betPersistenceTypeEnum;
			this.m_handicap = Selection.SelectionKey.Handicap;
			this.m_asianLineId = Selection.SelectionKey.AsianLineId;
			this.BetToolsOptions = null;
			// for Rd First Bets.
			this.SuppressOptions = true;
			this.m_queueAmount = Selection.LadderStake(this.m_price, betType == BetTypeEnum.B ? BetTypeEnum.L : BetTypeEnum.B);
			this.m_queueInitAmount = this.m_queueAmount;
			this.m_queueTraded = Selection.Traded(this.m_price) / 2.0;
		}

		/// <summary>
		/// Persistence comes from the market default. Options are suppressed only when no tool
		/// options are supplied.
		/// </summary>
		public Bet(
	 Selection Selection,
	 BetTypeEnum betType, double Price, double Stake,
	 BetToolsOptions betToolsOptions, bool isHedgedBet)
			: this(0, Selection)
		{
			this.IsHedgedBet = isHedgedBet;
			this.m_betType = betType;
			this.m_betCategoryType = BetCategoryTypeEnum.E;
			this.m_price = Price;
			this.m_requestedSize = Stake;
			this.m_betPersistenceType = Selection.Market.DefaultBetPersistenceType();
			this.m_handicap = Selection.SelectionKey.Handicap;
			this.m_asianLineId = Selection.SelectionKey.AsianLineId;
			this.m_queueAmount = Selection.LadderStake(this.m_price, betType == BetTypeEnum.B ? BetTypeEnum.L : BetTypeEnum.B);
			this.m_queueInitAmount = this.m_queueAmount;
			this.m_queueTraded = Selection.Traded(this.m_price) / 2.0;
			this.BetToolsOptions = betToolsOptions;
			if (betToolsOptions == null)
				this.SuppressOptions = true;
		}

		/// <summary>
		/// Gives the bet its own BetToolsOptions, built from the application-wide settings for this
		/// selection. SuppressOptions stays false, so offset and fill-or-kill can act on it.
		/// </summary>
		public Bet(PlaceBetControl ctrl)
			: this(0, ctrl.Selection)
		{
			this.m_betType = ctrl.BetType;
			this.m_betCategoryType = BetCategoryTypeEnum.E;
			this.m_price = ctrl.Price;
			this.m_requestedSize = ctrl.Stake;
			this.m_betPersistenceType = ctrl.BetPersistenceType;
			this.m_queueAmount = this.Selection.LadderStake(this.m_price, this.m_betType == BetTypeEnum.B ? BetTypeEnum.L : BetTypeEnum.B);
			this.m_queueInitAmount = this.m_queueAmount;
			this.m_queueTraded = this.Selection.Traded(this.m_price) / 2.0;
			this.BetToolsOptions = new BetToolsOptions(ApplicationOptionsManager.BetToolsOptions, this.Selection);
		}

		/// <summary>
		/// The control's stake goes into bspLiability and requested size stays 0. With the odds
		/// limit set the bet is category L at the control's price; otherwise it is category M with
		/// no price.
		/// </summary>
		public Bet(PlaceSPBetControl ctrl, PlaceSPBetsControl.PlaceSPBetDisplayOptions PlaceSPBetOptions)
			: this(0, ctrl.Selection)
		{
			this.m_asianLineId = ctrl.Selection.SelectionKey.AsianLineId;
			this.m_betType = ctrl.BetType;
			this.m_marketId = ctrl.Selection.Market.MarketKey.MarketId;
			this.m_selectionId = ctrl.Selection.SelectionKey.SelectionId;
			this.m_betPersistenceType = BetPersistenceTypeEnum.NONE;
			this.m_bspLiability = ctrl.Stake;
			if (PlaceSPBetOptions.SP_Odds_Limit == true)
			{
				this.m_betCategoryType = BetCategoryTypeEnum.L;
				this.m_price = ctrl.Price;
			}
			else
			{
				this.m_betCategoryType = BetCategoryTypeEnum.M;
			}
		}

		private bool MinBetManagerRequired()
		{
			return false;
			}

		public readonly BelowMinnimumBetManager belowMinnimumBetManager;

		/// <summary>
		/// Only a successful result changes the bet. Example: requested 10 with 4 matched at
		/// placement leaves remaining 6. The bet is mapped and registered, and BetsChanged is
		/// raised before any below-minimum follow-up begins.
		/// </summary>
		public void SetFromPlaceBetResult(PlaceBetsResult result)
		{
			if (result.success)
			{
				Selection.Market.MapBet(result.betId, this.Selection);
				this.m_betId = result.betId;
				this.m_avgPrice = result.averagePriceMatched;
				this.m_matchedSize = result.sizeMatched;
				this.m_placedDate = DateTime.Now;
				this.m_remainingSize = this.m_requestedSize - this.m_matchedSize;
				this.SuccessfullyPlaced = DateTime.Now;
				Selection.BetManager.AddNewlyPlacedBet(this);
				Market.BetsChanged.TriggerEvent(Selection.Market);
				if (belowMinnimumBetManager != null)
					belowMinnimumBetManager.ProcessBet();
			}
		}

		/// <summary>
		/// The new bet takes its id, size and price from the result, whose newBetId, newSize and
		/// newPrice must all hold values. It starts with no matches, and requested equals
		/// remaining.
		/// </summary>
		public Bet(Bet bet, UpdateBetsResult result)
			: this(result.newBetId.Value, bet.Selection)
		{
			this.IsHedgedBet = bet.IsHedgedBet;
			this.m_betCategoryType = bet.m_betCategoryType;
			this.m_betType = bet.m_betType;
			this.m_bspLiability = bet.m_bspLiability;
			this.m_requestedSize = (double)result.newSize.Value;
			this.m_price = (double)result.newPrice.Value;
			this.BetToolsOptions = bet.BetToolsOptions;
			this.m_remainingSize = (double)result.newSize.Value;

			this.m_queueAmount = bet.Selection.LadderStake(this.m_price, this.m_betType == BetTypeEnum.B ? BetTypeEnum.L : BetTypeEnum.B);
			this.m_queueInitAmount = this.m_queueAmount;
			this.m_queueTraded = this.Selection.Traded(this.m_price) / 2.0;
		}

		/// <summary>
		/// A price that differs from the result's new price is treated as a cancellation of this
		/// bet.
		/// </summary>
		public void OnUpdateBet(UpdateBetsResult result, BetPersistenceTypeEnum NewBetPersistenceType)
		{
			if (result.success)
			{
				if (result.newPrice != this.m_price)
				{
					// this bet was updated earlier and this response was just received too late
					//The Bet should be cancelled
					this.m_cancelledDate = DateTime.Now;
					this.DefinitelyCancelled = true;
					return;
				}
				else
				{
					// A persistence change leaves the sizes alone. Otherwise the cancelled amount
					// is taken off the remaining size, and the requested size is rebuilt from the
					// remaining size plus the matched amounts.
					if (this.PersistenceType != NewBetPersistenceType)
						this.m_betPersistenceType = NewBetPersistenceType;
					else
					{
						// Example: remaining 6 with 4 matched and 2 cancelled gives remaining 4,
						// and RecalculateRequestedSize then sets requested to 8.
						this.m_remainingSize -= result.sizeCancelled.Value;
						RecalculateRequestedSize();
					}

				}
			}
		}

		/// <summary>
		/// The reverse of RecalculateRemainingSize: requested equals remaining plus the sum of
		/// matched sizes.
		/// </summary>
		public void RecalculateRequestedSize()
		{
			double NewRequestedSize = this.m_remainingSize;
			foreach (Match m in m_matches.Values)
				NewRequestedSize += m.m_sizeMatched;
			this.m_requestedSize = NewRequestedSize;
		}

		/// <summary>
		/// When BetdaqFlag's numeric value is 0, matched is requested minus cancelled, for example
		/// 10 minus 6 gives 4. When the flag equals Betfair, matched comes from the result; if both
		/// hold, the second assignment wins. The offset runs before the bet is marked cancelled,
		/// and tool options are cleared even on failure.
		/// </summary>
		public void OnCancelBet(CancelBetsResult result)
		{
			if (result.success)
			{
				if ((int)BetfairAPITask.BetdaqFlag.Value == 0)
				{
					this.m_matchedSize = this.m_requestedSize - result.sizeCancelled;
				}

				if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair) // betfair
				{
					this.m_matchedSize = result.sizeMatched;
				}

				OffsetIfRequired();
				this.DefinitelyCancelled = true;
				this.m_cancelledDate = DateTime.Now;

			}
			this.BetToolsOptions = null;

		}

		/// <summary>
		/// Number of GetBet attempts made since the last GetBet call.
		/// </summary>
		int GetBetCallCount;

		public void GetBet()
		{
			GetBetCallCount = 0;
			ExecGetBet(null);
		}

		/// <summary>
		/// Also registered as the NotifyFailure handler, so each failed fetch starts the next one.
		/// The &lt;= test allows counts 0 to 8, which is 9 attempts; after that the whole market's
		/// bets are reloaded.
		/// </summary>
		private void ExecGetBet(BetfairAPITask Task)
		{
			const int MAX_ALLOWED_CALLS = 8;
			if (GetBetCallCount <= MAX_ALLOWED_CALLS)
			{
				GetBet getBet = new GetBet(this);
				getBet.NotifyFailure.EventHandlers += ExecGetBet;
				getBet.ExecuteTaskAsync();
				GetBetCallCount++;
			}
			else
				Selection.Market.ReloadBets();
		}

		public long BetId { get { return this.m_betId; } }
		public double Price { get { return m_price; } }
		/// <summary>
		/// These properties expose the stored fields unchanged; states such as Cancelled or Lapsed
		/// are read from whether their date is still MinValue.
		/// </summary>
		public double RequestedSize { get { return m_requestedSize; } } //this is the requested or ammended size that the user sees
		public double RemainingSize { get { return m_remainingSize; } }
		public double Handicap { get { return m_handicap; } }
		public double AveragePrice { get { return m_avgPrice; } }
		public DateTime DatePlaced { get { return m_placedDate; } }
		public double MatchedSize { get { return m_matchedSize; } }
		public DateTime MatchedDate { get { return m_matchedDate; } }
		public BetPersistenceTypeEnum PersistenceType { get { return this.m_betPersistenceType; } }
		public BetTypeEnum BetType { get { return this.m_betType; } }
		public BetTypeEnum InverseBetType { get { return m_betType == BetTypeEnum.B ? BetTypeEnum.L : BetTypeEnum.B; } }
		public BetCategoryTypeEnum BetCategoryType { get { return this.m_betCategoryType; } }
		/// <summary>
		/// The remaining size is rounded to 2 places, so 0.004 counts as fully matched. A bet with
		/// a non-zero bspLiability never counts as fully matched.
		/// </summary>
		public bool FullyMatched { get { return Math.Round(this.m_remainingSize, 2) == 0 && this.m_bspLiability == 0; } }
		/// <summary>
		/// Not fully matched and in no ended state, with either some size left or nothing matched
		/// yet.
		/// </summary>
		public bool Unmatched { get { return !FullyMatched && !Cancelled && !Lapsed && !Voided && !Setteled && (this.RemainingSize > 0 || this.MatchedSize == 0); } }
		public bool Cancelled { get { return this.m_cancelledDate != DateTime.MinValue; } }
		public bool Lapsed { get { return this.m_lapsedDate != DateTime.MinValue; } }
		public bool Voided { get { return this.m_voidedDate != DateTime.MinValue; } }
		public bool Setteled { get { return this.m_settledDate != DateTime.MinValue; } }

		/// <summary>
		/// The latest of the bet's own matched date and every match's date.
		/// </summary>
		public DateTime LastMatchedDate
		{
			get
			{
				DateTime returnVal = m_matchedDate;
				foreach (Match m in m_matches.Values)
				{
					returnVal = returnVal >= m.m_matchedDate ? returnVal : m.m_matchedDate;
				}
				return returnVal;
			}
		}

		/// <summary>
		/// Profit if the selection wins: each match adds size × (price − 1). Example: 10 matched at
		/// 3.0 gives 20 for a back and −20 for a lay.
		/// </summary>
		public double IfWin()
		{
			double totalMatched = 0.0;
			foreach (Match m in this.m_matches.Values)
				totalMatched += m.m_sizeMatched * (m.m_priceMatched - 1);
			return this.m_betType == BetTypeEnum.B ? Math.Round(totalMatched, 2) : -Math.Round(totalMatched, 2);
		}

		/// <summary>
		/// Same as IfWin but includes the stake: 10 at 3.0 gives 30, or −30 for a lay.
		/// </summary>
		public double IfWinTotalPayout()
		{
			double totalMatched = 0.0;
			foreach (Match m in this.m_matches.Values)
				totalMatched += m.m_sizeMatched * m.m_priceMatched;
			return this.m_betType == BetTypeEnum.B ? Math.Round(totalMatched, 2) : -Math.Round(totalMatched, 2);
		}

		/// <summary>
		/// Category L and M bets are shown with SP persistence, others with NONE. With show_matches
		/// each match is one line; otherwise a single line at the average price, skipped when
		/// nothing has matched.
		/// </summary>
		public void GetMatchedBetDisplayItems(BetDisplayLine.BDL_List bet_lines, Selection Selection, bool show_matches)
		{
			BetPersistenceTypeEnum persistenceType = (this.m_betCategoryType == BetCategoryTypeEnum.L
						|| m_betCategoryType == BetCategoryTypeEnum.M)
						? BetPersistenceTypeEnum.SP : BetPersistenceTypeEnum.NONE;

			if (show_matches)
			{
				foreach (Match m in this.m_matches.Values)
				{
					bet_lines.Add(new BetDisplayLine(Selection, Selection.DisplayName, m.m_priceMatched, m.m_sizeMatched,
																	this.m_betType, m.m_matchedDate, this.m_betId, this.m_placedDate, persistenceType, this));
				}
			}
			else if (this.m_avgPrice != 0.0 || this.m_matchedSize != 0.0)
			{
				bet_lines.Add(new BetDisplayLine(Selection, Selection.DisplayName, this.m_avgPrice, this.m_matchedSize,
																	this.m_betType, this.m_matchedDate, this.m_betId, this.m_placedDate, persistenceType, this));
			}
		}

		/// <summary>
		/// The SP list shows only category M and L bets, sized by bspLiability. The normal list
		/// shows all other categories, sized by remaining size.
		/// </summary>
		public void GetUnmatchedBetDisplayItems(BetDisplayLine.BDL_List bet_lines, Selection Selection, bool SP)
		{
			if (Unmatched)
			{
				if (SP == true)
				{
					if (m_betCategoryType == BetCategoryTypeEnum.M || m_betCategoryType == BetCategoryTypeEnum.L)
					{
						bet_lines.Add(new BetDisplayLine(Selection, Selection.DisplayName, this.m_price, this.m_bspLiability, this.m_betType,
						this.m_matchedDate, this.m_betId, this.m_placedDate, this.m_betPersistenceType, this));
					}
				}
				if (SP == false && m_betCategoryType != BetCategoryTypeEnum.M && m_betCategoryType != BetCategoryTypeEnum.L)
				{
					bet_lines.Add(new BetDisplayLine(Selection, Selection.DisplayName, this.m_price, this.m_remainingSize, this.m_betType,
							this.m_matchedDate, this.m_betId, this.m_placedDate, this.m_betPersistenceType, this));
				}
			}
		}

		/// <summary>
		/// The handicap is set only when BetdaqFlag's numeric value is 0 and the bet has a non-zero
		/// handicap.
		/// </summary>
		public PlaceBets GetPlaceBet()
		{
			PlaceBets pb = new PlaceBets();

			pb.asianLineId = this.m_asianLineId;
			pb.betType = this.m_betType;
			pb.marketId = this.m_marketId;
			pb.price = this.m_price;
			pb.selectionId = this.m_selectionId;
			pb.size = this.m_requestedSize;
			pb.bspLiability = this.m_bspLiability;
			pb.betCategoryType = this.m_betCategoryType;
			pb.betPersistenceType = this.m_betPersistenceType;

			if ((int)BetfairAPITask.BetdaqFlag.Value == 0
				&& this.m_handicap != 0)
				pb.handicap = this.m_handicap;

			return pb;
		}

		/// <summary>
		/// Sends an update only when the persistence differs, keeping the current price and
		/// requested size. The stored persistence changes later, in OnUpdateBet.
		/// </summary>
		public void ChangeBetPersistence(BetPersistenceTypeEnum BetPersistenceType, UpdateBetSource source)
		{
			if (this.PersistenceType != BetPersistenceType)
				new UpdateBet(this, this.Price, m_requestedSize, BetPersistenceType, source).ExecuteTaskAsync();
		}

		/// <summary>
		/// Cancels an unmatched bet once it is older than the fill-or-kill seconds, only while
		/// options are active and not suppressed. Killed limits cancel requests to one per second.
		/// </summary>
		public void KillIfRequired()
		{
			if (this.Unmatched && !SuppressOptions && BetToolsOptions != null && BetToolsOptions.FillOrKillOptions.Active == true)
			{
				if (this.CreateDate.AddSeconds(BetToolsOptions.FillOrKillOptions.seconds.Value) < DateTime.Now) // value held
				{
					if ((DateTime.Now - this.Killed).TotalSeconds > 1) // we also don't want to keep spamming betfair with cancel attempts
					{
						this.Killed = DateTime.Now;
						new CancelBets(this.Selection.Market, this).ExecuteTaskAsync();
					}
				}
			}
		}

		/// <summary>
		/// Places an opposite bet for matched stake not yet offset. Without active tick-offset
		/// options it only clears the options once fully matched. In a suspended or closed market
		/// it returns and leaves the options in place, so a later call can still offset.
		/// </summary>
		public void OffsetIfRequired()
		{
			if (SuppressOptions || BetToolsOptions == null || BetToolsOptions.TickOffsetOptions.Active == false)
			{
				if (FullyMatched)
					BetToolsOptions = null;
				return;
			}
			if (Selection.Market.MarketStatus == BetfairAPI.MarketStatusEnum.SUSPENDED || Selection.Market.MarketStatus == BetfairAPI.MarketStatusEnum.CLOSED)
				return;



			double originalOffsetBets = OffsetBets;
			double newAmount = 0;
			double tickPrice = 0;
			unchecked
			{
				//need to make sure that the UpdateBets dont' double on cancels

				lock (this)    // lock the Bet so that the OnUpdateBet call doesn't interfere
				{

					if (BetToolsOptions != null)
					{
						// With WaitForFullMatch, the whole matched size is offset once, when the
						// bet is fully matched and nothing has been offset. Otherwise the new
						// amount is matched stake minus what has been offset: requested 10,
						// remaining 4 and OffsetBets 2 give 4.
						if (BetToolsOptions.TickOffsetOptions.WaitForFullMatch)
						{
							if (FullyMatched && OffsetBets == 0)
								newAmount = m_matchedSize - newAmount;
						}
						else
						{
							newAmount = m_requestedSize - m_remainingSize - OffsetBets;
						}

						OffsetBets += newAmount;

						if (newAmount > 0) // for some reason the fulfilled bet may have greater than the requested amount
						{
							tickPrice = m_price;
							// A lay's offset moves up by the configured ticks and a back's moves
							// down, using the market's odds increments.
							for (int i = 0; i < BetToolsOptions.TickOffsetOptions.ticks.Value; i++)
							{
								if (m_betType == BetTypeEnum.L)
									tickPrice = Selection.Market.OddsManager.NextIncrement(tickPrice);
								else
									tickPrice = Selection.Market.OddsManager.PreviousIncrement(tickPrice);
							}

							// Greening scales the stake by the price ratio. Example: 4 at 3.0
							// offset at 2.9 gives 4 × 3.0 / 2.9 = 4.1379, rounded to 4.14.
							if (BetToolsOptions.TickOffsetOptions.Greening)
								newAmount = m_price * newAmount / tickPrice;


							newAmount = Math.Round(newAmount, 2);
							if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq) // betdaq
							{
								// C# binds && tighter than ||, so OffsetBets is restored when the
								// amount is too small, or when the not-yet-offset stake is too
								// small on a bet still not fully matched. Restoring it stops the
								// placement below and leaves the amount for a later call.
								if (newAmount < 0.01 || RequestedSize - OffsetBets < 0.01 && !FullyMatched)
									OffsetBets = originalOffsetBets;
							}
							if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair) // betfair
							{
								//Betfair's minimum bet, excluding account based minimum local bet data
								if (newAmount < 2 || RequestedSize - OffsetBets < 2 && !FullyMatched)
									OffsetBets = originalOffsetBets;
							}



							// When the flag's numeric value is 0 and
							// MinBetAbuseManager.ProfitRatioCorrect rejects the price and amount,
							// the tool options are dropped and no offset is placed.
							if ((int)BetfairAPITask.BetdaqFlag.Value == 0 && !MinBetAbuseManager.ProfitRatioCorrect(tickPrice, newAmount))
							{
								this.BetToolsOptions = null;
								return;
							}
						}
						else
							return;
					}
					else
						return;
				}
			}
			// A raised OffsetBets means an offset passed the checks. The persistence is the market
			// default or the tick-offset setting for the market, and the Greening flag is passed
			// as the new bet's hedged flag.
			if (OffsetBets > originalOffsetBets)
			{
				BetPersistenceTypeEnum persistencyOption = ApplicationOptionsManager.BetToolsOptions.UseDefaultBetPersistence
					? this.Selection.Market.DefaultBetPersistenceType() : getTickOffsetBetPersistence();

				new PlaceBet(new Bet(this.Selection,
				this.m_betType == BetTypeEnum.L ? BetTypeEnum.B : BetTypeEnum.L,
				tickPrice, newAmount,
				persistencyOption, this.BetToolsOptions.TickOffsetOptions.Greening), PlaceBetSource.TICK_OFFSET).ExecuteTaskAsync();
			}
			// A fully matched bet has nothing left to offset, so its tool options are released.
			if (FullyMatched)
				this.BetToolsOptions = null;

		}

		/// <summary>
		/// The persistence depends on whether the market is BSP, keeps bets in play, both, or
		/// neither.
		/// </summary>
		private BetPersistenceTypeEnum getTickOffsetBetPersistence()
		{
			if (this.Selection.Market.BSPMarket && this.Selection.Market.IsKeepBetsMarket)
				return BetToolsOptions.TickOffsetOptions.DefaultPersistenceSPandIP;

			if (this.Selection.Market.BSPMarket)
				return BetToolsOptions.TickOffsetOptions.DefaultPersistenceSP;

			if (this.Selection.Market.IsKeepBetsMarket)
				return BetToolsOptions.TickOffsetOptions.DefaultPersistenceIP;

			//Else tick offset bets will have no persistence enabled.
			return BetPersistenceTypeEnum.NONE;
		}

		/// <summary>
		/// The OddsManager's nearest stop-loss price for this bet's price and type.
		/// </summary>
		private double StopLossBasePrice
		{
			get { return Selection.Market.OddsManager.StopLossNearestPrice(this.Price, this.BetType, true); }
		}

		/// <summary>
		/// A back moves up by the given ticks and a lay moves down. A zero or negative count leaves
		/// the base price unchanged.
		/// </summary>
		private double StopLossActualPrice(int ticks)
		{
			double stopLossPrice = this.StopLossBasePrice;
			for (int i = 0; i < ticks; i++)
				if (this.BetType == BetTypeEnum.B)
					stopLossPrice = Selection.Market.OddsManager.NextIncrement(stopLossPrice);
				else
					stopLossPrice = Selection.Market.OddsManager.PreviousIncrement(stopLossPrice);
			return stopLossPrice;
		}

		/// <summary>
		/// Applies the selection's StopLossTicks, then CustomStopLossTicks. A positive custom value
		/// moves further in the same direction (back up, lay down) and a negative one moves back.
		/// Example: a back with −2 takes two PreviousIncrement steps.
		/// </summary>
		public double StopLossActualPrice()
		{
			var Selection = this.Selection;
			var ticks = Selection.SelectionToolsSettings;
			var betType = this.BetType;
			var stopLossTicksValue = ticks.StopLossTicks;

			double stopLossPrice = StopLossActualPrice(stopLossTicksValue);

			if (CustomStopLossTicks != 0)
			{
				for (int i = 0; i < Math.Abs(CustomStopLossTicks); i++)
				{
					if ((betType == BetTypeEnum.L && CustomStopLossTicks > 0) || (betType == BetTypeEnum.B && CustomStopLossTicks < 0))
					{
						stopLossPrice = Selection.Market.OddsManager.PreviousIncrement(stopLossPrice);
					}
					else
					{
						stopLossPrice = Selection.Market.OddsManager.NextIncrement(stopLossPrice);
					}
				}
			}
			return stopLossPrice;
		}

		/// <summary>
		/// A last traded price of 0 is ignored. Each match starts from its own matched price, then
		/// a back keeps the lowest price seen and a lay the highest.
		/// </summary>
		public void SetBestTradedSinceMatch(double LTP)
		{
			if (LTP == 0)
				return;
			foreach (Match m in Matches)
			{
				if (m.BestTradedSinceMatch == 0)
					m.BestTradedSinceMatch = m.m_priceMatched;
				if (BetType == BetTypeEnum.B && LTP < m.BestTradedSinceMatch)
					m.BestTradedSinceMatch = LTP;
				if (BetType == BetTypeEnum.L && LTP > m.BestTradedSinceMatch)
					m.BestTradedSinceMatch = LTP;
			}
		}

		/// <summary>
		/// With no BetToolsOptions, KillIfRequired does nothing and OffsetIfRequired places no
		/// offset for this bet.
		/// </summary>
		public void CancelTools()
		{
			this.BetToolsOptions = null;
		}
	}
}
