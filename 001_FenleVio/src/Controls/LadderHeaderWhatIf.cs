/*
 * Computes hypothetical profit or loss for any selection if a stake were placed at a given price
 * on the ladder's own selection.
 */
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using BetfairAPI.Betfair.Sports.Exchange;


namespace FenleVio.Controls
{
    public class LadderHeaderWhatIf
    {
        public readonly Ladder Ladder;

        public readonly double Stake;

        public readonly double Price;

        public LadderHeaderWhatIf(Ladder ladder, double stake, double price)
        {
            this.Ladder = ladder;
            this.Stake = stake;
            this.Price = price;
        }

        public double WhatIfWin(Selection Selection)
        {
            if (Selection == this.Ladder.Selection)
            {
                // The ladder's own selection gains (Price - 1) × Stake; for example, price 3.0 and
                // stake 10 add 20.
                return Selection.IfWin + (Price - 1) * Stake;
            }
            else
            {
                // Any other selection winning loses the stake.
                return Selection.IfWin - Stake;
            }
        }

        public double WhatIfLose(Selection Selection)
        {
            return Selection.IfLose - Stake;
        }
       
    }
}
