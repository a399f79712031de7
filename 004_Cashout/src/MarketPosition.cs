/*
 * Turns matched bets on a market into per-runner totals and works out the bets needed to cash out
 * at the prices on offer. MarketPosition builds one RunnerPosition per runner from the whole bet
 * list. For a single-winner market it finds the distinct outcomes, hedges around each candidate
 * anchor runner through MarketPositionHedged, and keeps the hedge whose worst outcome is highest.
 * RunnerPosition.CurrentCashoutPosition sizes one runner's hedge through GetHedgeBets, walks
 * deeper price levels when the best one is too small, then merges the bets into at most one back
 * and one lay.
 */
using System;
using System.Collections.Generic;

namespace Cashout
{
    public class MarketPosition
    {
        /// <summary>
        /// Keyed by runner ID. Add throws on a repeated ID, so the IDs given to the constructor
        /// must be distinct.
        /// </summary>
        protected Dictionary<long, RunnerPosition> runnerPositions = new Dictionary<long, RunnerPosition>();

        public MarketPosition(List<long> runnerIDs, List<CashoutBet> betMatches, double commissionRate, double minStake)
        {
            foreach (long runnerID in runnerIDs)
            {
                // Every runner receives the full bet list; AddBets keeps only the bets whose
                // runnerID matches.
                this.runnerPositions.Add(runnerID, new RunnerPosition(betMatches, commissionRate, runnerID, minStake));
            }
        }

        /// <summary>
        /// Copies the references into a new dictionary, so a derived position can replace entries
        /// without touching the source dictionary. The RunnerPosition objects themselves are
        /// shared.
        /// </summary>
        protected MarketPosition(MarketPosition currentPosition)
        {
            foreach (RunnerPosition position in currentPosition.runnerPositions.Values)
            {
                this.runnerPositions.Add(position.getRunnerID(), position);
            }
        }

