/*
 * Extends the standard calculator with two columns per row: the plain fields hold the result when
 * the row's selection wins and the Lose fields when it loses. Each bet handler changes only the
 * row of the bet's own selection. Exposure and AdditionalExposure then sum, row by row, the worse
 * of the two worst-case columns.
 */
using System.Collections.Generic;
using BetfairAPI.DataTypes;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.Betfair_Simulator
{
    public class PlaceMarketExposureCalculator : StandardMarketExposureCalculator
    {
        #region Constructor
        /// <summary>
        /// Place market calculator.
        /// This works out the profit and loss for the whole market 
        /// (the sum of this for all outcomes and subtract from zero is the Profit and Loss for the whole market)
        /// </summary>
        /// <exception cref="BetfairExceptionV6"></exception>
        /// <param name="market">market to calculate net exposure</param>
        internal PlaceMarketExposureCalculator(BetfairMarket market) : base(market) { }

        #endregion

        #region Process Bet methods
        protected override void ProcessMatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            // A CompareTo result of zero ties the bet to this row; bets on other selections leave
            // it unchanged.
            if (betline.SelectionKey.CompareTo(displayLine.Value.SelectionKey) == 0)
            {
                if (betline.BetType == BetTypeEnum.B)
                {
                    // A back bet adds its Liability to the winning column and its stake as a loss
                    // in the Lose column; a lay bet mirrors both.
                    displayLine.Value.ProfitLoss += betline.Liability;
                    displayLine.Value.ProfitLossLose -= betline.Stake;
                }
                else
                {
                    displayLine.Value.ProfitLoss -= betline.Liability;
                    displayLine.Value.ProfitLossLose += betline.Stake;
                }
            }
        }

        protected override void ProcessUnmatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            if (betline.SelectionKey.CompareTo(displayLine.Value.SelectionKey) == 0)
            {
                if (betline.BetType == BetTypeEnum.B)
                {
                    // Only the losing side of an unmatched bet counts: stake for a back bet,
                    // Liability for a lay bet.
                    displayLine.Value.WorstCaseLose -= betline.Stake;
                }
                else
                {
                    displayLine.Value.WorstCase -= betline.Liability;
                }
            }
        }

        protected override void ProcessPlaceBet(PlaceBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            if (betline.SelectionKey.CompareTo(displayLine.Value.SelectionKey) == 0)
            {
                if (betline.BetType == BetTypeEnum.B)
                {
                    displayLine.Value.ProfitLossIf += betline.Liability;
                    displayLine.Value.ProfitLossLoseIf -= betline.Stake;
                    // What-if profit counts the bet either way, but only a bet that will not match
                    // adds to the worst-case columns.
                    if (!betline.WillMatch)
                    {
                        displayLine.Value.WorstCaseLoseIf -= betline.Stake;
                    }
                }
                else
                {
                    displayLine.Value.ProfitLossIf -= betline.Liability;
                    displayLine.Value.ProfitLossLoseIf += betline.Stake;
                    if (!betline.WillMatch)
                    {
                        displayLine.Value.WorstCaseIf -= betline.Liability;
                    }
                }
            }
                }
        #endregion


        public override double Exposure
        {
            get
            {
                // SetProfitLoss runs before the worst cases are read.
                SetProfitLoss();
                double WorstCase = 0;
                foreach (ProfitLossInfoLine l in Info.Values)
                {
                    // Rows are summed on their own: rows at -10/-4 and -6/-8 give -10 + -8 = -18.
                    WorstCase += l.WorstCase < l.WorstCaseLose ? l.WorstCase : l.WorstCaseLose;
                }
                return GetProfitLossNet(WorstCase, Market.MarketBaseRate, Market.DiscountAllowed, 0);
            }
        }

        public override double AdditionalExposure(PlaceBetLine PlaceBetLine)
        {
            // Exposure is read before AddWhatIf adds the proposed bet's figures.
            double E = Exposure;
            AddWhatIf(PlaceBetLine);
            double EI = 0;
            foreach (ProfitLossInfoLine l in Info.Values)
            {
                EI += l.WorstCaseIf < l.WorstCaseLoseIf ? l.WorstCaseIf : l.WorstCaseLoseIf;
            }
            // Gives how far the what-if worst case lies below the current exposure, never
            // negative: E -20 and EI -35 give 15.
            return EI < E ? (E - EI) : 0;
        }
    }
}
