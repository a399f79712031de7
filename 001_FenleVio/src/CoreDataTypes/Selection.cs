/*
 * Models one runner in a market and turns raw price and traded-volume snapshots into the values
 * that grids, ladders and hedging tools read. SetPrices is the main entry point. It merges each
 * snapshot into standard, hybrid or complete price sets according to the market's update type,
 * rebuilds the cross-matched view, and refreshes fixed best back and lay slots. It then feeds, in
 * that order, the LTP history, the chart history, the bet manager and the stop-loss check.
 * Display, profit/loss and hedge members read those cached values and delegate to the market's
 * PLDisplayInfo and OddsManager and to the selection's SelectionBetManager. Nested types hold
 * traded/available rows, starting price summaries, LTP history, chart images, remembered stakes
 * and triggered stop-loss orders.
 */
using FenleVio.Controls;
using FenleVio.Graphs;
using FenleVio.Graphs.History;
using FenleVio.Options;
using BetfairAPI;
using BetfairAPI.Betdaq.Proxy;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.Betfair_Simulator;
using BetfairAPI.DataTypes;
using BetfairAPI.Esa.Client;
using BetfairAPI.TaskBase;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text;
using System.Threading;

namespace FenleVio.CoreDataTypes
{
	/// <summary>
	/// Ordered first by market key when the two selections belong to different Market objects,
	/// otherwise by selection key, so selections from one market sort together.
	/// </summary>
	public class Selection : System.IComparable<Selection>
	{
		public readonly SelectionKey SelectionKey;
		/// <summary>
		/// Filled with 50 empty Price slots by the constructor and never resized. SetCorePrices
		/// overwrites the first GridPrices entries, and readers index it by position, with slots 0
		/// to 2 summed for weight of money.
		/// </summary>
		private readonly List<Price> bestPricesToBack = new List<Price>();
		private readonly List<Price> bestPricesToLay = new List<Price>();
		private Market market;
		public string Name;
		public LTP_DirectionEnum LTP_Direction;
		private double lastPriceMatched;
		/// <summary>
		/// Starts high so that the first positive last traded price is smaller and replaces it.
		/// maxPriceMatched starts at zero for the same reason in the other direction.
		/// </summary>
		private double minPriceMatched = 1000.0;
		private double maxPriceMatched;
		private double reductionFactor;
		/// <summary>
		/// Taken from the Runner in the constructor when BetdaqFlag is ProductExchange.Betfair;
		/// otherwise taken from OrderIndex on each price update.
		/// </summary>
		private int sortOrder;
		private double totalAmountMatched;
		private bool vacant;
		private double ActualSPPrice;
		private double NearSPPrice;
		private double FarSPPrice;
		public RacingSilkV2 RacingSilks;
		/// <summary>
		/// Half the increase in total matched between two consecutive price updates. For example, a
		/// total of 1000 followed by 1200 gives 100. ClearRecentlyTraded resets it to zero.
		/// </summary>
		private double lastTradedAmount;
		/// <summary>
		/// Stays false until the first SetPrices call, so the first snapshot is not measured
		/// against a zero baseline as if everything had just traded.
		/// </summary>
		private bool NotFirstRefresh;
		/// <summary>
		/// Running sum of the values returned by Price.SetPrice for every slot on every update.
		/// Nothing in this class resets it.
		/// </summary>
		private long corePriceChange;
		/// <summary>
		/// standardPrices keeps the latest Updated snapshot and completePrices the latest Complete
		/// one. hybridPrices merges the two while the market is in Incomplete mode. prices is the
		/// cross-matched view that SetCrossMatchPrices builds from whichever of them BasePrices
		/// selects.
		/// </summary>
		private MarketPricesInfo.SelectionPricesInfo standardPrices = new MarketPricesInfo.SelectionPricesInfo();
		private MarketPricesInfo.SelectionPricesInfo hybridPrices = new MarketPricesInfo.SelectionPricesInfo();
		private MarketPricesInfo.SelectionPricesInfo completePrices = new MarketPricesInfo.SelectionPricesInfo();
		private MarketPricesInfo.SelectionPricesInfo prices = new MarketPricesInfo.SelectionPricesInfo();
		/// <summary>
		/// Keyed by odds. SetMarketTradedVolume replaces the whole list with the one it receives
		/// instead of merging into it.
		/// </summary>
		public SortedList<double, MarketTradedVolumeInfo.SelectionTradedVolumeInfo.OddsTradedVolumeInfo> TradedVolumeInfo = new SortedList<double, MarketTradedVolumeInfo.SelectionTradedVolumeInfo.OddsTradedVolumeInfo>();
		private readonly Dictionary<double, Dictionary<DateTime, double>> tradedAmountAtPriceAndTime = new Dictionary<double, Dictionary<DateTime, double>>();
		/// <summary>
		/// Keyed by the inverse-axis flag text joined with the period, for example "True" plus the
		/// period string, so each axis style and period has its own cached image.
		/// </summary>
		private readonly Dictionary<string, Graph> graphs = new Dictionary<string, Graph>();
		/// <summary>
		/// Starts from the default back stake options. ClearSortPriceRetention rebuilds it from the
		/// same options.
		/// </summary>
		public CurrentLadderProperties currentLadderProperties = new CurrentLadderProperties(ApplicationOptionsManager.DefaultStakingOptions.BackStake.Value, ApplicationOptionsManager.DefaultStakingOptions.BackType.Value, ApplicationOptionsManager.DefaultStakingOptions.BackStake.ToString());
		public readonly SelectionBetManager BetManager;
		public readonly LTPHistoryManager LTPHistory;
		public readonly ChartInfoHistoryManager ChartInfoHistory;
		public readonly TradedAmountAtPriceHistoryManager tradedAmountAtPriceHistoryManager;
		public static readonly VoidEventWithParam<Selection> ChartLoaded = new VoidEventWithParam<Selection>();
		public bool VisibleInLadder;
		public readonly SelectionToolsSettings SelectionToolsSettings = new SelectionToolsSettings();
		public CurrentGridProperties currentGridProperties;
		/// <summary>
		/// Stop losses that have been placed and are still waiting for an outcome. CheckStopLoss
		/// also uses this list as its lock object.
		/// </summary>
		private readonly List<Selection.StopLoss> TriggeredStops = new List<Selection.StopLoss>();
		/// <summary>
		/// The time each trigger price last fired, keyed by the unadjusted trigger price. It is
		/// written by StopLoss.PlaceStopLoss.
		/// </summary>
		private readonly Dictionary<double, DateTime> timeTriggered = new Dictionary<double, DateTime>();
		/// <summary>
		/// Static, so a single instance is shared by every selection.
		/// </summary>
		private static BetfairAPI.Betdaq.Proxy.Graphs betdaqGraphs = new BetfairAPI.Betdaq.Proxy.Graphs();
		public int CompareTo(Selection selection)
		{
			if (selection.Market != Market)
			{
				return Market.MarketKey.CompareTo(selection.Market.MarketKey);
			}
			return SelectionKey.CompareTo(selection.SelectionKey);
		}

		public Market Market => market;

		public string DisplayName => Name + " " + DisplayAsianHandicap;

		/// <summary>
		/// Builds the prefix in two steps. The stall draw is added first and the saddle cloth text
		/// is then put in front of it, giving "saddlecloth (draw) name". For event type 4339, when
		/// a silk image exists and silks are shown, the first two characters are removed, plus a
		/// dot if one follows. For example "12.Rover" becomes ".Rover" and then "Rover".
		/// </summary>
		public string DisplayNameFull
		{
			get
			{
				string displayName = Name;
				if (Market.EventTypeId == 7 || Market.EventTypeId == 100004)
				{
					if (RacingSilks != null && ApplicationOptionsManager.ApplicationOptions.ShowStallDraw.Value && RacingSilks.stallDraw != 0)
					{
						displayName = " (" + RacingSilks.stallDraw + ") " + displayName;
					}
				}
				if (Market.EventTypeId == 100004 || Market.EventTypeId == 7)
				{
					if (RacingSilks != null && (bool)ApplicationOptionsManager.ApplicationOptions.ShowSaddleColth)
					{
						displayName = RacingSilks.SaddleClothDisplay + " " + displayName;
					}
				}
				if (Market.EventTypeId == 4339 && SilkImage != null && ApplicationOptionsManager.ApplicationOptions.ShowSilks.Value)
				{
					displayName = displayName.Substring(2, displayName.Length - 2);
					if (displayName.Substring(0, 1) == ".")
					{
						displayName = displayName.Substring(1, displayName.Length - 1);
					}
				}
				return displayName + " " + DisplayAsianHandicap;
			}
		}

		/// <summary>
		/// Empty unless the market type is A and the variant is not ADL. Handicaps that are an even
		/// number of quarters print as a single line. Odd quarters are split into the two
		/// neighbouring half lines. For example 0.75 gives "+0.5/+1.0" and -0.75 gives "-0.5/-1.0".
		/// The cases 0, 0.25 and -0.25 have fixed texts.
		/// </summary>
		private string DisplayAsianHandicap
		{
			get
			{
				if (Market.MarketTypeVariant == MarketTypeVariantEnum.ADL || Market.MarketType != MarketTypeEnum.A)
				{
					return "";
				}
				if (SelectionKey.Handicap == 0.0)
				{
					return "-0";
				}
				if (SelectionKey.Handicap == 0.25)
				{
					return "+0/+0.5";
				}
				if (SelectionKey.Handicap == -0.25)
				{
					return "-0/-0.5";
				}
				// Integer division by 0.25 counts quarters. For example 1.5 gives 6, an even
				// count, so it prints as "+1.5", while 0.75 gives 3 and takes the split branch
				// below.
				if ((int)(SelectionKey.Handicap / 0.25) % 2 == 0)
				{
					return BF_AsianNumberFormat(SelectionKey.Handicap);
				}
				if (SelectionKey.Handicap < 0.0)
				{
					return BF_AsianNumberFormat(SelectionKey.Handicap + 0.25) + "/" + BF_AsianNumberFormat(SelectionKey.Handicap - 0.25);
				}
				return BF_AsianNumberFormat(SelectionKey.Handicap - 0.25) + "/" + BF_AsianNumberFormat(SelectionKey.Handicap + 0.25);
			}
		}

