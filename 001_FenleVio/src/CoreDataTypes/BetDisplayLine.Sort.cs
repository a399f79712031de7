using System;

using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.CoreDataTypes
{
    public partial class BetDisplayLine
    {
        public partial class BDL_List
        {
            /// <summary>
            /// By selection in display order, then newest match first.
            /// </summary>
            public Int32 MatchedStandardSort(BetDisplayLine x, BetDisplayLine y)
            {
                if (x.Selection != y.Selection)
                {
                    return LayoutManager.SelectionCompare(x.Selection, y.Selection);
                }
                return y.MatchedDate.CompareTo(x.MatchedDate);
            }

            /// <summary>
            /// By selection in display order, then backs before lays, then price, so bets that
            /// consolidate into one line are neighbours.
            /// </summary>
            public Int32 MatchedConsolidatedSort(BetDisplayLine x, BetDisplayLine y)
            {
                if (x.Selection != y.Selection)
                {
                    return LayoutManager.SelectionCompare(x.Selection, y.Selection);
                }
                if (x.BetType != y.BetType)
                {
                    return x.BetType == BetTypeEnum.B ? -1 : 1;
                }
                return x.Price.CompareTo(y.Price);
            }

            /// <summary>
            /// By selection in display order, then backs before lays, so the bets averaged into one
            /// line are neighbours; newest match first within them.
            /// </summary>
            public Int32 MatchedAverageOddsSort(BetDisplayLine x, BetDisplayLine y)
            {
                if (x.Selection != y.Selection)
                {
                    return LayoutManager.SelectionCompare(x.Selection, y.Selection);
                }
                if (x.BetType != y.BetType)
                {
                    return x.BetType == BetTypeEnum.B ? -1 : 1;
                }
                return y.MatchedDate.CompareTo(x.MatchedDate);
            }

            /// <summary>
            /// By selection in display order, then price in the chosen direction.
            /// </summary>
            public Int32 UnmatchedSelectionPriceSort(BetDisplayLine x, BetDisplayLine y)
            {
                if (x.Selection != y.Selection)
                {
                    return LayoutManager.SelectionCompare(x.Selection, y.Selection);
                }
                return UnmatchedSortDirection ? x.Price.CompareTo(y.Price) : y.Price.CompareTo(x.Price);
            }
        }
    }
}
