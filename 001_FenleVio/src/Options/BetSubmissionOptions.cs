/*
 * Holds the bet submission settings: how price and stake clicks in the grid are executed, which
 * mouse button backs or lays, in-grid staking, what a hedge bet drag does and what a place-bet
 * double click does. Each setting sits in an EnhancedType or BOOL wrapper, and the menu items
 * below take these wrappers directly. SetObject copies values into the existing wrappers.
 * GridAdvancedBettingMenu builds its drop-down on first opening, and GetBetType turns a mouse
 * click into a back or lay bet type using LeftRightClick.
 */
using System;
using BetfairAPI.Betfair.Sports.Exchange;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using static FenleVio.Controls.PlaceBetsControl;



namespace FenleVio.Options
{
	public class BetSubmissionOptions : ObjectOptions<BetSubmissionOptions>
	{
		public enum OnHedgeBetDragEnum { Change_The_Price, Cancel_Then_Hedge }
		public enum PlaceBetDoubleClickEnum { Submit_Second_Bet, Do_Nothing }
		public enum BetExecution { Bet_Control, One_Click}
		/// <summary>
		/// In each name the part before the double underscore is read by GetBetType for the left
		/// button and the part after it for the right; Betfair keeps the control's own bet type,
		/// Reverse swaps it.
		/// </summary>
		public enum GridMouseButtonSettings{Betfair__Reverse, Reverse__Betfair, Back__Lay, Lay__Back }
		public EnhancedType<BetExecution> PriceClickExecution=new EnhancedType<BetExecution>(BetExecution.Bet_Control);
		public EnhancedType<BetExecution> StakeClickExecution=new EnhancedType<BetExecution>(BetExecution.Bet_Control);
		public EnhancedType<GridMouseButtonSettings> LeftRightClick=new EnhancedType<GridMouseButtonSettings>(GridMouseButtonSettings.Betfair__Reverse);
		public BOOL UseInGridStaking = new BOOL(false);
		public EnhancedType<OnHedgeBetDragEnum> OnHedgeBetDragDrop=new EnhancedType<OnHedgeBetDragEnum>(OnHedgeBetDragEnum.Change_The_Price);
		public EnhancedType<PlaceBetDoubleClickEnum> PlaceBetDoubleClick=new EnhancedType<PlaceBetDoubleClickEnum>(PlaceBetDoubleClickEnum.Do_Nothing);


		protected override BetSubmissionOptions NewObjectOptions() { return new BetSubmissionOptions();}

		


		/// <summary>
		/// Only the Value of each wrapper is assigned, so the wrapper objects stay the same and
		/// anything holding them sees the new values; an argument that is not a
		/// BetSubmissionOptions makes v null and the first access throws.
		/// </summary>
		protected override void SetObject(object obj)
		{
			BetSubmissionOptions v = obj as BetSubmissionOptions;
			PriceClickExecution.Value=v.PriceClickExecution.Value;
			StakeClickExecution.Value=v.StakeClickExecution.Value;
			LeftRightClick.Value=v.LeftRightClick.Value;
			UseInGridStaking.Value=v.UseInGridStaking.Value ;
			OnHedgeBetDragDrop.Value=v.OnHedgeBetDragDrop.Value;
			PlaceBetDoubleClick.Value=v.PlaceBetDoubleClick.Value;

		}


		public class GridAdvancedBettingMenu : FenleVioToolStripMenuItem<BetSubmissionOptions>
		{
			BetSubmissionOptions options;
			IMarketSuscriber ctrl;
			bool menuItemsSet;
			public GridAdvancedBettingMenu(BetSubmissionOptions options, IMarketSuscriber ctrl) : base(options, TranslationManager.Translate("Market Control", TranslationManager.Translate("Market Control", "Advanced Betting")))
			{

				ImageKey = "10";
				this.options=options;
				this.ctrl=ctrl;
				// An empty placeholder item so the menu has a drop-down to open; PoplulateItems
				// clears it on the first showing.
				this.DropDownItems.Add("");
			}


			protected override void OnDropDownShow(EventArgs e)
			{
				PoplulateItems();
				base.OnDropDownShow(e);
			}

