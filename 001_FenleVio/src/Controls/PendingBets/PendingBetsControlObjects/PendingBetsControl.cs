/*
 * Hosts the pending-bets panel inside an info control, keeps the control's height and header count
 * in line with that panel, and turns market events into panel commands. The constructor builds the
 * panel from this control's display options and subscribes to static market, OCO and pending-bet
 * events, and each handler passes work to PendingBetsPanelCommands and then lays out again. Add
 * methods either lay out and refresh for every bet or skip that step so a batch can do it once at
 * the end. The static PendingBetsChanged event is shared by every instance, so a cancel from one
 * menu makes every subscribed control lay out again.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.CoreDataTypes;
using FenleVio.Controls.PendingBets.StopEntry;
using FenleVio.Controls.OCO;
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;
using FenleVio.Controls.PendingBets.TimedBets;
using FenleVio.Controls.PendingBets.MarketBets;
using Market = FenleVio.CoreDataTypes.Market;
using Bet = FenleVio.CoreDataTypes.Bet;
namespace FenleVio.Controls.PendingBets.PendingBetsControlObjects
{
	public class PendingBetsControl : MainInfoPanel.InfoControl,PendingBetsControlView
	{
		/// <summary>
		/// Adds the runner-removal choice to the base options, starting at Do_Nothing.
		/// </summary>
		public class PendingBetsControlDisplayOptions:InfoControlDisplayOptions
		{
			public EnhancedType<CancelBetsEnum> CancelBets = new EnhancedType<CancelBetsEnum>(CancelBetsEnum.Do_Nothing);
			protected override void SetObject(object obj)
			{
				// Assumes obj is a PendingBetsControlDisplayOptions; another type gives null here
				// and throws on the next line.
				PendingBetsControlDisplayOptions options = obj as PendingBetsControlDisplayOptions;
				CancelBets.Value = options.CancelBets.Value;
				base.SetObject(obj);
			}

			protected override FenleVio.Forms.Floating_Controls.FloatingForm.FloatingControlOptions NewObjectOptions()
			{
				return new PendingBetsControlDisplayOptions();
			}
		}

		/// <summary>
		/// Do_Nothing makes OnRunnersChanged return at once, while Cancel_All_Bets removes the
		/// market's bets when its runners change.
		/// </summary>
		public enum CancelBetsEnum
		{
			Do_Nothing,
			Cancel_All_Bets
		}

		/// <summary>
		/// Static, so one event serves all PendingBetsControl instances; each constructor adds its
		/// own handler.
		/// </summary>
		public static readonly VoidEvent PendingBetsChanged = new VoidEvent();
		private class TimedBetsControlMenu:MainInfoPanel.InfoControl.InfoControlMenu
		{
			public TimedBetsControlMenu(PendingBetsControl ctrl):base(ctrl)
			{
				Items.Add(new CancelBets_MenuItem(Market.CancelBetsEnum.Cancel_All_Bets,ctrl));
				// The submenu edits DisplayOptions.CancelBets directly, so the choice takes effect
				// on the next runner change without further wiring.
				Items.Add(new EnhancedTypeEnumSubMenu<CancelBetsEnum>(ctrl.DisplayOptions.CancelBets,TranslationManager.Translate("Market Control","On Removed Runner.."),"Market Control","46"));
			}
		}
		private class CancelBets_MenuItem:MainInfoPanel.InfoControl.PanelMenuItem
		{
			private Market.CancelBetsEnum	CancelBetsType;
			private PendingBetsPanelCommands pendingBetsPanelCommands = new PendingBetsPanelCommands();

			public CancelBets_MenuItem(Market.CancelBetsEnum menu_type,PendingBetsControl control)
			:base(control,TranslationManager.Translate("Bet Control",menu_type.ToString().Replace('_',' ')))
			{
				CancelBetsType = menu_type;
			}

			protected override void OnClick(EventArgs e)
			{
				try
				{
					// Removes every bet in the owning control's panel and then raises the shared
					// event so every subscribed control lays out again.
					pendingBetsPanelCommands.RemoveAllBets((MenuObject as PendingBetsControl).PendingBetsPanel);
					PendingBetsChanged.TriggerEvent();
				}
				catch(Exception ex) { ErrorManager.LogException("CancelBets_MenuItem","OnClick()",ex); }
			}
		}

		private readonly PendingBetsPanel	pendingBetsPanel;

		public PendingBetsControlDisplayOptions DisplayOptions { get { return base.DisplayOptions as PendingBetsControlDisplayOptions; } }

		private PendingBetsPanelCommands	pendingBetsPanelCommands = new PendingBetsPanelCommands();

		protected override InfoControlMenu NewContextMenuStrip { get { return new TimedBetsControlMenu(this); } }
		protected override InfoControlDisplayOptions NewOptions { get { return new PendingBetsControlDisplayOptions(); } }

		public PendingBetsControl(LayoutManager layout_manager,MainInfoPanel mainPanel)
			:base(layout_manager,mainPanel)
		{
			this.AutoSize = true;
			Name = HeaderMainText;
			// A placeholder count that SetData replaces with the panel's bet count a few lines
			// further on.
			Header.ItemCount = -1;
			// DisplayOptions is read here, so the base constructor must already have built the
			// options object through NewOptions.
			pendingBetsPanel = new PendingBetsPanel(layout_manager,DisplayOptions);
			Controls.Add(pendingBetsPanel);
			SetData();
			DoLayout();
			// Hooked up after the first layout so that the initial sizing does not call DoLayout
			// again through this handler.
			pendingBetsPanel.SizeChanged += new System.EventHandler(TimedBetsPanel_SizeChanged);
			FloatingForm.canClose = false;
			Market.StatusChanged.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnStatusChanged);
			Market.RunnersChanged.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnRunnersChanged);
			OcoEntity.ConditionalBetPlaced.EventHandlers += new VoidEvent.VoidDelegate(DoLayout);
			Market.BetsChanged.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnBetsChanged);
			Market.MarketClosed.EventHandlers +=new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnMarketClosed);
			Market.TickOffsetOptionsUpdated.EventHandlers +=new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnBetsChanged);
			PendingBetsControl.PendingBetsChanged.EventHandlers+=new VoidEvent.VoidDelegate(OnPendingBetsChanged);
		}
		public override string HeaderMainText { get { return TranslationManager.Translate("Pending Bets","Pending Bets"); } }
		public override bool IsSelectionControl { get { return true; } }
		public override bool IsGeneralControl { get { return true; } }
		public override string HelpFile { get { return "Pending Bets"; } }
		public override bool ShowMe
		{
			get
			{
				// Reading ShowMe has a side effect: when the panel has children it also clears
				// HideMe, so a hidden control reappears once bets exist.
				if(pendingBetsPanel.Controls.Count>0) DisplayOptions.HideMe.Value = false;
				return (pendingBetsPanel.Controls.Count!=0);
			}
		}

		public PendingBetsPanel PendingBetsPanel	{ get { return pendingBetsPanel; } }

		protected override void SetColors()
		{
		}

		protected override void SetData()
		{
			Header.ItemCount = pendingBetsPanel.BetCount;
		}

		protected override void DoLayout()
		{
			pendingBetsPanel.DoLayout();
			// The panel lays itself out first, and this control then takes the panel's new height.
			this.Height = pendingBetsPanel.Height;
		}
	
		private void OnPendingBetsChanged()
		{
			try
			{
				DoLayout();
			}
			catch(Exception ex) { ErrorManager.LogException(this,"OnPendingBetsChanged()",ex); }
		}
		private void OnMarketClosed(Market market)
		{
			try
			{
				// Post-off estimates run before the removal; POST_OFF_TIME is one of the timed
				// types, so those bets stay on the panel and carry the estimate.
				EstimatePostOffBets(market);
				pendingBetsPanelCommands.RemoveAllButTimedMarketBets(market,pendingBetsPanel);
				DoLayout();
			}
			catch(Exception ex) { ErrorManager.LogException("PendingBetsControl","OnMarketClosed()",ex); }
		}
		/// <summary>
		/// Also subscribed to TickOffsetOptionsUpdated, so changes to tick-offset options are
		/// handled the same way as bet changes.
		/// </summary>
		private void OnBetsChanged(Market market)
		{
			try
			{
				pendingBetsPanelCommands.OnBetsChanged(market, pendingBetsPanel);
				DoLayout();
			}
			catch(Exception ex) { ErrorManager.LogException("PendingBetsControl","OnBetsChanged()",ex); }
		}
		private void OnRunnersChanged(Market market)
		{
			// Checked before the try block, so with Do_Nothing selected no command runs and no
			// layout is done.
			if(DisplayOptions.CancelBets.Value==CancelBetsEnum.Do_Nothing) return;
			try
			{
				pendingBetsPanelCommands.RemoveAllMarketBets(market,pendingBetsPanel);
				DoLayout();
			}
			catch(Exception ex) { ErrorManager.LogException(this,"OnRunnersChanged()",ex); }
		}

		private void OnStatusChanged(Market market)
		{
			try
			{
				DoLayout();
			}
			catch(Exception ex) { ErrorManager.LogException(this,"OnStatusChanged()",ex); }
		}

		private void TimedBetsPanel_SizeChanged(object sender, System.EventArgs e)
		{
			try
			{
				DoLayout();
			}
			catch(Exception ex) { ErrorManager.LogException(this,"TimedBetsPanel_SizeChanged()",ex); }
		}

		public void addSuspendedMarketBet(double price, double amount, BetTypeEnum betType, bool useOptions, bool menuBet, bool isHedgedBet, Selection selection)
		{
			pendingBetsPanelCommands.addSuspendedMarketBet(pendingBetsPanel, price, amount, betType, useOptions, menuBet, isHedgedBet, selection);
			DoLayout();
			Refresh();
		}

		/// <summary>
		/// Unlike the other add methods it does not lay out or refresh, so the caller or a later
		/// event must trigger DoLayout.
		/// </summary>
		public void addPendingTickOffset(Bet bet)
		{
			pendingBetsPanelCommands.addPendingTickOffset(pendingBetsPanel, bet);
		}

		public void AddTimedBet(TimedBet bet)
		{
			pendingBetsPanelCommands.AddTimedBet(pendingBetsPanel, bet);
			DoLayout();
			Refresh();
		}

		/// <summary>
		/// Each bet triggers its own layout and refresh; AddConditionalBets takes the other
		/// approach and lays out once per batch.
		/// </summary>
		public void AddTimedBets(List<TimedBet> bets)
		{
			foreach(TimedBet b in bets) AddTimedBet(b);
		}

		public void AddConditionalBet(ConditionalBet bet)
		{
			pendingBetsPanelCommands.AddConditionalBet(pendingBetsPanel, bet);
			DoLayout();
			Refresh();
		}
		/// <summary>
		/// Adds without layout so that AddConditionalBets can add many bets and lay out only once.
		/// </summary>
		public void AddConditionalBetNoRefresh(ConditionalBet bet)
		{
			pendingBetsPanelCommands.AddConditionalBet(pendingBetsPanel, bet);
		}
		public void AddConditionalBets(List<ConditionalBet> bets)
		{
			foreach(ConditionalBet b in bets) AddConditionalBetNoRefresh(b);
			DoLayout();
			Refresh();
		}

		/// <summary>
		/// Asks the panel commands whether the market has any bets waiting for a post-off time.
		/// </summary>
		public bool PostOffBetsPresent(Market market)
		{
			return pendingBetsPanelCommands.PostOffBetsPresent(market,pendingBetsPanel);
		}

		public void MarketClosingClearBets(Market market)
		{
		}

		private void EstimatePostOffBets(Market market)
		{
			pendingBetsPanelCommands.EstimatePostOffBets(market,pendingBetsPanel);
		}

	}
}
