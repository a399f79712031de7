/*
 * Shows unmatched bets and adds bulk actions to the context menu inherited from
 * UnmatchedSPBetsControl. Its options class fixes the bet category to E. The panels it creates are
 * UnmatchedBetsPanel, which the typed BackPanel and LayPanel properties assume. The menu appends a
 * persistence submenu, left out for Betdaq, and three cancel items. The SetMenu methods set each
 * item's visibility from the panels' bet counts for cancelling, or from the market's unmatched
 * bets for persistence.
 */
using System;
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;
using Market = FenleVio.CoreDataTypes.Market;
using Bet = FenleVio.CoreDataTypes.Bet;

namespace FenleVio.Controls
{
	public class UnmatchedBetsControl : UnmatchedSPBetsControl
	{
		public UnmatchedBetsControl(LayoutManager layout_manager, MainInfoPanel mainPanel) :  
			base(layout_manager, mainPanel)
		{
			this.Name = "Unmatched Bets";
		}

		override protected MainInfoPanel.InfoControl.InfoControlDisplayOptions NewOptions
		{
			get { return new UnmatchedBetDisplayOptions(); }
		}
		/// <summary>
		/// This typed view is valid because NewOptions creates UnmatchedBetDisplayOptions.
		/// </summary>
		public UnmatchedBetDisplayOptions DisplayOptions
		{
			get { return (UnmatchedBetDisplayOptions) base.DisplayOptions; }
		}

        /// <summary>
        /// Gets the custom context menu for the Control
        /// </summary>
        override protected MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
        {
			get {return new UnmatchedBetsMenu(this);}
		}
        public override string HelpFile
        {
            get
            {
                return "Unmatched Bets";
            }
        }

		public override string HeaderMainText
		{
			get {return TranslationManager.Translate("Bet Control", "Unmatched Bets");}
		}

		#region Custom Controls

		new public UnmatchedBetsPanel BackPanel
		{
			get{return (UnmatchedBetsPanel) base.BackPanel;}
		}

		new public UnmatchedBetsPanel LayPanel
		{
			get{return (UnmatchedBetsPanel) base.LayPanel;}
		}

		protected override BetsSubPanel NewPanel(BetTypeEnum type)
		{
			return new UnmatchedBetsPanel(this.LayoutManager, DisplayOptions, type);
		}

		#endregion


        #region Display Options

        public class UnmatchedBetDisplayOptions : UnmatchedSPBetDisplayOptions
		{
			override protected void SetObject(object obj)
			{
				base.SetObject(obj);
			}

			/// <summary>
			/// Overrides the category that the base options report.
			/// </summary>
			public override BetCategoryTypeEnum BetCategoryType { get { return BetCategoryTypeEnum.E; } }

			override protected FloatingForm.FloatingControlOptions NewObjectOptions()
			{
				return new UnmatchedBetDisplayOptions();
			}
		}
		#endregion

		#region NestedMenu

		class CancelBets_MenuItem : PanelMenuItem
		{
			private readonly Market.CancelBetsEnum CancelBetsType;

			/// <summary>
			/// The label is the enum name with underscores turned into spaces, so
			/// Cancel_All_Back_Bets is translated as "Cancel All Back Bets".
			/// </summary>
			public CancelBets_MenuItem(Market.CancelBetsEnum menu_type, UnmatchedBetsControl control): 
				base(control, TranslationManager.Translate("Bet Control", menu_type.ToString().Replace('_', ' ')))
			{
				CancelBetsType = menu_type;
			}

			protected override void OnClick(EventArgs e)
			{
				((UnmatchedBetsControl) MenuObject).Market.CancelAllBets(CancelBetsType, true, null);
			}

			public override void SetMenu()
			{
				UnmatchedBetsControl control = (UnmatchedBetsControl) this.MenuObject;
				// With no back panel, the visibility set by the previous call is kept.
				if (control.BackPanel == null)
					return;

				// The back panel can also hold lay bets, so they are subtracted. A BetCount of 5
				// with a LayBetCount of 2 leaves 3 back bets, so back_found is true.
				bool back_found = (control.BackPanel.BetCount - control.BackPanel.LayBetCount) > 0; 
				// Lay bets are found if either the lay panel or the back panel holds any.
				bool lay_found = (control.LayPanel.BetCount != 0) || (control.BackPanel.LayBetCount > 0);

				if (CancelBetsType == Market.CancelBetsEnum.Cancel_All_Back_Bets)
					this.Visible = back_found;

				if (CancelBetsType == Market.CancelBetsEnum.Cancel_All_Lay_Bets)
					this.Visible = lay_found;

				// Cancel all is offered only when both sides have bets; when only one side has
				// bets, that side's own item is the one shown.
				if (CancelBetsType == Market.CancelBetsEnum.Cancel_All_Bets)
					this.Visible = back_found && lay_found;
			}
		}

