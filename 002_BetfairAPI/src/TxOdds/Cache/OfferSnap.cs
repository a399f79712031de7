using System;

namespace BetfairAPI.TxOdds.Cache
{
    /// <summary>
    /// Read-only view of one bookmaker offer; setters are internal, so values are filled only
    /// inside this assembly. The odds O1 to O4 are decimal, so prices keep their exact digits
    /// instead of binary floating-point approximations.
    /// </summary>
    public class OfferSnap
    {
        /// <summary>
        /// Offer ID
        /// </summary>
        public long ID { get; internal set; }

        /// <summary>
        /// Contains bookmaker trader offer id (BTO-ID) and source-provided offer id (SPO-ID)
        /// </summary>
        public string BmoId { get; internal set; }

        /// <summary>
        /// Flags are used to notify the client that some manual updates have been performed on the match offers (see Flags chapter for more details)
        /// <para>FlagName:Value , FlagName:Value</para>
        /// <para>[Outright], [WDW], [AH], [OU], [WWay], [SCORE(H-A,Side)], [H:A], [CS], [EH(H-A,Side)], [EHC], [EOgH(H-A,Side)], [EOgHC], [O/U(H-A,Side)]</para>
        /// <para>[HoG:X], [AoG:X], [hOg], [hOgC], [ouHg], [ouHgC], [ouAg], [ouAgC], [Dismissal], [DismissalC], [aOg], [aOgC], [ab:1|0], [base:x]</para>
        /// <para>Each flag can be updated individually. For example when updating [AH] – multiplier–> “1|0” -1 zero means that this flag has not affected the way we calculate the offers but was set by Traders by hand</para>
        /// <para>avgCalculationWorks – means we had source for average profit %(percentage), but not bookmaker profit (might be shown few seconds later)</para>
        /// </summary>
        public string Flags { get; internal set; }

        /// <summary>
        /// Last date-time when the offer has been updated
        /// </summary>
        public DateTime LastUpdated { get; internal set; }

        /// <summary>
        /// Market key/name
        /// </summary>
        public string N { get; internal set; }

        /// <summary>
        ///  Market type ID
        /// </summary>
        public long OddsType { get; internal set; }

        /// <summary>
        /// Describe market type, e.g. “Over/Under 3.5”, “Asian Handicap: Neco Williams (7) -1:00″
        /// </summary>
        public string OddsTypeName { get; internal set; }

        /// <summary>
        /// Odd 1
        /// </summary>
        public decimal O1 { get; internal set; }

        /// <summary>
        /// Odd 2
        /// </summary>
        public decimal O2 { get; internal set; }

        /// <summary>
        /// Odd 3
        /// </summary>
        public decimal O3 { get; internal set; }

        /// <summary>
        /// Odd 4
        /// </summary>
        public decimal O4 { get; internal set; }

        public string MarketKey { get; internal set; }

        /// <summary>
        /// Returns 1 for every offer; OddsType and Flags are not consulted.
        /// </summary>
        public int getNumberOfWinners()
        {
            return 1;
        }
    }
}