        /// <summary>
        /// Each runner is priced on its own. A runner with no matching price entry adds nothing,
        /// and a runner listed twice in the prices is added twice.
        /// </summary>
        public CashoutPosition GetCashoutPositionMultiWinnerMarket(MarketAvailableAmounts marketAvailableAmounts)
        {
            MultiRunnerMultiWinnerCashoutPosition result = new MultiRunnerMultiWinnerCashoutPosition();
            foreach (RunnerPosition runnerPosition in this.runnerPositions.Values)
            {
                foreach (RunnerAvailableAmounts potentialRunnerPosition in marketAvailableAmounts.runnerAvailableAmounts)
                {
                    if (potentialRunnerPosition.getRunnerID() == runnerPosition.getRunnerID())
                    {
                        result.addRunnerPosition(RunnerPosition.CurrentCashoutPosition(runnerPosition, potentialRunnerPosition));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gives the net result if this runner wins: its own net win amount, minus the net stakes
        /// on every other runner, less this runner's win commission and the others' lose
        /// commission. Lay stakes are negative, so subtracting them adds them back. Example at rate
        /// 5 with one back of 10 at 3.0 on A: A gives 20 − 1 = 19, and another runner B gives 0 −
        /// 10 − 0.5 = −10.5.
        /// </summary>
        private double getPosition(RunnerPosition runner)
        {
            double getPosition = runner.getLiability();
            double commission = runner.getCommissionWin();
            foreach (RunnerPosition positionRunner in this.runnerPositions.Values)
            {
                if (runner != positionRunner)
                {
                    getPosition -= positionRunner.getStake();
                    commission += positionRunner.getCommissionLose();
                }
            }
            // Rounding to cents lets outcomes that differ only by fractions of a cent share one
            // key in getUniquePositions.
            return Math.Round((getPosition - commission), 2);
        }

        /// <summary>
        /// Groups runners by rounded outcome, keeping the first runner met for each value. A market
        /// where every winner pays the same yields one entry.
        /// </summary>
        private Dictionary<double, RunnerPosition> getUniquePositions()
        {
            Dictionary<double, RunnerPosition> uniquePositions = new Dictionary<double, RunnerPosition>();
            foreach (RunnerPosition runner in this.runnerPositions.Values)
            {
                double position = this.getPosition(runner);
                if (!uniquePositions.ContainsKey(position))
                {
                    uniquePositions.Add(position, runner);
                }
            }
            return uniquePositions;
        }

        public CashoutPosition GetCashoutPositionSingleWinnerMarket(MarketAvailableAmounts marketAvailableAmounts)
        {
            Dictionary<double, RunnerPosition> uniquePositions = this.getUniquePositions();
            // One distinct outcome means every winner pays the same amount, so no bets are needed
            // and that amount is the value.
            if (uniquePositions.Count == 1)
            {
                foreach (double position in uniquePositions.Keys)
                {
                    return new SingleRunnerCashoutPosition(CashoutPosition.CashoutStatusEnum.CashedOut, position);
                }
            }
            // Tries each representative runner as the anchor and keeps the hedge with the highest
            // worst-case value; ties keep the earlier one. With no runners, the dictionary is
            // empty and null is returned.
            CashoutPosition result = null;
            foreach (RunnerPosition runnerPosition in uniquePositions.Values)
            {
                MarketPositionHedged marketPositionHedged = new MarketPositionHedged(this, runnerPosition.getRunnerID(), marketAvailableAmounts);
                CashoutPosition hedge = marketPositionHedged.getCashoutPosition();
                if (result == null || result.getValue() < hedge.getValue())
                {
                    result = hedge;
                }

            }
            return result;
        }

        /// <summary>
        /// A copy of the position in which every priced runner is hedged toward the anchor runner's
        /// back-minus-lay balance. It records the hedge bets and the worst outcome that results.
        /// </summary>
        private class MarketPositionHedged : MarketPosition
        {
            private MultiRunnerSingleWinnerCashoutPosition cashoutPosition = new MultiRunnerSingleWinnerCashoutPosition();
            public MultiRunnerSingleWinnerCashoutPosition getCashoutPosition() { return cashoutPosition; }
            public MarketPositionHedged(MarketPosition currentPosition, long anchorRunnerID, MarketAvailableAmounts marketAvailableAmounts)
                : base(currentPosition)
            {
                foreach (RunnerAvailableAmounts runnerAvailableAmounts in marketAvailableAmounts.runnerAvailableAmounts)
                {
                    long runnerID = runnerAvailableAmounts.getRunnerID();
                    // The adjustment is the runner's back-minus-lay balance minus the anchor's, so
                    // the anchor itself gets 0 and is skipped. For example, a runner at 29.5
                    // against an anchor at 5 leaves 24.5 to lay off. Both IDs must be keys of
                    // runnerPositions, or the indexer throws KeyNotFoundException.
                    double adjust = this.runnerPositions[runnerID].getBackFinalBalance() + this.runnerPositions[anchorRunnerID].getLayFinalBalance() - (this.runnerPositions[runnerID].getLayFinalBalance() + this.runnerPositions[anchorRunnerID].getBackFinalBalance());
                    if (adjust != 0)
                    {
                        // Wrapping the runner in RunnerPositionFixed makes getCashoutPosition
                        // return the adjustment. CurrentCashoutPosition then sizes the hedge for
                        // that difference rather than the runner's whole balance.
                        this.runnerPositions[runnerID] = new RunnerPosition.RunnerPositionFixed(adjust, this.runnerPositions[runnerID]);
                        cashoutPosition.addRunnerPosition(RunnerPosition.CurrentCashoutPosition(this.runnerPositions[runnerID], runnerAvailableAmounts));
                        // Rebuilds the runner with the hedge bets applied, so the later
                        // getUniquePositions call sees them. getBets returns every bet collected
                        // so far across runners, but AddBets keeps only this runner's. The cast
                        // holds because the entry was set to a RunnerPositionFixed two lines
                        // above.
                        this.runnerPositions[runnerID] = new RunnerPosition.RunnerPositionFixed(cashoutPosition.getBets(), this.runnerPositions[runnerID] as RunnerPosition.RunnerPositionFixed);
                    }
                }
                // Starting at MaxValue means the first outcome always replaces it. The stored
                // value ends as the lowest rounded outcome across all winners after the hedges.
                cashoutPosition.setValue(double.MaxValue);
                foreach (double position in base.getUniquePositions().Keys)
                {
                    if (cashoutPosition.getValue() > position) cashoutPosition.setValue(position);
                }
            }

        }
    }

    public class RunnerPosition
    {
        #region position
        protected long runnerID;
        /// <summary>
        /// stake is the net back-minus-lay stake. liability is back win amounts minus lay
        /// liabilities, which is the gross change if the runner wins. backPayout and layPayout sum
        /// stake × price by bet type. commissionWin and commissionLose are the commission counted
        /// if the runner wins or loses, as getPosition and RunnerPositionHedged use them.
        /// </summary>
        protected double
            stake,
            liability,
            backPayout,
            commissionWin,
            commissionLose,
            layPayout,
            acceptorCommissionRate;
        public double getStake() { return stake; }
        public double getLiability() { return liability; }
        public double getCommissionLose() { return commissionLose; }
        public double getCommissionWin() { return commissionWin; }
        public double getBackFinalBalance() { return (backPayout - commissionWin); }
        public double getLayFinalBalance() { return (layPayout - commissionLose); }
        public long getRunnerID() { return runnerID; }
        /// <summary>
        /// Back balance less lay balance; zero means the backs and lays pay out evenly. Example
        /// with one back of 10 at 3.0 and rate 5: (30 − 1) − (0 − 0.5) = 29.5.
        /// GetSingleRunnerCashoutBets calls this virtually, so RunnerPositionFixed can substitute
        /// its stored figure.
        /// </summary>
        public virtual double getCashoutPosition()
        {
            return (this.getBackFinalBalance() - this.getLayFinalBalance());
        }
        /// <summary>
        /// Does nothing here. RunnerPositionFixed overrides it to keep its stored figure in step
        /// with capped partial bets.
        /// </summary>
        public virtual void AdjustForPartialBet(CashoutBet CashoutBet) { }
        #endregion
        protected double minimumStake = 0.005;

        public RunnerPosition(List<CashoutBet> betMatches, double commissionRate, long selectionID, double minStake)
        {
            this.runnerID = selectionID;
            this.acceptorCommissionRate = commissionRate;
            // Any minimum below 0.005 is raised to 0.005.
            minimumStake = (0.005 > minStake) ? 0.005 : minStake;
            this.AddBets(betMatches);
        }

        /// <summary>
        /// Combines an existing position with new bets. The chained constructor totals betMatches
        /// from zero, then the existing totals are added on top. The minimum stake passed on is
        /// already floored.
        /// </summary>
        protected RunnerPosition(List<CashoutBet> betMatches, RunnerPosition runnerPosition)
            : this(betMatches, runnerPosition.acceptorCommissionRate, runnerPosition.runnerID, runnerPosition.minimumStake)
        {
            this.stake += runnerPosition.stake;
            this.liability += runnerPosition.liability;
            this.backPayout += runnerPosition.backPayout;
            this.commissionWin += runnerPosition.commissionWin;
            this.commissionLose += runnerPosition.commissionLose;
            this.layPayout += runnerPosition.layPayout;
        }

        protected void AddBets(List<CashoutBet> betMatches)
        {
            foreach (CashoutBet betMatch in betMatches)
            {
                if (betMatch.runnerID == this.runnerID)
                {
                    if (betMatch.betType == BetTypeEnum.Back)
                    {
                        this.stake += betMatch.stake;
                        this.liability += betMatch.getLiabilityGross();
                        this.backPayout += betMatch.getPayoutGross();
                        // Win commission is rate% of the bet's win amount. Lose commission is
                        // rate% of the smaller of stake and win amount, because above price 2 the
                        // win amount exceeds the stake. Example, 10 at 3.0 and rate 5: win 1.0,
                        // lose 0.5.
                        this.commissionWin += (betMatch.getLiabilityGross() * betMatch.commissionRate) / 100;
                        this.commissionLose += ((betMatch.price > 2) ? betMatch.stake : betMatch.getLiabilityGross()) * betMatch.commissionRate / 100;
                    }
                    else
                    {
                        // Lay bets count negative in stake and liability, so those fields hold net
                        // figures. Lose commission is rate% of the stake, and win commission is
                        // rate% of the smaller of stake and liability.
                        this.stake -= betMatch.stake;
                        this.liability -= betMatch.getLiabilityGross();
                        this.layPayout += betMatch.getPayoutGross();
                        this.commissionLose += (betMatch.stake * betMatch.commissionRate) / 100;
                        this.commissionWin += ((betMatch.price > 2) ? betMatch.stake : betMatch.getLiabilityGross()) * betMatch.commissionRate / 100;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the net stake with one opposite bet of size |stake| at the given price: a lay
        /// when the stake is positive, otherwise a back. It combines that bet with the current
        /// totals and returns the resulting back-minus-lay balance.
        /// </summary>
        public double getNetStakePosition(double price)
        {
            CashoutBet CashoutBet = new CashoutBet((this.stake > 0) ? BetTypeEnum.Lay : BetTypeEnum.Back, Math.Abs(this.stake), price, this.runnerID, this.acceptorCommissionRate);
            RunnerPosition runnerPosition = new RunnerPosition(new List<CashoutBet> { CashoutBet }, this);
            return runnerPosition.getBackFinalBalance() - runnerPosition.getLayFinalBalance();
        }

        private class RunnerPositionHedged : RunnerPosition
        {
            /// <summary>
            /// Net result if the runner wins: the net win amount less win commission.
            /// </summary>
            private double getHedgePositionBack()
            {
                return this.liability - this.commissionWin;
            }

            /// <summary>
            /// Net result if the runner loses: back stakes are lost and lay stakes kept, giving
            /// −stake, less lose commission.
            /// </summary>
            private double getHedgePositionLay()
            {
                return (-this.stake) - this.commissionLose;
            }

            /// <summary>
            /// Lower of the two results. For a back of 10 at 3.0 with rate 5, the win case is 19
            /// and the lose case −10.5, so the result is −10.5.
            /// </summary>
            public double getHedgePositionWorst()
            {
                return ((this.getHedgePositionLay() < getHedgePositionBack()) ? this.getHedgePositionLay() : this.getHedgePositionBack());
            }

            /// <summary>
            /// Totals the existing position plus the proposed hedge bets, so the worst outcome
            /// after hedging can be read.
            /// </summary>
            public RunnerPositionHedged(List<CashoutBet> bets, RunnerPosition runnerPosition)
                : base(bets, runnerPosition)
            {

            }
        }

        /// <summary>
        /// A position whose back-minus-lay figure is a stored number rather than one computed from
        /// its totals.
        /// </summary>
        public class RunnerPositionFixed : RunnerPosition
        {
            public double fixedCashoutPosition;
            public override double getCashoutPosition() { return this.fixedCashoutPosition; }
            public RunnerPositionFixed(double position, RunnerPosition runnerPosition) : base(new List<CashoutBet>(), runnerPosition) { fixedCashoutPosition = position; }
            /// <summary>
            /// Adds the bets to the totals but copies the stored figure unchanged, which is why
            /// AdjustForPartialBet must already have moved it.
            /// </summary>
            public RunnerPositionFixed(List<CashoutBet> bets, RunnerPositionFixed runnerPosition) : base(bets, runnerPosition) { fixedCashoutPosition = runnerPosition.fixedCashoutPosition; }
            public override void AdjustForPartialBet(CashoutBet bet)
            {
                List<CashoutBet> bets = new List<CashoutBet>();
                bets.Add(bet);
                // Shifts the stored figure by the bet's own effect on the back-minus-lay balance:
                // the computed balance with the bet minus the one without it. The new object is a
                // plain RunnerPosition, so its getCashoutPosition is the computed one.
                this.fixedCashoutPosition += new RunnerPosition(bets, this).getCashoutPosition() - base.getCashoutPosition();
            }
        }

        public static SingleRunnerCashoutPosition CurrentHedgePosition(RunnerPosition runnerPosition, AvailableAmount backCashoutPrice, AvailableAmount layCashoutPrice)
        {
            // A price of 0 is treated as no price on that side.
            SingleRunnerCashoutPosition cashoutPosition = runnerPosition.GetSingleRunnerHedgeBets(backCashoutPrice.price == 0 ? null : backCashoutPrice, layCashoutPrice.price == 0 ? null : layCashoutPrice);
            cashoutPosition.setValue(new RunnerPositionHedged(cashoutPosition.getBets(), runnerPosition).getHedgePositionWorst());
            return cashoutPosition;
        }

        public static SingleRunnerCashoutPosition CurrentCashoutPosition(RunnerPosition runnerPosition, RunnerAvailableAmounts betPrices)
        {
            // The prices and the position must refer to the same runner; a mismatch throws.
            if (betPrices.getRunnerID() != runnerPosition.getRunnerID())
            {
                throw new Exception("You Dickhead!  You passed me the prices for the wrong runner.");
            }
            // Starts at the best level on each side with the minimum stake enforced. The value is
            // the worst outcome after these per-level bets, computed before they are merged below.
            SingleRunnerCashoutPosition cashoutPosition = runnerPosition.GetSingleRunnerCashoutBets(betPrices, 0, 0, false);
            cashoutPosition.setValue(new RunnerPositionHedged(cashoutPosition.getBets(), runnerPosition).getHedgePositionWorst());

            // Merge seeds. The back starts at price 1e10, so the first back price replaces it; the
            // lay starts at 0, so the first lay price replaces it. Merged backs take the lowest
            // price seen and merged lays the highest, with stakes summed.
            CashoutBet hedgeBack = new CashoutBet(BetTypeEnum.Back, 0, 1e10, runnerPosition.runnerID, runnerPosition.acceptorCommissionRate);
            CashoutBet hedgeLay = new CashoutBet(BetTypeEnum.Lay, 0, 0, runnerPosition.runnerID, runnerPosition.acceptorCommissionRate);
            foreach (CashoutBet cashoutBet in cashoutPosition.getBets())
            {
                if (cashoutBet.betType == BetTypeEnum.Back)
                {
                    hedgeBack.stake += cashoutBet.stake;
                    hedgeBack.price = ((hedgeBack.price < cashoutBet.price) ? hedgeBack.price : cashoutBet.price);
                }
                else
                {
                    hedgeLay.stake += cashoutBet.stake;
                    hedgeLay.price = ((hedgeLay.price > cashoutBet.price) ? hedgeLay.price : cashoutBet.price);
                }
            }
            cashoutPosition.getBets().Clear();
            if (hedgeBack.stake > 0)
            {
                cashoutPosition.getBets().Add(hedgeBack);
            }
            if (hedgeLay.stake > 0)
            {
                cashoutPosition.getBets().Add(hedgeLay);
            }
            // A merged bet under the minimum stake withdraws the cashout. The bets are cleared,
            // the status is set to unavailable, and the value is reset to the worst outcome of the
            // unhedged position. For example, this happens with a minimum of 2 and a merged lay of
            // 1.5.
            if (((hedgeBack.stake > 0) && (hedgeBack.stake < runnerPosition.minimumStake)) || ((hedgeLay.stake > 0) && (hedgeLay.stake < runnerPosition.minimumStake)))
            {
                cashoutPosition.getBets().Clear();
                cashoutPosition.status = CashoutPosition.CashoutStatusEnum.CashoutUnvailable;
                cashoutPosition.setValue(new RunnerPositionHedged(cashoutPosition.getBets(), runnerPosition).getHedgePositionWorst());
            }
            return cashoutPosition;
        }

        /// <summary>
        /// Sizes the hedge against the computed balance rather than the virtual getCashoutPosition,
        /// with the minimum stake enforced.
        /// </summary>
        private SingleRunnerCashoutPosition GetSingleRunnerHedgeBets(AvailableAmount backCashoutPrice, AvailableAmount layCashoutPrice)
        {
            return GetHedgeBets(this.getBackFinalBalance() - this.getLayFinalBalance(), backCashoutPrice, layCashoutPrice, this.minimumStake, this.acceptorCommissionRate, this.runnerID, false);
        }

        /// <summary>
        /// Works recursively. If a level cannot absorb the hedge, each oversized bet is capped at
        /// that level's amount, and the remainder is hedged at the next level with the minimum
        /// stake ignored. Recursion stops when a level suffices, when a side runs out of levels (a
        /// null price gives unavailable), or when the remainder falls under the small thresholds in
        /// GetHedgeBets.
        /// </summary>
        private SingleRunnerCashoutPosition GetSingleRunnerCashoutBets(RunnerAvailableAmounts betPrices, int BackPriceIndex, int LayPriceIndex, bool IgnoreMinimumBet)
        {
            SingleRunnerCashoutPosition cashoutPosition =
                RunnerPosition.GetHedgeBets(
                this.getCashoutPosition(),
                betPrices.orderedBestPricesToBack.Count > BackPriceIndex ? betPrices.orderedBestPricesToBack[BackPriceIndex] : null,
                betPrices.orderedBestPricesToLay.Count > LayPriceIndex ? betPrices.orderedBestPricesToLay[LayPriceIndex] : null,
                this.minimumStake,
                this.acceptorCommissionRate,
                this.runnerID,
                IgnoreMinimumBet
                );

            if (cashoutPosition.status == CashoutPosition.CashoutStatusEnum.PartialCashoutAvailable)
            {
                foreach (CashoutBet CashoutBet in cashoutPosition.getBets())
                {
                    // A back bet exists only when a back price was found at this index, so the
                    // index is in range. The lay check below relies on the same rule.
                    if (CashoutBet.betType == BetTypeEnum.Back && CashoutBet.stake > betPrices.orderedBestPricesToBack[BackPriceIndex].amount)
                    {
                        CashoutBet.stake = betPrices.orderedBestPricesToBack[BackPriceIndex].amount;
                        BackPriceIndex++;
                        // For a fixed position, this moves the stored figure by the capped bet, so
                        // the recursive position sees only what is still unhedged.
                        this.AdjustForPartialBet(CashoutBet);
                    }
                    if (CashoutBet.betType == BetTypeEnum.Lay && CashoutBet.stake > betPrices.orderedBestPricesToLay[LayPriceIndex].amount)
                    {
                        CashoutBet.stake = betPrices.orderedBestPricesToLay[LayPriceIndex].amount;
                        LayPriceIndex++;
                        this.AdjustForPartialBet(CashoutBet);
                    }
                }

                // Keeps the fixed type so the recursion uses the adjusted stored figure. A plain
                // position instead recomputes its balance with the capped bets included.
                SingleRunnerCashoutPosition partialBetCashoutPosition =
                    (this is RunnerPositionFixed) ?
                    new RunnerPositionFixed(cashoutPosition.getBets(), this as RunnerPositionFixed).GetSingleRunnerCashoutBets(betPrices, BackPriceIndex, LayPriceIndex, true)
                    : new RunnerPosition(cashoutPosition.getBets(), this).GetSingleRunnerCashoutBets(betPrices, BackPriceIndex, LayPriceIndex, true);
                // The whole cashout counts as available once the deeper levels cover the rest;
                // otherwise it stays partial.
                if (partialBetCashoutPosition.status == CashoutPosition.CashoutStatusEnum.CashedOut || partialBetCashoutPosition.status == CashoutPosition.CashoutStatusEnum.CashoutAvailable)
                {
                    cashoutPosition.status = CashoutPosition.CashoutStatusEnum.CashoutAvailable;
                }
                cashoutPosition.getBets().AddRange(partialBetCashoutPosition.getBets());
            }
            return cashoutPosition;
        }

        /// <summary>
        /// position is a back-minus-lay balance: a positive one is laid off, and zero or negative
        /// is backed.
        /// </summary>
        private static SingleRunnerCashoutPosition GetHedgeBets(double position, AvailableAmount backCashoutPrice, AvailableAmount layCashoutPrice, double minimumStake, double acceptorCommissionRate, long selectionID, bool ignoreMinimumBet)
        {
            SingleRunnerCashoutPosition cashoutPosition = new SingleRunnerCashoutPosition(CashoutPosition.CashoutStatusEnum.CashoutAvailable);
            CashoutBet betHedge = new CashoutBet((position > 0) ? BetTypeEnum.Lay : BetTypeEnum.Back, 0, 0, selectionID, acceptorCommissionRate);

            // Within half a cent of zero, the position is already level and needs no bets.
            if ((position > -0.005) && (position < 0.005))
            {
                cashoutPosition.status = CashoutPosition.CashoutStatusEnum.CashedOut;
                return cashoutPosition;
            }
            if (position > 0)
            {
                if (layCashoutPrice == null)
                {
                    cashoutPosition.status = CashoutPosition.CashoutStatusEnum.CashoutUnvailable;
                    return cashoutPosition;
                }
                betHedge.price = layCashoutPrice.price;
                // Laying position / price makes the added lay payout equal the position. Example:
                // 29.5 at 2.5 gives 11.8.
                betHedge.stake = position / (layCashoutPrice.price);
                // Below price 2, the stake is multiplied by 1 / (1 − (0.01 − 0.02·(p −
                // 1)/p)·rate), since 100/(100 − 100/p) equals p/(p − 1). Example with p 1.5 and
                // rate 5: (0.01 − 0.00667)·5 = 0.0167, giving a factor of about 1.017.
                if (layCashoutPrice.price < 2)
                {
                    betHedge.stake *=
                            1
                            / (1 -
                                    ((0.01 - 2 / (100 / (100 - 100 / layCashoutPrice.price)) / 100) * acceptorCommissionRate)
                            );
                }
                // The full stake is kept even when the level is too shallow;
                // GetSingleRunnerCashoutBets caps it.
                if (betHedge.stake > layCashoutPrice.amount)
                {
                    cashoutPosition.status = CashoutPosition.CashoutStatusEnum.PartialCashoutAvailable;
                }
            }
            else
            {
                if (backCashoutPrice == null)
                {
                    cashoutPosition.status = CashoutPosition.CashoutStatusEnum.CashoutUnvailable;
                    return cashoutPosition;
                }
                betHedge.price = backCashoutPrice.price;
                // Backing −position / price makes the added back payout equal the shortfall.
                betHedge.stake = (-position) / backCashoutPrice.price;
                // Above price 2, the stake is multiplied by 1 / (1 − (0.01 − 0.02/p)·rate).
                // Example: −12 at 4 with rate 5 gives a stake of 3, a factor of 1/0.975, and about
                // 3.08.
                if (backCashoutPrice.price > 2)
                {
                    betHedge.stake *=
                        1
                        / (1 -
                            ((0.01 - 2 / backCashoutPrice.price / 100) * acceptorCommissionRate)
                          );
                }
                if (betHedge.stake > backCashoutPrice.amount)
                {
                    cashoutPosition.status = CashoutPosition.CashoutStatusEnum.PartialCashoutAvailable;
                }
            }
            // Stakes this small count as already cashed out, with no bets. Example with minimum 2
            // and rate 5: the threshold is 2 × 5/100 × 2.6 = 0.26.
            if ((betHedge.stake < 0.005) || (betHedge.stake < (minimumStake * acceptorCommissionRate / 100 * 2.6)))
            {
                cashoutPosition.status = CashoutPosition.CashoutStatusEnum.CashedOut;
                return cashoutPosition;
            }
            // A hedge under the minimum stake is replaced by a back and a lay, each at least the
            // minimum, whose difference does the hedging. Both prices are needed for this.
            if ((!ignoreMinimumBet) && (betHedge.stake < minimumStake))
            {
                if (layCashoutPrice == null || backCashoutPrice == null)
                {
                    cashoutPosition.status = CashoutPosition.CashoutStatusEnum.CashoutUnvailable;
                    return cashoutPosition;
                }
                CashoutBet betLay = new CashoutBet(BetTypeEnum.Lay, 1000000, layCashoutPrice.price, selectionID, acceptorCommissionRate);
                // Hedging a notional lay of 1,000,000 at the lay price gives the back stake that
                // offsets it. hedgeBets[0].stake / 1,000,000 is therefore the back-to-lay ratio r
                // at these prices. The ratio must be read from betLay.stake before it is
                // reassigned below.
                List<CashoutBet> hedgeBets = new RunnerPosition(new List<CashoutBet> { betLay }, acceptorCommissionRate, selectionID, minimumStake).GetSingleRunnerHedgeBets(backCashoutPrice, layCashoutPrice).getBets();

                CashoutBet betBack = new CashoutBet(BetTypeEnum.Back, 0, backCashoutPrice.price, selectionID, acceptorCommissionRate);
                // A lay hedge lays minimum / r plus the hedge stake against a back of the minimum.
                // A back hedge backs minimum × r plus the hedge stake against a lay of the
                // minimum. Example with rate 0, lay 2.0 and back 2.02: r ≈ 0.990, so a lay hedge
                // of 1 with minimum 2 becomes a lay of 3.02 and a back of 2.
                if (betHedge.betType == BetTypeEnum.Lay)
                {
                    betLay.stake = (minimumStake / (hedgeBets[0].stake / betLay.stake)) + betHedge.stake;
                    betBack.stake = minimumStake;
                }
                else
                {
                    betBack.stake = (minimumStake / (betLay.stake / hedgeBets[0].stake)) + betHedge.stake;
                    betLay.stake = minimumStake;
                }
                // A bet still below the minimum raises both bets by the shortfall, so each reaches
                // the minimum while their difference is kept.
                if (betBack.stake < minimumStake)
                {
                    betLay.stake += Math.Abs(minimumStake - betBack.stake);
                    betBack.stake += Math.Abs(minimumStake - betBack.stake);
                }
                if (betLay.stake < minimumStake)
                {
                    betBack.stake += Math.Abs(minimumStake - betLay.stake);
                    betLay.stake += Math.Abs(minimumStake - betLay.stake);
                }
                cashoutPosition.getBets().Add(betBack);
                cashoutPosition.getBets().Add(betLay);
                return cashoutPosition;
            }
            cashoutPosition.getBets().Add(betHedge);
            return cashoutPosition;
        }

    }
}
