/*
 * Holds a bet until its selection's market turns ACTIVE, then submits it once through
 * Ladder.SubmitBet. The constructor subscribes to the static market-status and ladder submit
 * events. The submit handlers inspect this bet's own stored request; on an error, or on a success
 * matching its bet id, they call ClearBet and raise PendingBetsChanged. ClearBet nulls the
 * selection, which is what Cancelled reports, and removes every handler, so a cleared bet is not
 * submitted.
 */
using System;
using FenleVio.CoreDataTypes;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPIImplementations;
using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls.PendingBets.SuspendedMarket
{
    public class SuspendedMarketBet
    {
        private double price;
        private double amount;
        private bool useOptions;
        private bool menuBet;
        private bool isHedgedBet;
        private Selection selection;
        /// <summary>
        /// Stays null until the bet is submitted. Once it is set, PlaceBet will not submit again,
        /// even if the market goes ACTIVE several times.
        /// </summary>
        private PlaceBet placeBet = null;
        private BetTypeEnum betType;

        public string SelectionLabel
        {
            get
            {
                if (selection != null)
                {
                    return selection.DisplayName;
                }
                else
                {
                    return "";
                }
            }
        }
        public string PriceLabel { get { return price.ToString(); } }
        public string StakeLabel { get { return amount.ToString(); } }
        public BetTypeEnum BetType { get { return betType; } }
        public MarketKey MarketKey
        {
            get
            {
                if (selection != null)
                {
                    if (selection.Market != null)
                    {
                        return selection.Market.MarketKey;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                } 
            }
        }

        /// <summary>
        /// selection is set to null only by ClearBet, so this is true once the bet is cleared, or
        /// when it was constructed with a null selection.
        /// </summary>
        public bool Cancelled { get { if (selection != null) { return false; } return true; } }

        public SuspendedMarketBet(double price, double amount, BetTypeEnum betType, bool useOptions, bool menuBet, bool isHedgedBet, Selection selection)
        {
            this.price = price;
            this.amount = amount;
            this.betType = betType;
            this.useOptions = useOptions;
            this.menuBet = menuBet;
            this.isHedgedBet = isHedgedBet;
            this.selection = selection;
            // These are static events, so the handlers receive every market's status changes and
            // every ladder submission until ClearBet removes them.
            Market.StatusChanged.EventHandlers += OnMarketStatusChanged;
            Ladder.SubmitBetError.EventHandlers += OnSubmitBetError;
            Ladder.SubmitBetSuccess.EventHandlers += OnSubmitBetSuccess;
        }

        private void OnMarketStatusChanged(Market market)
        {
            // Markets are matched when MarketKey.CompareTo returns 0. Any status other than ACTIVE
            // is ignored.
            if ((selection != null) && (selection.Market != null) && (selection.Market.MarketKey.CompareTo(market.MarketKey) == 0) && (market.MarketStatus == BetfairAPI.MarketStatusEnum.ACTIVE))
            {
                PlaceBet();
            }
        }

        private void PlaceBet()
        {
            if (placeBet == null && !Cancelled)
            {
                placeBet = Ladder.SubmitBet(price, amount, betType, useOptions, menuBet, isHedgedBet, selection, PlaceBetSource.SUSPENDED_MARKET_BET);
            }
        }
        /// <summary>
        /// Stops this bet from being placed
        /// </summary>
        public void ClearBet()
        {
            selection = null;
            Market.StatusChanged.EventHandlers -= OnMarketStatusChanged;
            Ladder.SubmitBetError.EventHandlers -= OnSubmitBetError;
            Ladder.SubmitBetSuccess.EventHandlers -= OnSubmitBetSuccess;
        }

        private void OnSubmitBetError(BetfairAPITask task)
        {
            // The error is checked through this bet's own stored request rather than the task that
            // raised the event.
            if (task.GetType() == typeof(PlaceBet))
            {
                PlaceBet pb = (PlaceBet)task;
                // A null Response means this bet's own request has not been answered yet, so the
                // event is ignored.
                if (placeBet != null && placeBet.Response != null)
                {
                    if (placeBet.Response.errorCode != PlaceBetsErrorEnum.OK)
                    {
                        string e = pb.Error;
                        // A rejected bet is not sent again; it is cleared and the pending bets
                        // list is told to refresh.
                        ClearBet();
                        FenleVio.Controls.PendingBets.PendingBetsControlObjects.PendingBetsControl.PendingBetsChanged.TriggerEvent();
                    }
                }
            }
        }

        private void OnSubmitBetSuccess(BetfairAPITask task)
        {
            // An exact type match is required, so a task whose type derives from PlaceBet is
            // ignored.
            if (task.GetType() == typeof(PlaceBet))
            {
                PlaceBet pb = (PlaceBet)task;
                if (placeBet != null && placeBet.Response != null)
                {
                    // The bet id check stops a success for another bet's task from clearing this
                    // one.
                    if (placeBet.Response.errorCode == PlaceBetsErrorEnum.OK && pb.BetId == placeBet.BetId)
                    {
                        ClearBet();
                        FenleVio.Controls.PendingBets.PendingBetsControlObjects.PendingBetsControl.PendingBetsChanged.TriggerEvent();
                    }
                }
            }
        }
    }
}
