/*
 * Shows a profit-and-loss table for the current market, with optional what-if figures from pending
 * bets and a worst-case column. The constructor hooks bet changes, place-bet changes, bet toggles,
 * place-bets visibility and the P&L display-type option so that each triggers OnMarketDataUpdated.
 * SetData locks the market's PLDisplayInfo, recomputes profit and loss, adds what-if amounts from
 * the active place-bet controls and copies the rows into DisplayData. It then sets
 * Header.ItemCount, which ShowMe uses to hide the panel. DoLayout sizes rows and columns from the
 * layout type and market type, and Draw_Table measures the what-if text, draws every row, then
 * draws the header columns and border over them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Global;


namespace FenleVio.Controls
{
	public class ProfitLossControl : MainInfoPanel.TableInfoControl
	{
		#region AllocateForm
		/// <summary>
		/// Supplies the active place-bet controls for what-if figures, and its visibility decides
		/// whether rows grow to double height in the slim layouts.
		/// </summary>
		private PlaceBetsControl PlaceBetsControl;
		#endregion

		/// <summary>
		/// Rows are filled by PLDisplayInfo.GetDisplayData and are drawn in ascending key order.
		/// </summary>
		private SortedList<double, DisplayLine> DisplayData;
		/// <summary>
		/// Copied from PLDisplayInfo.HasPosition on every SetData, and read by both layout and
		/// drawing to decide whether current and what-if values are stacked.
		/// </summary>
		private bool has_position;

		public class ProfitLossDisplayOptions : MainInfoPanel.TableInfoControl.TableDisplayOptions
		{
			public BOOL WhatIf = new BOOL(true);
			public BOOL Summarise = new BOOL(true);
			public BOOL Inverse = new BOOL(false);
			public BOOL WorstCase = new BOOL(true);

			/// <summary>
			/// Copies the base options first and then the four flags, so a copy keeps the same
			/// what-if, summarise, inverse and worst-case settings.
			/// </summary>
			protected override void SetObject(object obj)
			{
				ProfitLossDisplayOptions other = obj as ProfitLossDisplayOptions;
				base.SetObject(obj);
				this.WhatIf.Value = other.WhatIf.Value;
				this.Summarise.Value = other.Summarise.Value;
				this.Inverse.Value = other.Inverse.Value;
				this.WorstCase.Value = other.WorstCase.Value;
			}

			protected override Forms.Floating_Controls.FloatingForm.FloatingControlOptions NewObjectOptions()
			{
				return new ProfitLossDisplayOptions();
			}
		}
		/// <summary>
		/// Hides the base property, and the cast holds because NewOptions always creates a
		/// ProfitLossDisplayOptions.
		/// </summary>
		new public ProfitLossDisplayOptions DisplayOptions
		{
			get
			{
				return (ProfitLossDisplayOptions)base.DisplayOptions;
			}
		}

		protected override MainInfoPanel.InfoControl.InfoControlDisplayOptions NewOptions
		{
			get
			{
				return new ProfitLossDisplayOptions();
			}
		}

		protected override MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
		{
			get
			{
				return new ProfitLossMenu(this);
			}
		}

		private class SummariseMenuItem : MainInfoPanel.InfoControl.ToggleMenuItem
		{
			public SummariseMenuItem(ProfitLossControl ctrl)
			 : base(ctrl, "Summarise", ctrl.DisplayOptions.Summarise)
			{
			}

			/// <summary>
			/// Summarise is offered only when a market is loaded and its type is neither
			/// NOT_APPLICABLE nor O.
			/// </summary>
			public override void SetMenu()
			{
				Market m = ((ProfitLossControl)MenuObject).LayoutManager.Market;
				this.Visible = m != null && m.MarketType != MarketTypeEnum.NOT_APPLICABLE && m.MarketType != MarketTypeEnum.O;
				base.SetMenu();
			}
		}

		private class InverseMenuItem : MainInfoPanel.InfoControl.ToggleMenuItem
		{
			public InverseMenuItem(ProfitLossControl ctrl)
			 : base(ctrl, "Inverse", ctrl.DisplayOptions.Inverse)
			{
			}

			/// <summary>
			/// Inverse is offered only for markets whose variant is ASL.
			/// </summary>
			public override void SetMenu()
			{
				Market m = ((ProfitLossControl)MenuObject).LayoutManager.Market;
				this.Visible = m != null && m.MarketTypeVariant == MarketTypeVariantEnum.ASL;
				base.SetMenu();
			}
		}


		private class ProfitLossMenu : MainInfoPanel.InfoControl.InfoControlMenu
		{
			public ProfitLossMenu(ProfitLossControl ctrl)
			 : base(ctrl)
			{
				this.Items.Add(new SummariseMenuItem(ctrl));
				this.Items.Add(new InverseMenuItem(ctrl));
				// The worst-case toggle has no visibility rule, so it shows for every market.
				this.Items.Add(new MainInfoPanel.InfoControl.ToggleMenuItem(ctrl, TranslationManager.Translate("Table Column Header", "Worst Case"), ctrl.DisplayOptions.WorstCase));
			}
		}

		public ProfitLossControl(LayoutManager layout_manager, PlaceBetsControl ctrl, MainInfoPanel mainPanel)
		: base(layout_manager, mainPanel)
		{
			Name = "Profit & Loss";
			PlaceBetsControl = ctrl;
			this.DisplayData = new SortedList<double, DisplayLine>();
			this.DisplayOptions.ShowHorizontalLines.Value = true;
			// All five subscriptions lead to the same refresh path, so any bet, toggle, visibility
			// or display-type change rebuilds the table data.
			Market.BetsChanged.EventHandlers += OnMarketDataUpdated;
			PlaceBetControl.PlaceBetsChanged.EventHandlers += OnMarketDataUpdated;
			PlaceBetControl.OnBetToggle.EventHandlers += OnBetToggle;
			PlaceBetsControl.VisibilityChanged.EventHandlers += OnMarketDataUpdated;
			ApplicationOptionsManager.ApplicationOptions.ProfitAndLossDisplayType.OnChanged.EventHandlers += OnPLChange;
		}

		/// <summary>
		/// Holds the current profit/loss, the profit/loss if pending bets were matched, and the
		/// matching worst-case pair for one row.
		/// </summary>
		public class DisplayLine
		{
			public string DisplayName;
			public double ProfitLoss;
			public double ProfitLossIf;
			public double WorstCase;
			public double WorstCaseIf;
			public DisplayLine(string displayName)
			{
				this.DisplayName = displayName;
			}
			public DisplayLine(string displayName, PLDisplayInfo.ProfitLossInfoLine line)
				: this(displayName)
			{
				this.ProfitLoss = line.ProfitLoss;
				this.ProfitLossIf = line.ProfitLossIf;
				this.WorstCase = line.WorstCase;
				this.WorstCaseIf = line.WorstCaseIf;
			}
		}

		/// <summary>
		/// Refreshes against the toggled selection's own market instead of the panel's Market
		/// property.
		/// </summary>
		public void OnBetToggle(PlaceBetToggleEventInfo info)
		{
			OnMarketDataUpdated(info.Selection.Market);
		}

		public void OnPLChange()
		{
			OnMarketDataUpdated(Market);
		}
		
		/// <summary>
		/// The panel hides whenever SetData left zero rows, for example with no market, no
		/// PLDisplayInfo, or all-zero values while worst case is off.
		/// </summary>
		public override bool ShowMe
		{
			get
			{
				return base.ShowMe && Header.ItemCount > 0;
			}
		}

		public override string HeaderMainText
		{
			get
			{
				return "Profit & Loss";
			}
		}

		public override string HelpFile
		{
			get
			{
				return "Profit & Loss";
			}
		}

		private int WidthSelectionNameColumn;
		private int WidthOtherColumns;
		/// <summary>
		/// Row height is 17, doubled to 34 in Slim and Ultra_Slim when what-if is on, place bets
		/// are visible and a position exists, which leaves room for two stacked values.
		/// </summary>
		protected override void DoLayout()
		{
			ColumnNameHeight = 18;
			RowHeight = 17;
			switch (DisplayOptions.LayoutType)
			{
				case LayoutManager.BetLayoutTypeEnum.Slim:
					if (DisplayOptions.WhatIf == true && PlaceBetsControl.Visible && has_position)
					{
						RowHeight = 17 * 2;
					}
					break;
				case LayoutManager.BetLayoutTypeEnum.Ultra_Slim:
					if (DisplayOptions.WhatIf == true && PlaceBetsControl.Visible && has_position)
					{
						RowHeight = 17 * 2;
					}
					break;
			}
			// The name column width depends on market type, and one pixel is added when the panel
			// width is even. If no branch matches, the width from the previous layout is kept,
			// which starts at 0.
			if (LayoutManager.Market != null)
			{
				if (LayoutManager.Market.MarketTypeVariant == MarketTypeVariantEnum.ASL)
				{
					WidthSelectionNameColumn = Width % 2 == 0 ? 101 : 100;
				}
				if (LayoutManager.Market.MarketTypeVariant == MarketTypeVariantEnum.ADL)
				{
					WidthSelectionNameColumn = Width % 2 == 0 ? 41 : 40;
				}
				if (LayoutManager.Market.MarketType == MarketTypeEnum.NOT_APPLICABLE || LayoutManager.Market.MarketType == MarketTypeEnum.L)
				{
					WidthSelectionNameColumn = Width % 2 == 0 ? 57 : 56;
				}
				if (LayoutManager.Market.MarketType == MarketTypeEnum.O)
				{
					WidthSelectionNameColumn = Width % 2 == 0 ? 101 : 100;
				}
			}
			// The remainder is split between two data columns less one pixel. Example: Width 300
			// on an ASL market gives a name column of 101 and data columns of (300-101)/2-1 = 98.
			WidthOtherColumns = (Width - WidthSelectionNameColumn) / 2 - 1;
			// With worst case off or in Ultra_Slim, only one data column is drawn, so it takes
			// both shares.
			if (this.DisplayOptions.WorstCase == false || DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Ultra_Slim)
			{
				WidthOtherColumns *= 2;
			}
			DoTableLayout();
		}

		#region Get Data
		protected override void SetData()
		{
			try
			{
				Market market = LayoutManager.Market;
				if (market == null || market.PLDisplayInfo == null)
				{
					Header.ItemCount = 0;
					return;
				}
				// Serializes the recompute-and-copy sequence with any other code that locks the
				// same PLDisplayInfo object.
				lock (market.PLDisplayInfo)
				{
					try
					{
						market.PLDisplayInfo.SetProfitLoss();
						// WhatIf is overwritten with AddWhatIf's result on every refresh, so the
						// what-if display follows the data rather than staying as a user-set
						// value.
						DisplayOptions.WhatIf.Value = (market.PLDisplayInfo.AddWhatIf(PlaceBetsControl.ActivePlaceBetControls(false)));
						has_position = market.PLDisplayInfo.HasPosition;
						market.PLDisplayInfo.GetDisplayData(DisplayData, DisplayOptions.Inverse, DisplayOptions.Summarise, LayoutManager);
					}
					catch (Exception e1)
					{
						// A failure here is logged, and the row count is still taken from whatever
						// DisplayData then holds.
						ErrorManager.LogException(this, "SetData()", e1);
					}
				}

				// Only the profit/loss pair is checked because the worst-case column is hidden in
				// this branch. One nonzero value is enough to keep every row.
				if (DisplayOptions.WorstCase == false) //hide if all are zero
				{
					bool has_values = false;
					foreach (DisplayLine l in DisplayData.Values)
					{
						if (l.ProfitLoss != 0.0 || l.ProfitLossIf != 0.0)
						{
							has_values = true;
							break;
						}
					}
					if (has_values == false)
					{
						Header.ItemCount = 0;
						return;
					}
				}
				Header.ItemCount = DisplayData.Count;
			}
			catch (Exception e)
			{
				ErrorManager.LogException(this, "SetData()", e);
			}
		}
		#endregion

		protected override void SetColors()
		{
			BackColor = Palette.Colour("Header Dark Shade");

			HeaderTextBrush.Color = Palette.Colour("Non Runner Header Text");
			HeaderBackgroundBrush.Color = Palette.Colour("Profit And Loss Header Color");
			DetailTextBrush.Color = Palette.Colour("Non Runner Detail Text");
			DetailBackBrush.Color = Palette.Colour("Profit And Loss Back Color");
			GridPen.Color = Palette.Colour("Profit And Loss Header Color");
		}

		private float MaxIfPLWidth = 0;
		private float MaxIfWCWidth = 0;
		/// <summary>
		/// Finds the widest "» amount" string among the nonzero what-if values. Columns with no
		/// what-if value keep a width of 0, so their current values stay flush right.
		/// </summary>
		private void SetMaxIfWidths(Graphics g)
		{
			MaxIfPLWidth = 0;
			MaxIfWCWidth = 0;
			foreach (KeyValuePair<double, DisplayLine> entry in DisplayData)
			{
				if (entry.Value.WorstCaseIf != 0)
				{
					SizeF sz = g.MeasureString("» " + TranslationManager.CurrencyDisplay(entry.Value.WorstCaseIf), LayoutManager.StandardFont);
					MaxIfWCWidth = sz.Width > MaxIfWCWidth ? sz.Width : MaxIfWCWidth;
				}
				if (entry.Value.ProfitLossIf != 0)
				{
					SizeF sz = g.MeasureString("» " + TranslationManager.CurrencyDisplay(entry.Value.ProfitLossIf), LayoutManager.StandardFont);
					MaxIfPLWidth = sz.Width > MaxIfPLWidth ? sz.Width : MaxIfPLWidth;
				}
			}
		}

		/// <summary>
		/// Zero gets the neutral detail colour, positive values the positive colour and negative
		/// values the negative colour.
		/// </summary>
		private void SetCurrencyBrushColor(double number, SolidBrush brush)
		{
			if (number == 0) brush.Color = Palette.Colour("Bet Detail Text");
			if (number > 0) brush.Color = Palette.Colour("Positive Value Color");
			if (number < 0) brush.Color = Palette.Colour("Negative Value Color");
		}

		/// <summary>
		/// Zero is drawn as an empty cell, but it is still coloured and still moves the column
		/// offset.
		/// </summary>
		private void DrawCell(Graphics g, double number, int columnWidth, ref int columnoffset, int rowoffset)
		{
			SetCurrencyBrushColor(number, DetailTextBrush);
			DrawCell(g, ref columnoffset, rowoffset, number == 0 ? "" : TranslationManager.CurrencyDisplay(number), columnWidth, DetailBackBrush, MainInfoPanel.InfoControl.StringFormat_Right_Center);
		}

		/// <summary>
		/// When both values are zero nothing is drawn, but columnoffset still advances so later
		/// columns stay aligned.
		/// </summary>
		private void DrawCellWithIf(Graphics g, double number, double ifNumber, int columnWidth, ref int columnoffset, int rowoffset, float ifoffset)
		{
			if (number != 0 || ifNumber != 0)
			{
				string numStr = number == 0 ? "" : TranslationManager.CurrencyDisplay(number);
				string ifNumStr = ifNumber == 0 ? "" : "» " + TranslationManager.CurrencyDisplay(ifNumber);

				SetCurrencyBrushColor(number, DetailTextBrush);
				// In Standard or Slim, or without a position, both values share one line. The
				// current value is right-aligned in a box narrowed by ifoffset so it ends where
				// the widest what-if text begins.
				if ((DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Standard || DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim) || !has_position)
				{
					g.DrawString(numStr, LayoutManager.StandardFont, DetailTextBrush,
						new RectangleF(columnoffset, rowoffset + 1, columnWidth - ifoffset, RowHeight),
						MainInfoPanel.InfoControl.StringFormat_Right_Center);
				}
				else
				{
					// In other layouts such as Ultra_Slim with a position, the current value goes
					// in the top half of the row and the what-if value in the bottom half.
					g.DrawString(numStr, LayoutManager.StandardFont, DetailTextBrush,
						new RectangleF(columnoffset, rowoffset + 2, columnWidth, RowHeight / 2),
						MainInfoPanel.InfoControl.StringFormat_Right_Center);
				}
				SetCurrencyBrushColor(ifNumber, DetailTextBrush);
				if ((DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Standard || DisplayOptions.LayoutType == LayoutManager.BetLayoutTypeEnum.Slim) || !has_position)
				{
					g.DrawString(ifNumStr, LayoutManager.StandardFont, DetailTextBrush,
						new RectangleF(columnoffset, rowoffset + 1, columnWidth, RowHeight),
						MainInfoPanel.InfoControl.StringFormat_Right_Center);
				}
				else
				{
					g.DrawString(ifNumStr, LayoutManager.StandardFont, DetailTextBrush,
						new RectangleF(columnoffset, rowoffset + (RowHeight / 2) - 1, columnWidth, RowHeight / 2),
						MainInfoPanel.InfoControl.StringFormat_Right_Center);
				}
			}
			columnoffset += columnWidth;
		}

		/// <summary>
		/// Draws the name cell, then the data cells under the same column rules Draw_Table uses for
		/// headers, so cells line up with their headings.
		/// </summary>
		private void DrawRow(Graphics g, DisplayLine info, int rowoffset)
		{
			int columnoffset = TableLeft;

			SetCurrencyBrushColor(0, DetailTextBrush);
			
			// Market type O left-aligns names, and every other type centres them.
			if (LayoutManager.Market.MarketType == MarketTypeEnum.O)
			{
				DrawCell(g, ref columnoffset, rowoffset, " " + info.DisplayName, WidthSelectionNameColumn, HeaderBackgroundBrush, MainInfoPanel.InfoControl.StringFormat_Left_Center);
			}
			else
			{
				DrawCell(g, ref columnoffset, rowoffset, " " + info.DisplayName, WidthSelectionNameColumn, HeaderBackgroundBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center);
			}
			if (DisplayOptions.WhatIf == true)
			{
				if ((DisplayOptions.LayoutType != LayoutManager.BetLayoutTypeEnum.Ultra_Slim) || this.DisplayOptions.WorstCase == false)
				{
					// Amounts pass through PLDisplayInfo.GetProfitLossNet with the market before
					// drawing.
					DrawCellWithIf(g, PLDisplayInfo.GetProfitLossNet(info.ProfitLoss, Market), PLDisplayInfo.GetProfitLossNet(info.ProfitLossIf, Market), WidthOtherColumns, ref columnoffset, rowoffset, MaxIfPLWidth);
				}
				if (DisplayOptions.WorstCase == true)
				{
					DrawCellWithIf(g, PLDisplayInfo.GetProfitLossNet(info.WorstCase, Market), PLDisplayInfo.GetProfitLossNet(info.WorstCaseIf, Market), WidthOtherColumns, ref columnoffset, rowoffset, MaxIfWCWidth);
				}
			}
			else
			{
				if ((DisplayOptions.LayoutType != LayoutManager.BetLayoutTypeEnum.Ultra_Slim) || this.DisplayOptions.WorstCase == false)
				{
					DrawCell(g, PLDisplayInfo.GetProfitLossNet(info.ProfitLoss, Market), WidthOtherColumns, ref columnoffset, rowoffset);
				}
				if (DisplayOptions.WorstCase == true)
				{
					DrawCell(g, PLDisplayInfo.GetProfitLossNet(info.WorstCase, Market), WidthOtherColumns, ref columnoffset, rowoffset);
				}
			}
		}

		/// <summary>
		/// The widest what-if text must be measured before any row is drawn, because DrawCellWithIf
		/// uses those widths as offsets.
		/// </summary>
		protected override void Draw_Table(Graphics g)
		{
			SetMaxIfWidths(g);

			// Rows start below the header band, and the headers are drawn afterwards on top of it.
			int rowoffset = TableTop + ColumnNameHeight;
			foreach (DisplayLine info in DisplayData.Values)
			{
				DrawRow(g, info, rowoffset);
				rowoffset += RowHeight;
				if (DisplayOptions.ShowHorizontalLines == true)
				{
					// Multi-winner markets get a separator only after rows whose DisplayName is
					// empty, while other markets get one after every row.
					if (!LayoutManager.Market.IsMultiWinnerMarket || info.DisplayName == "")
					{
						g.DrawLine(GridPen, TableLeft, rowoffset, TableRight, rowoffset);
					}
				}
			}
			int columnoffset = TableLeft;
			if (LayoutManager.Market.MarketType == MarketTypeEnum.O)
			{
				DrawColumn(g, ref columnoffset, " " + LayoutManager.Market.PLDisplayInfo.SelectionHeader(DisplayOptions.Inverse), WidthSelectionNameColumn, HeaderBackgroundBrush, HeaderTextBrush, MainInfoPanel.InfoControl.StringFormat_Left_Center, true);
			}
			else
			{
				DrawColumn(g, ref columnoffset, " " + LayoutManager.Market.PLDisplayInfo.SelectionHeader(DisplayOptions.Inverse), WidthSelectionNameColumn, HeaderBackgroundBrush, HeaderTextBrush, MainInfoPanel.InfoControl.StringFormat_Center_Center, true);
			}
			if ((DisplayOptions.LayoutType != LayoutManager.BetLayoutTypeEnum.Ultra_Slim) || this.DisplayOptions.WorstCase == false)
			{
				DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Profit/Loss"), WidthOtherColumns, HeaderBackgroundBrush, HeaderTextBrush, MainInfoPanel.InfoControl.StringFormat_Right_Center, true);
			}
			if (DisplayOptions.WorstCase == true)
			{
				DrawColumn(g, ref columnoffset, TranslationManager.Translate("Table Column Header", "Worst Case"), WidthOtherColumns, HeaderBackgroundBrush, HeaderTextBrush, MainInfoPanel.InfoControl.StringFormat_Right_Center, true);
			}
			// A blank header of data-column width is drawn after the data column headers.
			DrawColumn(g, ref columnoffset, "", WidthOtherColumns, HeaderBackgroundBrush, HeaderTextBrush, MainInfoPanel.InfoControl.StringFormat_Right_Center, true);
			DrawTableBorder(g, true);
		}
	}
}