		class UnmatchedBetsMenu : UnmatchedSPBetsMenu
		{
			public UnmatchedBetsMenu(UnmatchedBetsControl ctrl): base(ctrl) 
			{
				this.Items.Add(new ToolStripSeparator());
                // The persistence submenu is left out for Betdaq; the cancel items are always
                // added.
                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value != BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq)
                    this.Items.Add(new AllPersistenceMenu(ctrl));

                this.Items.Add(new CancelBets_MenuItem(Market.CancelBetsEnum.Cancel_All_Bets, ctrl));
				this.Items.Add(new CancelBets_MenuItem(Market.CancelBetsEnum.Cancel_All_Back_Bets, ctrl));
                this.Items.Add(new CancelBets_MenuItem(Market.CancelBetsEnum.Cancel_All_Lay_Bets, ctrl));
			}
		}

		class AllPersistenceMenuItem : PanelMenuItem
		{
			private readonly BetPersistenceTypeEnum Type;

			/// <summary>
			/// The switch below sets the label; any other persistence type keeps the empty text.
			/// </summary>
			public AllPersistenceMenuItem(UnmatchedBetsControl ctrl, BetPersistenceTypeEnum type): base(ctrl, "")
			{
				Type = type;
				switch (type)
				{
					case BetPersistenceTypeEnum.NONE:
						Text = TranslationManager.Translate("Bet Control", "Cancel All");
						break;

					case BetPersistenceTypeEnum.IP:
						Text = TranslationManager.Translate("Bet Control", "Keep All");
						break;

					case BetPersistenceTypeEnum.SP:
						Text = TranslationManager.Translate("Bet Control", "Take SP All");
						break;
				}
			}

			public override void SetMenu()
			{
				Market market = MenuObject.LayoutManager.Market;
				// The item is hidden when there is no market, and the take-SP item is also hidden
				// on markets that are not BSP.
				if (market == null || ((Type == BetPersistenceTypeEnum.SP) && (market.BSPMarket == false)))
				{
					Visible = false;
					return;
				}

				// Shown only if some unmatched bet has a different persistence. If every bet is
				// IP, Keep All is hidden while Cancel All stays visible.
				bool found = false;
				foreach (Selection sel in MenuObject.LayoutManager.Market.Selections)
					foreach (Bet bet in sel.BetManager.UnmatchedBets)
						if (bet.PersistenceType != Type)
							found = true;

				Visible = found;
			}

			protected override void OnClick(EventArgs e)
			{
				// Changes every unmatched bet on every selection, including bets already at this
				// persistence, and tags each change with the all-persistence menu as its source.
				// It relies on SetMenu having hidden the item when there is no market.
				foreach (Selection sel in MenuObject.LayoutManager.Market.Selections)
					foreach (Bet bet in sel.BetManager.UnmatchedBets)
						bet.ChangeBetPersistence(Type, BetfairAPIImplementations.UpdateBetSource.UNMATCHED_BET_CONTROL_ALL_PERSISTENCE_MENU);
                
				base.OnClick (e);
			}
		}

		class AllPersistenceMenu : PanelMenuItem
		{
			/// <summary>
			/// Groups the three bulk items under one entry; each item decides its own visibility in
			/// SetMenu.
			/// </summary>
			public AllPersistenceMenu(UnmatchedBetsControl ctrl): 
				base(ctrl, TranslationManager.Translate("Bet Control", "Change Bet Persistence"))
			{
				this.DropDownItems.Add(new AllPersistenceMenuItem(ctrl, BetPersistenceTypeEnum.NONE));
				this.DropDownItems.Add(new AllPersistenceMenuItem(ctrl, BetPersistenceTypeEnum.IP));
				this.DropDownItems.Add(new AllPersistenceMenuItem(ctrl, BetPersistenceTypeEnum.SP));
			}
		}

		#endregion
	}
}
