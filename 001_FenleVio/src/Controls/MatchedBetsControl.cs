/*
 * Shows matched bets for the current market, either in one combined panel or split into back and
 * lay panels. The constructor subscribes to the type-level Market.BetsChanged event. SetData
 * refills one shared BetDisplayLine list from the market, filtered by the Show Matches option and,
 * in single-selection mode, by the chosen selection. It then feeds the list to the panels and sets
 * the header count. A display mode chosen from the context menu also sets the single panel: it is
 * on for Matched_Date and off for every other mode.
 */
using System;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;
using BetfairAPI.Betfair.Sports.Exchange;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls
{
	public class MatchedBetsControl : BetsControl
	{
		#region Constructor

		/// <summary>
		/// A single list is reused across refreshes; SetData clears and refills it.
		/// </summary>
		private readonly BetDisplayLine.BDL_List Data;

		public MatchedBetsControl(LayoutManager layout_manager, MainInfoPanel mainPanel): 
			base(layout_manager, mainPanel)
		{
			this.Name = "Matched Bets";
			Data = new BetDisplayLine.BDL_List(this.LayoutManager.SelectionDisplayManager);
			Market.BetsChanged.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(OnMarketDataUpdated);
		}

		#endregion

		#region Methods

		protected override void SetData()
		{
			try
			{
				// Re-pointed on every refresh so the list uses the layout's current selection
				// display manager.
				Data.LayoutManager = this.LayoutManager.SelectionDisplayManager;
				this.SuspendLayout();

				Data.Clear();

				// With no market the list stays empty, and the panels still receive it.
				if (this.LayoutManager.Market != null)
					this.LayoutManager.Market.GetMatchedBetDisplayItems(Data, DisplayOptions.ShowMatches.Value,
						this.LayoutManager.SingleSelectionOnly ? this.LayoutManager.Selection : null);

				// In single-panel mode the lay panel is not fed and only the back count is used.
				// Otherwise both panels get the same list and their counts are summed.
				if (DisplayOptions.UseSinglePanel)
				{
					BackPanel.SetData(Data);
					Header.ItemCount = BackPanel.BetCount;
				}
				else
				{
					BackPanel.SetData(Data);
					LayPanel.SetData(Data);
					Header.ItemCount = BackPanel.BetCount + LayPanel.BetCount;
				}

                // Counts above 1 drop by one, so 3 becomes 2, while 1 stays 1.
                if (DisplayOptions.MatchedBetDisplay == MatchedBetDisplayEnum.Average_Odds && Header.ItemCount > 1)
					Header.ItemCount--;

				this.ResumeLayout();
			}
			catch (Exception ex)
			{
				ErrorManager.LogException(this, "SetData()", ex);
			}
		}

		#endregion

		#region Custom Controls

		#region Display Options

		override protected MainInfoPanel.InfoControl.InfoControlDisplayOptions NewOptions
		{
			get { return new MatchedBetDisplayOptions(); }
		}
		/// <summary>
		/// Hides the base property with a typed view; the cast holds because NewOptions creates
		/// MatchedBetDisplayOptions.
		/// </summary>
		public MatchedBetDisplayOptions DisplayOptions
		{
			get { return (MatchedBetDisplayOptions) base.DisplayOptions; }
		}

		public enum MatchedBetDisplayEnum {Average_Odds, Consolidated, Matched_Date, Standard}

		public class MatchedBetDisplayOptions : BetDisplayOptions
		{
			override protected void SetObject(object obj)
			{
				MatchedBetDisplayOptions option = obj as MatchedBetDisplayOptions;
				base.SetObject(obj);
				MatchedBetDisplay = option.MatchedBetDisplay;
				// Only the value is copied, so the BOOL instance handed to the Show Matches toggle
				// stays the one being read.
				ShowMatches.Value = option.ShowMatches.Value;
			}

			public MatchedBetDisplayEnum MatchedBetDisplay = MatchedBetDisplayEnum.Matched_Date;
			public BOOL ShowMatches = new BOOL(false);

			override protected FloatingForm.FloatingControlOptions NewObjectOptions()
			{
				return new MatchedBetDisplayOptions();
			}

			/// <summary>
			/// Single panel is on by default to match the default Matched_Date mode, the same
			/// pairing that the menu enforces.
			/// </summary>
			public MatchedBetDisplayOptions()
			{
				UseSinglePanel.Value = true;
			}
		}

		private class MatchedBetDisplay_MenuItem : PanelMenuItem
		{
			private readonly MatchedBetDisplayEnum BetDisplay;

			/// <summary>
			/// The label is the mode name with underscores turned into spaces, so Average_Odds is
			/// translated as "Average Odds".
			/// </summary>
			public MatchedBetDisplay_MenuItem(MatchedBetDisplayEnum bet_display, MatchedBetsControl control): 
				base(control, TranslationManager.Translate("Bet Control", bet_display.ToString().Replace('_', ' ')))
			{
				BetDisplay = bet_display;
			}

			protected override void OnClick(EventArgs e)
			{
				((MatchedBetsControl)MenuObject).DisplayOptions.MatchedBetDisplay = BetDisplay;
				((MatchedBetsControl) MenuObject).DisplayOptions.UseSinglePanel.Value = BetDisplay == MatchedBetDisplayEnum.Matched_Date;
				base.OnClick (e);
			}

			public override void SetMenu()
			{
				Checked = ((MatchedBetsControl) MenuObject).DisplayOptions.MatchedBetDisplay == BetDisplay;
				// The active mode is checked and disabled, so it cannot be picked again.
				Enabled = !Checked;
			}
		}

		#endregion

		#endregion

        #region ContextMenu

		override protected MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
		{
			get {return new MatchedBetsMenu(this);}
		}

		protected class MatchedBetsMenu : InfoControlBetPanelMenu
		{
			public MatchedBetsMenu(MatchedBetsControl ctrl): base(ctrl, true, true)
			{
				this.Items.Add(new ToolStripSeparator());
				this.Items.Add(new MatchedBetDisplay_MenuItem(MatchedBetDisplayEnum.Average_Odds, ctrl));
				this.Items.Add(new MatchedBetDisplay_MenuItem(MatchedBetDisplayEnum.Consolidated, ctrl));
				this.Items.Add(new MatchedBetDisplay_MenuItem(MatchedBetDisplayEnum.Matched_Date, ctrl));
				this.Items.Add(new MatchedBetDisplay_MenuItem(MatchedBetDisplayEnum.Standard, ctrl));

				this.Items.Add(new ToolStripSeparator());
                // The Show Matches toggle is left out when the exchange flag is Betdaq.
                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value != BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq)
				    this.Items.Add(new ToggleMenuItem(ctrl, TranslationManager.Translate("Bet Control", "Show Matches"), ctrl.DisplayOptions.ShowMatches));
			}
		}
		#endregion

        #region PublicProperties

		override public string HelpFile {get{return "Matched Bets";}}

		override public string HeaderMainText
		{
			get{return "Matched Bets";}
		}

		new public MatchedBetsPanel BackPanel
		{
			get{return (MatchedBetsPanel) base.BackPanel;}
		}

		new public MatchedBetsPanel LayPanel
		{
			get{return (MatchedBetsPanel) base.LayPanel;}
		}

		override public string HeaderSubText
		{
			// Uses the same underscore-to-space name as the menu, so the subtitle matches the
			// checked item.
			get {return TranslationManager.Translate("Bet Control", DisplayOptions.MatchedBetDisplay.ToString().Replace("_", " "));}
		}
		#endregion

        #region PrivateAccess
	
		/// <summary>
		/// The typed BackPanel and LayPanel casts rely on every panel being created here.
		/// </summary>
		override protected BetsSubPanel NewPanel(BetTypeEnum type)
		{
			return new MatchedBetsPanel(base.LayoutManager, DisplayOptions, type);
		}
		#endregion
	}
}
