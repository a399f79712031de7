/*
 * Builds per-selection profit-and-loss figures for standard, place and accumulator markets, and
 * prepares lists of matched and unmatched bet lines for display. Each PL class creates one
 * ProfitLossInfoLine per selection in Info when it is constructed. The Process overrides then take
 * matched bets, unmatched bets and the bet being entered in a PlaceBetControl, and add or subtract
 * stake, liability and optional commission on each line. GetDisplayData turns Info into rows keyed
 * by display order. BetDisplayLine holds one bet's values, and its nested BDL_List sorts itself in
 * place and then returns filtered, grouped or averaged lists for the bet controls.
 */
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenleVio.CoreDataTypes
{
	/// <summary>
	/// Profit and loss for a market where one selection wins: a bet on one selection moves the
	/// figure of every selection, by its liability on its own selection and by its stake on all the
	/// others.
	/// </summary>
	public class StandardMarketPLInfo : PLDisplayInfo
	{
		/// <summary>
		/// Creates one line per selection in Market.Selections, keyed by selection id, so each
		/// selection has a line for the Process methods to update.
		/// </summary>
		internal StandardMarketPLInfo(Market market)
			: base(market)
		{
			foreach (Selection selection in Market.Selections)
			{
				Info.Add(new ProfitLossInfoKey(selection.SelectionKey.SelectionId), new ProfitLossInfoLine(selection));
			}
		}

		/// <summary>
		/// For one matched bet and one selection line: if that line's selection wins, a back on it
		/// gains its liability (10 at 3.0 gives +20) and a lay on it loses the same amount; on any
		/// other selection's line a back loses its stake (-10) and a lay keeps it (+10).
		/// </summary>
		protected override void ProcessMatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
		{
			if (betline.Selection == displayLine.Value.Selection)
			{
				if (betline.BetType == BetTypeEnum.B)
				{
					displayLine.Value.ProfitLoss += betline.Liability;
				}
				else
				{
					displayLine.Value.ProfitLoss -= betline.Liability;
				}
			}
			else
			{
				if (betline.BetType == BetTypeEnum.B)
				{
					displayLine.Value.ProfitLoss -= betline.Stake;
				}
				else
				{
					displayLine.Value.ProfitLoss += betline.Stake;
				}
			}
			// When commission is applied, each line is reduced by the rate times an amount. On the
			// bet's own selection that amount is the liability for a back and the stake for a lay.
			// On other selections it is the smaller of stake and liability, because Liability =
			// Stake * (Price - 1) is at least the stake from price 2.0 up. Example at rate 0.05:
			// stake 10 at 1.5 has liability 5, so other lines lose 0.25.
			if (ApplyMatchbookStandardCommission)
			{
				double cr = Market.MatckbookStandardCommissionRate;
				if (betline.Selection == displayLine.Value.Selection)
				{
					if (betline.BetType == BetTypeEnum.B)
					{
						displayLine.Value.ProfitLoss -= betline.Liability * cr;
					}
					else
					{
						displayLine.Value.ProfitLoss -= betline.Stake * cr;
					}
				}
				else
				{
					if (betline.Price >= 2.0)
					{
						displayLine.Value.ProfitLoss -= betline.Stake * cr;
					}
					else
					{
						displayLine.Value.ProfitLoss -= betline.Liability * cr;
					}
				}
			}
		}

		/// <summary>
		/// Unmatched bets only lower WorstCase, and only where the bet would lose if matched: a lay
		/// costs its liability on its own selection, and a back costs its stake on every other
		/// selection. Outcomes that would gain are left out.
		/// </summary>
		protected override void ProcessUnmatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
		{
			if (betline.Selection == displayLine.Value.Selection)
			{
				if (betline.BetType == BetTypeEnum.L)
				{
					displayLine.Value.WorstCase -= betline.Liability;
				}
			}
			else
			{
				if (betline.BetType == BetTypeEnum.B)
				{
					displayLine.Value.WorstCase -= betline.Stake;
				}
			}
			// Commission here uses the stake for a lay on its own selection, nothing for a back on
			// its own selection, and on other selections the same price-based stake-or-liability
			// choice as for matched bets.
			if (ApplyMatchbookStandardCommission)
			{
				double cr = Market.MatckbookStandardCommissionRate;
				if (betline.Selection == displayLine.Value.Selection)
				{
					if (betline.BetType == BetTypeEnum.L)
					{
						displayLine.Value.WorstCase -= betline.Stake * cr;
					}
				}
				else
				{
					if (betline.Price >= 2.0)
					{
						displayLine.Value.WorstCase -= betline.Stake * cr;
					}
					else
					{
						displayLine.Value.WorstCase -= betline.Liability * cr;
					}
				}
			}
		}

		/// <summary>
		/// Uses the matched-bet rules for the bet being entered, but writes to the If fields so the
		/// current and what-if figures stay separate. ProfitLossIf takes both gains and losses,
		/// while WorstCaseIf takes only the losing side.
		/// </summary>
		protected override void ProcessPlaceBet(Controls.PlaceBetControl ctrl, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
		{
			if (ctrl.Selection == displayLine.Value.Selection)
			{
				if (ctrl.BetType == BetTypeEnum.B)
				{
					displayLine.Value.ProfitLossIf += ctrl.Liability;
				}
				else
				{
					displayLine.Value.ProfitLossIf -= ctrl.Liability;
					displayLine.Value.WorstCaseIf -= ctrl.Liability;
				}
			}
			else
			{
				if (ctrl.BetType == BetTypeEnum.B)
				{
					displayLine.Value.ProfitLossIf -= ctrl.Stake;
					displayLine.Value.WorstCaseIf -= ctrl.Stake;
				}
				else
				{
					displayLine.Value.ProfitLossIf += ctrl.Stake;
				}
			}
			// Commission on the entry follows the matched-bet rules; WorstCaseIf is lowered as
			// well, except for a back on its own selection.
			if (ApplyMatchbookStandardCommission)
			{
				double cr = Market.MatckbookStandardCommissionRate;
				if (ctrl.Selection == displayLine.Value.Selection)
				{
					if (ctrl.BetType == BetTypeEnum.B)
					{
						displayLine.Value.ProfitLossIf -= ctrl.Liability * cr;
					}
					else
					{
						displayLine.Value.ProfitLossIf -= ctrl.Stake * cr;
						displayLine.Value.WorstCaseIf -= ctrl.Stake * cr;
					}
				}
				else
				{
					if (ctrl.Price >= 2.0)
					{
						displayLine.Value.ProfitLossIf -= ctrl.Stake * cr;
						displayLine.Value.WorstCaseIf -= ctrl.Stake * cr;
					}
					else
					{
						displayLine.Value.ProfitLossIf -= ctrl.Liability * cr;
						displayLine.Value.WorstCaseIf -= ctrl.Liability * cr;
					}
				}
			}
		}

		/// <summary>
		/// Returns the translated Selection header whatever Inverse is.
		/// </summary>
		public override string SelectionHeader(BOOL Inverse)
		{
			return TranslationManager.Translate("Table Column Header", "Selection");
		}

		/// <summary>
		/// Rebuilds List from Info. It clears List first and leaves it empty when IsEmpty.
		/// Otherwise it adds a row for every selection, or only LayoutManager.Selection when
		/// SingleSelectionOnly is set.
		/// </summary>
		public override void GetDisplayData(SortedList<double, Controls.ProfitLossControl.DisplayLine> List, BOOL Inverse, BOOL Summarise, Controls.LayoutManager LayoutManager)
		{
			try
			{
				List.Clear();
				if (IsEmpty)
				{
					return;
				}

				List<Selection> Selections = Market.selectionDisplayManager.Selections;
				foreach (var value in Info)
				{
					if (LayoutManager.SingleSelectionOnly == false || LayoutManager.Selection == value.Value.Selection)
					{
						String selectionName = value.Value.Selection.DisplayName;
						// With the ShowSaddleColth option on and silks present, the name gets the
						// saddle cloth text and a space in front.
						if (ApplicationOptionsManager.ApplicationOptions.ShowSaddleColth == true && value.Value.Selection.RacingSilks != null)
						{
							selectionName = value.Value.Selection.RacingSilks.SaddleClothDisplay  + " " + selectionName;
						}
						// The key is the selection's position in the display manager's list, so
						// rows come out in display order. A selection missing from that list gets
						// -1; a second such selection would repeat that key and make Add throw,
						// which goes to the catch below.
						List.Add(Selections.IndexOf(value.Value.Selection), new Controls.ProfitLossControl.DisplayLine(selectionName, value.Value));
					}
				}
			}
			catch (Exception e)
			{
				// The exception is logged and not rethrown, so List may be left partly filled.
				ErrorManager.LogException(this, "GetDisplayData(SortedList<double, ProfitLossControl.DisplayLine> List, BOOL Inverse, BOOL Summarise, LayoutManager LayoutManager)", e);
			}
		}
	}

	/// <summary>
	/// Profit and loss where each selection is settled on its own. The main fields hold the figure
	/// if that selection wins and the Lose fields the figure if it loses. Bets on other selections
	/// leave a line unchanged, and these overrides apply no commission.
	/// </summary>
	public class PlaceMarketPLInfo : StandardMarketPLInfo
	{
		internal PlaceMarketPLInfo(Market market)
			: base(market)
		{
		}

		/// <summary>
		/// A back of 10 at 3.0 gives +20 if the selection wins and -10 if it loses; a lay gives the
		/// same amounts with opposite signs.
		/// </summary>
		protected override void ProcessMatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
		{
			if (betline.Selection == displayLine.Value.Selection)
			{
				if (betline.BetType == BetTypeEnum.B)
				{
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

		/// <summary>
		/// Only the worst cases change here: a back costs its stake in the losing case, and a lay
		/// costs its liability in the winning case.
		/// </summary>
		protected override void ProcessUnmatchedBet(BetDisplayLine betline, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
		{
			if (betline.Selection == displayLine.Value.Selection)
			{
				if (betline.BetType == BetTypeEnum.B)
				{
					displayLine.Value.WorstCaseLose -= betline.Stake;
				}
				else
				{
					displayLine.Value.WorstCase -= betline.Liability;
				}
			}
		}

		/// <summary>
		/// The bet being entered updates the If fields the same way. WorstCaseIf and
		/// WorstCaseLoseIf take only the losing side of a lay or a back.
		/// </summary>
		protected override void ProcessPlaceBet(Controls.PlaceBetControl ctrl, KeyValuePair<ProfitLossInfoKey, ProfitLossInfoLine> displayLine)
		{
			if (ctrl.Selection == displayLine.Value.Selection)
			{
				if (ctrl.BetType == BetTypeEnum.B)
				{
					displayLine.Value.ProfitLossIf += ctrl.Liability;
					displayLine.Value.ProfitLossLoseIf -= ctrl.Stake;
					displayLine.Value.WorstCaseLoseIf -= ctrl.Stake;
				}
				else
				{
					displayLine.Value.ProfitLossIf -= ctrl.Liability;
					displayLine.Value.ProfitLossLoseIf += ctrl.Stake;
					displayLine.Value.WorstCaseIf -= ctrl.Liability;
				}
			}
		}

		/// <summary>
		/// This version has no try/catch, so an exception such as a repeated key reaches the
		/// caller.
		/// </summary>
		public override void GetDisplayData(SortedList<double, Controls.ProfitLossControl.DisplayLine> List, BOOL Inverse, BOOL Summarise, Controls.LayoutManager LayoutManager)
		{
			List.Clear();
			if (IsEmpty)
			{
				return;
			}
			List<Selection> Selections = Market.selectionDisplayManager.Selections;
			foreach (var value in Info)
			{
				if (LayoutManager.SingleSelectionOnly == false || LayoutManager.Selection == value.Value.Selection)
				{
					String selectionName = value.Value.Selection.DisplayName;
					if (ApplicationOptionsManager.ApplicationOptions.ShowSaddleColth == true && value.Value.Selection.RacingSilks != null)
					{
						selectionName = value.Value.Selection.RacingSilks.SaddleClothDisplay + " " + selectionName;
					}
					// Each selection gets two rows: the win row at twice the display index and an
					// unnamed lose row just after it. For example, index 3 gives keys 6 and 7, so
					// each pair stays together and in display order.
					List.Add(Selections.IndexOf(value.Value.Selection) * 2, new Controls.ProfitLossControl.DisplayLine(selectionName, value.Value));
					// The lose row copies the four Lose figures into the usual fields, so it is
					// shown like any other row.
					Controls.ProfitLossControl.DisplayLine line = new Controls.ProfitLossControl.DisplayLine("");
					line.ProfitLoss = value.Value.ProfitLossLose;
					line.ProfitLossIf = value.Value.ProfitLossLoseIf;
					line.WorstCase = value.Value.WorstCaseLose;
					line.WorstCaseIf = value.Value.WorstCaseLoseIf;
					List.Add(Selections.IndexOf(value.Value.Selection) * 2 + 1, line);
				}
			}
		}
	}

	/// <summary>
	/// Accumulator markets use the place-market rules unchanged.
	/// </summary>
	public class AccumMarketPLInfo : PlaceMarketPLInfo
	{
		internal AccumMarketPLInfo(Market market)
			: base(market)
		{
		}
	}

	/// <summary>
	/// A line of display information for the Matched and Unmatched Bets Controls.
	/// </summary>
	public partial class BetDisplayLine
	{
		#region Dependants
		/// <summary>
		/// The amount a back wins or a lay risks: stake 10 at price 3.0 gives 20, and price 1.0
		/// gives 0.
		/// </summary>
		public double Liability
		{
			get { return Stake * Price - Stake; }
		}

        public string Key { get { return BetId.ToString(); } }
        #endregion
        #region Primitives
        public readonly String SelectionName;
		/// <summary>
		/// Price and Stake are writable so that grouped copies in BDL_List can add up stake and
		/// average the price.
		/// </summary>
		public Double Price;
		public Double Stake;
		public readonly BetTypeEnum BetType;
		public readonly DateTime MatchedDate;
		public readonly DateTime PlacedDate;
		public readonly long BetId;
		/// <summary>
		/// IsSummary marks the total row from average-odds grouping; the two Show flags are
		/// rewritten by BDL_List each time it builds a list.
		/// </summary>
		public bool IsSummary = false;
		public bool ShowSelectionName = false;
		public bool ShowBetInfo = false;
        #endregion
        #region References
        public readonly Selection Selection;
        public BetPersistenceTypeEnum BetPersistenceType;
        /// <summary>
        /// Null on the grouped and summary copies that BDL_List makes.
        /// </summary>
        public readonly Bet Bet;
        #endregion

        public BetDisplayLine(Selection selection, String selectionName, Double price, double stake, BetTypeEnum betType, DateTime matchedDate, long bet_id
			, DateTime placedDate, BetPersistenceTypeEnum betPersistenceType
            , Bet bet)
		{
            Selection = selection;
            SelectionName = selectionName;
			Price = price;
			Stake = stake;
			BetType = betType;
			MatchedDate = matchedDate;
			PlacedDate = placedDate;
			BetId = bet_id;
			BetPersistenceType = betPersistenceType;
            Bet = bet;
        }

		/// <summary>
		/// Compares field by field, but PlacedDate and Bet are left out, so lines that differ only
		/// in those count as equal.
		/// </summary>
		public Boolean Equals(BetDisplayLine bdl)
		{
			return (Selection == bdl.Selection
				&& SelectionName == bdl.SelectionName 
				&& Price == bdl.Price 
				&& Stake == bdl.Stake 
				&& BetType == bdl.BetType 
				&& MatchedDate == bdl.MatchedDate 
				&& BetId == bdl.BetId 
				&& IsSummary == bdl.IsSummary 
				&& ShowSelectionName == bdl.ShowSelectionName 
				&& ShowBetInfo == bdl.ShowBetInfo 
				&& BetPersistenceType == bdl.BetPersistenceType
				);
		}

		public String BetInfo()
		{
			return BetId.ToString();
		}

		/// <summary>
		/// Converts to local time and formats it as 24-hour time, two spaces, then day, abbreviated
		/// month and two-digit year; PlacedDateDisplay does the same.
		/// </summary>
		public String MatchedDateDisplay()
		{
			return MatchedDate.ToLocalTime().ToString("HH:mm  dd-MMM-yy");
		}

		public String PlacedDateDisplay()
		{
			return PlacedDate.ToLocalTime().ToString("HH:mm  dd-MMM-yy");
		}

        public partial class BDL_List : List<BetDisplayLine>
        {
            /// <summary>
            /// Set by the unmatched Sort and read by the unmatched comparisons; true puts the
            /// oldest placed date first.
            /// </summary>
            Boolean UnmatchedSortDirection;
            /// <summary>
            /// Supplies SelectionCompare for ordering and tie-breaks, and is passed to every list
            /// this class builds.
            /// </summary>
            public SelectionDisplayManager LayoutManager;

            #region Sort
            /// <summary>
            /// Sorts this list in place by the matched display mode; a mode with no branch here
            /// leaves the order as it was.
            /// </summary>
            private void Sort(Controls.MatchedBetsControl.MatchedBetDisplayOptions options)
            {
                if (options.MatchedBetDisplay == Controls.MatchedBetsControl.MatchedBetDisplayEnum.Matched_Date)
                {
                    Sort(MatchedDateSort);
                }
                if (options.MatchedBetDisplay == Controls.MatchedBetsControl.MatchedBetDisplayEnum.Standard)
                {
                    Sort(MatchedStandardSort);
                }
                if (options.MatchedBetDisplay == Controls.MatchedBetsControl.MatchedBetDisplayEnum.Consolidated)
                {
                    Sort(MatchedConsolidatedSort);
                }
                if (options.MatchedBetDisplay == Controls.MatchedBetsControl.MatchedBetDisplayEnum.Average_Odds)
                {
                    Sort(MatchedAverageOddsSort);
                }
            }

            /// <summary>
            /// Puts the newest matched date first, because y is compared to x.
            /// </summary>
            public Int32 MatchedDateSort(BetDisplayLine x, BetDisplayLine y)
            {
                return y.MatchedDate.CompareTo(x.MatchedDate);
            }

            private void Sort(Controls.UnmatchedSPBetsControl.UnmatchedSPBetDisplayOptions options)
            {
                // The direction is stored before sorting because the comparisons read it on every
                // call.
                UnmatchedSortDirection = options.SortDirection.Value;
                if (options.SortType == Controls.UnmatchedSPBetsControl.UnmatchedBetDisplayEnum.Date_Placed)
                {
                    Sort(UnmatchedDatePlacedSort);
                }
                if (options.SortType == Controls.UnmatchedSPBetsControl.UnmatchedBetDisplayEnum.Selection__Date_Placed)
                {
                    Sort(UnmatchedSelectionDatePlacedSort);
                }
                if (options.SortType == Controls.UnmatchedSPBetsControl.UnmatchedBetDisplayEnum.Selection__Price)
                {
                    Sort(UnmatchedSelectionPriceSort);
                }
            }

            // -1 if x is less than y
            public Int32 UnmatchedDatePlacedSort(BetDisplayLine x, BetDisplayLine y)
            {
                // Placed date decides the order first; bets with equal dates fall back to the
                // selection order from LayoutManager.
                if (x.PlacedDate != y.PlacedDate)
                {
                    if (UnmatchedSortDirection)
                    {
                        return x.PlacedDate.CompareTo(y.PlacedDate);
                    }
                    else
                    {
                        return y.PlacedDate.CompareTo(x.PlacedDate);
                    }
                }
                else
                {
                    return LayoutManager.SelectionCompare(x.Selection, y.Selection);
                }
            }

            /// <summary>
            /// Selection order comes first, then placed date in the stored direction, so each
            /// selection's bets stay together.
            /// </summary>
            public Int32 UnmatchedSelectionDatePlacedSort(BetDisplayLine x, BetDisplayLine y)
            {
                if (x.Selection != y.Selection)
                {
                    return LayoutManager.SelectionCompare(x.Selection, y.Selection);
                }
                else
                {
                    if (UnmatchedSortDirection)
                    {
                        return x.PlacedDate.CompareTo(y.PlacedDate);
                    }
                    else
                    {
                        return y.PlacedDate.CompareTo(x.PlacedDate);
                    }
                }
            }
            #endregion

            public BDL_List(SelectionDisplayManager layoutManager)
            {
                LayoutManager = layoutManager;
            }

            public BDL_List GetMatchedBets(BetHeaderTypeEnum type, Controls.MatchedBetsControl.MatchedBetDisplayOptions options
                , Selection Selection)
            {
                // Sorting first matters because each builder below compares a bet only with the
                // one before it, so bets that belong together must be adjacent. The sort also
                // reorders this list itself.
                Sort(options);
                if (options.MatchedBetDisplay == Controls.MatchedBetsControl.MatchedBetDisplayEnum.Consolidated)
                {
                    return GetMatchedBetsConsolidated(type, options);
                }
                if (options.MatchedBetDisplay == Controls.MatchedBetsControl.MatchedBetDisplayEnum.Average_Odds)
                {
                    return GetMatchedBetsAvOdds(type, options, Selection);
                }
                return GetMatchedBetsStandard(type, options);
            }

            /// <summary>
            /// Returns the same BetDisplayLine objects, not copies, so the flags set here also
            /// change the items in this list.
            /// </summary>
            private BDL_List GetMatchedBetsStandard(BetHeaderTypeEnum type, Controls.MatchedBetsControl.MatchedBetDisplayOptions options)
            {
                BDL_List list = new BDL_List(LayoutManager);
                // A starting value no selection name is expected to equal, so the first kept bet
                // counts as a new selection.
                String previousName = "THIS WILL NEVER BE AN EFFING SELECTION";
                foreach (BetDisplayLine item in this)
                {
                    item.ShowBetInfo = options.ShowBetInfo.Value;
                    // Both keeps every bet, while Back and Lay keep only their own bet type. &&
                    // binds tighter than ||, so each type test pairs with its header test.
                    if (type == BetHeaderTypeEnum.Both || type == BetHeaderTypeEnum.Back && item.BetType == BetTypeEnum.B || type == BetHeaderTypeEnum.Lay && item.BetType == BetTypeEnum.L)
                    {
                        // With aggregation on, only the first bet in a run with the same name
                        // shows the name; with it off, every kept bet shows it.
                        if (item.SelectionName == previousName && options.Aggregate_Selections == true)
                        {
                            item.ShowSelectionName = false;
                        }
                        else
                        {
                            previousName = item.SelectionName;
                            item.ShowSelectionName = true;
                        }
                        list.Add(item);
                    }
                }
                return list;
            }

            /// <summary>
            /// Merges runs of bets with the same selection, type and price into one new line whose
            /// stake is their sum. For example, backs of 10 and 5 at 3.0 followed by 4 at 3.5 give
            /// 15 at 3.0 and 4 at 3.5.
            /// </summary>
            private BDL_List GetMatchedBetsConsolidated(BetHeaderTypeEnum type, Controls.MatchedBetsControl.MatchedBetDisplayOptions options)
            {
                BDL_List list = new BDL_List(LayoutManager);
                String previousName = "THIS WILL NEVER BE AN EFFING SELECTION";
                Double previousPrice = 0;
                BetTypeEnum previousType = BetTypeEnum.B;
                BetDisplayLine BDL = null;
                foreach (BetDisplayLine item in this)
                {
                    if (type == BetHeaderTypeEnum.Both || type == BetHeaderTypeEnum.Back && item.BetType == BetTypeEnum.B || type == BetHeaderTypeEnum.Lay && item.BetType == BetTypeEnum.L)
                    {
                        item.ShowSelectionName = true;
                        if (item.SelectionName == previousName)
                        {
                            if (options.Aggregate_Selections)
                            {
                                item.ShowSelectionName = false;
                            }
                        }
                        else
                        {
                            previousName = item.SelectionName;
                            // Resetting the price to 0 makes the check below open a new line for
                            // the first bet of each selection.
                            previousPrice = 0;
                            previousType = item.BetType;
                        }
                        // A new line opens when the price or type changes. The first kept bet
                        // opens one whenever its price is non-zero, and BDL must hold a line
                        // before the else branch adds to it.
                        if (previousPrice != item.Price || previousType != item.BetType)
                        {
                            // The copy has no Bet and takes its bet id and dates from the first
                            // bet in its run.
                            BDL = new BetDisplayLine(item.Selection, item.SelectionName, item.Price, item.Stake, item.BetType, item.MatchedDate,
                                    item.BetId, item.PlacedDate, item.BetPersistenceType, null);
                            BDL.ShowSelectionName = item.ShowSelectionName;
                            list.Add(BDL);
                            previousPrice = item.Price;
                            previousType = item.BetType;
                        }
                        else
                        {
                            BDL.Stake = BDL.Stake + item.Stake;
                        }
                    }
                }
                return list;
            }

            /// <summary>
            /// Merges runs with the same name and bet type into one line at the stake-weighted
            /// average price, and may add a total row at the end.
            /// </summary>
            private BDL_List GetMatchedBetsAvOdds(BetHeaderTypeEnum type, Controls.MatchedBetsControl.MatchedBetDisplayOptions options
                , Selection Selection)
            {
                String previousName = "THIS WILL NEVER BE AN EFFING SELECTION";
                BetTypeEnum previousBetType = BetTypeEnum.B;
                Double totalStake = 0;
                BDL_List list = new BDL_List(LayoutManager);
                BetDisplayLine BDL = null;
                foreach (BetDisplayLine item in this)
                {
                    if (type == BetHeaderTypeEnum.Both || type == BetHeaderTypeEnum.Back && item.BetType == BetTypeEnum.B || type == BetHeaderTypeEnum.Lay && item.BetType == BetTypeEnum.L)
                    {
                        totalStake += item.Stake;
                        if (item.SelectionName == previousName && previousBetType == item.BetType)
                        {
                            // Weighted average example: 10 at 2.0 then 30 at 3.0 give (20 + 90) /
                            // 40 = 2.75 on a stake of 40.
                            Double TS = BDL.Stake * BDL.Price + item.Stake * item.Price;
                            BDL.Stake += item.Stake;
                            BDL.Price = TS / BDL.Stake;
                        }
                        else
                        {
                            BDL = new BetDisplayLine(item.Selection, item.SelectionName, item.Price, item.Stake, item.BetType, item.MatchedDate,
                                item.BetId, item.PlacedDate, item.BetPersistenceType, null);
                            BDL.ShowSelectionName = item.SelectionName != previousName || options.Aggregate_Selections == false;
                            list.Add(BDL);
                            previousName = item.SelectionName;
                            previousBetType = item.BetType;
                        }
                    }
                }
                // The total row is added only when some stake was kept, no selection was passed in
                // and the single panel is off. It carries the total stake of all kept bets at
                // price 0, and its type is L for every header except Back.
                if (totalStake != 0 && Selection == null && options.UseSinglePanel == false)
                {
                    BetDisplayLine totalBetLine = null;
                    if (type == BetHeaderTypeEnum.Back)
                    {
                        totalBetLine = new BetDisplayLine(null, "", 0, totalStake, BetTypeEnum.B, DateTime.Now, 0, DateTime.Now, BetPersistenceTypeEnum.NONE, null);
                    }
                    else
                    {
                        totalBetLine = new BetDisplayLine(null, "", 0, totalStake, BetTypeEnum.L, DateTime.Now, 0, DateTime.Now, BetPersistenceTypeEnum.NONE, null);
                    }
                    totalBetLine.IsSummary = true;
                    list.Add(totalBetLine);
                }
                return list;
            }

            /// <summary>
            /// Sorts this list in place, then filters it like the standard matched view and also
            /// sets ShowBetInfo. In single-panel mode the Lay list comes back empty.
            /// </summary>
            public BDL_List GetUnmatchedBets(BetHeaderTypeEnum type, Controls.UnmatchedSPBetsControl.UnmatchedSPBetDisplayOptions options)
            {
                Sort(options);
                BDL_List list = new BDL_List(LayoutManager);
                if (type == BetHeaderTypeEnum.Lay && options.UseSinglePanel.Value)
                {
                    return list;
                }
                String previousName = "THIS WILL NEVER BE AN EFFING SELECTION";
                foreach (BetDisplayLine item in this)
                {
                    if (type == BetHeaderTypeEnum.Both || type == BetHeaderTypeEnum.Back && item.BetType == BetTypeEnum.B || type == BetHeaderTypeEnum.Lay && item.BetType == BetTypeEnum.L)
                    {
                        if (item.SelectionName == previousName && options.Aggregate_Selections == true)
                        {
                            item.ShowSelectionName = false;
                        }
                        else
                        {
                            previousName = item.SelectionName;
                            item.ShowSelectionName = true;
                        }
                        item.ShowBetInfo = options.ShowBetInfo.Value;
                        list.Add(item);
                    }
                }
                return list;
            }

            /// <summary>
            /// Returns the distinct selection names, sorted by name, with each name as both key and
            /// value; a null name would make ContainsKey throw.
            /// </summary>
            public SortedList<String, String> GetUniqueSelections()
            {
                SortedList<String, String> sl = new SortedList<String, String>();
                foreach (BetDisplayLine item in this)
                {
                    if (!sl.ContainsKey(item.SelectionName))
                    {
                        sl.Add(item.SelectionName, item.SelectionName);
                    }
                }
                return sl;
            }
        }
    }
}
