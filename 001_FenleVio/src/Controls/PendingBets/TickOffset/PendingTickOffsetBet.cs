/*
 * Wraps an exchange bet that carries tick-offset options so a pending-bets view can read its
 * display values and switch the offset off. The constructor keeps the bet only as a key, and every
 * member except PendingBetType reads through the private bet property. That property fetches the
 * current bet from the selection's bet manager on each access, so values follow the manager's
 * latest copy rather than the object passed in. When no bet is held or found, members fall back to
 * null, -1, 0 or empty strings, and Cancelled reports true.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using System;

namespace FenleVio.Controls.PendingBets.TickOffset
{
    public class PendingTickOffsetBet
    {
        /// <summary>
        /// The Bet Object the PendingBet Refers to
        /// </summary>
        private CoreDataTypes.Bet bett;
        /// <summary>
        /// Returns null when no bet was given. Otherwise it returns whatever GetBet gives back for
        /// the stored id, which may also be null. Every get repeats the lookup.
        /// </summary>
        private CoreDataTypes.Bet bet
        {
            get
            {
                if (bett != null)
                    return bett.Selection.BetManager.GetBet(bett.BetId);

                return null;
            }
        }

        /// <summary>
        /// The Bet Type
        /// </summary>
        public BetTypeEnum BetType
        {
            get
            {
                if (bet != null && bet.BetType != BetTypeEnum.B)
                    return BetTypeEnum.B;
                else
                    return BetTypeEnum.L;
            }
        }

        /// <summary>
        /// BetId
        /// </summary>
        public long BetId
        {
            get
            {
                // -1 is the value this wrapper uses for "no bet found".
                if (bet != null)
                    return bet.BetId;

                return -1;
            }
        }

        /// <summary>
        /// Market of Bet
        /// </summary>
        public BetfairAPI.DataTypes.MarketKey MarketKey
        {
            get
            {
                // Each missing link in the bet, selection and market chain yields null instead of
                // throwing.
                if (bet != null)
                {
                    if (bet.Selection != null)
                    {
                        if (bet.Selection.Market != null)
                            return bet.Selection.Market.MarketKey;
                        else
                            return null;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// The Market Object
        /// </summary>
        public CoreDataTypes.Market Market
        {
            get
            {
                if (bet != null)
                {
                    if (bet.Selection != null)
                        return bet.Selection.Market;
                    else
                        return null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// If Bet is Cancelled
        /// </summary>
        public bool Cancelled
        {
            get
            {
                // Reports not cancelled only while every condition holds: the bet is found, not
                // cancelled, not fully matched, and has tick-offset options whose Active flag is
                // true. Any failing condition, including a missing bet, counts as cancelled.
                if (bet != null &&
                   bet.Cancelled == false &&
                   bet.FullyMatched == false &&
                   bet.BetToolsOptions != null && bet.BetToolsOptions.TickOffsetOptions != null && bet.BetToolsOptions.TickOffsetOptions.Active.Value == true)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// The Selection of Bet
        /// </summary>
        public CoreDataTypes.Selection Selection
        {
            get
            {
                if (bet != null)
                    return bet.Selection;
                else
                    return null;
            }
        }

        /// <summary>
        /// Price String
        /// </summary>
        public string PriceLabel
        {
            get
            {
                // The price is shown with plain ToString and no currency or tick formatting.
                if (bet != null)
                    return bet.Price.ToString();
                else
                    return "";
            }
        }

        /// <summary>
        /// The Number of Ticks to Offset by
        /// </summary>
        public int Ticks
        {
            get
            {
                // Only an active offset yields a tick count, cast to int. An inactive or absent
                // option shows 0.
                if (bet != null && bet.BetToolsOptions != null && bet.BetToolsOptions.TickOffsetOptions != null && bet.BetToolsOptions.TickOffsetOptions.Active.Value == true)
                    return (int)bet.BetToolsOptions.TickOffsetOptions.ticks.Value;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Stake String
        /// </summary>
        public string StakeLabel
        {
            get
            {
                if (bet != null)
                {
                    // The remaining size is read once, so the NaN and infinity check and the
                    // formatting use the same value.
                    double remainingsize = bet.RemainingSize;

                    // An infinite or NaN size displays as an empty string instead of a formatted
                    // amount.
                    if (double.IsInfinity(remainingsize) == false && double.IsNaN(remainingsize) == false)
                        return CoreDataTypes.TranslationManager.CurrencyDisplay(remainingsize);
                    else
                        return "";
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// Selection Name
        /// </summary>
        public string SelectionLabel
        {
            get
            {
                if (bet != null)
                    return bet.Selection.DisplayName;
                else
                    return "";
            }
        }

        /// <summary>
        /// PendingBetType
        /// </summary>
        public PendingBetTypeEnum PendingBetType
        {
            get
            {
                // A constant that marks this entry as a tick-offset pending bet, whatever the
                // state of the bet.
                return PendingBetTypeEnum.TICK_OFFSET;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bet"></param>
        public PendingTickOffsetBet(CoreDataTypes.Bet bet)
        {
            // Only the reference is kept; no lookup happens until a member is read.
            bett = bet;
        }

        /// <summary>
        /// Clears BetToolsOptions
        /// </summary>
        public void ClearBetToolsOptions()
        {
            // Only the Active flag is switched off, and the options object and tick count stay.
            // After this call, Cancelled reports true and Ticks returns 0.
            if (bet != null && bet.BetToolsOptions != null && bet.BetToolsOptions.TickOffsetOptions != null)
                bet.BetToolsOptions.TickOffsetOptions.Active.Value = false;
        }
    }
}
