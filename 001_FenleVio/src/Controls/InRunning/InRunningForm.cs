/*
 * Hosts the in-play view: InRunningForm wraps an InRunningPanel in a FloatingForm and ties its
 * visibility to the HideMe option. The panel rebuilds one InRunningSelection per runner when the
 * main info bar's market changes. It passes price changes for that market on to each row, and lays
 * the rows out again whenever InRunningFormOptions.Changed is raised. InRunningFormOptions gathers
 * the OnChanged events of its listed options into that one Changed event and copies every setting
 * from another instance in SetObject.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Options;

namespace FenleVio.Controls.InRunning
{
	/// <summary>
	/// The in-play window: one row (or column) per runner of the main market, each with its
	/// progress bar, custom bet buttons and footer bets. It hides instead of closing; its
	/// visibility follows the HideMe option.
	/// </summary>
	public class InRunningForm : FloatingForm
	{
		/// <summary>
		/// Hides the base property with the typed options; the as-cast gives null if the base holds
		/// some other options type.
		/// </summary>
		public new InRunningFormOptions DisplayOptions
		{
			get { return base.DisplayOptions as InRunningFormOptions; }
		}

		/// <summary>
		/// The public constructor builds the panel and hands it to the private one, which needs it
		/// both for the base and for the MarketChanged subscription.
		/// </summary>
		public InRunningForm(InRunningFormOptions options) : this(options, new InRunningPanel(options)) { }

		private InRunningForm(InRunningFormOptions options, InRunningPanel panel) : base(options, panel, true)
		{
			CreateHandle();
			Header.Refresh();
			DoubleBuffered = true;
			JustHideOnClose = true;
			Text = TranslationManager.Translate("Main Info Bar Menu", "In-Play Interface");
			ContextMenuStrip = new InRunningFormMenu(options);
			Header.ContextMenuStrip = ContextMenuStrip;

			// OnHideMeChanged runs once at the end to apply the current value; with the default
			// options HideMe is true, so the window starts hidden.
			DisplayOptions.HideMe.OnChanged.EventHandlers += OnHideMeChanged;
			// The panel's SetMarket listens for market changes, not the form, so the rows follow
			// the main info bar's market.
			MainInfoPanel.MarketChanged.EventHandlers += panel.SetMarket;
			ProfileSchemeManager.SchemeLoaded.EventHandlers += Refresh;
			OnHideMeChanged();
		}

		public void OnHideMeChanged()
		{
			Visible = !DisplayOptions.HideMe.Value;
		}

		/// <summary>
		/// The context menu, shared with the header, offers finish line, the three layout menus,
		/// mouse buttons and stake buttons, each bound to the given options.
		/// </summary>
		public class InRunningFormMenu : FenleVioContextMenuStrip<InRunningFormOptions>
		{
			public InRunningFormMenu(InRunningFormOptions options) : base(options)
			{
				Items.Add(new EnhancedTypeEnumSubMenu<FinishLineOptionsEnum>(options.FinishLineOptions, TranslationManager.Translate("In-Play Interface", "Finish Line"), "In-Play Interface"));
				Items.Add(new SelectionLayoutMenu(options));
				Items.Add(new HeaderLayoutMenu(options));
				Items.Add(new FooterLayoutMenu(options));
				Items.Add(new EnhancedTypeEnumSubMenu<MouseButtonOptionsEnum>(options.MouseButtonOptions, TranslationManager.Translate("In-Play Interface", "Mouse Buttons"), "In-Play Interface"));
				Items.Add(new EnhancedTypeEnumSubMenu<StakeButtonOptionsEnum>(options.StakeButtonOptions, TranslationManager.Translate("In-Play Interface", "Stake Buttons"), "In-Play Interface"));
			}
		}

		/// <summary>
		/// Holds the runners of the main info bar's market, at most MaxRunners of them.
		/// </summary>
		public class InRunningPanel : Panel
		{
			private readonly InRunningFormOptions options;
			/// <summary>
			/// One stake panel is shared by the panel and every selection row, and it is kept
			/// across market changes.
			/// </summary>
			private readonly InRunningStakePanel stakePanel;
			private readonly List<InRunningSelection> selections = new List<InRunningSelection>();
			private Market market;

			public InRunningPanel(InRunningFormOptions options)
			{
				this.options = options;
				DoubleBuffered = true;
				BackColor = Color.White;
				Size = new Size(300, 200);
				stakePanel = new InRunningStakePanel(options);
				Controls.Add(stakePanel);
				// Any layout or drawing option change lays the whole panel out again through the
				// Changed event built in InRunningFormOptions.
				options.Changed.EventHandlers += DoLayout;
				Market.PricesChanged.EventHandlers += OnPricesChanged;
			}

			public void SetMarket()
			{
				Market current = MainInfoPanel.Instance == null ? null : MainInfoPanel.Instance.Market;
				// Returns early when the market is unchanged, so rows are rebuilt only for a
				// different market or when one appears or goes away.
				if (current == market) return;
				market = current;
				SuspendLayout();
				// Old rows are removed from Controls and disposed before the list is cleared, so
				// none of them stays on screen.
				foreach (InRunningSelection s in selections) { Controls.Remove(s); s.Dispose(); }
				selections.Clear();
				if (market != null)
				{
					foreach (Selection selection in market.Selections)
					{
						// Rows are taken in market.Selections order up to MaxRunners; with the
						// default of 12 and a 15-runner market, the last three get no row.
						if (selections.Count >= options.MaxRunners.Value) break;
						InRunningSelection row = new InRunningSelection(options, selection, stakePanel);
						selections.Add(row);
						Controls.Add(row);
					}
				}
				ResumeLayout();
				DoLayout();
			}

			private void OnPricesChanged(Market changed)
			{
				// Price events arrive for every market; only those for the market shown refresh
				// the rows.
				if (changed != market) return;
				foreach (InRunningSelection s in selections) s.RefreshPrices();
			}

			/// <summary>
			/// Runners go across for a left or right finish line and down for a top or bottom one.
			/// </summary>
			public void DoLayout()
			{
				bool across = options.FinishLineOptions.Value == FinishLineOptionsEnum.Left || options.FinishLineOptions.Value == FinishLineOptionsEnum.Right;
				stakePanel.DoLayout();
				// Stacked rows with a 30-pixel stake panel and two 40-pixel rows sit at y 30 and
				// 70, making the height 110. Side by side, two 40-wide rows sit at x 0 and 40,
				// making the width 80. The final size is at least 100 by 40.
				int x = 0, y = stakePanel.Height;
				int width = stakePanel.Width, height = y;
				foreach (InRunningSelection s in selections)
				{
					// Each row is laid out first so its own size is known before it is placed.
					s.DoLayout();
					s.Location = across ? new Point(0, y) : new Point(x, stakePanel.Height);
					if (across) { y += s.Height; width = Math.Max(width, s.Width); height = y; }
					else { x += s.Width; width = x; height = Math.Max(height, stakePanel.Height + s.Height); }
				}
				Size = new Size(Math.Max(width, 100), Math.Max(height, 40));
				Invalidate(true);
			}
		}

		public class InRunningFormOptions : FloatingControlOptions
		{
			public EnhancedType<FinishLineOptionsEnum> FinishLineOptions = new EnhancedType<FinishLineOptionsEnum>(FinishLineOptionsEnum.Right);
			public EnhancedType<GraphScaleOptionsEnum> GraphScaleOptions = new EnhancedType<GraphScaleOptionsEnum>(GraphScaleOptionsEnum.Win);
			public EnhancedType<MouseOddsOptionsEnum> MouseOddsOptions = new EnhancedType<MouseOddsOptionsEnum>(MouseOddsOptionsEnum.Mouse);
			public EnhancedType<MouseOddsDisplayOptionsEnum> MouseOddsDisplayOptions = new EnhancedType<MouseOddsDisplayOptionsEnum>(MouseOddsDisplayOptionsEnum.Price);
			public EnhancedType<OddsOptionsEnum> OddsOptions = new EnhancedType<OddsOptionsEnum>(OddsOptionsEnum.LTP);
			public EnhancedType<RunningIconOptionsEnum> RunningIconOptions = new EnhancedType<RunningIconOptionsEnum>(RunningIconOptionsEnum.Circle);
			public EnhancedType<MinMaxRectOptionsEnum> ShowMinMaxRect = new EnhancedType<MinMaxRectOptionsEnum>(MinMaxRectOptionsEnum.Dotted);
			public EnhancedType<CustomButtonsOptionsEnum> TopButtonOptions = new EnhancedType<CustomButtonsOptionsEnum>(CustomButtonsOptionsEnum.None);
			public EnhancedType<CustomButtonsOptionsEnum> BottomButtonOptions = new EnhancedType<CustomButtonsOptionsEnum>(CustomButtonsOptionsEnum.None);
			public EnhancedType<StartFinishEnum> SelectionHeaderOptions = new EnhancedType<StartFinishEnum>(StartFinishEnum.Start);
			public EnhancedType<MouseButtonOptionsEnum> MouseButtonOptions = new EnhancedType<MouseButtonOptionsEnum>(MouseButtonOptionsEnum.Left_Only);
			public EnhancedType<StakeButtonOptionsEnum> StakeButtonOptions = new EnhancedType<StakeButtonOptionsEnum>(StakeButtonOptionsEnum.Top);
			public EnhancedType<int> SelectionWidth = new EnhancedType<int>(40);
			public EnhancedType<int> SelectionHeight = new EnhancedType<int>(300);
			public EnhancedType<int> MaxRunners = new EnhancedType<int>(12);
			public EnhancedType<int> TickStep = new EnhancedType<int>(10);
			public BOOL SwapBackLay = new BOOL(false);
			public BOOL ShowSP = new BOOL(true);
			public BOOL ProfitLossOptions = new BOOL(true);
			public BOOL FullStakeShading = new BOOL(false);
			public BOOL TickScaleOptions = new BOOL(false);
			public BOOL ShowSilks = new BOOL(true);
			public BOOL FooterMatchedBets = new BOOL(true);
			public BOOL FooterUnmatchedBets = new BOOL(true);
			public EnhancedType<StakingTypeEnum> StakingType = new EnhancedType<StakingTypeEnum>(StakingTypeEnum.Stake);
			/// <summary>
			/// A plain list with no change event of its own; SetObject replaces its items.
			/// </summary>
			public List<StakeButtonValue> StakeButtonValues = new List<StakeButtonValue>();

			/// <summary>
			/// Fires when any layout or drawing option changes.
			/// </summary>
			[System.Xml.Serialization.XmlIgnore]
			public readonly VoidEvent Changed = new VoidEvent();

			public InRunningFormOptions()
			{
				// Hidden by default so the window only appears when the user opens it.
				HideMe.Value = true;
				// Each listed option's public OnChanged field is read by reflection and forwarded
				// to Changed, so one subscription covers them all. Every item in this list must
				// have a public field named OnChanged holding a VoidEvent.
				foreach (var item in new object[] { FinishLineOptions, GraphScaleOptions, MouseOddsOptions, MouseOddsDisplayOptions, OddsOptions, RunningIconOptions, ShowMinMaxRect, TopButtonOptions, BottomButtonOptions, SelectionHeaderOptions, StakeButtonOptions, SelectionWidth, SelectionHeight, MaxRunners, TickStep, SwapBackLay, ShowSP, ProfitLossOptions, FullStakeShading, TickScaleOptions, ShowSilks, FooterMatchedBets, FooterUnmatchedBets })
				{
					VoidEvent changed = (VoidEvent)item.GetType().GetField("OnChanged").GetValue(item);
					changed.EventHandlers += () => Changed.TriggerEvent();
				}
			}

			protected override FloatingControlOptions NewObjectOptions()
			{
				// Returns a new InRunningFormOptions with the defaults set in the constructor,
				// HideMe included.
				return new InRunningFormOptions();
			}

			protected override void SetObject(object obj)
			{
				// The base copies its own settings first. Then each value is copied into this
				// instance's existing options, so the handlers linked to them in the constructor
				// stay in place.
				base.SetObject(obj);
				InRunningFormOptions source = obj as InRunningFormOptions;
				FinishLineOptions.Value = source.FinishLineOptions.Value;
				GraphScaleOptions.Value = source.GraphScaleOptions.Value;
				MouseOddsOptions.Value = source.MouseOddsOptions.Value;
				MouseOddsDisplayOptions.Value = source.MouseOddsDisplayOptions.Value;
				OddsOptions.Value = source.OddsOptions.Value;
				RunningIconOptions.Value = source.RunningIconOptions.Value;
				ShowMinMaxRect.Value = source.ShowMinMaxRect.Value;
				TopButtonOptions.Value = source.TopButtonOptions.Value;
				BottomButtonOptions.Value = source.BottomButtonOptions.Value;
				SelectionHeaderOptions.Value = source.SelectionHeaderOptions.Value;
				MouseButtonOptions.Value = source.MouseButtonOptions.Value;
				StakeButtonOptions.Value = source.StakeButtonOptions.Value;
				SelectionWidth.Value = source.SelectionWidth.Value;
				SelectionHeight.Value = source.SelectionHeight.Value;
				MaxRunners.Value = source.MaxRunners.Value;
				TickStep.Value = source.TickStep.Value;
				SwapBackLay.Value = source.SwapBackLay.Value;
				ShowSP.Value = source.ShowSP.Value;
				ProfitLossOptions.Value = source.ProfitLossOptions.Value;
				FullStakeShading.Value = source.FullStakeShading.Value;
				TickScaleOptions.Value = source.TickScaleOptions.Value;
				ShowSilks.Value = source.ShowSilks.Value;
				FooterMatchedBets.Value = source.FooterMatchedBets.Value;
				FooterUnmatchedBets.Value = source.FooterUnmatchedBets.Value;
				StakingType.Value = source.StakingType.Value;
				// The list object stays this instance's own; only its items are replaced by the
				// source's.
				StakeButtonValues.Clear();
				StakeButtonValues.AddRange(source.StakeButtonValues);
			}
		}
	}

	public class SelectionWidthMenu : EnhancedTypeIntSubMenu
	{
		public SelectionWidthMenu(InRunningForm.InRunningFormOptions options) : base(options.SelectionWidth, TranslationManager.Translate("In-Play Interface", "Selection Width"), 20, 100, 10, null) { }
	}

	public class SelectionHeightMenu : EnhancedTypeIntSubMenu
	{
		public SelectionHeightMenu(InRunningForm.InRunningFormOptions options) : base(options.SelectionHeight, TranslationManager.Translate("In-Play Interface", "Selection Height"), 100, 800, 50, null) { }
	}

	public class TickStepMenu : EnhancedTypeIntSubMenu
	{
		public TickStepMenu(InRunningForm.InRunningFormOptions options) : base(options.TickStep, TranslationManager.Translate("In-Play Interface", "Tick Step"), 5, 50, 5, null) { }
	}
}
