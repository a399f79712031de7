/*
 * Builds the menu items that set how the in-play form lays out its selections and header and how
 * it handles advanced betting. Each menu class fills its drop-down once, in its constructor, with
 * items bound to option values. Most of those values come from the form's options object, and the
 * rest from the shared application-wide options. Labels come from TranslationManager, looked up by
 * a category and a key. SelectionLayoutMenu nests several of the other menus defined here, and
 * MaxRunnersMenu also picks its image from the finish-line setting whenever its menu is refreshed.
 */
using System;

using FenleVio.CoreDataTypes;
using FenleVio.Options;

using static FenleVio.Controls.InRunning.InRunningForm;
using static FenleVio.Options.ApplicationOptions;
using static FenleVio.Controls.PlaceBetsControl;

using System.Windows.Forms;
using System.Drawing;

namespace FenleVio.Controls.InRunning
{
	/// <summary>
	/// Items appear in the order they are added, and all of them are bound to the same options
	/// instance passed in, so they read and write one shared set of values.
	/// </summary>
	public class SelectionLayoutMenu : FenleVioToolStripMenuItem<InRunningFormOptions>
	{
		public SelectionLayoutMenu(InRunningFormOptions options) : base(options, TranslationManager.Translate("In-Play Interface", "Selection Layout"))
		{
			ImageKey = "159";

			DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.SwapBackLay, TranslationManager.Translate("In-Play Interface", "Swap Back/Lay")));
			DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.ShowSP, TranslationManager.Translate("In-Play Interface", "Show Starting Price")));
			DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.ProfitLossOptions, TranslationManager.Translate("In-Play Interface", "Show Profit / Loss Column"), "Show Profit / Loss Column", "12"));
			DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.FullStakeShading, TranslationManager.Translate("In-Play Interface", "Full Stake Shading"), "199", "198"));

			// The separator splits the four on/off toggles above it from the sub-menus below it.
			DropDownItems.Add(new ToolStripSeparator());

			// The width and height sub-menus, like most sub-menus here, receive the whole options
			// object rather than a single value.
			DropDownItems.Add(new SelectionWidthMenu(options));
			DropDownItems.Add(new SelectionHeightMenu(options));

			DropDownItems.Add(new MaxRunnersMenu(options));
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<MouseOddsOptionsEnum>(options.MouseOddsOptions, TranslationManager.Translate("In-Play Interface", "Mouse Odds"), "In-Play Interface", "152"));
			DropDownItems.Add(new ScaleMenu(options));
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<GraphScaleOptionsEnum>(options.GraphScaleOptions, TranslationManager.Translate("In-Play Interface", "Graph Scale"), "In-Play Interface"));
			DropDownItems.Add(new IconPriceMenu(options));
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<MinMaxRectOptionsEnum>(options.ShowMinMaxRect, TranslationManager.Translate("In-Play Interface", "Show Min/Max Rectangle"), "In-Play Interface"));
			DropDownItems.Add(new CustomButtonsMenu(options));
		}
	}



	public class HeaderLayoutMenu : FenleVioToolStripMenuItem<InRunningFormOptions>
	{
		public HeaderLayoutMenu(InRunningFormOptions options) : base(options, TranslationManager.Translate("In-Play Interface", "Header Layout"))
		{
			ImageKey = "230";

			DropDownItems.Add(new EnhancedTypeEnumSubMenu<StartFinishEnum>(options.SelectionHeaderOptions, TranslationManager.Translate("In-Play Interface", "Position"), "In-Play Interface", "162"));
			DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.ShowSilks, TranslationManager.Translate("In-Play Interface", "Silks")));
			// This toggle writes to the application-wide options, not to the form options passed
			// in, so its change reaches beyond this one form.
			DropDownItems.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.ShowSaddleColth, TranslationManager.Translate("Market Control", "Saddlecloth Number")));
		}
	}



	/// <summary>
	/// The integer sub-menu edits MaxRunners within the bounds 1 and 30 that are passed to the base
	/// class.
	/// </summary>
	public class MaxRunnersMenu : EnhancedTypeIntSubMenu
	{
		/// <summary>
		/// Kept because SetMenu reads FinishLineOptions, which is never passed to the base
		/// constructor.
		/// </summary>
		readonly InRunningFormOptions Options;
		public MaxRunnersMenu(InRunningFormOptions options) : base(options.MaxRunners, TranslationManager.Translate("In-Play Interface", "Max Runners"), 1, 30, null)
		{
			Options = options;
			ImageKey = "262";
		}

		/// <summary>
		/// Both branches of the switch set ImageKey, so once this runs the constructor's image is
		/// always replaced by one of two keys.
		/// </summary>
		public override void SetMenu()
		{
			// The base refresh runs first, so the image chosen below is the one left in place
			// afterwards.
			base.SetMenu();

			// Only the Bottom and Top finish-line modes get image "156"; every other mode,
			// including any added to the enum later, falls to "155".
			switch (Options.FinishLineOptions.Value)
			{
				case FinishLineOptionsEnum.Bottom:
				case FinishLineOptionsEnum.Top:
					ImageKey = "156";
					break;

				default:
					ImageKey = "155";
					break;
			}
		}
	}



	/// <summary>
	/// Only a label and an image are set here; no drop-down items are added in this constructor.
	/// </summary>
	public class InRunningConfigMenu : FenleVioToolStripMenuItem<InRunningFormOptions>
	{
		public InRunningConfigMenu(InRunningFormOptions options) : base(options, TranslationManager.Translate("In-Play Interface", "Options"))
		{
			ImageKey = "136";
		}
	}



	/// <summary>
	/// Both sub-menus use the same enum type but bind separate values: "Start" edits
	/// BottomButtonOptions and "Finish" edits TopButtonOptions.
	/// </summary>
	public class CustomButtonsMenu : FenleVioToolStripMenuItem<InRunningFormOptions>
	{
		public CustomButtonsMenu(InRunningFormOptions options) : base(options, TranslationManager.Translate("In-Play Interface", "Custom Bet Buttons"))
		{
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<CustomButtonsOptionsEnum>(options.BottomButtonOptions, TranslationManager.Translate("In-Play Interface", "Start"), "In-Play Interface"));
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<CustomButtonsOptionsEnum>(options.TopButtonOptions, TranslationManager.Translate("In-Play Interface", "Finish"), "In-Play Interface"));
		}
	}



	public class ScaleMenu : FenleVioToolStripMenuItem<InRunningFormOptions>
	{
		public ScaleMenu(InRunningFormOptions options) : base(options, TranslationManager.Translate("In-Play Interface", "Tick Indicator"))
		{
			DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.TickScaleOptions, TranslationManager.Translate("In-Play Interface", "Show Tick Scale")));
			// The tick step sub-menu takes the whole options object, while the toggle above it
			// binds only TickScaleOptions.
			DropDownItems.Add(new TickStepMenu(options));
		}
	}




	public class IconPriceMenu : FenleVioToolStripMenuItem<InRunningFormOptions>
	{
		public IconPriceMenu(InRunningFormOptions options) : base(options, TranslationManager.Translate("In-Play Interface", "Selection Icon"))
		{
			// The three sub-menus each bind a different enum-typed option and share the "In-Play
			// Interface" translation category.
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<MouseOddsDisplayOptionsEnum>(options.MouseOddsDisplayOptions, TranslationManager.Translate("In-Play Interface", "Price Display"), "In-Play Interface"));
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<OddsOptionsEnum>(options.OddsOptions, TranslationManager.Translate("In-Play Interface", "Price Type"), "In-Play Interface"));
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<RunningIconOptionsEnum>(options.RunningIconOptions, TranslationManager.Translate("In-Play Interface", "Icon"), "In-Play Interface"));
		}
	}



	/// <summary>
	/// This is the only menu here that takes a market subscriber, and its one use is to build
	/// DefaultPersistenceBetMenu.
	/// </summary>
	public class AdvancedBettingMenu : FenleVioToolStripMenuItem<InRunningFormOptions>
	{
		public AdvancedBettingMenu(InRunningFormOptions options, IMarketSuscriber mktSubscriber) : base(options, TranslationManager.Translate("Market Control", TranslationManager.Translate("Market Control", "Advanced Betting")))
		{
			ImageKey = "10";

			// The market and selection hedge items share an enum type and an image but bind two
			// distinct application-wide options.
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<CancelBetsOnMarketHedgeEnum>(ApplicationOptionsManager.ApplicationOptions.CancelBetsOnMarketHedge, TranslationManager.Translate("Ladder Menu", "On Market Hedge"), "Ladder Menu", "149"));
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<CancelBetsOnMarketHedgeEnum>(ApplicationOptionsManager.ApplicationOptions.CancelBetsOnSelectionHedge, TranslationManager.Translate("Ladder Menu", "On Selection Hedge"), "Ladder Menu", "149"));
			// This option comes from BetSubmissionOptions, not ApplicationOptions, so it is stored
			// apart from the two hedge settings above.
			DropDownItems.Add(new EnhancedTypeEnumSubMenu<FenleVio.Options.BetSubmissionOptions.PlaceBetDoubleClickEnum>(ApplicationOptionsManager.BetSubmissionOptions.PlaceBetDoubleClick, TranslationManager.Translate("Ladder Menu", "On Place Bet Double Click"), "Ladder Menu", "152"));

			DropDownItems.Add(new DefaultPersistenceBetMenu(mktSubscriber));
		}
	}
}
