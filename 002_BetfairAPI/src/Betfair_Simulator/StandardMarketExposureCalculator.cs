/*
 * Keeps one profit/loss line per selection and adds each bet with a sign that depends on whether
 * the bet's selection is that line's selection. On its own line a back adds its liability and a
 * lay subtracts it; on every other line a back subtracts its stake and a lay adds it. Matched bets
 * move ProfitLoss, unmatched bets move only WorstCase, and proposed bets move ProfitLossIf and, if
 * they will not match, WorstCaseIf.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.Betfair_Simulator
{
    public class StandardMarketExposureCalculator : BetfairMarketExposureCalculator
    {
        internal StandardMarketExposureCalculator(BetfairMarket market) : base(market)
        {
            foreach (var selectionKey in Market.Selections.Keys)
            {
                // The key is the selection id cast to double, so each selection gets exactly one
                // line.
                Info.Add(new ProfitLossInfoKey((double) selectionKey.SelectionId), new ProfitLossInfoLine(selectionKey));
            }
        }

        protected override void ProcessMatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            // Example: a matched back with stake 10 and liability 15 adds 15 to its own line and
            // subtracts 10 from each other line.
            if (betline.SelectionKey.CompareTo(displayLine.Value.SelectionKey) == 0)
            {
                if (betline.BetType == BetTypeEnum.B)
                    displayLine.Value.ProfitLoss += betline.Liability;
                else
                    displayLine.Value.ProfitLoss -= betline.Liability;
            }
            else
            {
                if (betline.BetType == BetTypeEnum.B)
                    displayLine.Value.ProfitLoss -= betline.Stake;
                else
                    displayLine.Value.ProfitLoss += betline.Stake;
            }
        }
        protected override void ProcessUnmatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            // Only the losing side counts here: a lay on this line's selection or a back on
            // another selection; the other two cases leave WorstCase unchanged.
            if (betline.SelectionKey.CompareTo(displayLine.Value.SelectionKey) == 0)
            {
                if (betline.BetType == BetTypeEnum.L)
                    displayLine.Value.WorstCase -= betline.Liability;
            }
            else
            {
                if (betline.BetType == BetTypeEnum.B)
                    displayLine.Value.WorstCase -= betline.Stake;
            }
        }
        protected override void ProcessPlaceBet(PlaceBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            if (betline.SelectionKey.CompareTo(displayLine.Value.SelectionKey) == 0)
            {
                if (betline.BetType == BetTypeEnum.B)
                    displayLine.Value.ProfitLossIf += betline.Liability;
                else
                {
                    displayLine.Value.ProfitLossIf -= betline.Liability;
                    // A lay that will not match adds its liability loss to WorstCaseIf on its own
                    // selection's line, while a back is left out of WorstCaseIf on that line.
                    if (!betline.WillMatch)
                        displayLine.Value.WorstCaseIf -= betline.Liability;
                }
            }
            else
            {
                if (betline.BetType == BetTypeEnum.B)
                {
                    displayLine.Value.ProfitLossIf -= betline.Stake;

                    // On other selections' lines only an unmatched back's stake is at risk, so a
                    // lay never lowers WorstCaseIf here.
                    if (!betline.WillMatch)
                        displayLine.Value.WorstCaseIf -= betline.Stake;
                }
                else
                {
                    displayLine.Value.ProfitLossIf += betline.Stake;
                }
            }
        }
    }
}