		/// <summary>
		/// Adds ".0" to whole or even-half values, because double.ToString drops the fraction, and
		/// adds "+" to positive values. For example 1.0 gives "+1.0", 0.5 gives "+0.5" and -1.0
		/// gives "-1.0".
		/// </summary>
		private static string BF_AsianNumberFormat(double? hcap)
		{
			if (hcap > 0.0)
			{
				if ((int)(hcap / 0.5).Value % 2 == 0)
				{
					return "+" + hcap.ToString() + ".0";
				}
				return "+" + hcap.ToString();
			}
			if ((int)(hcap / 0.5).Value % 2 == 0)
			{
				return hcap.ToString() + ".0";
			}
			return hcap.ToString();
		}

		public double LastPriceMatched => lastPriceMatched;

		public double MinPriceMatched => minPriceMatched;

		public double MaxPriceMatched => maxPriceMatched;

		public double TotalAmountMatched => totalAmountMatched;

		/// <summary>
		/// Chooses the raw price set that matches the market's current update type: Updated uses
		/// the standard set, Incomplete uses the hybrid set, and any other type uses the complete
		/// set.
		/// </summary>
		public MarketPricesInfo.SelectionPricesInfo BasePrices
		{
			get
			{
				if (Market.PriceUpdateType == MarketPricesInfo.UpdateTypeEnum.Updated)
				{
					return standardPrices;
				}
				if (Market.PriceUpdateType == MarketPricesInfo.UpdateTypeEnum.Incomplete)
				{
					return hybridPrices;
				}
				return completePrices;
			}
		}

		public MarketPricesInfo.SelectionPricesInfo Prices => prices;

		/// <summary>
		/// Has to run after the raw sets change, because it reads BasePrices together with the
		/// market's cross-match settings, base selection prices, odds manager and number of
		/// winners.
		/// </summary>
		private void SetCrossMatchPrices()
		{
			prices = new MarketPricesInfo.SelectionPricesInfo(BasePrices, Market.CrossMatch, Market.BaseSelectionPrices, Market.OddsManager, Market.NumberOfWinners);
		}

		public void ClearRecentlyTraded()
		{
			lastTradedAmount = 0.0;
		}

		/// <summary>
		/// The order of steps matters. Raw sets are stored first, then the cross-matched view is
		/// rebuilt, then the best-price slots are refreshed from that view. The last traded price
		/// may then be replaced by the simulator or by the first back price. Only after that do the
		/// history, bet manager and stop-loss steps read the final value.
		/// </summary>
		public void SetPrices(MarketPricesInfo.SelectionPricesInfo SelectionPricesInfo, MarketPricesInfo.UpdateTypeEnum type)
		{
			// Throws when the snapshot carries a different selection key, so one runner's prices
			// can never be stored on another.
			if (SelectionPricesInfo.SelectionKey.CompareTo(SelectionKey) != 0)
			{
				throw new Exception("Dickhead!.  Wrong data passed to Selection.SetPrices");
			}
			// In Incomplete mode each new snapshot is merged with the latest snapshot of the other
			// kind. A Complete snapshot joins the current standard set, and an Updated one joins
			// the current complete set.
			if (Market.PriceUpdateType == MarketPricesInfo.UpdateTypeEnum.Incomplete)
			{
				if (type == MarketPricesInfo.UpdateTypeEnum.Complete)
				{
					hybridPrices = new MarketPricesInfo.SelectionPricesInfo(standardPrices, SelectionPricesInfo);
				}
				else if (type == MarketPricesInfo.UpdateTypeEnum.Updated)
				{
					hybridPrices = new MarketPricesInfo.SelectionPricesInfo(SelectionPricesInfo, completePrices);
				}
			}
			// Must run before totalAmountMatched is overwritten below, because it measures the
			// difference. It is skipped on the first call and for Complete snapshots while the
			// market is Incomplete.
			if (NotFirstRefresh && (Market.PriceUpdateType != MarketPricesInfo.UpdateTypeEnum.Incomplete || type == MarketPricesInfo.UpdateTypeEnum.Updated))
			{
				lastTradedAmount = (SelectionPricesInfo.TotalAmountMatched - totalAmountMatched) / 2.0;
			}
			NotFirstRefresh = true;
			// Scalar values such as the last price, total matched and starting prices come only
			// from Updated snapshots, unless the market is not in Incomplete mode, in which case
			// every snapshot supplies them.
			if (type == MarketPricesInfo.UpdateTypeEnum.Updated || Market.PriceUpdateType != MarketPricesInfo.UpdateTypeEnum.Incomplete)
			{
				// The direction is left unchanged when the price is equal or when there was no
				// previous price (zero).
				if (lastPriceMatched != 0.0 && lastPriceMatched > SelectionPricesInfo.LastPriceMatched)
				{
					LTP_Direction = LTP_DirectionEnum.Down;
				}
				if (lastPriceMatched != 0.0 && lastPriceMatched < SelectionPricesInfo.LastPriceMatched)
				{
					LTP_Direction = LTP_DirectionEnum.Up;
				}
				lastPriceMatched = SelectionPricesInfo.LastPriceMatched;
				totalAmountMatched = SelectionPricesInfo.TotalAmountMatched;
				reductionFactor = SelectionPricesInfo.ReductionFactor;
				if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betfair)
				{
					sortOrder = SelectionPricesInfo.OrderIndex;
				}
				vacant = SelectionPricesInfo.Vacant;
				FarSPPrice = SelectionPricesInfo.FarSPPrice;
				NearSPPrice = SelectionPricesInfo.NearSPPrice;
				ActualSPPrice = SelectionPricesInfo.ActualSPPrice;
			}
			if (type == MarketPricesInfo.UpdateTypeEnum.Updated)
			{
				standardPrices = SelectionPricesInfo;
			}
			else if (type == MarketPricesInfo.UpdateTypeEnum.Complete)
			{
				completePrices = SelectionPricesInfo;
			}
			// When the market wants complete prices but none have arrived yet, the Updated
			// snapshot seeds the complete set so that BasePrices is not empty.
			if (Market.PriceUpdateType == MarketPricesInfo.UpdateTypeEnum.Complete && type == MarketPricesInfo.UpdateTypeEnum.Updated && completePrices.Prices.Count == 0)
			{
				completePrices = SelectionPricesInfo;
			}
			SetCrossMatchPrices();
			// In training mode the simulator processes the cross-matched prices, and the last
			// traded price is then taken from its result instead of from the feed.
			if (BetfairAPITask.TrainingMode.Value)
			{
				BetfairSimulator.GetExchange(Market.MarketKey.Exchange).ProcessPrices(prices, Market.MarketKey, type, Market.MarketStatus, Market.Delay, Market.NonRunners);
				lastPriceMatched = prices.LastPriceMatched;
			}
			SetCorePrices(Prices.Prices);
			// When the market's FirstPrice flag is set, the last traded price is replaced by the
			// best back odds in slot 0.
			if (Market.FirstPrice)
			{
				lastPriceMatched = bestPricesToBack[0].OddsAvailable;
			}
			// Reads LastPriceMatched, so it has to follow every assignment to that value above.
			LTPHistory.Update();
			// Zero means nothing has traded, so it is kept out of the min/max range.
			if (lastPriceMatched > 0.0)
			{
				minPriceMatched = ((minPriceMatched > lastPriceMatched) ? lastPriceMatched : minPriceMatched);
				maxPriceMatched = ((maxPriceMatched < lastPriceMatched) ? lastPriceMatched : maxPriceMatched);
			}
			// The chart history follows the same rule as the scalar fields: Updated snapshots
			// always update it, and other snapshots only when the market is not Incomplete.
			if (type == MarketPricesInfo.UpdateTypeEnum.Updated || Market.PriceUpdateType != MarketPricesInfo.UpdateTypeEnum.Incomplete)
			{
				ChartInfoHistory.Update();
			}
			BetManager.SetBestTradedSinceMatch(lastPriceMatched);
			CheckStopLoss();
		}

