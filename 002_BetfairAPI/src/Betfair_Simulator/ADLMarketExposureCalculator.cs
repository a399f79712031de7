/*
 * Builds a profit-and-loss table for an Asian double line market, with one row per line value
 * taken from the handicaps of the first selection name met. The inherited calculator hands each
 * matched, unmatched or proposed bet to the Process methods with a row, and each method settles
 * the bet for that row through Profit. Rows are keyed in the other side's handicap terms, so bets
 * on the first selection settle against the negated key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.DataTypes;

namespace BetfairAPI.Betfair_Simulator
{
	public class ADLMarketExposureCalculator : BetfairMarketExposureCalculator
    {
        /// <summary>
        /// Set to the first key name met; only its handicaps build rows, and only its bets see the
        /// row key negated.
        /// </summary>
        private readonly string selectionName1;
        private readonly string selectionName2;
        #region Constructor
        /// <summary>
        /// Market Exposure Calculator for Asian Double Lines.
        /// This works out the profit and loss for the whole market 
        /// (the sum of this for all outcomes and subtract from zero is the Profit and Loss for the whole market)
        /// </summary>
        /// <exception cref="BetfairExceptionV6"></exception>
        /// <param name="market">market to calculate net exposure</param>
        internal ADLMarketExposureCalculator(BetfairMarket market) : base(market)
        {

            List<double> handicaps = new List<double>(); // use a list to have a sorted array

            foreach (SelectionKey key in Market.Selections.Keys)
            {
                if (selectionName1 == null) selectionName1 = key.Name;
                if (selectionName2 == null && selectionName1 != key.Name) selectionName2 = key.Name;
                if (selectionName1 == key.Name)
                {
                    // Repeated values are skipped, so keys on nearby handicaps share rows.
                    foreach (var hc in ADLRange(key.Handicap))
                        if (!handicaps.Contains(hc))
                            handicaps.Add(hc);
                }
            }
            handicaps.Sort();
            for (int i = 0; i < handicaps.Count; i++)
            {
                // The lowest row is open downward and the highest open upward, so values beyond
                // the list land in the end rows.
                Info.Add(new ProfitLossInfoKey(handicaps[i]),
                                                    new ProfitLossInfoLine(i == 0 ? double.NegativeInfinity : handicaps[i],
                                                    i == handicaps.Count - 1 ? double.PositiveInfinity : handicaps[i])
                                                    );
            }
        }
        #endregion

        #region Process Bet methods
        protected override void ProcessMatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            // Negating returns the row key to the first selection's own handicap terms.
            double lineHanicap = betline.SelectionKey.Name == selectionName1 ? -displayLine.Key.Key1 : displayLine.Key.Key1;
            displayLine.Value.ProfitLoss += Profit(betline.BetType, betline.SelectionKey.Handicap, lineHanicap, betline.Price, betline.Stake);
        }

        protected override void ProcessUnmatchedBet(ExistingBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            double lineHanicap = betline.SelectionKey.Name == selectionName1 ? -displayLine.Key.Key1 : displayLine.Key.Key1;
            double pl = Profit(betline.BetType, betline.SelectionKey.Handicap, lineHanicap, betline.Price, betline.Stake);
            // Only a losing amount is kept, so WorstCase can only move down.
            if (pl < 0) displayLine.Value.WorstCase += pl;
        }

        protected override void ProcessPlaceBet(PlaceBetLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
        {
            double lineHanicap = betline.SelectionKey.Name == selectionName1 ? -displayLine.Key.Key1 : displayLine.Key.Key1;
            double pl = Profit(betline.BetType, betline.SelectionKey.Handicap, lineHanicap, betline.Price, betline.Stake);
            displayLine.Value.ProfitLossIf += pl;
            // The full amount goes into ProfitLossIf; a loss goes into WorstCaseIf only if the bet
            // will not match.
            if (pl < 0 && !betline.WillMatch) displayLine.Value.WorstCaseIf += pl;
        }
        #endregion

        #region helper methods
        private static List<double> ADLRange(double handicap)
        {
            List<double> l = new List<double>();
            // fidx is the quarter part, 0 to 3; C# remainder keeps the dividend's sign, so -0.25
            // gives -1 % 4 = -1, wrapped to 3.
            int fidx = (int)Math.Round(handicap * 4) % 4; if (fidx < 0) fidx = 4 + fidx;
            // On the quarter grid every case yields whole numbers, later negated: 0.25 gives -1,
            // 0, 1 and 1.5 gives 1, 2.
            switch (fidx)
            {
                case 0:
                    l.Add(handicap - 1);
                    l.Add(handicap);
                    l.Add(handicap + 1);
                    break;
                case 1:
                    l.Add(handicap - 1.25);
                    l.Add(handicap - 0.25);
                    l.Add(handicap + 0.75);
                    break;
                case 2:
                    l.Add(handicap - 0.5);
                    l.Add(handicap + 0.5);
                    break;
                case 3:
                    l.Add(handicap - 0.75);
                    l.Add(handicap + 0.25);
                    l.Add(handicap + 1.25);
                    break;
            }
            //opposite side hanicap
            for (int i = 0; i < l.Count; i++) l[i] = -l[i];

            return l;
        }

        private static double Profit(BetTypeEnum BetType, double BetHandicap, double LineHandicap, double Odds, double Stake)
        {
            // p is a back bet's net win: stake 10 at odds 2 gives 10.
            double p = Stake * Odds - Stake;
            double r = 0;
            // Half or more below is a full win, a quarter below half a win, a quarter above half
            // the stake lost, half or more above the full stake; an equal line leaves 0. Equality
            // tests hold because quarter values are exact in binary.
            if (LineHandicap <= BetHandicap - 0.5) r = p;
            if (LineHandicap == BetHandicap - 0.25) r = p / 2;
            if (LineHandicap >= BetHandicap + 0.5) r = -Stake;
            if (LineHandicap == BetHandicap + 0.25) r = -Stake / 2;
            // r is from the backer's side, so any other bet type takes its negation.
            if (BetType == BetTypeEnum.B) return r;
            else return -r;
        }

        #endregion
    }
}
