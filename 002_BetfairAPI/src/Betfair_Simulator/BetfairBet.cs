/*
 * Simulates one bet on a simulated exchange market through placement, queueing, partial or full
 * matching, update, cancellation, lapse, voiding and starting-price settlement. A new bet takes an
 * id from the exchange and records the traded volume at its price as a baseline. It then estimates
 * how much stake is queued ahead of it and registers itself with its market. After that,
 * ProcessPrices hands it fresh selection prices, and ProcessMarketTradedVolume turns new traded
 * volume at its price into fills once the queue ahead is used up. TurnInPlay lapses the bet or
 * triggers its SP settlement, each fill is a private BetfairMatch, and the read-only properties
 * project status and fills into API response shapes.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;
using System;
using System.Collections.Generic;

namespace BetfairAPI.Betfair_Simulator
{
   class BetfairBet
   {
      /// <summary>
      /// Starting-price state. A new bet starts at Inactive, the default value of spStatus.
      /// TurnInPlay moves an unmatched bet with SP persistence to Triggered, and ReconcileSP moves
      /// it to Set once the actual SP is applied.
      /// </summary>
      public enum SP_StatusEnum
      {
         Inactive,
         Triggered,
         Set
      }

      public readonly SelectionKey SelectionKey;

      public readonly BetfairMarket ExchangeMarket;
      public readonly long BetId;
      public readonly BetCategoryTypeEnum BetCategoryType;
      /// <summary>
      /// Not readonly because UpdateBet can change the persistence type in place.
      /// </summary>
      BetPersistenceTypeEnum BetPersistenceType;
      public readonly BetTypeEnum BetType;
      public readonly double? BspLiability;
      public readonly long MarketID;
      /// <summary>
      /// Mutable so that ReconcileSP and ApplyReductionFactor can rewrite the price after
      /// placement.
      /// </summary>
      double price;
      public double Price
      {
         get { return price; }
      }
      public BetfairBet.SP_StatusEnum SPStatus
      {
         get { return spStatus; }
      }
      public double CurrentQueue
      {
         get { return currentQueue; }
      }
      /// <summary>
      /// Zero unless status is U, so cancelled, lapsed, matched and voided bets report nothing
      /// left. Otherwise it is the full stake minus every fill: Size 10 with fills of 3 and 4
      /// leaves 3.
      /// </summary>
      public double RemainingSize
      {
         get
         {
            if (BetStatus != BetStatusEnum.U)
               return 0;
            double SizeMatched = 0;
            foreach (BetfairMatch match in Matches)
               SizeMatched += match.Amount;
            return Size - SizeMatched;
         }
      }
      /// <summary>
      /// Requested stake. UpdateBet lowers it for a stake cut, and ReconcileSP resets it to the sum
      /// of fills.
      /// </summary>
      double Size;
      public readonly DateTime PlacedDate = DateTime.Now;
      /// <summary>
      /// These dates stay at DateTime.MinValue until CancelBet, VoidBet or LapseBet stamps them.
      /// Nothing in this class assigns the settled date.
      /// </summary>
      DateTime CancelledDate = DateTime.MinValue;
      DateTime VoidedDate = DateTime.MinValue;
      DateTime SetteledDate = DateTime.MinValue;
      DateTime LapsedDate = DateTime.MinValue;
      private BetStatusEnum BetStatus;
      /// <summary>
      /// Fills are ignored once the bet is voided, so a voided bet reports zero matched.
      /// </summary>
      public double SizeMatched
      {
         get
         {
            double result = 0;
            if (BetStatus != BetStatusEnum.V)
               foreach (BetfairMatch match in Matches)
                  result += match.Amount;
            return result;
         }
      }
      /// <summary>
      /// Reports the bet's current Price whenever at least one fill exists, and 0 otherwise. The
      /// fills' own prices are not consulted.
      /// </summary>
      public double AveragePriceMatched
      {
         get
         {
            if (Matches.Count == 0)
               return 0;
            return Price;
         }
      }

      /// <summary>
      /// Total traded at this price, taken from the market's volume data. ProcessMarketTradedVolume
      /// measures new trading against this baseline. It is NaN until first read.
      /// </summary>
      double LastTradedVolume = double.NaN;
      BetfairBet.SP_StatusEnum spStatus;
      /// <summary>
      /// Price view of this bet's selection. Null means there is no view yet, or the bet dropped it
      /// after a full match or market close. ProcessPrices uses the null to flag a first update.
      /// </summary>
      MarketPricesInfo.SelectionPricesInfo SelectionPricesInfo;

      /// <summary>
      /// Estimated stake ahead of this bet at its price. It stays NaN until SetInitialQueuePosition
      /// can read a price view, and afterwards it is only ever lowered.
      /// </summary>
      double currentQueue = double.NaN;

      readonly List<BetfairMatch> Matches = new List<BetfairMatch>();
      readonly Object Lock = new object();

      /// <summary>
      /// Order matters here. The key, type and price must be set before the traded-volume baseline
      /// and queue position are read, and AddBet comes last so the market receives a fully built
      /// bet. Bet.size must have a value, since .Value on an empty nullable throws
      /// InvalidOperationException.
      /// </summary>
      public BetfairBet(PlaceBets Bet, BetfairMarket exchangeMarket, IList<SelectionKey> SelectionKeys, MarketPricesInfo.SelectionPricesInfo selectionPricesInfo)
      {
         this.SelectionPricesInfo = selectionPricesInfo;
         SelectionKey = new SelectionKey(Bet.selectionId, Bet.asianLineId, SelectionKeys);
         ExchangeMarket = exchangeMarket;
         BetId = ExchangeMarket.BetfairExchange.NextBetID;
         BetCategoryType = Bet.betCategoryType;
         BetPersistenceType = Bet.betPersistenceType;
         BetType = Bet.betType;
         BspLiability = Bet.bspLiability;
         MarketID = Bet.marketId;
         price = Bet.price;
         Size = Bet.size.Value;
         if (ExchangeMarket.MarketTradedVolumeInfo != null)
            LastTradedVolume = ExchangeMarket.MarketTradedVolumeInfo.GetTotalTradedTo(SelectionKey, Price, BetType);
         SetInitialQueuePosition();
         ExchangeMarket.AddBet(this);
      }

      enum UpdateBetChangeTypeEnum { Price, Stake }

      /// <summary>
      /// Builds the replacement bet for UpdateBet. For a price change the new stake is the old
      /// bet's unmatched part: 10 with 4 matched gives 6 at the new price. For a stake rise it is
      /// only the increase: 10 raised to 15 gives a separate bet of 5 at the old price. Queue setup
      /// and registration run under the exchange lock.
      /// </summary>
      private BetfairBet( BetfairBet Bet, UpdateBets Update, UpdateBetChangeTypeEnum ChangeType )
      {
         SelectionKey = Bet.SelectionKey;
         ExchangeMarket = Bet.ExchangeMarket;
         BetId = ExchangeMarket.BetfairExchange.NextBetID;
         BetCategoryType = Bet.BetCategoryType;
         BetPersistenceType = Bet.BetPersistenceType;
         BetType = Bet.BetType;
         BspLiability = Bet.BspLiability;
         MarketID = Bet.MarketID;
         price = Update.newPrice.Value;
         Size = ChangeType == UpdateBetChangeTypeEnum.Price ? Bet.Size - Bet.SizeMatched : Update.newSize - Bet.Size;
         if (ExchangeMarket.MarketTradedVolumeInfo != null)
            LastTradedVolume = ExchangeMarket.MarketTradedVolumeInfo.GetTotalTradedTo(SelectionKey, Price, BetType);
         SelectionPricesInfo = Bet.SelectionPricesInfo;
         lock ( ExchangeMarket.BetfairExchange.Lock )
         {
            SetInitialQueuePosition();
            ExchangeMarket.AddBet(this);
         }
      }

      /// <summary>
      /// True while unmatched, or when the bet has fills and is not voided. Cancelled or lapsed
      /// bets with earlier fills still count.
      /// </summary>
      public bool isMUBet
      {
         get
         {
            return BetStatus == BetStatusEnum.U || BetStatus != BetStatusEnum.V && Matches.Count > 0;
         }
      }

      /// <summary>
      /// Adds one entry for the unmatched part while status is U, then one per fill unless voided.
      /// The unmatched entry carries the full requested Size, not RemainingSize.
      /// </summary>
      public List<MUBet> MUBets
      {
         get
         {
            List<MUBet> Result = new List<MUBet>();
            if (BetStatus == BetStatusEnum.U)
               Result.Add(DefaultMUBet);
            if (BetStatus != BetStatusEnum.V)
               foreach (BetfairMatch match in Matches)
                  Result.Add(match.MUBet);
            return Result;
         }
      }

      /// <summary>
      /// A fresh MUBet describing the whole bet with no match date. BetfairMatch.MUBet starts from
      /// it and overrides the fill fields.
      /// </summary>
      public MUBet DefaultMUBet
      {
         get
         {
            return new MUBet
            {
               asianLineId = SelectionKey.AsianLineId,
               betCategoryType = BetCategoryType,
               betId = BetId,
               betPersistenceType = BetPersistenceType,
               betStatus = BetStatus,
               betType = BetType,
               bspLiability = BspLiability,
               handicap = SelectionKey.Handicap,
               marketId = MarketID,
               matchedDate = DateTime.MinValue,
               placedDate = PlacedDate,
               price = Price,
               selectionId = SelectionKey.SelectionId,
               size = Size,
            };
         }
      }

      /// <summary>
      /// Builds a full bet report on each read. Name fields are left empty. profitAndLoss is (Price
      /// - 1) × Size, so price 3.0 and stake 10 give 20, whatever has matched.
      /// </summary>
      public BetfairAPI.Betfair.Sports.Exchange.GetBetResp GetBet
      {
         get
         {
            BetfairAPI.Betfair.Sports.Exchange.GetBetResp Result = new BetfairAPI.Betfair.Sports.Exchange.GetBetResp();

            Result.bet = new BetfairAPI.Betfair.Sports.Exchange.Bet();
            Result.bet.asianLineId = SelectionKey.AsianLineId;
            Result.bet.avgPrice = AveragePriceMatched;
            Result.bet.betCategoryType = BetCategoryType;
            Result.bet.betId = BetId;
            Result.bet.betPersistenceType = BetPersistenceType;
            Result.bet.betStatus = BetStatus;
            Result.bet.betType = BetType;
            Result.bet.bspLiability = BspLiability;
            Result.bet.cancelledDate = CancelledDate;
            Result.bet.fullMarketName = "";
            Result.bet.handicap = SelectionKey.Handicap;
            Result.bet.lapsedDate = LapsedDate;
            Result.bet.marketId = MarketID;
            Result.bet.marketName = "";
            Result.bet.marketType = ExchangeMarket.MarketType;
            Result.bet.marketTypeVariant = ExchangeMarket.MarketTypeVariant;
            Result.bet.matchedDate = DateTime.MinValue;
            Result.bet.matchedSize = 0;
            Result.bet.placedDate = PlacedDate;
            Result.bet.price = Price;
            Result.bet.profitAndLoss = ( Price - 1 ) * Size;
            Result.bet.remainingSize = RemainingSize;
            Result.bet.requestedSize = Size;
            Result.bet.selectionId = SelectionKey.SelectionId;
            Result.bet.selectionName = "";
            Result.bet.settledDate = SetteledDate;
            Result.bet.voidedDate = VoidedDate;
            // matchedSize stays 0 unless there are fills and the bet is not voided. In that case
            // it sums the fills as each one is copied with status M.
            if (Matches.Count > 0 && BetStatus != BetStatusEnum.V)
            {
               Result.bet.matches = new BetfairAPI.Betfair.Sports.Exchange.Match[Matches.Count];
               for (int x = 0; x < Matches.Count; x++)
               {
                  Result.bet.matchedSize += Matches[x].Amount;
                  Result.bet.matches[x] = new BetfairAPI.Betfair.Sports.Exchange.Match();
                  Result.bet.matches[x].betStatus = BetStatusEnum.M;
                  Result.bet.matches[x].matchedDate = Matches[x].Time;
                  Result.bet.matches[x].priceMatched = Matches[x].Price;
                  Result.bet.matches[x].profitLoss = ( Matches[x].Price - 1 ) * Matches[x].Amount;
                  Result.bet.matches[x].settledDate = SetteledDate;
                  Result.bet.matches[x].sizeMatched = Matches[x].Amount;
                  Result.bet.matches[x].transactionId = Matches[x].MatchID;
                  Result.bet.matches[x].voidedDate = VoidedDate;
               }
            }

            return Result;
         }
      }

      /// <summary>
      /// Adds one exposure line for the still-unmatched stake, and only while status is U.
      /// </summary>
      public void GetUnmatchedBetDisplayItem(List<BetfairMarketExposureCalculator.ExistingBetLine> bet_lines)
      {
         if ( BetStatus == BetStatusEnum.U )
            bet_lines.Add(new BetfairMarketExposureCalculator.ExistingBetLine(BetId, this.SelectionKey, BetType, RemainingSize, Price));
      }

      /// <summary>
      /// Adds one exposure line per fill, at the fill's own amount and price. Voided bets add
      /// nothing.
      /// </summary>
      public void GetMatchedBetDisplayItem(List<BetfairMarketExposureCalculator.ExistingBetLine> bet_lines)
      {

         if ( Matches.Count > 0 && BetStatus != BetStatusEnum.V )
            foreach ( BetfairMatch Match in Matches )
               bet_lines.Add(new BetfairMarketExposureCalculator.ExistingBetLine(this.BetId, this.SelectionKey, BetType, Match.Amount, Match.Price));
      }

      /// <summary>
      /// IsFirstUpdate must be read before the field is overwritten; it is true when no view was
      /// held. ProcessSimulationBet is called only while stake remains. A triggered SP bet is
      /// reconciled as soon as an actual SP other than 0 appears. MarketKey, UpdateType and
      /// MarketStatus are not used.
      /// </summary>
      public void ProcessPrices(MarketPricesInfo.SelectionPricesInfo selectionPricesInfo, MarketKey MarketKey, MarketPricesInfo.UpdateTypeEnum UpdateType, MarketStatusEnum MarketStatus)
      {
         bool IsFirstUpdate = SelectionPricesInfo == null;
         SelectionPricesInfo = selectionPricesInfo;
         if ( RemainingSize > 0 )
            SelectionPricesInfo.ProcessSimulationBet(this, MarketPricesInfo.UpdateTypeEnum.Complete, IsFirstUpdate);
         if ( SPStatus == SP_StatusEnum.Triggered && SelectionPricesInfo != null && SelectionPricesInfo.ActualSPPrice != 0 )
            ReconcileSP(SelectionPricesInfo.ActualSPPrice);
      }

      /// <summary>
      /// Turns new traded volume at this bet's price into fills. The first call with volume data
      /// only records a baseline. Later rises are taken off the queue ahead, and once the queue
      /// drops below -0.01 the overrun is matched. Example: queue 5, traded rises by 12, queue
      /// becomes -7. With 10 remaining, 7 match and the queue resets to 0; with 4 remaining, all 4
      /// match and status becomes M.
      /// </summary>
      public void ProcessMarketTradedVolume()
      {
         // Retries the queue estimate in case a price view has arrived since placement. It does
         // nothing once the queue is set.
         SetInitialQueuePosition();
         if(RemainingSize <= 0 || ExchangeMarket.MarketTradedVolumeInfo==null)
            return;
         if ( double.IsNaN(LastTradedVolume) )
         {
            if ( ExchangeMarket.MarketTradedVolumeInfo != null )
               LastTradedVolume = ExchangeMarket.MarketTradedVolumeInfo.GetTotalTradedTo(SelectionKey, Price, BetType);
            return;
         }
         double thisTradedVolume = ExchangeMarket.MarketTradedVolumeInfo.GetTotalTradedTo(SelectionKey, Price, BetType);
         // A fall or no change in traded volume leaves the baseline as it was. While currentQueue
         // is NaN the subtraction stays NaN and the comparison fails, so no fill is made, although
         // the baseline still advances.
         if (thisTradedVolume - LastTradedVolume > 0)
         {
            currentQueue -= Math.Round(thisTradedVolume - LastTradedVolume, 2);
            // Using -0.01 rather than 0 absorbs rounding residue from the two-decimal arithmetic.
            if (currentQueue < -0.01)
            {
               bool fullMatch = -currentQueue >= RemainingSize;
               Matches.Add(new BetfairMatch(ExchangeMarket.BetfairExchange, fullMatch ? RemainingSize : -currentQueue, this, Price));
               if (fullMatch)
               {
                  BetStatus = BetStatusEnum.M;
                  // Clearing the view makes the next ProcessPrices call count as a first update.
                  SelectionPricesInfo = null;
               }
               currentQueue = 0;
            }
            LastTradedVolume = thisTradedVolume;
         }
      }

      /// <summary>
      /// Only detaches the price view; status and fills are left unchanged.
      /// </summary>
      public void CloseMarket()
      {
         SelectionPricesInfo = null;
      }

      /// <summary>
      /// Status C makes RemainingSize 0, so later price, volume and queue processing skip the bet.
      /// </summary>
      public void CancelBet()
      {
         BetStatus = BetStatusEnum.C;
         CancelledDate = DateTime.Now;
      }

      public void LapseBet()
      {
         BetStatus = BetStatusEnum.L;
         LapsedDate = DateTime.Now;
      }

      /// <summary>
      /// Status V also hides all fills from SizeMatched, MUBets, GetBet and the matched exposure
      /// lines.
      /// </summary>
      public void VoidBet()
      {
         BetStatus = BetStatusEnum.V;
         VoidedDate = DateTime.Now;
      }

      /// <summary>
      /// Checks whether placing size at price would push exposure above the balance. Whether the
      /// bet would match at once is passed to the exposure calculator. Both figures are rounded to
      /// two decimals first, so a tie at the cent passes.
      /// </summary>
      public bool CanPlaceBet(double price, double size)
      {
         bool WillMatch = ExchangeMarket.WillMatch(SelectionKey, price, BetType);
         BetfairMarketExposureCalculator.PlaceBetLine PlaceBetLine = new BetfairMarketExposureCalculator.PlaceBetLine(BetType, size, price, SelectionKey, WillMatch);
         double AdditionalExposure = Math.Round(ExchangeMarket.BetfairMarketExposureCalculator.AdditionalExposure(PlaceBetLine), 2);
         double Balance = Math.Round(ExchangeMarket.BetfairExchange.Balance, 2);
         return AdditionalExposure <= Balance;
      }

      /// <summary>
      /// A price change cancels this bet and returns a replacement at the new price. A persistence
      /// change is applied in place, a stake cut shrinks this bet, and a stake rise returns an
      /// extra bet for the difference. Null means a failed exposure check or that no new bet was
      /// created.
      /// </summary>
      public BetfairBet UpdateBet(UpdateBets UpdateBet, UpdateBetsResult UpdateBetsResult)
      {
         // This branch always returns, so a persistence or size change in the same request is not
         // applied.
         if ( UpdateBet.newPrice != UpdateBet.oldPrice )
         {
            // The cancel happens before the checks, so if a check fails this bet stays cancelled
            // and null is returned.
            CancelBet();
            if ( !CanPlaceBet(UpdateBet.newPrice.Value, Size) )
            {
               UpdateBetsResult.resultCode = UpdateBetsResultEnum.EXCEEDED_EXPOSURE_OR_AVAILABLE_TO_BET_BALANCE;
               UpdateBetsResult.success = false;
               return null;
            }
            // The check is repeated after the delay because the balance and the market can change
            // meanwhile. The delay is 70 when the market has no in-play delay, otherwise
            // InPlayDelay × 1000.
            ExchangeMarket.BetfairExchange.Delay( ExchangeMarket.InPlayDelay == 0 ? 70 : ExchangeMarket.InPlayDelay * 1000 );
            if ( !CanPlaceBet(UpdateBet.newPrice.Value, Size) )
            {
               UpdateBetsResult.resultCode = UpdateBetsResultEnum.EXCEEDED_EXPOSURE_OR_AVAILABLE_TO_BET_BALANCE;
               UpdateBetsResult.success = false;
               return null;
            }

            UpdateBetsResult.newSize = Size;
            return new BetfairBet(this, UpdateBet, UpdateBetChangeTypeEnum.Price);
         }
         if ( UpdateBet.oldBetPersistenceType != UpdateBet.newBetPersistenceType )
         {
            BetPersistenceType = UpdateBet.newBetPersistenceType;
         }
         // Example: Size 10 and newSize 6 give sizeCancelled 4 and Size 6. The next check then
         // sees no rise.
         if ( Size > UpdateBet.newSize )
         {
            UpdateBetsResult.sizeCancelled = Size - UpdateBet.newSize;
            this.Size = UpdateBet.newSize;
         }
         if ( Size < UpdateBet.newSize )
         {
            // Only the increase is checked against the balance.
            if ( !CanPlaceBet(Price, UpdateBet.newSize - Size) )
            {
               UpdateBetsResult.resultCode = UpdateBetsResultEnum.EXCEEDED_EXPOSURE_OR_AVAILABLE_TO_BET_BALANCE;
               UpdateBetsResult.success = false;
               return null;
            }
            ExchangeMarket.BetfairExchange.Delay( ExchangeMarket.InPlayDelay == 0 ? 70 : ExchangeMarket.InPlayDelay * 1000 );
            if ( !CanPlaceBet(Price, UpdateBet.newSize - Size) )
            {
               UpdateBetsResult.resultCode = UpdateBetsResultEnum.EXCEEDED_EXPOSURE_OR_AVAILABLE_TO_BET_BALANCE;
               UpdateBetsResult.success = false;
               return null;
            }

            // Subtracts Size from whatever newSize the result already holds.
            UpdateBetsResult.newSize = UpdateBetsResult.newSize - Size;
            return new BetfairBet(this, UpdateBet, UpdateBetChangeTypeEnum.Stake);
         }

         // Reached after persistence-only changes, stake cuts or no change, all of which are
         // applied to this bet itself.
         return null;
      }

      /// <summary>
      /// Settles a triggered SP bet at the actual SP. B bets fill their whole remainder at SP.
      /// Other types keep the liability of the unmatched part: remaining 10 at 4.0 is a liability
      /// of 30, so at SP 6.0 the fill is 30 / 5 = 6.00 stake. Price then becomes SP, and Size
      /// becomes the sum of all fills.
      /// </summary>
      public void ReconcileSP(double SP)
      {
         if (RemainingSize > 0 && SP != 0 && SPStatus == SP_StatusEnum.Triggered)
         {
            if (BetType == BetTypeEnum.B)
            {
               FullyMatch(SP);
            }
            else
            {
               double uBet = RemainingSize * (Price - 1);
               Matches.Add(new BetfairMatch(ExchangeMarket.BetfairExchange,Math.Round(uBet / (SP - 1), 2), this, SP));
               BetStatus = BetStatusEnum.M;
               price = SP;
               Size = 0;
               foreach(BetfairMatch m in Matches)
                  Size += m.Amount;
            }
            spStatus = SP_StatusEnum.Set;
         }
      }

      /// <summary>
      /// Only bets with stake remaining change. NONE persistence lapses, SP persistence is
      /// triggered for later reconciliation, and other types keep running.
      /// </summary>
      public void TurnInPlay()
      {
         if(RemainingSize > 0)
         {
            if ( BetPersistenceType == BetPersistenceTypeEnum.NONE )
               LapseBet();
            if ( BetPersistenceType == BetPersistenceTypeEnum.SP )
               spStatus = SP_StatusEnum.Triggered;
         }
      }

      /// <summary>
      /// Runs only once. double.CompareTo treats NaN as equal to NaN, so a non-zero result means a
      /// queue is already set. Without a price view the queue stays NaN and a later call retries.
      /// Otherwise the bet joins behind all stake currently shown at its price, then registers with
      /// the view as a first update.
      /// </summary>
      void SetInitialQueuePosition()
      {
         if ( currentQueue.CompareTo(double.NaN) != 0 )
            return;

         if ( SelectionPricesInfo != null )
         {
            currentQueue = SelectionPricesInfo.GetStake(Price, BetType, MarketPricesInfo.UpdateTypeEnum.Complete);
            SelectionPricesInfo.ProcessSimulationBet(this, MarketPricesInfo.UpdateTypeEnum.Complete, true);
         }
      }

      /// <summary>
      /// Fills all remaining stake at the given price, which may differ from the bet's own price.
      /// Bets not in status U are ignored.
      /// </summary>
      public void FullyMatch(double price)
      {
         if ( BetStatus == BetStatusEnum.U && RemainingSize > 0 )
         {
            Matches.Add(new BetfairMatch(ExchangeMarket.BetfairExchange, RemainingSize, this, price));
            BetStatus = BetStatusEnum.M;
            SelectionPricesInfo = null;
         }
      }

      /// <summary>
      /// One fill of a bet. Its id comes from the exchange's match counter, and its creation time
      /// serves as the match time.
      /// </summary>
      private class BetfairMatch
      {
         public readonly BetfairBet ExchangeBet;
         public readonly long MatchID;
         public readonly double Amount;
         public readonly double Price;
         public readonly DateTime Time = DateTime.Now;
         public BetfairMatch( BetfairExchange Exchange, double amount, BetfairBet exchangeBet, double price )
         {
            MatchID = Exchange.NextMatchId;
            Amount = amount;
            ExchangeBet = exchangeBet;
            Price = price;
         }

         /// <summary>
         /// Starts from the parent's default entry, then overwrites status, date, size, transaction
         /// id and price with this fill's values.
         /// </summary>
         public MUBet MUBet
         {
            get
            {
               MUBet Result = ExchangeBet.DefaultMUBet;
               Result.betStatus = BetStatusEnum.M;
               Result.matchedDate = Time;
               Result.size = Amount;
               Result.transactionId = MatchID;
               Result.price = Price;
               return Result;
            }
         }
      }
      /// <summary>
      /// Can only lower the queue estimate. Shown stake at the price, minus the simulated unmatched
      /// total there, is treated as outside stake. The simulated unmatched stake returned for this
      /// bet's id is then added back. The result replaces currentQueue only when smaller, and a NaN
      /// queue is never replaced because the comparison fails.
      /// </summary>
      public void RecalcQueue()
      {
         if ( RemainingSize <= 0 )
            return;
         double UnmatchedAtPrice = ExchangeMarket.UnmatchedAtPrice(Price, 9999999);
         double TotalTraded = double.NaN;
         if ( SelectionPricesInfo != null )
            TotalTraded = SelectionPricesInfo.GetStake(Price, BetType, MarketPricesInfo.UpdateTypeEnum.Complete);
         // NaN means there is no price view or no stake figure, so the estimate is left as it is.
         if ( TotalTraded.CompareTo(double.NaN) == 0 )
            return;
         double traded = TotalTraded - UnmatchedAtPrice;
         double BetsUnmatchedInFrontOfMe = ExchangeMarket.UnmatchedAtPrice(Price, this.BetId);
         double EstimatedBetQueue = traded + BetsUnmatchedInFrontOfMe;
         if ( EstimatedBetQueue < this.currentQueue )
            this.currentQueue = EstimatedBetQueue;
      }
      /// <summary>
      /// Cancels the unfilled remainder only for NONE persistence, and reports whether it did.
      /// </summary>
      public bool CancelSoccerUnmatchedBets()
      {
         if(RemainingSize > 0 && BetPersistenceType==BetPersistenceTypeEnum.NONE )
         {
            CancelBet();
            return true;
         }
         return false;
      }
      /// <summary>
      /// True only for bets in status M or U that have at least one fill. Cancelled, lapsed or
      /// voided bets return false.
      /// </summary>
      public bool TradedSincePlaced
      {
         get
         { return ( BetStatus==BetStatusEnum.M || BetStatus == BetStatusEnum.U ) && Matches.Count > 0; }
      }

      /// <summary>
      /// RF is a percentage. With one winner the whole price is scaled: 5.0 with RF 20 becomes 4.0.
      /// Otherwise only the part above 1 is scaled: 1 + 0.8 × 4 = 4.2. Existing fills keep their
      /// prices.
      /// </summary>
      public void ApplyReductionFactor(double RF)
      {
         if(ExchangeMarket.NumberOfWinners==1)
            this.price=(100-RF)/100*Price;
         else
            this.price = 1 + (100 - RF) / 100 * (Price - 1);
      }
   }
}
