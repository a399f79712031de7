/*
 * Result types for a cashout calculation: a bet, which may be matched or proposed, and positions
 * that hold bets, a status and a money value. SingleRunnerCashoutPosition stores all three
 * directly. MultiRunnerMultiWinnerCashoutPosition holds several single-runner positions and
 * derives its bets, status and value from them. MultiRunnerSingleWinnerCashoutPosition keeps the
 * derived bets and status but takes a value set from outside.
 */
using System.Collections.Generic;

namespace Cashout
{
    public class CashoutBet
    {
        public BetTypeEnum betType;
        public double
            stake,
            price;
        public long runnerID;
        public double commissionRate;
        /// <summary>
        /// Gross stake × (price − 1), before commission: 10 at 3.0 gives 20. AddBets uses it as a
        /// back bet's win amount and as a lay bet's liability.
        /// </summary>
        public double getLiabilityGross()
        {
            return (stake * (price - 1));
        }

        /// <summary>
        /// Gross stake × price: 10 at 3.0 gives 30. AddBets adds it to backPayout or layPayout
        /// depending on the bet type.
        /// </summary>
        public double getPayoutGross()
        {
            return (stake * price);
        }

        public CashoutBet(BetTypeEnum cashoutBetType, double cashoutStake, double cashoutPrice, long cashoutRunnerID, double cashoutCommissionRate)
        {
            betType = cashoutBetType;
            stake = cashoutStake;
            price = cashoutPrice;
            runnerID = cashoutRunnerID;
            commissionRate = cashoutCommissionRate;
        }
    }

    public abstract class CashoutPosition
    {
        public enum CashoutStatusEnum
        {
            CashoutUnvailable,
            PartialCashoutAvailable,
            CashoutAvailable,
            CashedOut
        }
        public abstract List<CashoutBet> getBets();
        public abstract CashoutStatusEnum getStatus();
        public abstract double getValue();
    }

    public class SingleRunnerCashoutPosition : CashoutPosition
    {
        public CashoutStatusEnum
            status;
        private List<CashoutBet>
            bets = new List<CashoutBet>();
        /// <summary>
        /// Returns the live list, not a copy. CurrentCashoutPosition and GetSingleRunnerCashoutBets
        /// clear it and append to it through this getter.
        /// </summary>
        public override List<CashoutBet> getBets() { return bets; }
        public override CashoutStatusEnum getStatus() { return status; }
        private double value;
        /// <summary>
        /// Holds whatever the constructor or setValue stored, independent of the bets. Callers
        /// store the worst outcome after the bets.
        /// </summary>
        public override double getValue() { return value; }
        public void setValue(double newValue) { value = newValue; }
        public SingleRunnerCashoutPosition(CashoutStatusEnum cashoutStatus) { status = cashoutStatus; }
        public SingleRunnerCashoutPosition(CashoutStatusEnum cashoutStatus, double cashoutValue) : this(cashoutStatus) { value = cashoutValue; }

    }

    public class MultiRunnerMultiWinnerCashoutPosition : CashoutPosition
    {
        private List<SingleRunnerCashoutPosition> RunnerCashoutPositions = new List<SingleRunnerCashoutPosition>();
        /// <summary>
        /// Builds a fresh list on each call, so adding to or clearing the result leaves each runner
        /// position's own list unchanged.
        /// </summary>
        public override List<CashoutBet> getBets()
        {
            List<CashoutBet> result = new List<CashoutBet>();
            foreach (SingleRunnerCashoutPosition singleRunnerPosition in this.RunnerCashoutPositions)
            {
                result.AddRange(singleRunnerPosition.getBets());
            }
            return result;
        }

        /// <summary>
        /// An empty list or all children cashed out gives CashedOut. Otherwise, if every child is
        /// unavailable, the result is unavailable. It is fully available only when no child is
        /// unavailable or partial, and partial in every other case. For example, [CashedOut,
        /// CashoutAvailable] gives CashoutAvailable, while [CashoutUnvailable, CashoutAvailable]
        /// gives PartialCashoutAvailable.
        /// </summary>
        public override CashoutStatusEnum getStatus()
        {
            bool position0Found = false;
            bool automaticCashedOut = true;
            bool automaticFullPartial = true;
            foreach (SingleRunnerCashoutPosition singleRunnerPosition in this.RunnerCashoutPositions)
            {
                if (singleRunnerPosition.getStatus() == CashoutStatusEnum.CashoutUnvailable || singleRunnerPosition.getStatus() == CashoutStatusEnum.PartialCashoutAvailable)
                {
                    automaticFullPartial = false;
                }
                if (singleRunnerPosition.getStatus() != CashoutStatusEnum.CashoutUnvailable)
                {
                    position0Found = true;
                }
                if (singleRunnerPosition.getStatus() != CashoutStatusEnum.CashedOut)
                {
                    automaticCashedOut = false;
                }
            }
            if (automaticCashedOut) return CashoutStatusEnum.CashedOut;
            if (!position0Found) return CashoutStatusEnum.CashoutUnvailable;
            if (automaticFullPartial) return CashoutStatusEnum.CashoutAvailable;
            return CashoutStatusEnum.PartialCashoutAvailable;
        }

        public override double getValue()
        {
            double value = 0;
            foreach (SingleRunnerCashoutPosition singleRunnerPosition in this.RunnerCashoutPositions)
            {
                value += singleRunnerPosition.getValue();
            }
            return value;
        }

        public void addRunnerPosition(SingleRunnerCashoutPosition runnerCashoutPosition)
        {
            this.RunnerCashoutPositions.Add(runnerCashoutPosition);
        }
    }

    /// <summary>
    /// Replaces the summed value with one stored by the caller. MarketPositionHedged stores the
    /// lowest outcome across all winners after hedging.
    /// </summary>
    public class MultiRunnerSingleWinnerCashoutPosition : MultiRunnerMultiWinnerCashoutPosition
    {
        public double value;
        public override double getValue() { return value; }
        public void setValue(double newValue) { value = newValue; }
    }
}
