/*
 * Keeps the matched part of a bet, filled either from an exchange Match record or from an MUBet,
 * and works out its stop-loss price. Update and Changed let a caller find out whether either
 * source carries new values. The stop-loss methods walk the market's price ladder from a base
 * price by the configured tick counts, in opposite directions for backs and lays.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;
using DB_To_XML_Converter;
using System;

namespace FenleVio.CoreDataTypes
{
	public class Match
	{
		public BetStatusEnum m_betStatus;
		public DateTime m_matchedDate;
		public Double m_priceMatched;
		public Double m_profitLoss;
		public DateTime m_settledDate;
		public Double m_sizeMatched;
		public Int64 m_transactionId;
		public DateTime m_voidedDate;
        /// <summary>
        /// A value of 0 means no best traded price is recorded, which turns off trailing in
        /// StopLossBasePrice.
        /// </summary>
        public Double BestTradedSinceMatch = 0;
        public int CustomStopLossTicks = 0;

		/// <summary>
		/// Only the transaction id is set directly here; Update copies everything else.
		/// </summary>
		public Match(BetfairAPI.Betfair.Sports.Exchange.Match match, Bet bet)
		{
			m_transactionId = match.transactionId;
            CustomStopLossTicks = bet.CustomStopLossTicks;
            Update(match);
		}

		/// <summary>
		/// Profit is worked out as price * size - size, so 3.0 and 10 give 20. A missing matched
		/// date becomes the DateTime default.
		/// </summary>
		public Match(MUBet match, int customStopLossTicks)
		{
			m_betStatus = match.betStatus;
			m_matchedDate = match.matchedDate.GetValueOrDefault();
			m_priceMatched = match.price;
			m_profitLoss = match.price * match.size - match.size;
			m_sizeMatched = match.size;
			m_transactionId = match.transactionId;
            CustomStopLossTicks = customStopLossTicks;
        }

        /// <summary>
        /// Size and profit are compared rounded to two places, so 10.004 and 10.0 count as equal.
        /// The matched date is compared as a nullable value, so an MUBet without one always reports
        /// a change.
        /// </summary>
        public Boolean Changed(MUBet match)
		{
			return (m_betStatus != match.betStatus ||
						m_matchedDate != match.matchedDate ||
						m_priceMatched != match.price ||
						Math.Round(m_profitLoss, 2) != Math.Round(match.price * match.size - match.size, 2) ||
						Math.Round(m_sizeMatched, 2) != Math.Round(match.size, 2) ||
						m_transactionId != match.transactionId
					);
        }

		/// <summary>
		/// Returns 1 and copies every field if any of them differs, otherwise 0; the transaction id
		/// is not compared or copied.
		/// </summary>
		public int Update(BetfairAPI.Betfair.Sports.Exchange.Match match)
		{
			int retValue = 0;

			if (m_betStatus != match.betStatus ||
				m_matchedDate != match.matchedDate ||
				m_priceMatched != match.priceMatched ||
				m_profitLoss != match.profitLoss ||
				m_settledDate != match.settledDate ||
				m_sizeMatched != match.sizeMatched ||
				m_voidedDate != match.voidedDate )
			{

				m_betStatus = match.betStatus;
				m_matchedDate = match.matchedDate;
				m_priceMatched = match.priceMatched;
				m_profitLoss = match.profitLoss;
				m_settledDate = match.settledDate;
				m_sizeMatched = match.sizeMatched;
				m_voidedDate = match.voidedDate;

				retValue = 1;
			}
			return retValue;
		}

		public Double StopLossBasePrice(Bet Bet)
		{ 
			// With trailing on, and a recorded best traded price that differs from the matched
			// price, starts at the ladder price nearest that best price and moves one tick
			// further: up for a back, down for a lay. Otherwise it uses the ladder price nearest
			// the matched price.
			if (ApplicationOptionsManager.BetToolsOptions.StopLossOptions.Trailing == true && BestTradedSinceMatch != m_priceMatched && BestTradedSinceMatch != 0)
			{
				Double np = Bet.Selection.Market.OddsManager.StopLossNearestPrice(BestTradedSinceMatch, Bet.BetType, true);
				if (Bet.BetType == BetTypeEnum.B)
				{
					return Bet.Selection.Market.OddsManager.NextIncrement(np);
				}
				else
				{
					return Bet.Selection.Market.OddsManager.PreviousIncrement(np);
				}
			} else
			{
				return Bet.Selection.Market.OddsManager.StopLossNearestPrice(m_priceMatched, Bet.BetType, true);
			}
		}

		private Double StopLossActualPrice(Bet Bet, int ticks)
		{
			Double price = StopLossBasePrice(Bet);
			// Zero or negative ticks leave the base price unchanged.
			for (int v = 0; v < ticks; v++)
			{
				if (Bet.BetType == BetTypeEnum.B)
				{
					price = Bet.Selection.Market.OddsManager.NextIncrement(price);
				}
				else
				{
					price = Bet.Selection.Market.OddsManager.PreviousIncrement(price);
				}
			}
			return price;
		}

		/// <summary>
		/// bet stop price
		/// </summary>
		public Double StopLossActualPrice(Bet Bet)
		{
            // The selection's StopLossTicks move the price up for a back and down for a lay.
            // CustomStopLossTicks then steps the other way when positive and the same way when
            // negative; for example, a back with 3 and 1 takes three NextIncrement steps and then
            // one PreviousIncrement step.
            Double price = StopLossActualPrice(Bet, Bet.Selection.SelectionToolsSettings.StopLossTicks);
            if (CustomStopLossTicks != 0)
            {
                for (int ctr = 0; ctr < Math.Abs(CustomStopLossTicks); ctr++)
                {
                    if ((Bet.BetType == BetTypeEnum.B  && CustomStopLossTicks > 0) ||
                        (Bet.BetType == BetTypeEnum.L && CustomStopLossTicks < 0))
                    {
                        price = Bet.Selection.Market.OddsManager.PreviousIncrement(price);
                    }
                    else
                    {
                        price = Bet.Selection.Market.OddsManager.NextIncrement(price);
                    }
                }
            }
            return price;
		}
	}
}
