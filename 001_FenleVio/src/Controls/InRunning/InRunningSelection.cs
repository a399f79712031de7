/*
 * Builds one runner's row of the in-play window and handles its clicks. InRunningSelection owns a
 * name label, the progress bar, two custom-button panels and a bets panel. Its DoLayout places
 * them end to end along the finish-line direction, after each child has sized itself. The bar
 * hands all drawing and the mapping from mouse to price to the strategy picked from the
 * finish-line option, and it places back, lay or hedge bets through Ladder. The bar and the custom
 * buttons both read their stake from the shared InRunningStakePanel, where the selected stake
 * button decides the amount. The bets list panels draw the runner's bets, fetched from its
 * BetManager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using FenleVio.Controls.InRunning.Strategy;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPIImplementations;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls.InRunning
{
	/// <summary>
	/// One runner of the in-play window: its name, its progress bar, the custom bet buttons at the
	/// start and finish and the footer bets, laid along the finish-line direction.
	/// </summary>
	public class InRunningSelection : Panel
	{
		public readonly Selection Selection;
		private readonly InRunningForm.InRunningFormOptions options;
		private readonly Label NameLabel = new Label();
		private readonly InRunningSelectionProgress Progress;
		private readonly InRunningButtonsPanel TopButtons;
		private readonly InRunningButtonsPanel BottomButtons;
		private readonly InRunningBetsPanel BetsPanel;

		/// <summary>
		/// The options and the stake panel are shared by every runner of the window. The bar gets
		/// the stake panel so its clicks can size bets, and each button panel gets two fixed
		/// positions.
		/// </summary>
		public InRunningSelection(InRunningForm.InRunningFormOptions options, Selection selection, InRunningStakePanel stakePanel)
		{
			this.options = options;
			Selection = selection;
			DoubleBuffered = true;
			BackColor = Color.White;

			NameLabel.AutoEllipsis = true;
			NameLabel.TextAlign = ContentAlignment.MiddleCenter;
			NameLabel.Font = LayoutManager.StandardFont;
			Progress = new InRunningSelectionProgress(options, selection, stakePanel);
			TopButtons = new InRunningButtonsPanel(options, this, ButtonPositionEnum.TOP_ONE, ButtonPositionEnum.TOP_TWO);
			BottomButtons = new InRunningButtonsPanel(options, this, ButtonPositionEnum.BOTTOM_ONE, ButtonPositionEnum.BOTTOM_TWO);
			BetsPanel = new InRunningBetsPanel(this, options);
			Controls.AddRange(new Control[] { NameLabel, Progress, TopButtons, BottomButtons, BetsPanel });
		}

		/// <summary>
		/// Called as prices change. It updates the name and repaints the bar, which rereads the
		/// prices through the strategy. It does not redo the layout.
		/// </summary>
		public void RefreshPrices()
		{
			NameLabel.Text = Selection.DisplayName;
			Progress.Invalidate();
		}

		/// <summary>
		/// Places name, start buttons, bar, finish buttons and bets one after another: across the
		/// width for a left or right finish line, down the height for a top or bottom one. The
		/// finish end of the bar takes the finish buttons.
		/// </summary>
		public void DoLayout()
		{
			// Layout is suspended so that the size and location changes below cause a single
			// layout pass at ResumeLayout.
			SuspendLayout();
			bool across = options.FinishLineOptions.Value == FinishLineOptionsEnum.Left || options.FinishLineOptions.Value == FinishLineOptionsEnum.Right;
			// The children size themselves first. The bar's thickness, read further down, is only
			// valid after Progress.DoLayout has run the strategy's SizeControl.
			Progress.DoLayout();
			TopButtons.DoLayout();
			BottomButtons.DoLayout();
			BetsPanel.DoLayout();
			TopButtons.Visible = options.TopButtonOptions.Value != CustomButtonsOptionsEnum.None;
			BottomButtons.Visible = options.BottomButtonOptions.Value != CustomButtonsOptionsEnum.None;
			NameLabel.Text = Selection.DisplayName;
			NameLabel.Visible = true;

			// finishFirst marks a finish line at the left or top; for those the list is built and
			// then reversed. The ternaries and the reverse cancel out for the buttons. For a Right
			// finish the order is BottomButtons, Progress, TopButtons. For a Left finish it is
			// built as TopButtons, Progress, BottomButtons and reversed into that same order. Only
			// the name label changes end, and it stays at the start or finish end that the header
			// option names.
			bool finishFirst = options.FinishLineOptions.Value == FinishLineOptionsEnum.Left || options.FinishLineOptions.Value == FinishLineOptionsEnum.Top;
			List<Control> order = new List<Control>();
			if (options.SelectionHeaderOptions.Value == StartFinishEnum.Start) order.Add(NameLabel);
			order.Add(finishFirst ? TopButtons : BottomButtons);
			order.Add(Progress);
			order.Add(finishFirst ? BottomButtons : TopButtons);
			if (options.SelectionHeaderOptions.Value == StartFinishEnum.Finish) order.Add(NameLabel);
			if (finishFirst) order.Reverse();
			// The bets panel is added after the reverse, so it always comes last, beyond the name
			// and the buttons.
			order.Add(BetsPanel);

			int offset = 0;
			// The name label takes the bar's thickness. Across, it is 100 wide and as tall as the
			// bar. When stacked vertically, it is as wide as the bar and 20 tall.
			int thickness = across ? Progress.Height : Progress.Width;
			if (across) { NameLabel.Size = new Size(100, thickness); }
			else { NameLabel.Size = new Size(thickness, 20); }
			foreach (Control control in order)
			{
				// Read from the options: Visible is false for every control while the window is hidden.
				if ((control == TopButtons && options.TopButtonOptions.Value == CustomButtonsOptionsEnum.None) || (control == BottomButtons && options.BottomButtonOptions.Value == CustomButtonsOptionsEnum.None)) continue;
				// Docking would override Location, so it is cleared before placing. A skipped
				// button panel leaves no gap, because offset only grows for controls that are
				// placed.
				control.Dock = DockStyle.None;
				control.Location = across ? new Point(offset, 0) : new Point(0, offset);
				offset += across ? control.Width : control.Height;
			}
			// Example: across, with label 100, bottom buttons 40, bar 300, top buttons 40 and bets
			// 200, the x positions are 0, 100, 140, 440 and 480, and the row is 680 wide.
			Size = across ? new Size(offset, thickness) : new Size(thickness, offset);
			ResumeLayout();
		}
	}

	/// <summary>
	/// The runner's bar: the strategy of the chosen finish line draws prices along it; a click
	/// backs or lays at the price under the mouse, or hedges over a hedge zone.
	/// </summary>
	public class InRunningSelectionProgress : Control
	{
		public readonly Selection Selection;
		public readonly InRunningForm.InRunningFormOptions Options;
		private readonly InRunningStakePanel StakePanel;
		/// <summary>
		/// Hedge zones from the most recent paint. PaintProfitLoss resets them on each paint, and
		/// HedgedBet tests mouse moves and clicks against them.
		/// </summary>
		public HedgeRectangle RedRectangle;
		public HedgeRectangle GreenRectangle;
		/// <summary>
		/// Text of the price under the mouse and of the hedge result there. Both are set on move
		/// and cleared on leave; a null MouseOdds means the strategy draws no mouse odds.
		/// </summary>
		public string MouseOdds;
		public string HedgePrice;
		public Point MousePoint;
		public Size IconSize = new Size(14, 14);

		public InRunningSelectionProgress(InRunningForm.InRunningFormOptions options, Selection selection, InRunningStakePanel stakePanel)
		{
			Options = options;
			Selection = selection;
			StakePanel = stakePanel;
			DoubleBuffered = true;
			Font = LayoutManager.StandardFont;
			BackColor = Color.White;
			Cursor = Cursors.Hand;
		}

		/// <summary>
		/// The strategies are shared singletons chosen on each read, so a change of the finish-line
		/// option takes effect on the next paint or mouse event. Any value other than Left, Top or
		/// Bottom uses RightStrategy.
		/// </summary>
		internal IStrategy Strategy
		{
			get
			{
				switch (Options.FinishLineOptions.Value)
				{
					case FinishLineOptionsEnum.Left: return LeftStrategy.Instance;
					case FinishLineOptionsEnum.Top: return TopStrategy.Instance;
					case FinishLineOptionsEnum.Bottom: return BottomStrategy.Instance;
					default: return RightStrategy.Instance;
				}
			}
		}

		/// <summary>
		/// The bar runs SelectionHeight long; the strategy sets its thickness.
		/// </summary>
		public void DoLayout()
		{
			bool across = Options.FinishLineOptions.Value == FinishLineOptionsEnum.Left || Options.FinishLineOptions.Value == FinishLineOptionsEnum.Right;
			// Only the length along the finish direction is set here: the width for a left or
			// right finish line, the height otherwise.
			if (across) Width = Options.SelectionHeight.Value; else Height = Options.SelectionHeight.Value;
			Strategy.SizeControl(this);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			// Layers are painted back to front: shading first, then the back/lay marks, hedge
			// zones, scale, min/max box, starting price, icon and its price and mouse odds, with
			// the border on top. A paint exception is logged rather than rethrown, and
			// base.OnPaint still runs.
			try
			{
				IStrategy strategy = Strategy;
				double odds = strategy.getOdds(this);
				strategy.PaintStakeShading(pevent, odds, this);
				strategy.PaintBackLay(pevent, this);
				strategy.PaintProfitLoss(pevent, this);
				strategy.PaintScale(pevent, this);
				strategy.PaintMinMaxRectangle(pevent, this);
				strategy.PaintStartingPrice(pevent, this);
				strategy.PaintIcon(pevent, odds, this);
				// The icon's price is drawn only when there is a price; PaintIcon itself also
				// draws nothing for odds of zero or less.
				if (odds > 0) strategy.PaintIconOdds(pevent, odds, this);
				strategy.PaintMouseOdds(pevent, this);
				strategy.PaintBorder(pevent, this);
			}
			catch (Exception ex)
			{
				ErrorManager.LogException(this, "OnPaint()", ex);
			}
			base.OnPaint(pevent);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			MousePoint = e.Location;
			IStrategy strategy = Strategy;
			double odds = strategy.getOddsByPosition(e, this);
			// Example: with the implied-percentage option and odds 4.0, the text is DecimalDisplay
			// of 25 followed by "%". Odds of zero or less fall back to the raw number, so no price
			// of zero is divided into 100.
			MouseOdds = Options.MouseOddsDisplayOptions.Value == MouseOddsDisplayOptionsEnum.Implied_Percentage && odds > 0
				? TranslationManager.DecimalDisplay(100 / odds, false) + "%"
				: odds.ToString();
			strategy.HedgePriceByPosition(e, this);
			// Repaints so that the new mouse odds and hedge text are drawn.
			Invalidate();
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Clearing both makes PaintMouseOdds return early and drops the hedge text once the
			// mouse is off the bar.
			MouseOdds = null;
			HedgePrice = null;
			Invalidate();
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// The mouse-button option decides which buttons bet and on which side; where it names no
		/// side, the half of the bar clicked does.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			try
			{
				IStrategy strategy = Strategy;
				double price = strategy.getOddsByPosition(e, this);
				// The hedge zone is tested before the mouse-button option. A click inside a zone
				// hedges with any button, even when clicking is set to Off.
				if (strategy.HedgedBet(e, this))
				{
					Ladder.Hedge(price, false, Selection, false, PlaceBetSource.INRUNNING_HEDGE_CLICK);
					return;
				}
				// The strategy's side for the half clicked is the default. The switch can end the
				// click or replace the side, and any option not listed keeps the strategy's side
				// for any button.
				BetTypeEnum betType = strategy.getBetTypeEnum(e, this);
				switch (Options.MouseButtonOptions.Value)
				{
					case MouseButtonOptionsEnum.Off:
						return;
					case MouseButtonOptionsEnum.Left_Only:
						if (e.Button != MouseButtons.Left) return;
						break;
					case MouseButtonOptionsEnum.Right_Only:
						if (e.Button != MouseButtons.Right) return;
						break;
					case MouseButtonOptionsEnum.Left_Back_Right_Lay:
						betType = e.Button == MouseButtons.Left ? BetTypeEnum.B : BetTypeEnum.L;
						break;
					case MouseButtonOptionsEnum.Left_Lay_Right_Back:
						betType = e.Button == MouseButtons.Left ? BetTypeEnum.L : BetTypeEnum.B;
						break;
				}
				// A stake of zero, as when no stake button is selected, places nothing.
				double stake = StakePanel.GetStake(betType, Selection.Market, price);
				if (stake > 0) Ladder.SubmitBet(price, stake, betType, true, false, false, Selection, PlaceBetSource.INRUNNING_CLICK);
			}
			catch (Exception ex)
			{
				ErrorManager.LogException(this, "OnMouseClick()", ex);
			}
		}
	}

	/// <summary>
	/// A custom bet button: backs or lays the runner at its own odds with the chosen stake. A right
	/// click opens its menu to set the odds and the side.
	/// </summary>
	public class InRunningButton : Label
	{
		public readonly OddsControl OddsControl;
		public readonly EnhancedType<BetTypeEnum> BetType;
		private readonly InRunningSelection inRunningSelection;
		public readonly ButtonPositionEnum Position;

		public InRunningButton(InRunningForm.InRunningFormOptions options, InRunningSelection inRunningSelection, ButtonPositionEnum position)
		{
			this.inRunningSelection = inRunningSelection;
			Position = position;
			// Positions ordered below BOTTOM_ONE start as lay buttons at 1.01, the rest as back
			// buttons at 1000. The context menu can change both later.
			BetType = new EnhancedType<BetTypeEnum>(position < ButtonPositionEnum.BOTTOM_ONE ? BetTypeEnum.L : BetTypeEnum.B);
			// With no MainInfoPanel instance, the odds control gets a null layout manager.
			OddsControl = new OddsControl(MainInfoPanel.Instance == null ? null : MainInfoPanel.Instance.LayoutManager, OddsControl.OddsControlType.PlaceBets);
			OddsControl.Odds = position < ButtonPositionEnum.BOTTOM_ONE ? 1.01 : 1000;
			Font = LayoutManager.StandardFont;
			ContextMenuStrip = new InRunningButtonsMenu(options, this);
			// A change of either the side or the odds rewrites the caption and the colour.
			BetType.OnChanged.EventHandlers += SetText;
			OddsControl.OnOddsChange.EventHandlers += SetText;
			SetText();
		}

		public void SetText()
		{
			Text = OddsControl.Odds.ToString();
			BackColor = Palette.Colour(BetType.Value == BetTypeEnum.B ? "Back Header" : "Lay Header");
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			// Only a left click bets; the right click is left to the context menu. The stake panel
			// is looked up in the form on each click, and nothing happens when the button is not
			// on an InRunningForm or the form has no stake panel.
			if (e.Button != MouseButtons.Left) return;
			InRunningForm form = FindForm() as InRunningForm;
			InRunningStakePanel stakePanel = form == null ? null : FindStakePanel(form);
			if (stakePanel == null) return;
			Selection selection = inRunningSelection.Selection;
			double stake = stakePanel.GetStake(BetType.Value, selection.Market, OddsControl.Odds);
			if (stake > 0) Ladder.SubmitBet(OddsControl.Odds, stake, BetType.Value, true, false, false, selection, PlaceBetSource.INRUNNING_CLICK);
		}

		/// <summary>
		/// Depth-first search of the control tree. Returns the first stake panel found, or null.
		/// </summary>
		private static InRunningStakePanel FindStakePanel(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				if (control is InRunningStakePanel) return (InRunningStakePanel)control;
				InRunningStakePanel found = FindStakePanel(control);
				if (found != null) return found;
			}
			return null;
		}
	}

	/// <summary>
	/// One of the stake values of the options; a click makes it the stake of every bet the window
	/// places, a right click opens its menu to change the amount and how it is read.
	/// </summary>
	public class InRunningStakeButton : Label
	{
		public readonly StakeControl StakeControl = new StakeControl();
		public readonly StakeButtonValue Value;
		private readonly InRunningStakePanel panel;

		public InRunningStakeButton(StakeButtonValue value, InRunningStakePanel panel)
		{
			Value = value;
			this.panel = panel;
			TextAlign = ContentAlignment.MiddleCenter;
			BorderStyle = BorderStyle.FixedSingle;
			Font = LayoutManager.StandardFont;
			Size = new Size(40, 20);
			StakeControl.StakingType.Value = value.StakingType;
			StakeControl.Stake = value.Stake;
			// Invalid text is ignored, so the value keeps its last valid stake.
			StakeControl.TextChanged += (s, e) => { if (StakeControl.ValidStake) { Value.Stake = StakeControl.Stake; SetText(); } };
			StakeControl.StakingType.OnChanged.EventHandlers += () => { Value.StakingType = StakeControl.StakingType.Value; SetText(); };
			ContextMenuStrip = new InRunningStakeButtonsMenu(StakeControl.StakingType, this);
			SetText();
		}

		public void SetText()
		{
			Text = TranslationManager.DecimalDisplay(Value.Stake, false);
			// Only the selected button is highlighted, in the dark colour of its staking type with
			// white text.
			BackColor = panel.Selected == this ? StakeControl.StakingTypeBackColorDark(Value.StakingType) : Color.White;
			ForeColor = panel.Selected == this ? Color.White : Color.Black;
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button == MouseButtons.Left) panel.Select(this);
		}
	}

	/// <summary>
	/// The row of stake buttons at the top of the in-play window.
	/// </summary>
	public class InRunningStakePanel : FlowLayoutPanel
	{
		private readonly InRunningForm.InRunningFormOptions options;
		public InRunningStakeButton Selected;

		public InRunningStakePanel(InRunningForm.InRunningFormOptions options)
		{
			this.options = options;
			DoubleBuffered = true;
			AutoSize = true;
			WrapContents = true;
			Margin = Padding = new Padding(0);
		}

		public void DoLayout()
		{
			// Buttons are rebuilt only when the number of stake values differs from the number of
			// buttons. With the same count, the existing buttons stay, each bound to the value
			// object it was built with. After a rebuild, the first button is selected if none was.
			if (Controls.Count != options.StakeButtonValues.Count)
			{
				Controls.Clear();
				foreach (StakeButtonValue value in options.StakeButtonValues) Controls.Add(new InRunningStakeButton(value, this) { Margin = new Padding(0) });
				if (Selected == null && Controls.Count > 0) Select((InRunningStakeButton)Controls[0]);
			}
			Visible = options.StakeButtonOptions.Value != StakeButtonOptionsEnum.Off;
			// 400 is ten 40-pixel buttons: with wrapping on, an eleventh starts a new row. A
			// height of 0 leaves the height unbounded.
			MaximumSize = new Size(40 * 10, 0);
		}

		public void Select(InRunningStakeButton button)
		{
			Selected = button;
			// Every button recolours itself, so the old selection loses its highlight.
			foreach (InRunningStakeButton b in Controls) b.SetText();
		}

		public double GetStake(BetTypeEnum betType, Market market, double price)
		{
			// With no selection the stake is 0, which callers treat as no bet. The side passed on
			// is the opposite of the bet's side, L for a back and B for a lay, together with the
			// selected amount and staking type.
			if (Selected == null) return 0;
			BetTypeEnum oBetType = betType == BetTypeEnum.B ? BetTypeEnum.L : BetTypeEnum.B;
			return StakeControl.GetEnhancedStake(oBetType, market, price, Selected.Value.Stake, Selected.Value.StakingType);
		}
	}

	/// <summary>
	/// The runner's matched (or unmatched) bets as lines of price and stake, coloured by side.
	/// </summary>
	public abstract class InRunningBetsListPanel : Panel
	{
		protected readonly InRunningSelection inRunningSelection;
		protected readonly InRunningForm.InRunningFormOptions options;
		/// <summary>
		/// Rebuilt by SetData and painted as one LineHeight row per bet.
		/// </summary>
		protected readonly List<InRunningBetInfo> Bets = new List<InRunningBetInfo>();
		private const int LineHeight = 14;

		protected InRunningBetsListPanel(InRunningSelection inRunningSelection, InRunningForm.InRunningFormOptions options)
		{
			this.inRunningSelection = inRunningSelection;
			this.options = options;
			DoubleBuffered = true;
			BackColor = Color.White;
		}

		protected abstract void GetLines(BetDisplayLine.BDL_List lines);

		public void SetData()
		{
			// Clears the list first, so a runner with no selection shows no bets. Otherwise the
			// subclass fills the line list, and each line's price, stake and side are copied out
			// before a repaint.
			Bets.Clear();
			if (inRunningSelection.Selection == null) return;
			BetDisplayLine.BDL_List lines = new BetDisplayLine.BDL_List(inRunningSelection.Selection.Market.selectionDisplayManager);
			GetLines(lines);
			foreach (BetDisplayLine line in lines) Bets.Add(new InRunningBetInfo { Odds = line.Price, Stake = line.Stake, BetType = line.BetType });
			Invalidate();
		}

		/// <summary>
		/// At least one line high, so an empty list still takes room: 0 bets give 14 pixels and 3
		/// bets give 42.
		/// </summary>
		public int RequiredHeight { get { return Math.Max(1, Bets.Count) * LineHeight; } }

		public int RequiredWidth { get { return options.SelectionWidth.Value * 2; } }

		public void DoLayout()
		{
			Size = new Size(RequiredWidth, RequiredHeight);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int y = 0;
			// Each row fills its background in the back or lay detail colour, then writes the
			// price and the stake on top.
			foreach (InRunningBetInfo bet in Bets)
			{
				using (Brush brush = new SolidBrush(Palette.Colour(bet.BetType == BetTypeEnum.B ? "Back Detail" : "Lay Detail")))
					e.Graphics.FillRectangle(brush, 0, y, Width, LineHeight);
				e.Graphics.DrawString(bet.Odds + " " + TranslationManager.DecimalDisplay(bet.Stake, false), LayoutManager.StandardFont, Brushes.Black, 0, y);
				y += LineHeight;
			}
		}
	}

	/// <summary>
	/// The matched and unmatched panels differ only in which BetManager call fills the lines and in
	/// the last argument passed to it.
	/// </summary>
	public class InRunningMatchedBetsPanel : InRunningBetsListPanel
	{
		public InRunningMatchedBetsPanel(InRunningSelection inRunningSelection, InRunningForm.InRunningFormOptions options) : base(inRunningSelection, options) { }

		protected override void GetLines(BetDisplayLine.BDL_List lines)
		{
			inRunningSelection.Selection.BetManager.GetMatchedBetDisplayItems(lines, inRunningSelection.Selection, true);
		}
	}

	public class InRunningUnmatchedBetsPanel : InRunningBetsListPanel
	{
		public InRunningUnmatchedBetsPanel(InRunningSelection inRunningSelection, InRunningForm.InRunningFormOptions options) : base(inRunningSelection, options) { }

		protected override void GetLines(BetDisplayLine.BDL_List lines)
		{
			inRunningSelection.Selection.BetManager.GetUnmatchedBetDisplayItems(lines, inRunningSelection.Selection, false);
		}
	}
}
