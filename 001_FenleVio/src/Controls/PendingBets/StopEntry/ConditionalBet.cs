/*
 * Holds a pending bet that waits for market price updates and places itself once a trigger price
 * crosses a threshold. The constructor subscribes to the shared Market.PricesChanged event. Each
 * update for the bet's own market goes through calculateTriggerPrice, which picks the last traded
 * price or the best back or lay price and clamps it to the market's odds range. When the
 * comparison set by PendingBetType holds, the price and stake may be recalculated through
 * MultiBetCalculator before PlaceBet is called. CancelBet, ExpiredBet and FailedBet set a flag,
 * clear Selection and unsubscribe the handlers.
 */
using System;
using FenleVio.CoreDataTypes;
using FenleVio.Controls.Dutching;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.Options;
using BetfairAPIImplementations;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls.PendingBets.StopEntry
{
    public class ConditionalBet : BetBase
    {
        /// <summary>
        /// Not necessarily a price, this is a betting odds
        /// </summary>
        public double WhenLtpOdds { get; set; }
        /// <summary>
        /// When true, Price is the fixed odds to bet at. When false, the label shows Price relative
        /// to LTP, and at trigger time Price is passed with the trigger price to calculateNextOdds,
        /// whose result replaces it.
        /// </summary>
        public bool UsePrice { get; set; }
        /// <summary>
        /// When false, Amount is replaced at trigger time by a stake recalculated from it and the
        /// new Price.
        /// </summary>
        public bool UseAmount { get; set; }
        /// <summary>
        /// Only GREATER_THAN_OR_EQUAL_CONDITION shows &gt;=. Every other condition type shows
        /// &lt;=, which matches the branch taken in onMarketPricesChanged.
        /// </summary>
        public string WhenLtpEventLabel
        {
            get
            {
                if (PendingBetType != PendingBetTypeEnum.GREATER_THAN_OR_EQUAL_CONDITION)
                {
                    return "<=";
                }
                else
                {
                    return ">=";
                }
            }
        }

        public string WhenLtpOddsLabel { get { return WhenLtpOdds.ToString(); } }

        /// <summary>
        /// A cancelled bet also counts here, because CancelBet sets Expired.
        /// </summary>
        public bool Cancelled { get { return (Expired || Failed); } }

        /// <summary>
        /// When UsePrice is false, Price is shown relative to LTP with an explicit sign: 2 reads as
        /// "LTP +2", -1 as "LTP -1" and 0 as "LTP +0".
        /// </summary>
        public string PriceLabel
        {
            get
            {
                if (UsePrice)
                {
                    return Price.ToString();
                }
                else if (Price < 0)
                {
                    return TranslationManager.Translate("Pending Bets", "LTP") + " " + Price.ToString();
                }
                else
                {
                    return TranslationManager.Translate("Pending Bets", "LTP") + " +" + Price.ToString();
                }
            }
        }
        /// <summary>
        /// indicates the bet was cancelled or finished or failed
        /// </summary>
        public static readonly VoidEventWithParam<ConditionalBet> ConditionalBetCancelled = new VoidEventWithParam<ConditionalBet>();

        /// <summary>
        /// The handler is attached to a static event, so every market's price update reaches this
        /// bet until it is cancelled, expires or fails; onMarketPricesChanged filters by market.
        /// </summary>
        public ConditionalBet(int dripChunks, int dripInterval, PendingBetTypeEnum pendingBetType, bool usePrice, bool useAmount, double whenOdds, //being odds usually
                    double price, double amount, BetTypeEnum betType, bool menuBet, bool isHedgedBet, Selection selection)
            : base(dripChunks, dripInterval, pendingBetType, price, amount, betType, menuBet, isHedgedBet, selection)
        {
            WhenLtpOdds = whenOdds;
            UsePrice = usePrice;
            UseAmount = useAmount;
            Market.PricesChanged.EventHandlers += onMarketPricesChanged;
        }

        /// <summary>
        /// The cancelled event is raised before Expired is set and Selection cleared, so
        /// subscribers still see the selection. This method does not raise PendingBetsChanged;
        /// CancelButtonClicked raises it after calling this.
        /// </summary>
        public override void CancelBet()
        {
            ConditionalBetCancelled.TriggerEvent(this);
            Expired = true;
            Selection = null;
            Market.PricesChanged.EventHandlers -= onMarketPricesChanged;
            Market.AfterRunnerRemoved.EventHandlers -= onRunnersRemoved;
        }

        public override void ExpiredBet()
        {
            Expired = true;
            Selection = null;
            Market.PricesChanged.EventHandlers -= onMarketPricesChanged;
            Market.AfterRunnerRemoved.EventHandlers -= onRunnersRemoved;
            FenleVio.Controls.PendingBets.PendingBetsControlObjects.PendingBetsControl.PendingBetsChanged.TriggerEvent();
        }

        public override void FailedBet()
        {
            Failed = true;
            Selection = null;
            Market.PricesChanged.EventHandlers -= onMarketPricesChanged;
            Market.AfterRunnerRemoved.EventHandlers -= onRunnersRemoved;
            FenleVio.Controls.PendingBets.PendingBetsControlObjects.PendingBetsControl.PendingBetsChanged.TriggerEvent();
        }

        /// <summary>
        /// Does nothing while the bet is trickling or expired, or when the update is for a
        /// different market object, since markets are compared by reference.
        /// </summary>
        private void onMarketPricesChanged(Market market)
        {
            try
            {
                if (!Trickling && !Expired)
                {
                    if (Selection != null)
                    {
                        if (Selection.Market == market)
                        {
                            double priceToCheck = calculateTriggerPrice(market);
                            // Example: with WhenLtpOdds 3.0, a <= condition fires on a trigger
                            // price of 2.9 but not on 3.1. Any other condition type uses >=
                            // instead.
                            if (PendingBetType == PendingBetTypeEnum.LESS_THAN_OR_EQUAL_CONDITION)
                            {
                                if (priceToCheck <= WhenLtpOdds)
                                {
                                    if (!UsePrice)
                                    {
                                        Price = MultiBetCalculator.calculateNextOdds(priceToCheck, Price, Selection.Market);
                                    }
                                    // The stake is worked out after Price is updated because the
                                    // stake calculation reads the new Price.
                                    if (!UseAmount)
                                    {
                                        if (BetType == BetTypeEnum.B)
                                        {
                                            Amount = MultiBetCalculator.calculateStake_Back(Price, Amount, Selection.Market);
                                        }
                                        else
                                        {
                                            Amount = MultiBetCalculator.calculateStake_Lay(Price, Amount);
                                        }
                                    }
                                    PlaceBet(PlaceBetSource.MULTIBET_CONDITION_MET);
                                }
                            }
                            else
                            {
                                if (priceToCheck >= WhenLtpOdds)
                                {
                                    if (!UsePrice)
                                    {
                                        Price = MultiBetCalculator.calculateNextOdds(priceToCheck, Price, Selection.Market);
                                    }
                                    if (!UseAmount)
                                    {
                                        if (BetType == BetTypeEnum.B)
                                        {
                                            Amount = MultiBetCalculator.calculateStake_Back(Price, Amount, Selection.Market);
                                        }
                                        else
                                        {
                                            Amount = MultiBetCalculator.calculateStake_Lay(Price, Amount);
                                        }
                                    }
                                    PlaceBet(PlaceBetSource.MULTIBET_CONDITION_MET);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // Exceptions are logged and not rethrown, so a failed check does not escape the
                // price event.
                ErrorManager.LogException("ConditionalBet", "onMarketPricesChanged()", ee);
            }
        }

        /// <summary>
        /// Cancels the bet when its selection's name appears in the market's non-runner list. A
        /// null list means there is nothing to check.
        /// </summary>
        private void onRunnersRemoved(Market market)
        {
            if (!Expired) // this conditional is here in case the API goes funny and this event gets fired with Selection being null, not at the moment but it could
            {
                if (market.NonRunners != null)
                {
                    if (market.NonRunners.Contains(Selection.Name))
                    {
                        CancelBet();
                    }
                }
            }
        }

        private double calculateTriggerPrice(Market market)
        {
            // When nothing has matched yet (LastPriceMatched is 0), the fallback is the end of the
            // market's odds range opposite to the threshold direction: HighestOdds for a <=
            // condition and LowestOdds for >=.
            double ltp = (Selection.LastPriceMatched == 0) ?
                    (PendingBetType == PendingBetTypeEnum.LESS_THAN_OR_EQUAL_CONDITION) ? market.OddsManager.HighestOdds : market.OddsManager.LowestOdds : Selection.LastPriceMatched;

            // When the UseLTP option is set, the last traded price is returned on its own and
            // skips the clamping below.
            if (ApplicationOptionsManager.FloatingDutchingOptions.UseLTP.Value)
            {
                return ltp;
            }
            double bb = Selection.BestBackPrice;
            double bl = Selection.BestLayPrice;
            double p = ltp;
            // Otherwise the best back price (for back bets) or best lay price (for lay bets) is
            // used if it already meets the condition, and LTP is used if it does not. Example: a
            // <= 3.0 back bet with a best back of 2.96 and an LTP of 3.1 gives 2.96, so the bet
            // triggers.
            if (PendingBetType == PendingBetTypeEnum.LESS_THAN_OR_EQUAL_CONDITION)
            {
                if (BetType == BetTypeEnum.B)
                {
                    // The > 0 check stops a best price of 0 from passing a <= test.
                    p = (bb > 0 && bb <= WhenLtpOdds) ? bb : ltp;
                }
                else
                {
                    p = (bl > 0 && bl <= WhenLtpOdds) ? bl : ltp;
                }
            }
            else
            {
                if (BetType == BetTypeEnum.B)
                {
                    p = (bb >= WhenLtpOdds) ? bb : ltp;
                }
                else
                {
                    p = (bl >= WhenLtpOdds) ? bl : ltp;
                }
            }
            // Clamps into [LowestOdds, HighestOdds]; for example, with a range of 1.01 to 1000, a
            // value of 1200 becomes 1000.
            p = (p < market.OddsManager.LowestOdds) ? market.OddsManager.LowestOdds : p;
            p = (p > market.OddsManager.HighestOdds) ? market.OddsManager.HighestOdds : p;
            return p;
        }
    }
}