			protected void PoplulateItems()
			{
				// Items are built once; later openings reuse them.
				if (menuItemsSet) { return; }
				DropDownItems.Clear();

				DropDownItems.Add(new EnhancedTypeBoolMenuItem(this.options.UseInGridStaking, TranslationManager.Translate("Market Control", "In Grid Staking"), "227", "172"));
				
				// Bound to the default staking options, not to this instance.
				DropDownItems.Add(new EnhancedTypeBoolMenuItem((Control)null, TranslationManager.Translate("Staking and Tools", "Separate Grid Lay Staking"), ApplicationOptionsManager.DefaultStakingOptions.UseSeparateLayStaking, "187", "213"));
				DropDownItems.Add(new ToolStripSeparator());
				DropDownItems.Add(new EnhancedTypeEnumSubMenu<GridMouseButtonSettings>(this.options.LeftRightClick, TranslationManager.Translate("Market Control", "Left / Right Click"), "Market Control", "152"));
				DropDownItems.Add(new EnhancedTypeEnumSubMenu<BetExecution>(this.options.PriceClickExecution, TranslationManager.Translate("Market Control", "Price Click"), "Market Control", "170"));
				DropDownItems.Add(new EnhancedTypeEnumSubMenu<BetExecution>(this.options.StakeClickExecution, TranslationManager.Translate("Market Control", "Available Stake Click"), "Market Control", "171"));
				DropDownItems.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.CancelBetsOnMarketHedgeEnum>(ApplicationOptionsManager.ApplicationOptions.CancelBetsOnMarketHedge, TranslationManager.Translate("Market Control", "On Market Hedge"), "Market Control", "149"));
				DropDownItems.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.CancelBetsOnMarketHedgeEnum>(ApplicationOptionsManager.ApplicationOptions.CancelBetsOnSelectionHedge, TranslationManager.Translate("Market Control", "On Selection Hedge"), "Market Control", "149"));
				

				DropDownItems.Add(new DefaultPersistenceBetMenu(this.ctrl));
				// Bound to the application-wide BetSubmissionOptions instance rather than to
				// this.options.
				DropDownItems.Add(new EnhancedTypeEnumSubMenu<PlaceBetDoubleClickEnum>(ApplicationOptionsManager.BetSubmissionOptions.PlaceBetDoubleClick, TranslationManager.Translate("Market Control", "On Place Bet Double Click"), "Market Control", "152"));

				menuItemsSet = true;
			}

		}


		/// <summary>
		/// Example: with Back__Lay a right click returns L whatever control_type is; with
		/// Betfair__Reverse a right click on a B control skips every check above the fallback and
		/// is reversed to L. Any other button, such as the middle one, also reaches the fallback
		/// and is reversed.
		/// </summary>
		public BetTypeEnum GetBetType(MouseEventArgs e, BetTypeEnum control_type)
		{
			if (this.LeftRightClick.Value == BetSubmissionOptions.GridMouseButtonSettings.Back__Lay && e.Button == MouseButtons.Left) { return BetTypeEnum.B; }
			if (this.LeftRightClick.Value == BetSubmissionOptions.GridMouseButtonSettings.Lay__Back && e.Button == MouseButtons.Right) { return BetTypeEnum.B; }
			if (this.LeftRightClick.Value == BetSubmissionOptions.GridMouseButtonSettings.Lay__Back && e.Button == MouseButtons.Left) { return BetTypeEnum.L; }
			if (this.LeftRightClick.Value == BetSubmissionOptions.GridMouseButtonSettings.Back__Lay && e.Button == MouseButtons.Right) { return BetTypeEnum.L; }

			if (this.LeftRightClick.Value == BetSubmissionOptions.GridMouseButtonSettings.Betfair__Reverse && e.Button == MouseButtons.Left) { return control_type; }
			if (this.LeftRightClick.Value == BetSubmissionOptions.GridMouseButtonSettings.Reverse__Betfair && e.Button == MouseButtons.Right) { return control_type; }

			// Fallback: any case not matched above gets the opposite of control_type.
			if (control_type == BetTypeEnum.B) { return BetTypeEnum.L; }

			return BetTypeEnum.B;
		}

	}
}
