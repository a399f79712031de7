/*
 * Keeps the list of pending-bet controls for one market view and syncs it with the view's visible
 * child controls. Add methods check the view and bet, wrap each bet in its matching control type
 * and put it only into BetControls, logging failures rather than throwing. SetData must run after
 * any add or removal before the change shows on screen, because it rebuilds the child controls
 * from that list. Filter methods sort controls by PendingBetType, with five enum values counted as
 * timed.
 */
using System;
using System.Windows.Forms;
using FenleVio.Controls.PendingBets.SuspendedMarket;
using FenleVio.Controls.PendingBets.StopEntry;
using FenleVio.Controls.PendingBets.TimedBets;
using FenleVio.Controls.PendingBets.TickOffset;
namespace FenleVio.Controls.PendingBets.MarketBets
{
	public class MarketBetCommands
	{
		public int BetCount(MarketBetsView view)
		{
			return view.BetControls.Count;
		}

		/// <summary>
		/// Clears and refills the child controls so the header always comes first, followed by the
		/// bet controls in list order.
		/// </summary>
		public void SetData(MarketBetsView view)
		{
			if(view == null) return;
			view.Controls.Clear();
			view.Controls.Add(view.Header);
			foreach(var control in view.BetControls) view.Controls.Add(((Control)control));
		}

		/// <summary>
		/// Removes controls from the list only; the view's child controls keep them until SetData
		/// runs again.
		/// </summary>
		public void clearCancelledBets(MarketBetsView view)
		{
			if(view == null || view.BetControls == null) return;
			view.BetControls.RemoveAll(new Predicate<BetControlView>(Cancelled));
		}
		private bool Cancelled(BetControlView bet)
		{
			return bet.Cancelled;
		}

		/// <summary>
		/// Calls CleanUp on every control but leaves them in BetControls.
		/// </summary>
		public void clearAllBets(MarketBetsView view)
		{
			foreach(var bet in view.BetControls) bet.CleanUp();
		}

		public void clearAllButTimedBets(MarketBetsView view)
		{
			// FindAll returns a new list, so the loop walks that copy rather than BetControls
			// itself.
			foreach(var bet in view.BetControls.FindAll(new Predicate<BetControlView>(NotTimedBetControls))) bet.CleanUp();
		}
		private bool TimedBetControls(BetControlView bet) 
		{
			return bet.PendingBetType == PendingBetTypeEnum.NOW_TIME ||
					bet.PendingBetType == PendingBetTypeEnum.PRE_OFF_TIME ||
					bet.PendingBetType == PendingBetTypeEnum.POST_OFF_TIME ||
					bet.PendingBetType == PendingBetTypeEnum.TODAY_TIME ||
					bet.PendingBetType == PendingBetTypeEnum.TOMORROW_TIME;
		}
		/// <summary>
		/// The exact negation of TimedBetControls: true for any type outside the five timed values.
		/// </summary>
		private bool NotTimedBetControls(BetControlView bet)
		{
			return bet.PendingBetType != PendingBetTypeEnum.NOW_TIME &&
					bet.PendingBetType != PendingBetTypeEnum.PRE_OFF_TIME &&
					bet.PendingBetType != PendingBetTypeEnum.POST_OFF_TIME &&
					bet.PendingBetType != PendingBetTypeEnum.TODAY_TIME &&
					bet.PendingBetType != PendingBetTypeEnum.TOMORROW_TIME;
		}
		private bool TickOffsetControls(BetControlView bet)
		{
			return bet.PendingBetType == PendingBetTypeEnum.TICK_OFFSET;
		}
		public bool PostOffBetsPresent(MarketBetsView view)
		{
			if(view.BetControls.FindAll(new Predicate<BetControlView>(PostOffBet)).Count > 0) return true;
			return false;
		}

