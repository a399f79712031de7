/*
 * Turns a text script of coupon, market and runner records into a tree of Coupon, CouponMarket and
 * CouponSelection objects, and keeps that tree current. CouponBase splits the script at marker
 * strings and reads numbered comma-separated fields from the record each object holds in Data.
 * LoadCoupon subscribes the market ids to the stream manager, builds the script from each market's
 * cached snapshot and parses it. Update parses a fresh coupon and copies changed records into the
 * existing objects, firing their Updated events. MatchStatus fetches live scores, which
 * UpdateScores matches to markets by id.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.DataTypes;
using System.Drawing;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI;
using FenleVio.Forms;
using BetfairAPI.Esa.Client;
using System.Collections.Concurrent;
using BetfairAPI.Esa.Cache;
using BetfairAPI.Betfair.Sports.Global;

namespace FenleVio.CoreDataTypes
{
	/// <summary>
	/// Shared parsing for every record type: SetData cuts one record off the front of the script,
	/// and the typed readers pick numbered fields out of that record.
	/// </summary>
	public abstract class CouponBase
	{
		/// <summary>
		/// These markers begin a market, a coupon and a runner record; NextItem splits on them, so
		/// the built script must contain them exactly.
		/// </summary>
		public const string MarketIdentifier = "\nvar oM = p.m_M";
		public const string CouponIdentifier = "\nvar oCM = p.m_C";
		public const string RunnerIdentifier = "\np.m_R";

		/// <summary>
		/// The current record with its marker removed, e.g. "(123,'Name',...)"; properties re-read
		/// it on every access, so an update only has to replace it.
		/// </summary>
		protected string Data;

		/// <summary>
		/// Stores the first record, minus its prefix, in Data and returns the rest of the script
		/// from the next marker on, so callers can loop until the remainder is empty.
		/// </summary>
		protected string SetData(string Betfair_Script, string prefixId, string endId)
		{
			string NextItemToProcess = NextItem(Betfair_Script, prefixId, endId);
			Data = NextItemToProcess.Substring(prefixId.Length, NextItemToProcess.Length - prefixId.Length);
			return Betfair_Script.Substring(NextItemToProcess.Length, Betfair_Script.Length - NextItemToProcess.Length);//remove the front Marketportion of the string
		}

		protected string TextField(int index) 
		{
			return Field(index, Data); 
		}

		protected long IntField(int index) 
		{
			// Convert.ToInt64 throws when the field is empty or not numeric, which includes a
			// record that does not start with '(' or ','.
			return System.Convert.ToInt64(Field(index, Data)); 
		}

		protected bool BoolField(int index) 
		{
			// Case-insensitive; any other value, including an empty field, reads as false.
			if (Field(index, Data).ToLower() == "true")
				return true;
			
			return false; 
		}

		protected double DoubleField(int index) 
		{
			return System.Convert.ToDouble(Field(index, Data)); 
		}

		protected DateTime DateField(int index)
		{
			// The field holds milliseconds since the Unix epoch; ToLocalTime treats this
			// Unspecified-kind value as UTC, so 3600000 is one hour past the epoch, shown in local
			// time.
			DateTime DTieOnJanuary19_1970 = new DateTime(1970, 1, 1);
			DTieOnJanuary19_1970 = DTieOnJanuary19_1970.AddMilliseconds(IntField(index));
			return DTieOnJanuary19_1970.ToLocalTime();
		}

		/// <summary>
		/// Walks the record one field at a time: each call measures the first field with
		/// FieldLength and either returns it (index 0) or recurses on the text from the comma that
		/// ends it. E.g. Field(1, "(12,'x')") recurses on ",'x')" and returns x.
		/// </summary>
		private static string Field(int index, string data)
		{
			if (data[0] != '(' && data[0] != ',')
				return "";

			int endOfField = FieldLength(data);

			if (index == 0)	// We have what we want. Return it
			{
				if (data[1] == '\'')
				{
					// For a quoted field, skip the separator and the opening quote and drop the
					// closing quote; for "('Abc',5)" endOfField is 6, so the text length is 3 and
					// the result is Abc.
					string value = data.Substring(2, endOfField - 3);

					// Commas inside values arrive as this marker so that they do not split fields;
					// they are turned back into commas here.
					if (value.Contains("AFUCKINGDELIMITER"))
						value = value.Replace("AFUCKINGDELIMITER", ",");
					
					return value;
				}
				else
				{
					// For an unquoted field, "(12,'x')" has endOfField 3 and yields 12.
					string value = data.Substring(1, endOfField - 1);

					if (value.Contains("AFUCKINGDELIMITER"))
						value = value.Replace("AFUCKINGDELIMITER", ",");

					return value;
				}
			}
			else
				return Field(index - 1, data.Substring(endOfField, data.Length - endOfField)).Trim().Replace("&nbsp;", " ");
		}

		/// <summary>
		/// Returns the leading record: everything before the next endId found after the first
		/// endId.Length characters, so a marker at position 0 is skipped. When both markers are the
		/// same and occur at most once, or endId is absent, the whole script is returned.
		/// </summary>
		public static string NextItem(string Betfair_Script, string prefixId, string endId)
		{
			if (prefixId == endId && Betfair_Script.IndexOf(endId) == Betfair_Script.LastIndexOf(endId))
				return Betfair_Script;

			if (Betfair_Script.Contains(endId))
				return Betfair_Script.Substring(0, Betfair_Script.IndexOf(endId, endId.Length));

			return Betfair_Script;
		}

		/// <summary>
		/// Returns the index of the comma or closing parenthesis that ends the first field. Quoted
		/// fields, including ones written as ", '", end at the first quote-comma, or at
		/// quote-parenthesis for the last field, so commas inside quotes are not counted.
		/// </summary>
		public static int FieldLength(string data)
		{
			int endOfField;

			if (data[1] == '\'' || data.Substring(0, 3) == ", \'")
			{
				endOfField = data.IndexOf("\',") + 1;
				if (endOfField == 0)
					endOfField = data.IndexOf("\')") + 1;
			}
			else
			{
				endOfField = data.IndexOf(",", 1);
				if (endOfField == -1)
					endOfField = data.IndexOf(")");
			}

			return endOfField;
		}
	}

	/// <summary>
	/// A snapshot of one live event's score, status and elapsed minutes, keyed by a numeric market
	/// id so that Coupon.UpdateScores can match it to a CouponMarket.
	/// </summary>
	public class MatchStatus
	{
		public readonly string Status;
		public readonly int Selection1_ID;
		public readonly string Selection1_Score;
		public readonly int Selection2_ID;
		public readonly string Selection2_Score;
		public readonly int MarketId;
		public readonly int MinutesPlayed;

		private MatchStatus(FenleVio.Controls.LiveInfo.JsonObjects.Event Event)
		{
			Selection1_ID = (int)Event.Runners.Runner1SelectionId;
			Selection2_ID = (int)Event.Runners.Runner2SelectionId;
			// Drops the first two characters, e.g. "1.123456" becomes 123456, which is compared
			// with CouponMarket.ID.
			MarketId = System.Convert.ToInt32(Event.MarketId.Substring(2));
			MinutesPlayed = Convert.ToInt32(Event.State.TimeElapsed);

			// Event type 1 gives a plain home and away score; type 2 gives a sets-games-points
			// string such as "1-4-30"; any other type leaves both scores null.
			if (Event.EventTypeId == 1)
			{
				Selection1_Score = Event.State.Score.Home.Score;
				Selection2_Score = Event.State.Score.Away.Score;
			}

			if (Event.EventTypeId == 2)
			{
				Selection1_Score = Event.State.Score.Home.Sets + "-" + 
					Event.State.Score.Home.Games + "-" +
					Event.State.Score.Home.Score;

				Selection2_Score = Event.State.Score.Away.Sets + "-" +
					Event.State.Score.Away.Games + "-" +
					Event.State.Score.Away.Score;
			 }

			Status = Event.State.Status;
		}

		public static System.Collections.Generic.List<MatchStatus> GetMatchStatus(Coupon cpn)
		{
            var result = new System.Collections.Generic.List<MatchStatus>();

            DB_To_XML_Converter.VersionsData vdLive = FenleVio.Options.ApplicationOptionsManager.versionsFile.versionsTable.FindById("LiveScores");
            // Unless the user is an admin, a missing or zero LiveScores version returns an empty
            // list before any service call.
            if (!frmMain.AdminUser && (vdLive == null || vdLive.Version == 0))
            {
                return result;
            }

            System.Collections.Generic.List<long> EventIDs = new System.Collections.Generic.List<long>();
			foreach (CouponMarket cm in cpn.CouponMarkets)
			{
                // Only markets that have already started, or start within the next ten minutes,
                // are queried, and the service is then called synchronously.
                if (cm.MarketDate < DateTime.Now.AddMinutes(10))
                {
                    EventIDs.Add(cm.EventID);
                }
			}

			if (EventIDs.Count == 0) return result;

			FenleVio.Controls.LiveInfo.JsonObjects.LiveInfoService service = new FenleVio.Controls.LiveInfo.JsonObjects.LiveInfoService();
			service.EventIDs = EventIDs;
            
			foreach (FenleVio.Controls.LiveInfo.JsonObjects.Event newEvent in service.getEventsSynchronous())
			{
                // Events with no state, or with both the home score and the games blank, count as
                // not yet scored and are skipped.
                if (newEvent.State != null &&
                    (newEvent.State.Score.Home.Score != "" || newEvent.State.Score.Home.Games != ""))
                {
                    // An event whose fields cannot be converted, such as a market id that is not
                    // numeric after its prefix, is dropped without failing the rest.
                    try
                    {
                        result.Add(new MatchStatus(newEvent));
                    }
                    catch { }
                }
			}

			return result;
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="MatchStatus"/>.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="MatchStatus"/>.</param>
		/// <returns><c>true</c> if the specified <see cref="System.Object"/> is equal to the current
		/// <see cref="MatchStatus"/>; otherwise, <c>false</c>.</returns>
		public bool Equals(object obj)
		{
			MatchStatus status = obj as MatchStatus;

			// Every field must match, so a change in minutes played alone makes
			// CouponMarket.UpdateScores fire Updated.
			return Status == status.Status &&
				Selection1_ID == status.Selection1_ID &&
				Selection1_Score == status.Selection1_Score &&
				Selection2_ID == status.Selection2_ID &&
				Selection2_Score == status.Selection2_Score &&
				MarketId == status.MarketId &&
				MinutesPlayed == status.MinutesPlayed;
		}
	}

	/// <summary>
	/// One runner record; field 1 is the id, 3 the name, 6 to 11 the back price and amount pairs,
	/// and 12 to 17 the lay pairs.
	/// </summary>
	public class CouponSelection : CouponBase
	{
		public CouponSelection(string Betfair_Script)
		{ 
			SetData(Betfair_Script, RunnerIdentifier, RunnerIdentifier); 
		}

		public string Name { get { return TextField(3); } }

		public long ID { get { return IntField(1); } }

		public PriceData BackPriceData
		{
			get
			{
				// Back pairs are read from the highest fields down, so level 1 is fields 10 and
				// 11; each PriceLine takes a price and then an amount.
				return new PriceData() {
				new PriceLine(TextField(10), TextField(11)),
				new PriceLine(TextField(8), TextField(9)),
				new PriceLine(TextField(6), TextField(7)) };
			}
		}

		public PriceData LayPriceData
		{
			get
			{
				// Lay pairs run upward, so level 1 is fields 12 and 13.
				return new PriceData() {
				new PriceLine(TextField(12), TextField(13)),
				new PriceLine(TextField(14), TextField(15)),
				new PriceLine(TextField(16), TextField(17)) };
			}
		}

		public int Update(CouponSelection ud_sel)
		{
			// Returns 1 when the new record text differs and 0 otherwise, so that the market can
			// count changes.
			int Add = (Data == ud_sel.Data) ? 0 : 1;
			Data = ud_sel.Data;
			return Add;
		}
	}

	/// <summary>
	/// One market record followed by its runner records; fields are 0 id, 1 name, 2 market type
	/// text, 3 traded amount, 4 bet delay, 5 start time in epoch milliseconds, 8 suspended flag, 11
	/// event id and 13 on-now value.
	/// </summary>
	public class CouponMarket : CouponBase
	{
		public readonly VoidEvent Updated = new VoidEvent();

		public readonly System.Collections.Generic.List<CouponSelection> CouponSelections = new System.Collections.Generic.List<CouponSelection>();
		public System.Drawing.Icon Icon;
		public readonly BettingExchangeType Exchange;

		/// <summary>
		/// MinValue means no start time has come from the market hierarchy yet, so MarketDate falls
		/// back to field 5.
		/// </summary>
		private DateTime startTime = DateTime.MinValue;
		/// <summary>
		/// Null until UpdateScores first runs; while it is null the score and time properties show
		/// nothing from it.
		/// </summary>
		private MatchStatus MatchStatus;

		public CouponMarket(string Betfair_Script, 
			BettingExchangeType exchange)
		{
			Exchange = exchange;
			// The market record ends where the first runner marker begins; each loop pass then
			// peels off one runner record until nothing is left.
			Betfair_Script = SetData(Betfair_Script, MarketIdentifier, RunnerIdentifier);
			string NextItemToProcess = null;
			while (Betfair_Script != "")
			{
				CouponSelections.Add(new CouponSelection(
					NextItemToProcess = NextItem(Betfair_Script, RunnerIdentifier, RunnerIdentifier)));
				Betfair_Script = Betfair_Script.Substring(NextItemToProcess.Length, Betfair_Script.Length - NextItemToProcess.Length);//remove the front Marketportion of the string
			}
		}

		public void Update(CouponMarket ud_mkt)
		{
			// Adopts the new market record, updates selections with equal ids, and fires Updated
			// once if anything changed; selections found only in ud_mkt are not added.
			int Updates = (Data == ud_mkt.Data) ? 0 : 1;
			Data = ud_mkt.Data;
			foreach (CouponSelection cs in CouponSelections)
				foreach (CouponSelection ud_selection in ud_mkt.CouponSelections)
					if (cs.ID == ud_selection.ID)
						Updates += cs.Update(ud_selection);

			if (Updates > 0)
				Updated.TriggerEvent();
		}

		public void UpdateScores(MatchStatus NewStatus)
		{
			// Fires Updated only for the first status, or when any field differs from the stored
			// one.
			if (MatchStatus == null ||
			    MatchStatus.Equals(NewStatus) == false)
			{
				MatchStatus = NewStatus;
				Updated.TriggerEvent();
			}	
		}

		public long ID { get { return IntField(0); } }
		public string Name { get { return TextField(1); } }

		public DateTime StartTime
		{
			set { startTime = value; }
		}

		public DateTime MarketDate
		{ 
			get
			{
				return (startTime == DateTime.MinValue) ? DateField(5) : startTime; 
			}
		}
		public long BetDelay { get { return IntField(4); } }
		public int Runners { get { return CouponSelections.Count; } }
		public string Traded
		{ 
			get
			{
				// E.g. "GBP 1,234" shows as £1,234, and "GBP 0" shows as blank.
				return (TextField(3) == "GBP 0") ? "" : TextField(3).Replace("GBP ", "£");
			}
		}
		public bool IsSuspended { get { return BoolField(8); } }
		public bool IsIPMarket
		{ 
			get
			{
				// Matches either spelling anywhere in field 2, ignoring case.
				return TextField(2).ToUpper().Contains("IN PLAY") || TextField(2).ToUpper().Contains("IN-PLAY") ; 
			}
		}
		public bool IsOnNow { get  { return IntField(13) > 0; }}
		/// <summary>
		/// Coupon discards markets with fewer than two runners, so Player1 and Player2 can index
		/// the list directly.
		/// </summary>
		public bool IsValid { get { return CouponSelections.Count >= 2; } }
		public long EventID { get  { return IntField(11); }	}

		public CouponSelection Player1 { get { return CouponSelections[0]; } }
		public CouponSelection Player2 
		{
			get
			{
				// With three runners the middle one is the draw, so the second player is the third
				// entry.
				return (Runners == 3) ? CouponSelections[2] : CouponSelections[1];
			}
		}
		public CouponSelection Draw 
		{ 
			get 
			{ 
                if (Runners == 3)
                {
                    return CouponSelections[1];
                }
                else
                {
                    return null;
                }
			} 
		}

		public string Player1Score
		{ 
			get
			{
				// Matches this runner to the feed by selection id; any other id gets the second
				// score.
				if (MatchStatus == null || (MatchStatus.Status != null && MatchStatus.Status.ToLower() == "not started")) return "";
				if (Player1.ID == MatchStatus.Selection1_ID) return MatchStatus.Selection1_Score.ToString();
				return MatchStatus.Selection2_Score.ToString();
			} 
		}


		public string Player2Score
		{ 
			get
			{
				if (MatchStatus == null || (MatchStatus.Status != null && MatchStatus.Status.ToLower() == "not started")) return "";
				if (Player2.ID == MatchStatus.Selection1_ID) return MatchStatus.Selection1_Score.ToString();
				return MatchStatus.Selection2_Score.ToString();
			}
		}

		public string MarketTime
		{
			get
			{
				string Identifier = "";
				// Shows the start time until the match has started and minutes are known, then the
				// elapsed minutes. E.g. bet delay 5 and 37 minutes gives "(5) 37m"; no delay and
				// no status gives five spaces before "14:30".
				if (MatchStatus == null || (MatchStatus.Status != null && MatchStatus.Status.ToLower() == "not started") || MatchStatus.MinutesPlayed == 0)
					Identifier = MarketDate.ToString("HH:mm");
				else Identifier = MatchStatus.MinutesPlayed.ToString() + "m";

				if (BetDelay > 0) Identifier = "(" + BetDelay + ") " + Identifier;
				else Identifier = "     " + Identifier;

				return Identifier;
			}
		}

		public Icon MatchIcon
		{ 
			get
			{
				if (MatchStatus == null || MatchStatus.Selection1_ID == 0) //We do not have any score status for this game
				{
					if (IsSuspended == true) return null;
					if (IsIPMarket == true) return IconManager.GetIcon(109); //We return the live in play icon if available
					return null;
				}
				else if (MatchStatus.Status == "2nd half")
					return IconManager.GetIcon(IsIPMarket ? 130 : 132);
				else if (MatchStatus.Status == "1st half")
					return IconManager.GetIcon(IsIPMarket ? 129 : 131);

				return null;
			}
		}
	}

	/// <summary>
	/// The root of the tree: it holds the coupon record, its valid markets and the CouponData list
	/// that ties each market to a stream subscription. Updating and UpdatingScores stop the two
	/// refresh methods from running again while they are still in progress.
	/// </summary>
	public class Coupon : CouponBase
	{
		public readonly VoidEvent Updated = new VoidEvent();
		public readonly VoidEvent MarketListUpdated = new VoidEvent();

		public readonly System.Collections.Generic.List<CouponMarket> CouponMarkets = new System.Collections.Generic.List<CouponMarket>();
		public readonly MarketHierarchy MarketHierarchy = new MarketHierarchy();
		public readonly VoidEvent CloseCoupon = new VoidEvent();
		public readonly long EventTypeId;
		private BettingExchangeType Exchange;
		public bool Updating;
		public bool UpdatingScores;

		public System.Collections.Generic.List<CouponData> CouponData;

		public Coupon(BettingExchangeType exchange,
			string Betfair_Script,
			long eventTypeId,
			bool LoadPeripheralData,
			System.Collections.Generic.List<CouponData> couponData)
		{
			EventTypeId = eventTypeId;
			Exchange = exchange;
			CouponData = couponData;
			// The coupon record runs up to the first market marker; each pass then hands one
			// market's text, runners included, to CouponMarket.
			Betfair_Script = SetData(Betfair_Script, CouponIdentifier, MarketIdentifier);
			string NextItemToProcess = null;
			while (Betfair_Script != "")
			{
				CouponMarket cpMarket = new CouponMarket(
					NextItemToProcess = NextItem(Betfair_Script, MarketIdentifier, MarketIdentifier), 
					exchange);
				// Markets with fewer than two runners are parsed and then dropped.
				if (cpMarket.IsValid) CouponMarkets.Add(cpMarket);

				Betfair_Script = Betfair_Script.Substring(NextItemToProcess.Length, Betfair_Script.Length - NextItemToProcess.Length);//remove the front Marketportion of the string
			}

			if (LoadPeripheralData)
			{
				// Finds the span of market start times in UTC and widens it by 13 hours on each
				// side for the hierarchy load.
				DateTime EarliestTime = DateTime.MaxValue;
				DateTime LatestTime = DateTime.MinValue;
				foreach (CouponMarket cm in CouponMarkets)
				{
					if(cm.MarketDate.ToUniversalTime() < EarliestTime)
						EarliestTime = cm.MarketDate.ToUniversalTime();
					if (cm.MarketDate.ToUniversalTime() > LatestTime)
						LatestTime = cm.MarketDate.ToUniversalTime();
				}

				LatestTime = LatestTime.AddHours(13); //Consider the Australia time zone
				EarliestTime = EarliestTime.AddHours(-13);

				// Subscribed before the load starts so that OnMarketHierarchyLoaded runs when the
				// data arrives.
				MarketHierarchy.DataLoaded.EventHandlers += OnMarketHierarchyLoaded;
				MarketHierarchy.LoadExchangeEventsData(exchange, eventTypeId, EarliestTime, LatestTime);
			}
		}

		/// <summary>
		/// Copies each market's icon and start time from the hierarchy, fires each market's
		/// Updated, then fires MarketListUpdated and Updated so that listeners see the new start
		/// times.
		/// </summary>
		private void OnMarketHierarchyLoaded()
		{
			foreach (CouponMarket market in CouponMarkets)
			{
				// The market id is narrowed to int to build the MarketKey.
				market.Icon = MarketHierarchy.Level1_Icon(new MarketKey(Exchange, (int)market.ID));
				market.StartTime = MarketHierarchy.StartTime(new MarketKey(Exchange, (int)market.ID));
				market.Updated.TriggerEvent();
			}
			
			MarketListUpdated.TriggerEvent();
			Updated.TriggerEvent();
		}


		public string Name { get { return TextField(1); } }
		public long CouponId { get { return IntField(0); } }
		

		/// <summary>
		/// The distinct calendar days of the start times, in market order; three markets over two
		/// days give two entries.
		/// </summary>
		public System.Collections.Generic.List<DateTime> Dates
		{
			get
			{
				System.Collections.Generic.List<DateTime> Result = new System.Collections.Generic.List<DateTime>();
				foreach (CouponMarket cm in CouponMarkets)
				{
					if (Result.Contains(cm.MarketDate.Date) == false)
						Result.Add(cm.MarketDate.Date);
				}

				return Result;
			}
		}

		/// <summary>
		/// A null or empty list does nothing; otherwise every coupon market is removed from the
		/// stream manager.
		/// </summary>
		public static void Unsubscribe(System.Collections.Generic.List<CouponData> couponData)
		{
			if (couponData == null || couponData.Count == 0)
				return;

			System.Collections.Generic.List<string> MarketIds = new System.Collections.Generic.List<string>();
			foreach (CouponData data in couponData)
				MarketIds.Add(data.MarketId);

			CouponStreamManager.Instance.RemoveMarkets(MarketIds);
		}

		private static void Subscribe(System.Collections.Generic.List<CouponData> couponData)
		{
			if (couponData == null || couponData.Count == 0)
				return;

			System.Collections.Generic.List<string> MarketIds = new System.Collections.Generic.List<string>();
			foreach (CouponData data in couponData)
				MarketIds.Add(data.MarketId);

			// Adding the markets lets the stream cache hold the snapshots that LoadCoupon reads.
			CouponStreamManager.Instance.AddMarkets(MarketIds);
		}

		/// <summary>
		/// Parses a fresh coupon from the cache and merges it into the existing objects instead of
		/// replacing them, so references held elsewhere stay the same. A call made while Updating
		/// is set returns at once.
		/// </summary>
		public void Update()
		{
			if (Updating) return;
			Updating = true;

			try
			{
				// Peripheral data is skipped, so a refresh does not reload the market hierarchy.
				Coupon cp = LoadCoupon(
					CouponId,
					true,
					Exchange,
                    EventTypeId,
					false,
                    CouponData);

				if (cp == null)
				{
					CloseCoupon.TriggerEvent();
					return;
				}

				Data = cp.Data;

				// Markets are paired by id; markets that are new in cp are ignored, and markets
				// missing from it keep their last data.
				foreach (CouponMarket cm in CouponMarkets)
				{
					foreach (CouponMarket ud_mkt in cp.CouponMarkets)
					{
						if (cm.ID == ud_mkt.ID)
							cm.Update(ud_mkt);
					}
				}

				Updated.TriggerEvent();
			}
			catch (Exception e)
			{
				// Errors only reach debug output; the coupon keeps whatever data it had merged so
				// far.
				System.Diagnostics.Debug.WriteLine(e);
			}

			Updating = false;
		}

		public void UpdateScores()
		{
            // Only event types 1 and 2 produce scores in MatchStatus, so other coupons skip the
            // service call; the finally block clears the flag even if the fetch throws.
            if ((this.EventTypeId != 2 && this.EventTypeId != 1) || UpdatingScores) return;
			UpdatingScores = true;

			try
			{
			foreach (MatchStatus status in MatchStatus.GetMatchStatus(this))
			foreach(CouponMarket market in CouponMarkets)
				if(market.ID == status.MarketId)
					market.UpdateScores(status);
			}
			finally
			{
				UpdatingScores = false;
			}
		}

		/// <summary>
		/// Subscribes the link's markets before building the coupon from the stream cache; on any
		/// exception it logs the error, unsubscribes them again and returns null.
		/// </summary>
		public static Coupon LoadCoupon(CouponLinkX CouponLink)
		{
			try
			{
				Subscribe(CouponLink.CouponData);

				// The link is cast to CouponLink to read couponId, and UkExchange picks the UK or
				// AUS exchange.
				return LoadCoupon(((BetfairAPI.Betfair.Sports.Global.CouponLink)CouponLink).couponId,
					false,
					CouponLink.UkExchange ? BettingExchangeType.UK : BettingExchangeType.AUS,
                    CouponLink.EventTypeId,
					true, CouponLink.CouponData);
			}
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e);
				Unsubscribe(CouponLink.CouponData);
			}

			return null;
		}

		public static Coupon LoadCoupon(
			long CouponId,
			bool ExchangeKnown,
			BettingExchangeType exchange,
			long EventTypeId,
			bool LoadPeripheralData,
			System.Collections.Generic.List<CouponData> couponData)
		{
			Coupon cp = null;
			// Builds the script in the marker format that the parser reads: a coupon header
			// record, one record per market, and a terminator that is cut off before parsing.
			string Blah = "", Liveinfo = "", magic = ";\nif ", Betfair_Script;

			Blah = CouponIdentifier + "(" + CouponId.ToString() + 
				",'In Play ODI Matches', 'Odds', false,1);";

			foreach (CouponData couponData1 in couponData)
			{
				BetfairAPI.Esa.Cache.Market Mkt = CouponStreamManager.Instance.MarketCache[couponData1.MarketId];
				// A market with no cache entry or no snapshot yet gets an empty record instead.
				if (Mkt != null && Mkt.Snap != null)
					Liveinfo += couponData1.BetfairData(Mkt.Snap);
				else
					Liveinfo += couponData1.BetfairDataEmpty();
			}

			Betfair_Script = Blah + Liveinfo + magic;

			// The text between the coupon marker and the terminator is what the Coupon constructor
			// parses.
			int begin = Betfair_Script.IndexOf(CouponIdentifier);
			int last = Betfair_Script.IndexOf(magic);

			if (begin > -1)
				cp = new Coupon(exchange,
					Betfair_Script.Substring(begin, last - begin),
                    EventTypeId,
					LoadPeripheralData, 
					couponData); //We need the array containing all the market ids
			else
				new ErrorMessageBox("There are no markets to display for this coupon").ShowDialog();

			return cp;
		}
	}
}
