/*
 * An abstract WinForms panel for bets that holds two sub-panels made by a subclass's NewPanel
 * factory and stacks them vertically, sizing itself to only the sub-panels that contain bets. Its
 * nested BetDisplayOptions holds the BOOL flags that drive the formatting. OnLayoutChanged resets
 * those flags from the docked or floating layout type. The nested menu items share the same BOOL
 * instances, so toggling a menu entry writes straight into the control's options.
 */
using System;
using System.Collections.Generic;
using BetfairAPI.Betfair.Sports.Exchange;
using System.Windows.Forms;

namespace FenleVio.Controls
{
	public abstract class BetsControl : MainInfoPanel.InfoControl
	{
		protected readonly BetsSubPanel bn;
		protected readonly BetsSubPanel bo;
		public BetsSubPanel BackPanel { get { return bn; } }
		public BetsSubPanel LayPanel { get { return bo; } }

		/// <summary>
		/// Subclasses supply the concrete sub-panel for each bet type; it is called from the
		/// constructor, before the subclass constructor body runs.
		/// </summary>
		protected abstract BetsSubPanel NewPanel(BetTypeEnum type);

		/// <summary>
		/// Narrows the base options object to BetDisplayOptions; this cast throws if the base holds
		/// another options type.
		/// </summary>
		public BetDisplayOptions DisplayOptions { get { return (BetDisplayOptions)base.DisplayOptions; } }
		protected BetsControl(LayoutManager layoutManager, MainInfoPanel mainPanel)
			: base(layoutManager, mainPanel)
		{
			this.AutoSize = true;
			this.Header.MainText = HeaderMainText;

			bn = NewPanel(BetTypeEnum.B);
			bo = NewPanel(BetTypeEnum.L);
			// bo is added to Controls before bn, and DoLayout later brings bo to the front.
			// TabIndex still puts bn first in tab order.
			this.Controls.Add(bo);
			this.Controls.Add(bn);
			bn.TabIndex = 0;
			bo.TabIndex = 1;
			BackColor = Options.Palette.Colour("Header Dark Shade");
		}

		protected override void SetColors()
		{
			this.BackColor = Options.Palette.Colour("Header Dark Shade");
			bn.BackColor = Options.Palette.Colour("Back Detail");
			bo.BackColor = Options.Palette.Colour("Back Detail");
		}


		protected override void DoLayout()
		{
			bo.Name = "Lay";
			bn.Name = "Back";

			// When rolled up, both sub-panels are hidden and the method returns early, so the
			// height computed below is left unchanged.
			if (DisplayOptions.RolledUp)
			{
				bn.Visible = bo.Visible = false;
				return;
			}

			bn.DoLayout(bn.BetCount);
			bo.DoLayout(bo.BetCount);

			bo.BringToFront();
			// A sub-panel with no bets adds nothing to the height, and bo adds a 2-pixel gap. For
			// example, with bn at 40 and bo at 30, both holding bets, the height is 40 + 32 = 72.
			// If bo is empty, the height is 40.
			this.Height = ((bn.BetCount == 0) ? 0 : bn.Height) + ((bo.BetCount == 0) ? 0 : bo.Height + 2);
		}


		public override bool ShowMe
		{
			get
			{
				// The control is hidden whenever its header reports no items, even if the base
				// would show it.
				return base.ShowMe && Header.ItemCount != 0;
			}
		}

		public override void OnLayoutChanged()
		{
			BetDisplayOptions o = DisplayOptions;

			// A docked control follows the application-wide layout, and a floating one follows its
			// own FloatingLayout. The flags below depend on this value, so it must be set first.
			o.LayoutType = DisplayOptions.Docked ? Options.ApplicationOptionsManager.ApplicationOptions.Layout.Value : DisplayOptions.FloatingLayout.Value;
			// Standard and List layouts show headers with ungrouped selections. Any other layout
			// hides headers and groups selections with separators.
			if (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Standard || DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.List)
			{
				DisplayOptions.ShowHeaders.Value = true;
				DisplayOptions.Aggregate_Selections.Value = false;
				DisplayOptions.ShowSelectionSeparators.Value = false;
			}
			else
			{
				DisplayOptions.ShowHeaders.Value = false;
				DisplayOptions.Aggregate_Selections.Value = true;
				DisplayOptions.ShowSelectionSeparators.Value = true;
			}
			DisplayOptions.ShowBetInfo.Value = (DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.List);
			// The base runs after the flags change, so it sees the updated options.
			base.OnLayoutChanged();
		}

		public abstract class BetDisplayOptions : MainInfoPanel.InfoControl.InfoControlDisplayOptions
		{
			protected abstract override Forms.Floating_Controls.FloatingForm.FloatingControlOptions NewObjectOptions();

			/// <summary>
			/// This is static, so the setting is shared by every options instance rather than
			/// stored per control.
			/// </summary>
			public static LayoutManager.BetTotalDisplayEnum BetTotalDisplay = LayoutManager.BetTotalDisplayEnum.Profit_Liability;

			public BOOL UseSinglePanel = new BOOL(false);
			public BOOL ShowHeaders = new BOOL(true);
			public BOOL ShowBetSeparators = new BOOL(false);
			public BOOL ShowSelectionSeparators = new BOOL(false);
			public BOOL Aggregate_Selections = new BOOL(true);
			public BOOL ShowBetInfo = new BOOL(false);


			public BetDisplayOptions()
				: base()
			{
				this.RolledUp.Value = false;
			}