		public void EstimatePostOffBets(MarketBetsView view)
		{
			// Every POST_OFF_TIME control is treated as a TimedBetControl; any other class gives
			// null from the cast and then a NullReferenceException.
			foreach(var bet in view.BetControls.FindAll(new Predicate<BetControlView>(PostOffBet))) (bet as TimedBets.TimedBetControl).PostOffTimeEstimated();
		}

		private bool PostOffBet(BetControlView bet)
		{
			return bet.PendingBetType == PendingBetTypeEnum.POST_OFF_TIME;
		}

		/// <summary>
		/// Returns true on the first TICK_OFFSET control whose wrapped bet has the given BetId, and
		/// false for a null view, a null list or no match.
		/// </summary>
		public bool TickOffsetBetExists(MarketBetsView view,long betId)
		{
			if(view==null || view.BetControls==null) return false;
			var betControls = view.BetControls.FindAll(new Predicate<BetControlView>(TickOffsetControls));
			foreach(var tickOffset in betControls) if((tickOffset as PendingTickOffsetControl).Bet.BetId == betId) return true;
			return false;
		}

		public void addSuspendedMarketBet(MarketBetsView view, SuspendedMarketBet bet)
		{
			try
			{
				// The bet is accepted only when both market keys are non-null and CompareTo
				// returns 0; any other case is logged and nothing is added.
				if(view != null && bet != null && view.MarketKey != null && bet.MarketKey != null && view.MarketKey.CompareTo(bet.MarketKey)==0)
				{
					view.BetControls.Add(new SuspendedMarketBetControl(view.LayoutManager, view.DisplayOptions, bet));
				}
				else
				{
					ErrorManager.LogException(this, "addSuspendedMarketBet(MarketBetsView view, SuspendedMarketBet bet)", new Exception("Crap data present"));
				}
			}
			catch(Exception ex) { ErrorManager.LogException(this, "addSuspendedMarketBet(MarketBetsView view, SuspendedMarketBet bet)", ex); }
		}

		public void addPendingTickOffset(MarketBetsView view, PendingTickOffsetBet bet)
		{
			try
			{
				if(view != null && bet != null && view.MarketKey != null && bet.MarketKey != null && view.MarketKey.CompareTo(bet.MarketKey) == 0)
				{
					view.BetControls.Add(new PendingTickOffsetControl(view.LayoutManager, view.DisplayOptions,bet));
				}
				else
				{
					ErrorManager.LogException(this, "addPendingTickOffset(MarketBetsView view, PendingTickOffsetBet bet)", new Exception("Crap data present"));
				}
			}
			catch(Exception ex) { ErrorManager.LogException(this, "addPendingTickOffset(MarketBetsView view, PendingTickOffsetBet bet)", ex); }
		}

		public void addTimedBet(MarketBetsView view,TimedBet bet)
		{
			try
			{
				// Only the view's MarketKey is checked for null here; the bet's market key is not
				// compared.
				if(view != null && bet != null && view.MarketKey != null)
				{
					view.BetControls.Add(new TimedBetControl(view.LayoutManager, view.DisplayOptions,bet));
				}
				else
				{
					ErrorManager.LogException(this, "addTimedBet(MarketBetsView view, TimedBet bet)", new Exception("Crap data present"));
				}
			}
			catch(Exception ex) { ErrorManager.LogException(this, "addTimedBet(MarketBetsView view, TimedBet bet)", ex); }
		}
		
		public void addConditionalBet(MarketBetsView view, ConditionalBet bet)
		{
			try
			{
				if(view != null && bet != null && view.MarketKey != null)
				{
					view.BetControls.Add(new ConditionalBetControl(view.LayoutManager, view.DisplayOptions, bet));
				}
				else
				{
					ErrorManager.LogException(this, "addConditionalBet(MarketBetsView view, PendingTickOffsetBet bet)", new Exception("Crap data present"));
				}
			}
			catch(Exception ex) { ErrorManager.LogException(this, "addConditionalBet(MarketBetsView view, PendingTickOffsetBet bet)", ex); }
		}
	}
}