		private void checkOverlapPrices()
		{
			try
			{
				if (Market.MarketStatus == MarketStatusEnum.CLOSED || Market.MarketStatus == MarketStatusEnum.SUSPENDED)
				{
					return;
				}
				List<Price> crossingLays = new List<Price>();
				List<Price> crossingBacks = new List<Price>();
				if (bestPricesToBack != null && bestPricesToBack.Count > 0 && bestPricesToLay != null && bestPricesToLay.Count > 0)
				{
					if (bestPricesToLay[0].OddsAvailable > bestPricesToBack[0].OddsAvailable)
					{
						return;
					}
					if (bestPricesToLay[0].OddsAvailable == 0.0 || bestPricesToBack[0].OddsAvailable == 0.0)
					{
						return;
					}
					foreach (Price layPrice in bestPricesToLay)
					{
						if (layPrice.OddsAvailable <= 0.0 || layPrice.OddsAvailable > bestPricesToBack[0].OddsAvailable)
						{
							break;
						}
						crossingLays.Add(layPrice);
					}
					if (crossingLays.Count > 0)
					{
						foreach (Price backPrice in bestPricesToBack)
						{
							if (backPrice.OddsAvailable <= 0.0 || backPrice.OddsAvailable < crossingLays[0].OddsAvailable)
							{
								break;
							}
							crossingBacks.Add(backPrice);
						}
					}
					StringBuilder stringBuilder = new StringBuilder(StreamManager.Instance.ConnectionId);
					stringBuilder.Append(":");
					stringBuilder.Append(Market.MarketKey.MarketId);
					stringBuilder.Append(":");
					stringBuilder.Append(SelectionKey.SelectionId);
					stringBuilder.Append(":Overlapping prices:BACK:");
					foreach (Price layPrice in crossingLays)
					{
						stringBuilder.Append(layPrice.OddsAvailable + "," + layPrice.AmountAvailable + ":");
					}
					stringBuilder.Append("LAY:");
					foreach (Price backPrice in crossingBacks)
					{
						stringBuilder.Append(backPrice.OddsAvailable + "," + backPrice.AmountAvailable + ":");
					}
					Exception ex = new Exception(stringBuilder.ToString());
					ErrorManager.LogException("Selection", "checkOverlapPrices()", ex);
					StreamManager.Instance.Disconnect();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The argument is not read. Slots are filled from the cross-matched Prices via
		/// BestPricesToBack and BestPricesToLay with the GridPrices option as the count. This
		/// requires GridPrices to be at most 50 and each call to return at least that many entries.
		/// Each SetPrice result is added to corePriceChange.
		/// </summary>
		public void SetCorePrices(SortedList<double, MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo> list)
		{
			int gridPrices = ApplicationOptionsManager.ApplicationOptions.GridPrices.Value;
			List<MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo> bestPrices = Prices.BestPricesToBack(gridPrices, true);
			for (int i = 0; i < gridPrices; i++)
			{
				corePriceChange += bestPricesToBack[i].SetPrice(bestPrices[i].Odds, bestPrices[i].BackAmountAvailable);
			}
			bestPrices = Prices.BestPricesToLay(gridPrices, true);
			for (int j = 0; j < gridPrices; j++)
			{
				corePriceChange += bestPricesToLay[j].SetPrice(bestPrices[j].Odds, bestPrices[j].LayAmountAvailable);
			}
		}

		/// <summary>
		/// Empties the three raw sets and the recent traded amount. Last price, min/max and totals
		/// are left as they are.
		/// </summary>
		public void ClearPrices()
		{
			standardPrices.Prices.Clear();
			hybridPrices.Prices.Clear();
			completePrices.Prices.Clear();
			ClearRecentlyTraded();
		}

		/// <summary>
		/// Built fresh on each read. First, every available price is added, paired with the traded
		/// entry at the same odds when one exists. Second, traded-only odds are added, skipping
		/// keys that are NaN. For example, available at 2.0 and 2.02 plus traded at 2.02 and 2.04
		/// gives three rows, with 2.04 carrying traded data only.
		/// </summary>
		public SortedList<double, TradedAndAvailableInfo> TradedAndAvailable
		{
			get
			{
				SortedList<double, TradedAndAvailableInfo> sortedList = new SortedList<double, TradedAndAvailableInfo>();
				foreach (MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo value in Prices.Prices.Values)
				{
					if (TradedVolumeInfo.ContainsKey(value.Odds))
					{
						sortedList.Add(value.Odds, new TradedAndAvailableInfo(TradedVolumeInfo[value.Odds], value));
					}
					else
					{
						sortedList.Add(value.Odds, new TradedAndAvailableInfo(null, value));
					}
				}
				foreach (MarketTradedVolumeInfo.SelectionTradedVolumeInfo.OddsTradedVolumeInfo value2 in TradedVolumeInfo.Values)
				{
					if (!sortedList.ContainsKey(value2.Odds) && value2.Odds.ToString() != "NaN")
					{
						sortedList.Add(value2.Odds, new TradedAndAvailableInfo(value2, null));
					}
				}
				return sortedList;
			}
		}

		/// <summary>
		/// Throws on a selection key mismatch. Otherwise it replaces the traded list and then lets
		/// the history manager record it.
		/// </summary>
		public void SetMarketTradedVolume(MarketTradedVolumeInfo.SelectionTradedVolumeInfo info)
		{
			if (info.SelectionKey.CompareTo(SelectionKey) != 0)
			{
				throw new Exception("Dickhead!  Selection.SetMarketTradedVolume -- Wrong selection passed to function.");
			}
			TradedVolumeInfo = info.TradedVolumeInfo;
			tradedAmountAtPriceHistoryManager.Update();
		}

		/// <summary>
		/// A new summary is computed from the current prices on each access.
		/// </summary>
		public SpInfo SPInfo => new SpInfo(this);

		public Image SilkImage
		{
			get
			{
				if (RacingSilks != null)
				{
					return RacingSilks.SilkImage;
				}
				return null;
			}
		}

		/// <summary>
		/// Shown only when positive. LadderLastTradedAmount below takes the absolute rounded value,
		/// so a drop in total matched still shows as a number there.
		/// </summary>
		public string LastTradedAmount
		{
			get
			{
				if (lastTradedAmount > 0.0)
				{
					return TranslationManager.CurrencyDisplayMajorUnitOnly(lastTradedAmount);
				}
				return "";
			}
		}

		public string LadderLastTradedAmount => Math.Abs(Math.Round(lastTradedAmount)).ToString();

		public long CorePriceChange => corePriceChange;

		/// <summary>
		/// Sums only the top three slots on each side.
		/// </summary>
		public double TotalAvailableToBack => bestPricesToBack[0].AmountAvailable + bestPricesToBack[1].AmountAvailable + bestPricesToBack[2].AmountAvailable;

		public double TotalAvailableToLay => bestPricesToLay[0].AmountAvailable + bestPricesToLay[1].AmountAvailable + bestPricesToLay[2].AmountAvailable;

		/// <summary>
		/// Ratio of the larger side to the smaller, with a negative sign when the lay side is
		/// larger. For example, back 300 against lay 100 gives 3, and back 100 against lay 400
		/// gives -4. The result is 0 when either side is empty.
		/// </summary>
		public double WeightOfMoney
		{
			get
			{
				double result = 0.0;
				double totalAvailableToBack = TotalAvailableToBack;
				double totalAvailableToLay = TotalAvailableToLay;
				if (totalAvailableToBack != 0.0 && totalAvailableToLay != 0.0)
				{
					if (totalAvailableToBack >= totalAvailableToLay)
					{
						result = totalAvailableToBack / totalAvailableToLay;
					}
					else
					{
						result = 0.0 - totalAvailableToLay / totalAvailableToBack;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Comparison delegates usable with List.Sort. The volume comparer below swaps its
		/// arguments so that the largest totals come first.
		/// </summary>
		public static int SortOrderBetfair(Selection x, Selection y)
		{
			return x.sortOrder.CompareTo(y.sortOrder);
		}

		public static int SortOrderAlphabetical(Selection x, Selection y)
		{
			return x.Name.CompareTo(y.Name);
		}

		public static int SortOrderVolumeTraded(Selection x, Selection y)
		{
			return y.totalAmountMatched.CompareTo(x.totalAmountMatched);
		}

		/// <summary>
		/// Each side falls back from last traded price to best back, then best lay, then 9999. For
		/// example, a runner with no prices sorts after one last traded at 50.
		/// </summary>
		public static int SortOrderPrice(Selection x, Selection y)
		{
			double xPrice = x.lastPriceMatched;
			double yPrice = y.lastPriceMatched;
			if (xPrice == 0.0)
			{
				xPrice = x.BestBackPrice;
			}
			if (xPrice == 0.0)
			{
				xPrice = x.BestLayPrice;
			}
			if (xPrice == 0.0)
			{
				xPrice = 9999.0;
			}
			if (yPrice == 0.0)
			{
				yPrice = y.BestBackPrice;
			}
			if (yPrice == 0.0)
			{
				yPrice = y.BestLayPrice;
			}
			if (yPrice == 0.0)
			{
				yPrice = 9999.0;
			}
			return xPrice.CompareTo(yPrice);
		}

		/// <summary>
		/// Only x is checked for silks; y is assumed to have them when x does. Ties on the saddle
		/// cloth number are broken by the alpha value and then by the suffix. Any exception from
		/// the alpha comparison is swallowed.
		/// </summary>
		public static int SortOrderSaddlecloth(Selection x, Selection y)
		{
			if (x.RacingSilks == null)
			{
				return SortOrderBetfair(x, y);
			}
			if (x.RacingSilks.saddleCloth != y.RacingSilks.saddleCloth)
			{
				return x.RacingSilks.saddleCloth.CompareTo(y.RacingSilks.saddleCloth);
			}
			try
			{
				if (x.RacingSilks.saddleClothAlpha != y.RacingSilks.saddleClothAlpha)
				{
					return x.RacingSilks.saddleClothAlpha.CompareTo(y.RacingSilks.saddleClothAlpha);
				}
			}
			catch (Exception)
			{
			}
			return x.RacingSilks.SaddleClothSuffix.CompareTo(y.RacingSilks.SaddleClothSuffix);
		}

		public static int SortOrderStallDraw(Selection x, Selection y)
		{
			if (x.RacingSilks != null)
			{
				return x.RacingSilks.stallDraw.CompareTo(y.RacingSilks.stallDraw);
			}
			return SortOrderBetfair(x, y);
		}

		/// <summary>
		/// market is assigned before the managers are created because they receive this instance.
		/// The 50 price slots are created before any SetPrices call can index them.
		/// </summary>
		public Selection(Runner Runner, Market Market)
		{
			market = Market;
			SelectionKey = new SelectionKey(Runner.selectionId, Runner.asianLineId, Runner.handicap);
			BetManager = new SelectionBetManager(this);
			LTPHistory = new LTPHistoryManager(this);
			ChartInfoHistory = new ChartInfoHistoryManager(this);
			tradedAmountAtPriceHistoryManager = new TradedAmountAtPriceHistoryManager(this);
			Name = Runner.name.TrimStart(' ');
			if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
			{
				sortOrder = Runner.sortOrder;
			}
			// Gives each side its 50 fixed slots. GridPrices and the display positions index into
			// these, so their count has to cover both.
			for (int i = 0; i < 50; i++)
			{
				bestPricesToBack.Add(new Price());
				bestPricesToLay.Add(new Price());
			}
			// Event types 4339 and 100008 get a silk object whose image comes from GreyhoundSilks.
			if (Market.EventTypeId == 4339 || Market.EventTypeId == 100008)
			{
				RacingSilks = new RacingSilkV2();
				RacingSilks.SilkImage = GreyhoundSilks.GetSilk(this);
			}
			// Leading digits in the name become the saddle cloth number, one following character
			// other than a dot or space becomes the suffix, and any dots or spaces after that are
			// removed. For example "12A. Name" gives 12, "A" and "Name". A name without leading
			// digits is left unchanged.
			if ((Market.EventTypeId == 7 && (Market.CountryISO3 == "USA" || Market.CountryISO3 == "AUS" || Market.CountryISO3 == "NZL" || Market.CountryISO3 == "ZAF")) || Market.EventTypeId == 100004)
			{
				RacingSilks = new RacingSilkV2();
				int index = 0;
				string digits = "";
				while (Name[index] >= '0' && Name[index] <= '9')
				{
					digits += Name[index];
					index++;
				}
				if (!(digits == ""))
				{
					RacingSilks.saddleCloth = Convert.ToInt32(digits);
					if (Name[index] != '.' && Name[index] != ' ')
					{
						RacingSilks.SaddleClothSuffix += Name[index];
						index++;
					}
					while (Name[index] == '.' || Name[index] == ' ')
					{
						index++;
					}
					Name = Name.Substring(index, Name.Length - index);
				}
			}
		}

		public int SpreadTicks => Market.OddsManager.SpreadTicks(BestBackPrice, BestLayPrice);

		public double BestBackPrice => bestPricesToBack[0].OddsAvailable;

		public double BestLayPrice => bestPricesToLay[0].OddsAvailable;

		/// <summary>
		/// True only when something has traded since the last clear and the odds in the given slot
		/// equal the last traded price.
		/// </summary>
		public bool IsLastTraded(int position, BetTypeEnum BetType)
		{
			if (lastTradedAmount == 0.0)
			{
				return false;
			}
			if (BetType == BetTypeEnum.B && bestPricesToBack[position].OddsAvailable == lastPriceMatched)
			{
				return true;
			}
			if (BetType == BetTypeEnum.L && bestPricesToLay[position].OddsAvailable == lastPriceMatched)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Any bet type other than B or L returns 0.
		/// </summary>
		public double GetPrice(int position, BetTypeEnum BetType)
		{
			if (BetType == BetTypeEnum.B)
			{
				return bestPricesToBack[position].OddsAvailable;
			}
			if (BetType == BetTypeEnum.L)
			{
				return bestPricesToLay[position].OddsAvailable;
			}
			return 0.0;
		}

		/// <summary>
		/// Sums every traded entry that maps to the given price. A key that is on the ladder counts
		/// only when it equals the price exactly. A key that is off the ladder counts when
		/// OddsManager.NearestPrice maps it to the price, so several off-ladder keys can add to one
		/// rung.
		/// </summary>
		public double Traded(double price)
		{
			double traded = 0.0;
			SortedList<double, double> allOdds = Market.OddsManager.AllOdds();
			foreach (double key in TradedVolumeInfo.Keys)
			{
				if (allOdds.ContainsKey(key))
				{
					if (price == key)
					{
						traded += TradedVolumeInfo[key].TotalMatchedAmount;
					}
				}
				else if (Market.OddsManager.NearestPrice(key) == price)
				{
					traded += TradedVolumeInfo[key].TotalMatchedAmount;
				}
			}
			return traded;
		}

		/// <summary>
		/// An empty string is returned for a slot whose Price reports IsNull, so empty rungs show
		/// blank instead of 0.
		/// </summary>
		public string DisplayPrice(int position, BetTypeEnum BetType)
		{
			if (BetType == BetTypeEnum.B && !bestPricesToBack[position].IsNull())
			{
				return GetPrice(position, BetType).ToString();
			}
			if (BetType == BetTypeEnum.L && !bestPricesToLay[position].IsNull())
			{
				return GetPrice(position, BetType).ToString();
			}
			return "";
		}

		public string DisplayAvailableStake(int position, BetTypeEnum BetType)
		{
			if (BetType == BetTypeEnum.B && !bestPricesToBack[position].IsNull())
			{
				return TranslationManager.CurrencyDisplayMajorUnitOnly(bestPricesToBack[position].AmountAvailable);
			}
			if (BetType == BetTypeEnum.L && !bestPricesToLay[position].IsNull())
			{
				return TranslationManager.CurrencyDisplayMajorUnitOnly(bestPricesToLay[position].AmountAvailable);
			}
			return "";
		}

		public string DisplayTotalTraded
		{
			get
			{
				if (totalAmountMatched > 0.0)
				{
					return TranslationManager.CurrencyDisplayMajorUnitOnly(totalAmountMatched);
				}
				return "";
			}
		}

		/// <summary>
		/// Compact form: 0 is blank, below 1000 is rounded, below 10000 uses one decimal in K,
		/// below a million uses whole K, and above that uses M. For example 5432 gives "5.4K",
		/// 54321 gives "54K" and 2345678 gives "2.3 M".
		/// </summary>
		public string DisplayTotalTradedLadder
		{
			get
			{
				if (totalAmountMatched == 0.0)
				{
					return "";
				}
				if (totalAmountMatched < 1000.0)
				{
					return Math.Round(totalAmountMatched).ToString();
				}
				if (totalAmountMatched < 10000.0)
				{
					return Math.Round(totalAmountMatched / 1000.0, 1).ToString() + "K";
				}
				if (totalAmountMatched < 1000000.0)
				{
					return Math.Round(totalAmountMatched / 1000.0).ToString() + "K";
				}
				return Math.Round(totalAmountMatched / 1000000.0, 1).ToString() + " M";
			}
		}

		/// <summary>
		/// Counts the empty ticks between best back and best lay. Adjacent prices (one tick) give
		/// an empty string, more than 9 gives "+", and for example a spread of 4 ticks gives "3".
		/// </summary>
		public string DisplaySpreadTicks
		{
			get
			{
				int emptyTicks = SpreadTicks - 1;
				if (emptyTicks <= 0)
				{
					return "";
				}
				if (emptyTicks > 9)
				{
					return "+";
				}
				return emptyTicks.ToString();
			}
		}

		/// <summary>
		/// Shown only when the weight magnitude reaches the weight threshold and the empty-tick gap
		/// is below the spread threshold. With a weight of 3, the plain format gives "3 &gt;&gt;",
		/// Multiple_Percentage gives "200% &gt;&gt;" and Weight_Percentage gives 100 - round(100/4)
		/// = "75% &gt;&gt;". A negative weight puts "&lt;&lt; " in front instead. A plain value
		/// that rounds to "1" is hidden.
		/// </summary>
		public string DisplayWeightOfMoney
		{
			get
			{
				int emptyTicks = SpreadTicks - 1;
				double weight = WeightOfMoney;
				if (Math.Abs(weight) >= ApplicationOptionsManager.WeightOfMoneyOptions.WeightThreshold.Value && emptyTicks < ApplicationOptionsManager.WeightOfMoneyOptions.SpreadThreshold.Value)
				{
					string weightText = Math.Round(Math.Abs(weight), 1).ToString();
					if (ApplicationOptionsManager.WeightOfMoneyOptions.WeightOfMoneyDisplayFormat == WeightOfMoneyOptions.WeightOfMoneyDisplayFormatEnum.Multiple_Percentage)
					{
						weightText = ((int)Math.Round((Math.Abs(weight) - 1.0) * 100.0)).ToString() + "%";
					}
					if (weight > 0.0)
					{
						if (ApplicationOptionsManager.WeightOfMoneyOptions.WeightOfMoneyDisplayFormat == WeightOfMoneyOptions.WeightOfMoneyDisplayFormatEnum.Weight_Percentage)
						{
							weightText = (100.0 - Math.Round(100.0 / (Math.Abs(weight) + 1.0))).ToString() + "%";
						}
						if (weightText != "1")
						{
							return weightText + " >>";
						}
					}
					else if (weight < 0.0)
					{
						if (ApplicationOptionsManager.WeightOfMoneyOptions.WeightOfMoneyDisplayFormat == WeightOfMoneyOptions.WeightOfMoneyDisplayFormatEnum.Weight_Percentage)
						{
							weightText = (100.0 - Math.Round(100.0 / (Math.Abs(weight) + 1.0))).ToString() + "%";
						}
						if (weightText != "1")
						{
							return "<< " + weightText;
						}
					}
				}
				return "";
			}
		}

		/// <summary>
		/// The lay column shows only lay-heavy values and the back column only back-heavy ones,
		/// with arrows and spaces removed. For example "&lt;&lt; 3" gives "3" in the lay column and
		/// an empty string in the back column.
		/// </summary>
		public string DisplayWeightOfMoneyLadder(BetTypeEnum betType)
		{
			string displayWeightOfMoney = DisplayWeightOfMoney;
			if (betType == BetTypeEnum.L)
			{
				if (displayWeightOfMoney.Contains(">>"))
				{
					return "";
				}
				return displayWeightOfMoney.Replace("<", "").Replace(" ", "");
			}
			if (displayWeightOfMoney.Contains("<<"))
			{
				return "";
			}
			return displayWeightOfMoney.Replace(">", "").Replace(" ", "");
		}

		public string DisplayLastTradedPrice
		{
			get
			{
				if (lastPriceMatched > 0.0)
				{
					return lastPriceMatched.ToString();
				}
				return "";
			}
		}

		/// <summary>
		/// Values within half a cent of zero are blank. Only the magnitude is shown; IfWinPositive
		/// holds the sign. Exceptions are logged and produce a blank.
		/// </summary>
		public string DisplayIfWinPL
		{
			get
			{
				try
				{
					double profitLossNet = PLDisplayInfo.GetProfitLossNet(IfWin, Market);
					if (profitLossNet >= -0.005 && profitLossNet < 0.005)
					{
						return "";
					}
					return TranslationManager.CurrencyDisplay(Math.Abs(profitLossNet));
				}
				catch (Exception ex)
				{
					ErrorManager.LogException(this, "get_DisplayIfWinPL()", ex);
				}
				return "";
			}
		}

		public string DisplayIfLossPL
		{
			get
			{
				double profitLossNet = PLDisplayInfo.GetProfitLossNet(IfLose, Market);
				if (profitLossNet >= -0.005 && profitLossNet < 0.005)
				{
					return "";
				}
				return TranslationManager.CurrencyDisplay(Math.Abs(profitLossNet));
			}
		}

		/// <summary>
		/// Unlike the other profit/loss texts, a zero result is still shown when the bet manager
		/// reports an open position.
		/// </summary>
		public string DisplayBookProfitLoss
		{
			get
			{
				double profitLossNet = PLDisplayInfo.GetProfitLossNet(BookProfitLoss(), Market);
				if (!BetManager.HasPosition() && profitLossNet >= -0.005 && profitLossNet < 0.005)
				{
					return "";
				}
				return TranslationManager.CurrencyDisplay(Math.Abs(profitLossNet));
			}
		}

		public string DisplayHedgeStake
		{
			get
			{
				double quickHedgeStake = QuickHedgeStake;
				if (quickHedgeStake >= -0.005 && quickHedgeStake < 0.005)
				{
					return "";
				}
				return TranslationManager.CurrencyDisplay(Math.Abs(quickHedgeStake));
			}
		}

		/// <summary>
		/// The price is rounded to OddsRounding decimals so that it matches the keys in the price
		/// list. LadderStake below rounds to 2 decimals instead.
		/// </summary>
		public string DisplayLadderStake(double price, BetTypeEnum type)
		{
			try
			{
				price = Math.Round(price, BetfairAPITask.OddsRounding);
				if (Prices.Prices.Keys.Contains(price))
				{
					double amount = ((type != BetTypeEnum.B) ? Prices.Prices[price].LayAmountAvailable : Prices.Prices[price].BackAmountAvailable);
					if (amount != 0.0)
					{
						return Math.Round(amount).ToString();
					}
				}
			}
			catch (Exception ex)
			{
				ErrorManager.LogException(this, "DisplayLadderStake()", ex);
			}
			return "";
		}

		public double LadderStake(double price, BetTypeEnum type)
		{
			try
			{
				price = Math.Round(price, 2);
				if (Prices.Prices.Keys.Contains(price))
				{
					double amount = ((type != BetTypeEnum.B) ? Prices.Prices[price].LayAmountAvailable : Prices.Prices[price].BackAmountAvailable);
					if (amount != 0.0)
					{
						return Math.Round(amount);
					}
				}
			}
			catch (Exception ex)
			{
				ErrorManager.LogException(this, "DisplayLadderStake()", ex);
			}
			return 0.0;
		}

		/// <summary>
		/// Returns the unmatched bet with the lowest BetId at the given price, compared at 2
		/// decimals, or null when there is none.
		/// </summary>
		public Bet BetPositionInQueue(double price, List<Bet> UnmatchedBets)
		{
			Bet result = null;
			long lowestBetId = long.MaxValue;
			foreach (Bet UnmatchedBet in UnmatchedBets)
			{
				if (Math.Round(UnmatchedBet.Price, 2) == Math.Round(price, 2) && UnmatchedBet.BetId < lowestBetId)
				{
					lowestBetId = UnmatchedBet.BetId;
					result = UnmatchedBet;
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the same K and M steps as DisplayTotalTradedLadder, but only when the column option
		/// to abbreviate thousands is on. Otherwise the rounded full amount is shown.
		/// </summary>
		public string DisplayLadderTraded(double price, ColumnDynamics ColumnDynamics)
		{
			double traded = Traded(price);
			if (traded > 0.0)
			{
				if (ColumnDynamics.LadderColumnOptions.AbbrieviateThousands.Value && traded >= 1000.0)
				{
					if (traded < 10000.0)
					{
						return Math.Round(traded / 1000.0, 1).ToString() + "K";
					}
					if (traded < 1000000.0)
					{
						return Math.Round(traded / 1000.0).ToString() + "K";
					}
					return Math.Round(traded / 1000000.0, 1).ToString() + " M";
				}
				return Math.Round(traded).ToString();
			}
			return "";
		}

		public Bet LastMatched(bool type_specific, BetTypeEnum type)
		{
			return BetManager.LastMatched(type_specific, type);
		}

		/// <summary>
		/// Largest single traded amount, rounded to an int. Zero when no volume has traded.
		/// </summary>
		public int MaxTradedAmount
		{
			get
			{
				int maxAmount = 0;
				foreach (MarketTradedVolumeInfo.SelectionTradedVolumeInfo.OddsTradedVolumeInfo value in TradedVolumeInfo.Values)
				{
					if (value.TotalMatchedAmount > maxAmount)
					{
						maxAmount = (int)Math.Round(value.TotalMatchedAmount);
					}
				}
				return maxAmount;
			}
		}

		/// <summary>
		/// Character count of the longest rounded traded amount. MaxStakeLength does the same for
		/// back and lay amounts available.
		/// </summary>
		public int MaxTradedLength
		{
			get
			{
				string longest = "";
				foreach (MarketTradedVolumeInfo.SelectionTradedVolumeInfo.OddsTradedVolumeInfo value in TradedVolumeInfo.Values)
				{
					string amountText = Math.Round(value.TotalMatchedAmount).ToString();
					if (amountText.Length > longest.Length)
					{
						longest = amountText;
					}
				}
				return longest.Length;
			}
		}

		public int MaxStakeLength
		{
			get
			{
				string longest = "";
				foreach (MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo value in Prices.Prices.Values)
				{
					string amountText = Math.Round(value.BackAmountAvailable).ToString();
					if (amountText.Length > longest.Length)
					{
						longest = amountText;
					}
					amountText = Math.Round(value.LayAmountAvailable).ToString();
					if (amountText.Length > longest.Length)
					{
						longest = amountText;
					}
				}
				return longest.Length;
			}
		}

		/// <summary>
		/// Logs and returns 0 when the market or its PLDisplayInfo is null, or when the lookup
		/// throws.
		/// </summary>
		public double IfWin
		{
			get
			{
				try
				{
					if (Market != null && Market.PLDisplayInfo != null)
					{
						return Market.PLDisplayInfo.GetIfWinSelection(this);
					}
					if (Market == null)
					{
						ErrorManager.LogException(this, "get_IfWin()", new Exception("Market is NULL!!!!"));
					}
					else if (Market.PLDisplayInfo == null)
					{
						ErrorManager.LogException(this, "get_IfWin()", new Exception("Market.PLDisplayInfo is NULL!!!!"));
					}
					return 0.0;
				}
				catch (Exception ex)
				{
					ErrorManager.LogException(this, "get_IfWin()", ex);
				}
				return 0.0;
			}
		}

		public bool IfWinPositive
		{
			get
			{
				if (IfWin > 0.0)
				{
					return true;
				}
				return false;
			}
		}

		public double IfLose => Market.PLDisplayInfo.GetIfLoseSelection(this);

		public bool IfLossPositive
		{
			get
			{
				if (IfLose > 0.0)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// When the hedge type is LTP the last traded price is used. Otherwise a positive
		/// IfWinTotalPayout picks the best lay price, falling back to the highest ladder odds, and
		/// anything else picks the best back price, falling back to the lowest odds.
		/// </summary>
		public double QuickHedgePrice
		{
			get
			{
				if (ApplicationOptionsManager.ApplicationOptions.HedgeType == ApplicationOptions.HedgeTypeEnum.LTP)
				{
					return LastPriceMatched;
				}
				if (BetManager.IfWinTotalPayout > 0.0)
				{
					if (BestLayPrice != 0.0)
					{
						return BestLayPrice;
					}
					return Market.OddsManager.HighestOdds;
				}
				if (BestBackPrice != 0.0)
				{
					return BestBackPrice;
				}
				return Market.OddsManager.LowestOdds;
			}
		}

		public double QuickHedgeStake => HedgeStake(QuickHedgePrice);

		/// <summary>
		/// Outside Tradeshark mode the stake is IfWinTotalPayout divided by the price, rounded to 2
		/// decimals. For example, a payout of 150 at 3.0 gives 50. A price of zero or less gives 0.
		/// In Tradeshark mode the market's hedge difference is divided by the chosen selection's
		/// price.
		/// </summary>
		public double HedgeStake(double price)
		{
			if (Market.TradesharkHedge)
			{
				Selection tradeSharkHedgeHighest = Market.TradeSharkHedgeHighest;
				Selection lowest = Market.TradeSharkHedgeLowest(tradeSharkHedgeHighest);
				double tradesharkHedgeDifference = Market.TradesharkHedgeDifference;
				Selection genie = lowest;
				// Uses the highest selection's lay when the lowest has no back price, or when that
				// lay is offered and below 100/(100 - 100/back). Example: a lowest back of 2.0 gives a
				// threshold of 2.0. A hedge on the lowest selection is returned as a negative
				// stake.
				if (lowest.BestBackPrice == 0.0 || (tradeSharkHedgeHighest.BestLayPrice != 0.0 && tradeSharkHedgeHighest.BestLayPrice < 100.0 / (100.0 - 100.0 / lowest.BestBackPrice)))
				{
					genie = tradeSharkHedgeHighest;
				}
				double price2 = ((genie == tradeSharkHedgeHighest) ? tradeSharkHedgeHighest.BestLayPrice : lowest.BestBackPrice);
				if (genie != tradeSharkHedgeHighest)
				{
					return -Math.Round((tradesharkHedgeDifference == 0.0) ? 0.0 : (tradesharkHedgeDifference / price2), 2);
				}
				return Math.Round((tradesharkHedgeDifference == 0.0) ? 0.0 : (tradesharkHedgeDifference / price2), 2);
			}
			return Math.Round((price <= 0.0) ? 0.0 : (BetManager.IfWinTotalPayout / price), 2);
		}

		/// <summary>
		/// Break-even odds are payout divided by (payout minus IfWin), then snapped to ladder odds.
		/// For example, payout 300 with IfWin 100 gives 1.5. A NaN result, as with both values
		/// zero, returns 0. Tradeshark mode always returns 0.
		/// </summary>
		public double ProfitLossPoint()
		{
			if (!Market.TradesharkHedge)
			{
				double breakEvenOdds = BetManager.IfWinTotalPayout / (BetManager.IfWinTotalPayout - BetManager.IfWin);
				if (!double.IsNaN(breakEvenOdds))
				{
					return Market.OddsManager.NearestOdds(breakEvenOdds);
				}
				return 0.0;
			}
			return 0.0;
		}

		/// <summary>
		/// Outside Tradeshark mode this is IfWin minus the payout left after the quick hedge stake.
		/// For example, IfWin 100, payout 300 and a hedge stake of 200 give 0. In Tradeshark mode
		/// the highest selection is priced at its best lay and the others at their best back.
		/// </summary>
		public double BookProfitLoss()
		{
			if (!Market.TradesharkHedge)
			{
				return BetManager.IfWin - (BetManager.IfWinTotalPayout - QuickHedgeStake);
			}
			if (this != Market.TradeSharkHedgeHighest)
			{
				return BookProfitLoss(BestBackPrice);
			}
			return BookProfitLoss(BestLayPrice);
		}

		/// <summary>
		/// A zero price returns 0. In Tradeshark mode the profit moved is difference / price *
		/// (price - 1). For example, a difference of 30 at 3.0 moves 20, which is subtracted from
		/// the highest selection's if-win and added to the lowest selection's if-win for every
		/// other selection. A zero difference returns the highest selection's if-win.
		/// </summary>
		public double BookProfitLoss(double price)
		{
			if (price == 0.0)
			{
				return 0.0;
			}
			if (!Market.TradesharkHedge)
			{
				return BetManager.IfWin - (BetManager.IfWinTotalPayout - HedgeStake(price));
			}
			Selection tradeSharkHedgeHighest = Market.TradeSharkHedgeHighest;
			Selection selection = Market.TradeSharkHedgeLowest(tradeSharkHedgeHighest);
			double tradesharkHedgeDifference = Market.TradesharkHedgeDifference;
			if (tradesharkHedgeDifference == 0.0)
			{
				return Market.PLDisplayInfo.GetIfWinSelection(tradeSharkHedgeHighest);
			}
			double profitMoved = tradesharkHedgeDifference / price * (price - 1.0);
			if (this != tradeSharkHedgeHighest)
			{
				return Market.PLDisplayInfo.GetIfWinSelection(selection) + profitMoved;
			}
			return Market.PLDisplayInfo.GetIfWinSelection(this) - profitMoved;
		}

		/// <summary>
		/// The selection's own if-win, less the net stake times (price - 1). For example, IfWin 50
		/// and a net stake of 10 at 4.0 give 20.
		/// </summary>
		public double SelectionOnlyProfitLoss(double price)
		{
			return BetManager.IfWin - BetManager.NetStake * (price - 1.0);
		}

		/// <summary>
		/// For the Betfair product the period is blanked, so only the axis flag tells graphs apart.
		/// A missing entry is created holding the shared blank placeholder image.
		/// </summary>
		public Graph GetCurrentGraph(bool inverse, string period)
		{
			if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
			{
				period = "";
			}
			string key = inverse + period;
			if (!graphs.ContainsKey(key))
			{
				graphs[key] = new Graph
				{
					Chart = SelectionGraphControl.BlankGraph
				};
			}
			return graphs[key];
		}

		/// <summary>
		/// Queues a background fetch only when the graph has never been updated, that is while
		/// LastUpdated is still DateTime.MinValue.
		/// </summary>
		public void GetInitialGraph(object inverseAxis, string period)
		{
			if (!(GetCurrentGraph((bool)inverseAxis, period).LastUpdated != DateTime.MinValue))
			{
				ThreadPool.QueueUserWorkItem((WaitCallback)delegate
				{
					GetGraph((bool)inverseAxis, period);
				});
			}
		}

		public string GetBetdaqGraphUrl()
		{
			return betdaqGraphs.GetWebsiteUrl(Market.MarketKey.MarketId);
		}

		/// <summary>
		/// LastUpdated is stamped before anything else, so GetInitialGraph will not queue a second
		/// fetch while this one runs. The Betdaq product returns at that point and keeps its
		/// placeholder. Otherwise the endpoint and axis choose the address template, and its
		/// placeholders are replaced with market, selection and handicap values.
		/// </summary>
		public async void GetGraph(bool inverseAxis, string period)
		{
			string address;
			Graph graph = GetCurrentGraph(inverseAxis, period);
			graph.LastUpdated = DateTime.Now;
			if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
			{
				return;
			}
			if (inverseAxis)
			{
				switch (BetfairExchangeManager.EndPoint)
				{
				case BetfairEndPoint.NewZealand:
					address = "https://xtsd.betfair.com.au/LoadRunnerInfoChartAction/?marketId=<MARKET_ID>&selectionId=<SELECTION_ID>&handicap=<ASIAN_LINE_ID>&logarithmic=true";
					break;
				case BetfairEndPoint.Brasil:
					address = "https://xtsd.betfair.bet.br/LoadRunnerInfoChartAction/?marketId=<MARKET_ID>&selectionId=<SELECTION_ID>&handicap=<ASIAN_LINE_ID>&logarithmic=true";
					break;
				default:
					address = "https://xtsd.betfair.com/LoadRunnerInfoChartAction/?marketId=<MARKET_ID>&selectionId=<SELECTION_ID>&handicap=<ASIAN_LINE_ID>&logarithmic=true";
					break;
				}
			}
			else
			{
				switch (BetfairExchangeManager.EndPoint)
				{
				case BetfairEndPoint.NewZealand:
					address = "https://xtsd.betfair.com.au/LoadRunnerInfoChartAction/?marketId=<MARKET_ID>&selectionId=<SELECTION_ID>&handicap=<ASIAN_LINE_ID>";
					break;
				case BetfairEndPoint.Brasil:
					address = "https://xtsd.betfair.bet.br/LoadRunnerInfoChartAction/?marketId=<MARKET_ID>&selectionId=<SELECTION_ID>&handicap=<ASIAN_LINE_ID>";
					break;
				default:
					address = "https://xtsd.betfair.com/LoadRunnerInfoChartAction/?marketId=<MARKET_ID>&selectionId=<SELECTION_ID>&handicap=<ASIAN_LINE_ID>";
					break;
				}
			}
			string url = address.Replace("<MARKET_ID>", Market.MarketKey.MarketId.ToString()).Replace("<SELECTION_ID>", SelectionKey.SelectionId.ToString()).Replace("<ASIAN_LINE_ID>", SelectionKey.Handicap.ToString());
			if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq)
			{
				url = betdaqGraphs.GetUrl(Market.MarketKey.MarketId, Name, inverseAxis, period);
			}
			try
			{
				Image image;
				if (url != null)
				{
					HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
					// Timeout in milliseconds for the chart request.
					request.Timeout = 5000;
					using (HttpWebResponse httpWebResponse = await request.GetResponseAsync() as HttpWebResponse)
					{
						image = Image.FromStream(httpWebResponse.GetResponseStream());
					}
				}
				else
				{
					image = SelectionGraphControl.BetdaqNoDataGraph;
				}
				Image chart = graph.Chart;
				// When the pixel at (5,5) equals the fixed ARGB value, the shared no-data image is
				// stored instead of the download.
				graph.Chart = (((image as Bitmap).GetPixel(5, 5).ToArgb() == -657931) ? SelectionGraphControl.BetdaqNoDataGraph : image);
				graph.LastUpdated = DateTime.Now;
				// Listeners are notified after the new image is in place. The previous image is
				// disposed afterwards, except for the shared placeholders, which must stay alive
				// for other selections. Any exception leaves the earlier chart in place.
				ChartLoaded.TriggerEvent(this);
				if (chart != null && chart != SelectionGraphControl.BlankGraph && chart != SelectionGraphControl.BetdaqNoDataGraph)
				{
					chart.Dispose();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Drops the remembered grid stakes and resets the ladder stake to the defaults.
		/// </summary>
		public void ClearSortPriceRetention()
		{
			currentGridProperties = null;
			currentLadderProperties = new CurrentLadderProperties(ApplicationOptionsManager.DefaultStakingOptions.BackStake.Value, ApplicationOptionsManager.DefaultStakingOptions.BackType.Value, ApplicationOptionsManager.DefaultStakingOptions.BackStake.ToString());
		}

		/// <summary>
		/// Disposes only images owned by this selection, skipping the shared placeholders. It then
		/// clears prices, histories, traded volume and bets.
		/// </summary>
		public void Dispose()
		{
			foreach (Graph value in graphs.Values)
			{
				if (value.Chart != null && value.Chart != SelectionGraphControl.BlankGraph && value.Chart != SelectionGraphControl.BetdaqNoDataGraph)
				{
					value.Chart.Dispose();
				}
			}
			ClearPrices();
			ChartInfoHistory.Clear();
			LTPHistory.Clear();
			TradedVolumeInfo.Clear();
			BetManager.ClearAll();
		}

		/// <summary>
		/// Runs only while the market is ACTIVE or INACTIVE and something has traded. The lock on
		/// TriggeredStops serialises calls. Bets already covered by a pending stop are removed
		/// first. A back stop fires when its price is at or below the last traded price, and a lay
		/// stop when its price is at or above it. Fired bets are grouped into one order per
		/// distinct price; the first bet seen fixes that group's bet type.
		/// </summary>
		public void CheckStopLoss()
		{
			if (Market.MarketStatus != MarketStatusEnum.ACTIVE && Market.MarketStatus != MarketStatusEnum.INACTIVE)
			{
				return;
			}
			lock (TriggeredStops)
			{
				if (LastPriceMatched == 0.0)
				{
					return;
				}
				List<StopLossBet> matchedStopLossBets = BetManager.MatchedStopLossBets;
				SortedList<double, BetTypeEnum> triggeredPrices = new SortedList<double, BetTypeEnum>();
				foreach (StopLoss triggeredStop in TriggeredStops)
				{
					triggeredStop.Eliminate(matchedStopLossBets);
				}
				foreach (StopLossBet item in matchedStopLossBets)
				{
					if (item.Bet.BetType == BetTypeEnum.B && item.Matched.StopLossActualPrice(item.Bet) <= LastPriceMatched)
					{
						if (!triggeredPrices.Keys.Contains(item.Matched.StopLossActualPrice(item.Bet)))
						{
							triggeredPrices.Add(item.Matched.StopLossActualPrice(item.Bet), item.Bet.BetType);
						}
					}
					else if (item.Bet.BetType == BetTypeEnum.L && item.Matched.StopLossActualPrice(item.Bet) >= LastPriceMatched && !triggeredPrices.Keys.Contains(item.Matched.StopLossActualPrice(item.Bet)))
					{
						triggeredPrices.Add(item.Matched.StopLossActualPrice(item.Bet), item.Bet.BetType);
					}
				}
				foreach (double key in triggeredPrices.Keys)
				{
					StopLoss stopLoss = new StopLoss(triggeredPrices[key], key);
					foreach (StopLossBet stopLossBet in matchedStopLossBets)
					{
						if (stopLossBet.Matched.StopLossActualPrice(stopLossBet.Bet) == key)
						{
							stopLoss.StopLossBets.Add(stopLossBet);
						}
					}
					TriggeredStops.Add(stopLoss);
					stopLoss.PlaceStopLoss(timeTriggered);
				}
				// The list is copied so that finished stops can be removed while it is being
				// iterated. Yes records the bets in AlreadyTriggeredStops so they do not fire
				// again. Yes and failed results both remove the stop, and No keeps it for the next
				// call.
				Selection.StopLoss[] triggeredStops = TriggeredStops.ToArray();
				foreach (Selection.StopLoss triggeredStop in triggeredStops)
				{
					Selection.StopLoss.DoneAndDustedResult doneAndDustedResult = triggeredStop.DoneAndDusted(BetManager);
					if (doneAndDustedResult == Selection.StopLoss.DoneAndDustedResult.Yes)
					{
						BetManager.AlreadyTriggeredStops.AddRange(triggeredStop.StopLossBets);
					}
					if (doneAndDustedResult != Selection.StopLoss.DoneAndDustedResult.No)
					{
						TriggeredStops.Remove(triggeredStop);
					}
				}
			}
		}

		/// <summary>
		/// Cancels the tools held by the bet manager, by this selection's settings and by the
		/// global bet tools options.
		/// </summary>
		public void CancelTools()
		{
			BetManager.CancelTools();
			SelectionToolsSettings.CancelTools();
			ApplicationOptionsManager.BetToolsOptions.CancelToolsOnHedge();
		}

		/// <summary>
		/// One row of the traded/available view. When both sources are given, the odds come from
		/// the available entry because it is assigned second. Odds are rounded to 3 decimals.
		/// </summary>
		public class TradedAndAvailableInfo
		{
			private readonly double odds;
			private readonly double BackAmountAvailable;
			private readonly double LayAmountAvailable;
			private readonly double BSP_Back_Available;
			private readonly double BSP_Lay_Available;
			private readonly double TotalMatchedAmount;

			public string Odds => Price.FormatWith2DecimalPlaces(odds);

			public string BackAvailable
			{
				get
				{
					if (BackAmountAvailable <= 0.0)
					{
						return "";
					}
					return TranslationManager.CurrencyDisplayMajorUnitOnly(BackAmountAvailable);
				}
			}

			public string LayAvailable
			{
				get
				{
					if (LayAmountAvailable <= 0.0)
					{
						return "";
					}
					return TranslationManager.CurrencyDisplayMajorUnitOnly(LayAmountAvailable);
				}
			}

			public string Traded
			{
				get
				{
					if (TotalMatchedAmount <= 0.0)
					{
						return "";
					}
					return TranslationManager.CurrencyDisplayMajorUnitOnly(TotalMatchedAmount);
				}
			}

			public string BackSPAvailable
			{
				get
				{
					if (BSP_Lay_Available <= 0.0)
					{
						return "";
					}
					return TranslationManager.CurrencyDisplayMajorUnitOnly(BSP_Lay_Available);
				}
			}

			public string LaySPAvailable
			{
				get
				{
					if (BSP_Back_Available <= 0.0)
					{
						return "";
					}
					return TranslationManager.CurrencyDisplayMajorUnitOnly(BSP_Back_Available);
				}
			}

			public TradedAndAvailableInfo(MarketTradedVolumeInfo.SelectionTradedVolumeInfo.OddsTradedVolumeInfo OddsTradedVolumeInfo, MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo AvailablePriceInfo)
			{
				if (OddsTradedVolumeInfo != null)
				{
					odds = Math.Round(OddsTradedVolumeInfo.Odds, 3);
					TotalMatchedAmount = OddsTradedVolumeInfo.TotalMatchedAmount;
				}
				if (AvailablePriceInfo != null)
				{
					odds = Math.Round(AvailablePriceInfo.Odds, 3);
					BackAmountAvailable = AvailablePriceInfo.BackAmountAvailable;
					LayAmountAvailable = AvailablePriceInfo.LayAmountAvailable;
					BSP_Back_Available = AvailablePriceInfo.TotalBSPBackavailableamount;
					BSP_Lay_Available = AvailablePriceInfo.TotalBSPLayavailableamount;
				}
			}

			/// <summary>
			/// Filters below keep rows with any back, lay or traded amount, only traded, only
			/// available, or only starting price amounts. Each returns a new list keyed by the
			/// row's odds.
			/// </summary>
			public static SortedList<double, TradedAndAvailableInfo> GetTradedAndAvailableOnly(SortedList<double, TradedAndAvailableInfo> input_list)
			{
				SortedList<double, TradedAndAvailableInfo> sortedList = new SortedList<double, TradedAndAvailableInfo>();
				foreach (TradedAndAvailableInfo value in input_list.Values)
				{
					if (value.BackAmountAvailable != 0.0 || value.LayAmountAvailable != 0.0 || value.TotalMatchedAmount != 0.0)
					{
						sortedList.Add(value.odds, value);
					}
				}
				return sortedList;
			}

			public static SortedList<double, TradedAndAvailableInfo> GetTradedOnly(SortedList<double, TradedAndAvailableInfo> input_list)
			{
				SortedList<double, TradedAndAvailableInfo> sortedList = new SortedList<double, TradedAndAvailableInfo>();
				foreach (TradedAndAvailableInfo value in input_list.Values)
				{
					if (value.TotalMatchedAmount != 0.0)
					{
						sortedList.Add(value.odds, value);
					}
				}
				return sortedList;
			}

			public static SortedList<double, TradedAndAvailableInfo> GetAvailableOnly(SortedList<double, TradedAndAvailableInfo> input_list)
			{
				SortedList<double, TradedAndAvailableInfo> sortedList = new SortedList<double, TradedAndAvailableInfo>();
				foreach (TradedAndAvailableInfo value in input_list.Values)
				{
					if (value.BackAmountAvailable != 0.0 || value.LayAmountAvailable != 0.0)
					{
						sortedList.Add(value.odds, value);
					}
				}
				return sortedList;
			}

			public static SortedList<double, TradedAndAvailableInfo> GetSpOnly(SortedList<double, TradedAndAvailableInfo> input_list)
			{
				SortedList<double, TradedAndAvailableInfo> sortedList = new SortedList<double, TradedAndAvailableInfo>();
				foreach (TradedAndAvailableInfo value in input_list.Values)
				{
					if (value.BSP_Back_Available != 0.0 || value.BSP_Lay_Available != 0.0)
					{
						sortedList.Add(value.odds, value);
					}
				}
				return sortedList;
			}
		}

		/// <summary>
		/// Sums starting price amounts across the ladder. Backers' stake takes lay-available
		/// amounts at odds at or below the near price, and layers' liability takes back amounts at
		/// or above it. When the market delay is non-zero every price counts. Errors are logged,
		/// and the partial sums are kept.
		/// </summary>
		public class SpInfo
		{
			public readonly double BackersStake;
			public readonly double LayersLiability;
			public readonly Selection Selection;

			public SpInfo(Selection selection)
			{
				// Must be assigned before the loop, because NearSPPrice reads through this
				// reference.
				Selection = selection;
				try
				{
					foreach (MarketPricesInfo.SelectionPricesInfo.OddsAvailablePriceInfo value in selection.Prices.Prices.Values)
					{
						if (value.Odds <= NearSPPrice || selection.Market.Delay != 0)
						{
							BackersStake += value.TotalBSPLayavailableamount;
						}
						if (value.Odds >= NearSPPrice || selection.Market.Delay != 0)
						{
							LayersLiability += value.TotalBSPBackavailableamount;
						}
					}
				}
				catch (Exception ex)
				{
					ErrorManager.LogException(this, "SpInfo( Selection selection )", ex);
				}
			}

			public double ActualSPPrice => Selection.ActualSPPrice;

			public string ActualSPPriceDisplay => Price.FormatWith2DecimalPlaces(ActualSPPrice);

			public double NearSPPrice => Selection.NearSPPrice;

			public string NearSPPriceDisplay => Price.FormatWith2DecimalPlaces(NearSPPrice);

			public double FarSPPrice => Selection.FarSPPrice;

			public string FarSPPriceDisplay => Price.FormatWith2DecimalPlaces(FarSPPrice);

			public string BackersStakeDisplay
			{
				get
				{
					if (BackersStake != 0.0)
					{
						return TranslationManager.CurrencyDisplayMajorUnitOnly(BackersStake);
					}
					return "";
				}
			}

			public string LayersLiabilityDisplay
			{
				get
				{
					if (LayersLiability != 0.0)
					{
						return TranslationManager.CurrencyDisplayMajorUnitOnly(LayersLiability);
					}
					return "";
				}
			}

			public double PriceToBack => Selection.bestPricesToBack[0].OddsAvailable;

			public double PriceToLay => Selection.bestPricesToLay[0].OddsAvailable;

			public string SelectionName => Selection.DisplayName;
		}

		/// <summary>
		/// Bounded queue of up to 500 distinct last traded prices. Zero is ignored and a value
		/// equal to the newest entry is not added again. GetHistory returns the newest first; for
		/// example, history 2.0, 2.1, 2.2 with a count of 2 gives 2.2, 2.1.
		/// </summary>
		public class LTPHistoryManager
		{
			public static readonly int maxItems = 500;
			private readonly Selection Selection;
			private readonly Queue<double> history = new Queue<double>(maxItems);

			public LTPHistoryManager(Selection selection)
			{
				Selection = selection;
			}

			public void Update()
			{
				lock (history)
				{
					if (Selection.LastPriceMatched == 0.0)
					{
						return;
					}
					if (history.Count == 0)
					{
						history.Enqueue(Selection.LastPriceMatched);
						return;
					}
					// The queue has its newest item at the end, so the last array element is
					// compared with the incoming price.
					if (history.ToArray()[history.Count - 1] == Selection.LastPriceMatched)
					{
						return;
					}
					while (history.Count >= maxItems)
					{
						history.Dequeue();
					}
					history.Enqueue(Selection.LastPriceMatched);
				}
			}

			public List<double> GetHistory(int count)
			{
				List<double> prices = new List<double>();
				double[] newestLast;
				lock (history)
				{
					newestLast = history.ToArray();
				}
				int taken = ((count < newestLast.Length) ? count : newestLast.Length);
				for (int i = 1; i <= taken; i++)
				{
					prices.Add(newestLast[newestLast.Length - i]);
				}
				return prices;
			}

			public void Clear()
			{
				history.Clear();
			}
		}

		/// <summary>
		/// Cached chart image with the time of its last fetch attempt. DateTime.MinValue means it
		/// has never been requested.
		/// </summary>
		public class Graph
		{
			public Image Chart { get; set; }

			public DateTime LastUpdated { get; set; }
		}

		/// <summary>
		/// Back and lay stakes remembered for the grid. ClearSortPriceRetention sets this to null.
		/// </summary>
		public class CurrentGridProperties
		{
			public readonly double BackStake;
			public readonly double LayStake;

			public CurrentGridProperties(double backStake, double layStake)
			{
				BackStake = backStake;
				LayStake = layStake;
			}
		}

		/// <summary>
		/// IsNet is true only when the staking text is exactly "NET".
		/// </summary>
		public class CurrentLadderProperties
		{
			public readonly double Stake;
			public readonly StakingTypeEnum StakingType;
			public readonly bool IsNet;

			public CurrentLadderProperties(double stake, StakingTypeEnum stakingType, string stakingText)
			{
				Stake = stake;
				StakingType = stakingType;
				IsNet = stakingText == "NET";
			}
		}

		/// <summary>
		/// One stop-loss order covering every matched bet that fired at a single trigger price. The
		/// PlaceBet handle kept here is what DoneAndDusted inspects later.
		/// </summary>
		private class StopLoss
		{
			public readonly BetTypeEnum BetType;
			public readonly double Price;
			private BetfairAPIImplementations.PlaceBet PlaceBet;
			public readonly List<StopLossBet> StopLossBets = new List<StopLossBet>();

			public StopLoss(BetTypeEnum betType, double price)
			{
				BetType = betType;
				Price = price;
			}

			/// <summary>
			/// Removes from the given list any bet whose matched transaction id is already held by
			/// this stop, so it cannot trigger a second order.
			/// </summary>
			public void Eliminate(List<StopLossBet> stopLossBets)
			{
				foreach (StopLossBet stopLossBet in StopLossBets)
				{
					foreach (StopLossBet item in stopLossBets.ToArray())
					{
						if (stopLossBet.Matched.m_transactionId == item.Matched.m_transactionId)
						{
							stopLossBets.Remove(item);
						}
					}
				}
			}

			/// <summary>
			/// The stake is the sum of the stop-loss portions. If the option is set, all bets on
			/// the selection are cancelled first. The price is then moved PlaceStopAtTicks ladder
			/// ticks: down for a lay stop, up for a back stop. For example, a back stop at 3.0 with
			/// 2 ticks uses the second increment above 3.0. The opposite bet type is submitted with
			/// the STOP_LOSS source.
			/// </summary>
			public void PlaceStopLoss(Dictionary<double, DateTime> timeTriggered)
			{
				double stake = 0.0;
				Selection selection = null;
				foreach (StopLossBet stopLossBet in StopLossBets)
				{
					stake += stopLossBet.StopLossPortion;
					selection = stopLossBet.Bet.Selection;
				}
				if (ApplicationOptionsManager.BetToolsOptions.StopLossOptions.CancelBets.Value)
				{
					selection.Market.CancelAllBets(FenleVio.CoreDataTypes.Market.CancelBetsEnum.Cancel_All_Bets, true, selection);
				}
				double price = Price;
				for (int i = 0; i < ApplicationOptionsManager.BetToolsOptions.StopLossOptions.PlaceStopAtTicks.Value; i++)
				{
					if (BetType == BetTypeEnum.L)
					{
						price = selection.Market.OddsManager.PreviousIncrement(price);
					}
					else
					{
						price = selection.Market.OddsManager.NextIncrement(price);
					}
				}
				// Records the time against the original trigger price, not the tick-adjusted one.
				timeTriggered[Price] = DateTime.Now;
				PlaceBet = Ladder.SubmitBet(price, stake, LadderColumnData.InvertedBetType(BetType), false, false, ApplicationOptionsManager.BetToolsOptions.StopLossOptions.Hedged.Value, selection, false, BetfairAPIImplementations.PlaceBetSource.STOP_LOSS);
			}

			/// <summary>
			/// No placement means there is nothing to wait for, so the result is Yes. While the
			/// placement or a later below-minimum final bet is still executing, or its bet is not
			/// yet known, the result is No. Error codes, failed results, and cancelled, voided or
			/// lapsed bets give YesButFailedOrCancelled. A bet with nothing remaining gives Yes.
			/// Any case not matched falls through to No, so the stop is checked again on the next
			/// price update.
			/// </summary>
			public DoneAndDustedResult DoneAndDusted(SelectionBetManager SelectionBetManager)
			{
				if (PlaceBet == null)
				{
					return DoneAndDustedResult.Yes;
				}
				if (PlaceBet.Executing)
				{
					return DoneAndDustedResult.No;
				}
				if (PlaceBet.Response != null)
				{
					if (PlaceBet.Response.errorCode != PlaceBetsErrorEnum.OK)
					{
						return DoneAndDustedResult.YesButFailedOrCancelled;
					}
					if (PlaceBet.Response.betResults == null)
					{
						return DoneAndDustedResult.YesButFailedOrCancelled;
					}
					if (PlaceBet.Response.betResults[0] != null)
					{
						if (!PlaceBet.Response.betResults[0].success)
						{
							return DoneAndDustedResult.YesButFailedOrCancelled;
						}
						Bet bet = SelectionBetManager.GetBet(PlaceBet.Response.betResults[0].betId);
						if (bet == null)
						{
							return DoneAndDustedResult.No;
						}
						if (bet.belowMinnimumBetManager == null)
						{
							if (bet.Cancelled || bet.Voided || bet.Lapsed)
							{
								return DoneAndDustedResult.YesButFailedOrCancelled;
							}
							if (bet.RemainingSize == 0.0)
							{
								return DoneAndDustedResult.Yes;
							}
							return DoneAndDustedResult.No;
						}
						// For a below-minimum placement the outcome follows the final update, and
						// the bet is then looked up by its new id.
						var finalBet = bet.belowMinnimumBetManager.FinalBet;
						if (finalBet == null || finalBet.Executing)
						{
							return DoneAndDustedResult.No;
						}
						if (finalBet.Response == null || finalBet.Response.betResults == null)
						{
							return DoneAndDustedResult.YesButFailedOrCancelled;
						}
						if (finalBet.Response.errorCode != UpdateBetsErrorEnum.OK)
						{
							return DoneAndDustedResult.YesButFailedOrCancelled;
						}
						if (finalBet.Response.betResults[0] != null)
						{
							if (!finalBet.Response.betResults[0].success)
							{
								return DoneAndDustedResult.YesButFailedOrCancelled;
							}
							bet = SelectionBetManager.GetBet(finalBet.Response.betResults[0].newBetId.Value);
							if (bet == null)
							{
								return DoneAndDustedResult.No;
							}
							if (bet.Cancelled || bet.Voided || bet.Lapsed)
							{
								return DoneAndDustedResult.YesButFailedOrCancelled;
							}
							if (bet.RemainingSize == 0.0)
							{
								return DoneAndDustedResult.Yes;
							}
						}
					}
				}
				return DoneAndDustedResult.No;
			}

			/// <summary>
			/// No keeps the stop pending. Yes means the order completed. YesButFailedOrCancelled
			/// drops the stop without recording its bets as already triggered.
			/// </summary>
			public enum DoneAndDustedResult
			{
				No,
				Yes,
				YesButFailedOrCancelled
			}
		}

		/// <summary>
		/// Unknown until the last traded price first moves. After that it holds the direction of
		/// the latest change.
		/// </summary>
		public enum LTP_DirectionEnum
		{
			Unknown,
			Up,
			Down
		}
	}
}
