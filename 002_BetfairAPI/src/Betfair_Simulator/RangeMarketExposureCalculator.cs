/*
 * Lays out one profit/loss line for every selection at every unit value in the market's range,
 * then adds matched, unmatched and proposed bets into those lines. Each Process override gets one
 * line at a time, skips lines of other selections, and prices the bet at that line's value with
 * CalculateLineProfitLoss.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.Betfair_Simulator
{
    public class RangeMarketExposureCalculator : BetfairMarketExposureCalculator
    {
        internal RangeMarketExposureCalculator(BetfairMarket market) : base(market)
        {
            // The step is 5 only when the upper-cased market name is exactly BOOKINGS INDEX; e.g.
            // min 0, max 20 gives lines at 0, 5, 10, 15 and 20.
            int inc = (market.Name.ToUpper() == "BOOKINGS INDEX") ? 5 : 1;
            foreach (var selectionKey in market.Selections.Keys)
            {
                // The int casts cut fractional bounds toward zero, and the maximum gets a line
                // only if whole steps land on it.
                for (int unitValue = (int) market.MinUnitValue; unitValue <= (int) market.MaxUnitValue; unitValue += inc)
                {
                    Info.Add(new ProfitLossInfoKey(unitValue, selectionKey.SelectionId), new ProfitLossInfoLine(unitValue, unitValue, selectionKey));
                }
            }
        }

        protected override void ProcessMatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            if (displayLine.Key.Key2 == betline.SelectionKey.SelectionId)
            {
                displayLine.Value.ProfitLoss += CalculateLineProfitLoss(displayLine.Value.From, betline.Stake, betline.Price, betline.BetType);
            }
        }

        protected override void ProcessUnmatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            double PotentialPL = CalculateLineProfitLoss(displayLine.Value.From, betline.Stake, betline.Price, betline.BetType);
            // The bet is priced before the selection check, but only a loss on the line's own
            // selection lowers WorstCase.
            if (PotentialPL < 0 && displayLine.Key.Key2 == betline.SelectionKey.SelectionId)
            {
                displayLine.Value.WorstCase += PotentialPL;
            }
        }

		protected override void ProcessPlaceBet(PlaceBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
		{
            if (displayLine.Key.Key2 == betline.SelectionKey.SelectionId)
            {
                double PotentialPL = CalculateLineProfitLoss(displayLine.Value.From, betline.Stake, betline.Price, betline.BetType);
                displayLine.Value.ProfitLossIf += PotentialPL;
                // Every proposed bet moves ProfitLossIf; WorstCaseIf takes only a loss from a bet
                // that will not match.
                if (PotentialPL < 0 && !betline.WillMatch)
                {
                    displayLine.Value.WorstCaseIf += PotentialPL;
                }
            } 
		}

        protected virtual double CalculateLineProfitLoss(double increment, double stake, double price, BetTypeEnum betType)
        {
            // Example: price 30, line value 25, stake 2 gives 10 for a back and -10 for a lay.
            double PL = ((price - increment) * stake);
            if (betType == BetTypeEnum.L)
                PL = -(PL);
            return PL;
        }
    }
}