			protected override void SetObject(object obj)
			{
				BetDisplayOptions o = obj as BetDisplayOptions;

				// The base copies its own state first. Then the six bet flags are copied value by
				// value, so the two objects keep separate BOOL instances.
				base.SetObject(obj);

				this.UseSinglePanel.Value = o.UseSinglePanel.Value;
				this.ShowHeaders.Value = o.ShowHeaders.Value;
				this.ShowBetSeparators.Value = o.ShowBetSeparators.Value;
				this.ShowSelectionSeparators.Value = o.ShowSelectionSeparators.Value;
				this.Aggregate_Selections.Value = o.Aggregate_Selections.Value;
				this.ShowBetInfo.Value = o.ShowBetInfo.Value;
			}

		}

		public class GroupWithoutSeparatorsMenuItem : MainInfoPanel.InfoControl.PanelMenuItem
		{

			private readonly BOOL Aggregate_Selections;
			private readonly BOOL ShowSelectionSeparators;
			

			public GroupWithoutSeparatorsMenuItem(BetsControl ctrl)
				: base(ctrl, CoreDataTypes.TranslationManager.Translate("Bet Control", "Group Selections Without Separators"))
			{
				// These are the control's own BOOL objects, not copies, so OnClick changes the
				// live display options.
				this.ShowSelectionSeparators = ctrl.DisplayOptions.ShowSelectionSeparators;
				this.Aggregate_Selections = ctrl.DisplayOptions.Aggregate_Selections;
			}

			protected override void OnClick(EventArgs e)
			{
				// Clicking a checked item clears grouping entirely. Clicking an unchecked one
				// turns on grouping with separators off.
				if (this.Checked)
				{
					this.Aggregate_Selections.Value = false;
					this.ShowSelectionSeparators.Value = false;

				}
				else
				{
					this.Aggregate_Selections.Value = true;
					this.ShowSelectionSeparators.Value = false;
				}
				base.OnClick(e);
			}

			public override void SetMenu()
			{
				if (this.ShowSelectionSeparators != null)
				{
					// The item shows checked only for grouping without separators. This keeps it
					// exclusive with GroupWithSeparatorsMenuItem, which checks for separators on.
					this.Checked = (this.ShowSelectionSeparators == false && this.Aggregate_Selections == true);
				}
			}

		}

		public class GroupWithSeparatorsMenuItem : MainInfoPanel.InfoControl.PanelMenuItem
		{
			private readonly BOOL Aggregate_Selections;
			private readonly BOOL ShowSelectionSeparators;
			

			public GroupWithSeparatorsMenuItem(BetsControl ctrl)
				: base(ctrl, CoreDataTypes.TranslationManager.Translate("Bet Control", "Group Selections With Separators"))
			{
				this.ShowSelectionSeparators = ctrl.DisplayOptions.ShowSelectionSeparators;
				this.Aggregate_Selections = ctrl.DisplayOptions.Aggregate_Selections;
			}
			protected override void OnClick(EventArgs e)
			{
				// Clicking a checked item turns grouping off. Otherwise grouping and separators
				// are both turned on.
				if (this.Checked)
				{
					this.Aggregate_Selections.Value = false;
					this.ShowSelectionSeparators.Value = false;

				}
				else
				{
					this.Aggregate_Selections.Value = true;
					this.ShowSelectionSeparators.Value = true;
				}
				base.OnClick(e);
			}

			public override void SetMenu()
			{
				if (this.ShowSelectionSeparators != null)
				{
					this.Checked = (this.ShowSelectionSeparators == true && this.Aggregate_Selections == true);
				}
			}
		}

		public class BetsFormattingMenu : MainInfoPanel.InfoControl.PanelMenuItem
		{
			public BetsFormattingMenu(BetsControl ctrl, bool IncludeBetSeparatorsMenu) :
				base(ctrl, CoreDataTypes.TranslationManager.Translate("Bet Control", "Formatting"))
			{
				this.DropDownItems.Add(new MainInfoPanel.InfoControl.ToggleMenuItem(ctrl, CoreDataTypes.TranslationManager.Translate("Bet Control", "Single Panel"), ctrl.DisplayOptions.UseSinglePanel));

				this.DropDownItems.Add(new MainInfoPanel.InfoControl.ToggleMenuItem(ctrl, CoreDataTypes.TranslationManager.Translate("Bet Control", "Headers"), ctrl.DisplayOptions.ShowHeaders));
				// The bet-separator toggle is optional, so subclasses whose layouts have no
				// per-bet separators can omit it.
				if (IncludeBetSeparatorsMenu) this.DropDownItems.Add(new MainInfoPanel.InfoControl.ToggleMenuItem(ctrl, CoreDataTypes.TranslationManager.Translate("Bet Control", "Bet Separators"), ctrl.DisplayOptions.ShowBetSeparators));

				this.DropDownItems.Add(new GroupWithoutSeparatorsMenuItem(ctrl));
				this.DropDownItems.Add(new GroupWithSeparatorsMenuItem(ctrl));

			}
		}

		protected abstract class InfoControlBetPanelMenu : MainInfoPanel.InfoControl.InfoControlMenu
		{
			protected InfoControlBetPanelMenu(BetsControl ctrl, bool IncludeBetSeparatorsMenu, bool IncludeBetInfoMenu)
				: base(ctrl)
			{
				// The optional Bet Info toggle and its separator come before the Formatting
				// submenu.
				if (IncludeBetInfoMenu)
				{
					this.Items.Add(new MainInfoPanel.InfoControl.ToggleMenuItem(ctrl, CoreDataTypes.TranslationManager.Translate("Bet Control", "Bet Info"), ctrl.DisplayOptions.ShowBetInfo));
					this.Items.Add(new ToolStripSeparator());
				}
				this.Items.Add(new BetsFormattingMenu(ctrl, IncludeBetSeparatorsMenu));
			}
		}
	}

}
