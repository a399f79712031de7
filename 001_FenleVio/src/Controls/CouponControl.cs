/*
 * Shows a coupon as a panel with a header row of column titles, then one group per coupon date;
 * each group has a date header and one row for every market on that date. The top control owns one
 * CouponDrawParameters and one context menu. It passes both to its children and re-runs DoLayout
 * down the tree when draw options, the palette or the market list change. A WinForms timer, set by
 * the refresh-interval option, starts background threads that call Coupon.Update and
 * Coupon.UpdateScores, and each market's Updated event re-renders only that row's cached bitmap.
 * Clicking a row's time, names, prices or matched column opens the market through MarketManager.
 */
using FenleVio.CoreDataTypes;
using BetfairAPI.DataTypes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

namespace FenleVio.Controls
{
	/// <summary>
	/// Top-level coupon panel. It is also the context-menu and help-file provider for the floating
	/// coupon window that hosts it.
	/// </summary>
	public class CouponControl : Panel, IContextMenuStrip, IHelpFile
	{
		/// <summary>
		/// The header and every date header use this menu. It is built over
		/// DrawParameters.DrawOptions, so toggling a menu item changes the same options object that
		/// painting reads.
		/// </summary>
		private readonly CouponMenu menu;
		public readonly Coupon Coupon;
		/// <summary>
		/// Only its RolledUp value is read here, in Refresh, to hide the control while the window
		/// is rolled up.
		/// </summary>
		private readonly Forms.Floating_Controls.FloatingForm.FloatingControlOptions DisplayOptions;
		public readonly VoidEvent contextMenuChange = new VoidEvent();
		/// <summary>
		/// Every child holds this same instance. One SetDrawOptions call in DoLayout therefore
		/// updates the column widths and fonts for the header, date headers and rows together.
		/// </summary>
		private readonly CouponDrawParameters DrawParameters = new CouponDrawParameters();
		/// <summary>
		/// A Forms timer raises Tick on the UI thread, so RefreshData moves the slow coupon calls
		/// onto background threads.
		/// </summary>
		private readonly System.Windows.Forms.Timer UpdateTimer = new System.Windows.Forms.Timer();

		public ContextMenuStrip ParentMenu => menu;
		public VoidEvent ContextMenuChange => contextMenuChange;
		public string HelpFile => "Coupons";

		public CouponControl(Coupon cpn, Options.FloatingCouponControlOptions options)
		{
			DoubleBuffered = true;
			DisplayOptions = options;
			Coupon = cpn;
			AutoSize = true;
			BackColor = Color.White;
			menu = new CouponMenu(DrawParameters.DrawOptions, this);
			// The header docks to the top and each date group docks to the bottom. The panel's own
			// height is not left to AutoSize; DoLayout sets it to the sum of the children's
			// heights.
			Controls.Add(new CouponHeader(Coupon, DrawParameters, menu));
			foreach (DateTime date in cpn.Dates)
			{
				Controls.Add(new CouponDateGrouperControl(cpn, date, DrawParameters, menu));
			}

			// The first layout runs before any handler is attached, so every child is sized and
			// every row bitmap exists before data updates can arrive.
			DoLayout();
			// Starts the timer from the current option; an interval of 0 leaves it stopped.
			SetTimerInterval();
			// From here on, option and palette changes re-run SetTimerInterval or DoLayout, a
			// coupon update calls Refresh, and a changed market list re-runs the layout.
			DrawParameters.DrawOptions.RefreshInterval.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(SetTimerInterval);
			UpdateTimer.Tick += new EventHandler(UpdateTimer_Tick);
			Coupon.Updated.EventHandlers += new VoidEvent.VoidDelegate(Refresh);
			DrawParameters.DrawOptions.PerformLayout.EventHandlers += new VoidEvent.VoidDelegate(DoLayout);
			Options.Palette.PaletteChanged.EventHandlers += new VoidEvent.VoidDelegate(DoLayout);
			cpn.MarketListUpdated.EventHandlers += new VoidEvent.VoidDelegate(DoLayout);
			// At creation only scores are requested. Coupon.Update runs on the first timer tick or
			// the first RefreshData call.
			new Thread(new ThreadStart(Coupon.UpdateScores))
			{
				// Background threads do not keep the process alive when the application exits.
				IsBackground = true
			}.Start();
		}

		/// <summary>
		/// Starts two separate background threads, one for prices and one for scores. They are
		/// neither joined nor ordered, and a later tick can start new threads while earlier ones
		/// are still running.
		/// </summary>
		public void RefreshData()
		{
			new Thread(new ThreadStart(Coupon.Update))
			{
				IsBackground = true
			}.Start();
			new Thread(new ThreadStart(Coupon.UpdateScores))
			{
				IsBackground = true
			}.Start();
		}

		private void UpdateTimer_Tick(object sender, EventArgs e)
		{
			RefreshData();
		}

		public void SetTimerInterval()
		{
			// Stopping first means every change of interval restarts the countdown from zero.
			UpdateTimer.Stop();
			if (DrawParameters.DrawOptions.RefreshInterval.Value != 0)
			{
				// The option is in seconds and Interval is in milliseconds, so a value of 5 gives
				// 5000 ms. A value of 0 skips this block and leaves auto refresh off.
				UpdateTimer.Interval = DrawParameters.DrawOptions.RefreshInterval.Value * 1000;
				UpdateTimer.Start();
			}
		}

		/// <summary>
		/// Recomputes the shared sizes, lays out each child, and sets this panel's height to the
		/// total of the child heights. For example, an 18 px header with date groups of 60 and 40
		/// px gives 118. The width comes from DrawParameters.Width, not from the children.
		/// </summary>
		public void DoLayout()
		{
			// This must run before the children's DoLayout calls, because they read widths, fonts
			// and line height from DrawParameters.
			DrawParameters.SetDrawOptions(Coupon);
			SuspendLayout();
			int height = 0;
			foreach (Control Control in Controls)
			{
				if (Control is IDoLayout)
				{
					((IDoLayout)Control).DoLayout();
				}
				// The height is read after the child's own DoLayout, so the newly computed height
				// is the one summed.
				height += Control.Height;
			}
			Size = new Size(DrawParameters.Width, height);
			ResumeLayout();
			// Refresh also updates the toolbar and the rolled-up visibility, not just the repaint.
			Refresh();
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);
		}

		/// <summary>
		/// Updates the hosting floating form's toolbar, applies the rolled-up state, then repaints.
		/// </summary>
		public override void Refresh()
		{
			// FindForm returns null until the control is placed on a form, and in that case the
			// toolbar step is skipped.
			if (FindForm() != null)
			{
				(FindForm() as Forms.Floating_Controls.FloatingCouponForm).Toolbar.RefreshToolBar();
			}
			// The control is visible exactly when the window is not rolled up.
			Visible = !((EnhancedType<bool>)DisplayOptions.RolledUp).Value;
			base.Refresh();
		}

		/// <summary>
		/// Stops the timer and detaches handlers so that the coupon, the draw options and the
		/// palette no longer call into a disposed control. Removing a freshly created delegate
		/// works because delegates compare equal by target and method.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Coupon.Unsubscribe(Coupon.CouponData);
			UpdateTimer.Stop();
			UpdateTimer.Dispose();
			DrawParameters.DrawOptions.PerformLayout.EventHandlers -= new VoidEvent.VoidDelegate(DoLayout);
			DrawParameters.DrawOptions.RefreshInterval.OnChanged.EventHandlers -= new VoidEvent.VoidDelegate(SetTimerInterval);
			Coupon.Updated.EventHandlers -= new VoidEvent.VoidDelegate(Refresh);
			Options.Palette.PaletteChanged.EventHandlers -= new VoidEvent.VoidDelegate(DoLayout);
			base.Dispose(disposing);
		}

		/// <summary>
		/// Row of column titles. It advances x through the same column widths, in the same order,
		/// as CouponMarketControl.OnPaint, so each title sits over its column.
		/// </summary>
		private class CouponHeader : Control, IDoLayout
		{
			private readonly CouponDrawParameters DrawParameters;
			private readonly Coupon Coupon;
			private readonly Image TimeIcon = IconManager.m_ImageList.Images["9"];
			private readonly Image TradedIcon = IconManager.m_ImageList.Images["12"];
			private readonly Image GoingInPlayMatch = IconManager.m_ImageList.Images["109"];

			public CouponHeader(Coupon cpn, CouponDrawParameters Options, CouponMenu menu)
			{
				DoubleBuffered = true;
				ContextMenuStrip = menu;
				Coupon = cpn;
				Dock = DockStyle.Top;
				DrawParameters = Options;
			}

			/// <summary>
			/// The height is the larger of the time icon height plus 2 and the font height. For
			/// example, a 16 px icon and a FontHeight of 13 give 18.
			/// </summary>
			public void DoLayout()
			{
				Size = new Size(DrawParameters.Width, ((TimeIcon.Height + 2 > DrawParameters.FontHeight) ? (TimeIcon.Height + 2) : DrawParameters.FontHeight));
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				Icon icon = IconManager.GetIcon(16);
				int x = 0;
				if (DrawParameters.DrawOptions.ShowFlags)
				{
					e.Graphics.DrawIcon(icon, 4, (Height - icon.Height) / 2);
					x += DrawParameters.FlagsColumnWidth;
				}
				if (DrawParameters.DrawOptions.ShowStatus)
				{
					e.Graphics.DrawImage(GoingInPlayMatch, CouponDrawParameters.GetCenteredImageLocation(TimeIcon, x, DrawParameters.StatusColumnWidth, Height));
					x += DrawParameters.StatusColumnWidth;
				}
				e.Graphics.DrawImage(TimeIcon, CouponDrawParameters.GetCenteredImageLocation(TimeIcon, x, DrawParameters.TimeColumnWidth, Height));
				x += DrawParameters.TimeColumnWidth + DrawParameters.SelectionButtonSpacer;
				// When ButtonsWidth is 0 or exactly one button wide, the title fills the whole
				// selection column, left-aligned. Otherwise it is centred over the price-button
				// block, and the rest of the selection width (name area) is stepped over
				// afterwards.
				if (DrawParameters.ButtonsWidth == 0 || DrawParameters.ButtonsWidth == DrawParameters.ButtonWidth)
				{
					DrawTextColumn(e.Graphics, GetText(first: true), ref x, DrawParameters.FullSelectionWidth, MainInfoPanel.InfoControl.StringFormat_Left_Center, DrawParameters.BoldFont);
				}
				else
				{
					DrawTextColumn(e.Graphics, GetText(first: true), ref x, DrawParameters.ButtonsWidth, MainInfoPanel.InfoControl.StringFormat_Center_Center, DrawParameters.BoldFont);
					x += DrawParameters.FullSelectionWidth - DrawParameters.ButtonsWidth;
				}
				// Steps over the first score column so the draw title lines up with the draw
				// buttons in the rows.
				x += DrawParameters.ScoreWidth;
				if (DrawParameters.ShowDraw)
				{
					DrawTextColumn(e.Graphics, TranslationManager.Translate("Coupon Menus", "Draw"), ref x, DrawParameters.CenterWidth, MainInfoPanel.InfoControl.StringFormat_Center_Center, DrawParameters.BoldFont);
				}
				x += DrawParameters.ScoreWidth;
				if (DrawParameters.ButtonsWidth == 0 || DrawParameters.ButtonsWidth == DrawParameters.ButtonWidth)
				{
					DrawTextColumn(e.Graphics, GetText(first: false), ref x, DrawParameters.FullSelectionWidth, MainInfoPanel.InfoControl.StringFormat_Right_Center, DrawParameters.BoldFont);
				}
				else
				{
					// On the right-hand side the rows put the buttons after the name, so the name
					// area is skipped first and the title is centred over the buttons.
					x += DrawParameters.FullSelectionWidth - DrawParameters.ButtonsWidth;
					DrawTextColumn(e.Graphics, GetText(first: false), ref x, DrawParameters.ButtonsWidth, MainInfoPanel.InfoControl.StringFormat_Center_Center, DrawParameters.BoldFont);
				}
				if (DrawParameters.DrawOptions.ShowMatched)
				{
					// The matched icon is right-aligned within TradedWidth so it sits over the
					// right-aligned traded amount in the rows.
					e.Graphics.DrawImage(TradedIcon, CouponDrawParameters.GetRightImageLocation(TradedIcon, x, DrawParameters.TradedWidth, Height));
					x += DrawParameters.TradedWidth;
				}
				base.OnPaint(e);
			}

			/// <summary>
			/// Draws black text in a box as tall as the control, then advances the caller's offset
			/// by columnWidth so that calls can be chained column by column.
			/// </summary>
			protected void DrawTextColumn(Graphics g, string text, ref int column_offset, int columnWidth, StringFormat fmt, Font font)
			{
				using (Brush brush = new SolidBrush(Color.Black))
				{
					g.DrawString(text, font, brush, new RectangleF(column_offset, 0f, columnWidth, Height), fmt);
				}
				column_offset += columnWidth;
			}

			/// <summary>
			/// Starts from Team A/B, switches to Player or Selection titles for particular event
			/// type ids, and uses Home/Away whenever the coupon includes a draw. The draw check
			/// comes last, so it overrides the others. The chosen pair is translated before it is
			/// returned.
			/// </summary>
			private string GetText(bool first)
			{
				string text = (first ? "Team A" : "Team B");
				if (Coupon.EventTypeId == 2 || Coupon.EventTypeId == 3 || Coupon.EventTypeId == 4968929L || Coupon.EventTypeId == 5412697L || Coupon.EventTypeId == 6422)
				{
					text = (first ? "Player 1" : "Player 2");
				}
				if (Coupon.EventTypeId == 6231)
				{
					text = (first ? "Selection 1" : "Selection 2");
				}
				if (DrawParameters.IncludesDraw)
				{
					text = (first ? "Home" : "Away");
				}
				return TranslationManager.Translate("Coupon Menus", text);
			}
		}

		/// <summary>
		/// One date's block, made of a header label and a row for every coupon market whose
		/// MarketDate, with its time removed, equals date.
		/// </summary>
		private class CouponDateGrouperControl : Panel, IDoLayout
		{
			private readonly CouponDrawParameters DrawParameters;

			public CouponDateGrouperControl(Coupon cpn, DateTime date, CouponDrawParameters Options, CouponMenu Menu)
			{
				DoubleBuffered = true;
				DrawParameters = Options;
				Dock = DockStyle.Bottom;
				AutoSize = true;
				Controls.Add(new CouponDateGrouperHeader(date, Options, Menu));
				foreach (CouponMarket couponMarket in cpn.CouponMarkets)
				{
					if (couponMarket.MarketDate.Date == date)
					{
						Controls.Add(new CouponMarketControl(couponMarket, Options));
					}
				}
			}

			/// <summary>
			/// Shades rows alternately, lays out each child, sizes this panel to the total height,
			/// then repaints the children.
			/// </summary>
			public void DoLayout()
			{
				SuspendLayout();
				int height = 0;
				string previousTime = "";
				// Starting from Shade 1 means the first row that toggles gets Shade 2.
				Color color = Options.Palette.Colour("Coupon Line Shade 1");
				foreach (Control Control in Controls)
				{
					if (Control is CouponMarketControl)
					{
						string marketTime = ((CouponMarketControl)Control).MarketTime;
						// With shading by time off, every row toggles: Shade 2, Shade 1, Shade 2.
						// With it on, rows toggle only when their time differs from the row above.
						// For times 14:00, 14:00 and 15:30 the shades are 2, 2, 1. The empty
						// starting previousTime makes the first row toggle unless its own time is
						// empty.
						if (!DrawParameters.DrawOptions.ShadeByMarketTime.Value || (DrawParameters.DrawOptions.ShadeByMarketTime.Value && marketTime != previousTime))
						{
							color = ((color == Options.Palette.Colour("Coupon Line Shade 1")) ? Options.Palette.Colour("Coupon Line Shade 2") : Options.Palette.Colour("Coupon Line Shade 1"));
						}
						// BackColor is set before the row's DoLayout because that call renders the
						// row bitmap with this background.
						Control.BackColor = color;
						previousTime = marketTime;
					}
					// The header label is IDoLayout too, so its height counts in the total.
					if (Control is IDoLayout)
					{
						((IDoLayout)Control).DoLayout();
					}
					height += Control.Height;
				}
				Size = new Size(DrawParameters.Width, height);
				foreach (Control item in Controls)
				{
					// Repaints each child after sizing so the fresh row bitmaps are shown.
					item.Refresh();
				}
				ResumeLayout();
			}

			/// <summary>
			/// Date title bar that shows the date as formatted by DateDisplay, drawn over a
			/// vertical gradient.
			/// </summary>
			private class CouponDateGrouperHeader : Label, IDoLayout
			{
				private readonly CouponDrawParameters DrawParameters;

				public CouponDateGrouperHeader(DateTime date, CouponDrawParameters options, CouponMenu Menu)
				{
					ContextMenuStrip = Menu;
					DrawParameters = options;
					TextAlign = ContentAlignment.MiddleLeft;
					Dock = DockStyle.Bottom;
					Text = NavigatorSelector.DayComboBox.DateDisplay(date);
				}

				protected override void OnPaintBackground(PaintEventArgs pevent)
				{
					Rectangle rectangle = new Rectangle(Location.X, Location.Y, Size.Width, Size.Height);
					using (LinearGradientBrush brush = new LinearGradientBrush(rectangle, Options.Palette.Colour("Header{Sub} Dark Shade"), Options.Palette.Colour("Header Light Shade"), 270f))
					{
						pevent.Graphics.FillRectangle(brush, rectangle);
					}
					// The rectangle runs from x = -1 to x = Width, so its left and right edges
					// fall outside the label and only the top and bottom lines show.
					pevent.Graphics.DrawRectangle(Options.Palette.Pen("Header Dark Shade"), -1, 0, Width + 1, Height - 1);
				}

				/// <summary>
				/// Applies the palette text colour and the bold font. The height is the font height
				/// plus 4 px, so 13 gives 17.
				/// </summary>
				public void DoLayout()
				{
					ForeColor = Options.Palette.Colour("Header{Sub} Text");
					Font = DrawParameters.BoldFont;
					Height = DrawParameters.FontHeight + 4;
				}
			}

			/// <summary>
			/// One market row. Its content is painted into a cached Bitmap by DoLayout and
			/// UpdateData, and normal paints just copy that bitmap.
			/// </summary>
			private class CouponMarketControl : Control, IDoLayout
			{
				private readonly CouponDrawParameters DrawParameters;
				/// <summary>
				/// Slots 0–1 belong to Player1, 2–3 to the draw and 4–5 to Player2. Even slots are
				/// B buttons drawn with back price data, and odd slots are L buttons drawn with lay
				/// price data. Slots 2–3 stay null unless the market has three runners.
				/// </summary>
				private readonly PriceButtons[] PriceButtons = new PriceButtons[6];
				/// <summary>
				/// Every label and button gets this list in its constructor, and OnClick passes
				/// each click to every entry in it.
				/// </summary>
				private readonly List<LineControl> LineControls = new List<LineControl>();
				private Bitmap Bitmap;
				/// <summary>
				/// True while DrawToBitmap runs, so OnPaint draws the content instead of copying
				/// the bitmap onto itself.
				/// </summary>
				private bool IsRenderingBitmap;
				/// <summary>
				/// True during a data-only re-render. Background erase is skipped, and the flag is
				/// passed to every DrawMe call.
				/// </summary>
				private bool IsUpdatingData;
				private CouponMarket couponMarket;
				private readonly LineLabel MarketTimeLabel;
				private readonly LineLabel Player1Label;
				private readonly LineLabel Player1ScoreLabel;
				private readonly LineLabel Player2Label;
				private readonly LineLabel Player2ScoreLabel;
				private readonly LineLabel TradedLabel;
				/// <summary>
				/// Icons from the previous render. During data updates an icon is redrawn only when
				/// its reference has changed.
				/// </summary>
				private Icon LastMatchIcon;
				private Icon LastIcon;
				/// <summary>
				/// The date group reads this to decide row shading.
				/// </summary>
				public string MarketTime => couponMarket.MarketTime;

				public CouponMarketControl(FenleVio.CoreDataTypes.CouponMarket mkt, CouponDrawParameters Options)
				{
					DrawParameters = Options;
					Dock = DockStyle.Bottom;
					DoubleBuffered = true;
					couponMarket = mkt;
					MarketTimeLabel = new LineLabel(DrawParameters, LineControls, MainInfoPanel.InfoControl.StringFormat_Center_Center);
					Player1Label = new LineLabel(DrawParameters, LineControls, MainInfoPanel.InfoControl.StringFormat_Left_Center);
					Player2Label = new LineLabel(DrawParameters, LineControls, MainInfoPanel.InfoControl.StringFormat_Right_Center);
					TradedLabel = new LineLabel(DrawParameters, LineControls, MainInfoPanel.InfoControl.StringFormat_Right_Center);
					Player1ScoreLabel = new LineLabel(DrawParameters, LineControls, MainInfoPanel.InfoControl.StringFormat_Right_Center);
					Player2ScoreLabel = new LineLabel(DrawParameters, LineControls, MainInfoPanel.InfoControl.StringFormat_Left_Center);
					PriceButtons[0] = new PriceButtons(3, DrawParameters, LineControls, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B, (int)mkt.Player1.ID);
					PriceButtons[1] = new PriceButtons(3, DrawParameters, LineControls, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L, (int)mkt.Player1.ID);
					// For any runner count other than 3, the draw buttons are not created and the
					// loop below skips their null slots.
					if (mkt.Runners == 3)
					{
						PriceButtons[2] = new PriceButtons(3, DrawParameters, LineControls, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B, (int)mkt.Draw.ID);
						PriceButtons[3] = new PriceButtons(3, DrawParameters, LineControls, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L, (int)mkt.Draw.ID);
					}
					PriceButtons[4] = new PriceButtons(3, DrawParameters, LineControls, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B, (int)mkt.Player2.ID);
					PriceButtons[5] = new PriceButtons(3, DrawParameters, LineControls, BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L, (int)mkt.Player2.ID);
					foreach (PriceButtons priceButton in PriceButtons)
					{
						if (priceButton == null)
						{
							continue;
						}
						VoidEventWithParam<PriceButtons.BetClickInfo> click = priceButton.Click;
						click.EventHandlers = (VoidEventWithParam<PriceButtons.BetClickInfo>.DataChangedDelegate<PriceButtons.BetClickInfo>)Delegate.Combine((Delegate)click.EventHandlers, (Delegate)new VoidEventWithParam<PriceButtons.BetClickInfo>.DataChangedDelegate<PriceButtons.BetClickInfo>(OnBetButtonClick));
					}
					// Data changes re-render only this row through UpdateData; Dispose detaches
					// the handler.
					mkt.Updated.EventHandlers += new VoidEvent.VoidDelegate(UpdateData);
					VoidEventWithParam<LineLabel> leftClick = Player1Label.LeftClick;
					leftClick.EventHandlers = (VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>)Delegate.Combine((Delegate)leftClick.EventHandlers, (Delegate)new VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>(OnPlayerLeftClick));
					VoidEventWithParam<LineLabel> leftClick2 = Player2Label.LeftClick;
					leftClick2.EventHandlers = (VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>)Delegate.Combine((Delegate)leftClick2.EventHandlers, (Delegate)new VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>(OnPlayerLeftClick));
					// In two-runner markets a right-click on a name does the same as a left-click.
					// Otherwise a right-click on either name opens the market on the draw
					// selection.
					if (mkt.Runners == 2)
					{
						VoidEventWithParam<LineLabel> rightClick = Player1Label.RightClick;
						rightClick.EventHandlers = (VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>)Delegate.Combine((Delegate)rightClick.EventHandlers, (Delegate)new VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>(OnPlayerLeftClick));
						VoidEventWithParam<LineLabel> rightClick2 = Player2Label.RightClick;
						rightClick2.EventHandlers = (VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>)Delegate.Combine((Delegate)rightClick2.EventHandlers, (Delegate)new VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>(OnPlayerLeftClick));
					}
					else
					{
						VoidEventWithParam<LineLabel> rightClick3 = Player1Label.RightClick;
						rightClick3.EventHandlers = (VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>)Delegate.Combine((Delegate)rightClick3.EventHandlers, (Delegate)new VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>(OnPlayerRightClick));
						VoidEventWithParam<LineLabel> rightClick4 = Player2Label.RightClick;
						rightClick4.EventHandlers = (VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>)Delegate.Combine((Delegate)rightClick4.EventHandlers, (Delegate)new VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>(OnPlayerRightClick));
					}
					// The time and traded labels open the market with no selection chosen,
					// whichever button is clicked.
					VoidEventWithParam<LineLabel> leftClick3 = MarketTimeLabel.LeftClick;
					leftClick3.EventHandlers = (VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>)Delegate.Combine((Delegate)leftClick3.EventHandlers, (Delegate)new VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>(OnMarketClick));
					VoidEventWithParam<LineLabel> rightClick5 = MarketTimeLabel.RightClick;
					rightClick5.EventHandlers = (VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>)Delegate.Combine((Delegate)rightClick5.EventHandlers, (Delegate)new VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>(OnMarketClick));
					VoidEventWithParam<LineLabel> leftClick4 = TradedLabel.LeftClick;
					leftClick4.EventHandlers = (VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>)Delegate.Combine((Delegate)leftClick4.EventHandlers, (Delegate)new VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>(OnMarketClick));
					VoidEventWithParam<LineLabel> rightClick6 = TradedLabel.RightClick;
					rightClick6.EventHandlers = (VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>)Delegate.Combine((Delegate)rightClick6.EventHandlers, (Delegate)new VoidEventWithParam<LineLabel>.DataChangedDelegate<LineLabel>(OnMarketClick));
				}

				protected override void Dispose(bool disposing)
				{
					// The handler is detached before couponMarket is cleared, since the field is
					// needed to reach the event.
					couponMarket.Updated.EventHandlers -= new VoidEvent.VoidDelegate(UpdateData);
					couponMarket = null;
					if (Bitmap != null)
					{
						Bitmap.Dispose();
					}
					Bitmap = null;
					base.Dispose(disposing);
				}

				protected override void OnPaintBackground(PaintEventArgs pevent)
				{
					// During data updates the bitmap keeps its previous pixels, and only what the
					// paint code draws again changes.
					if (!IsUpdatingData)
					{
						base.OnPaintBackground(pevent);
					}
				}

				protected override void OnPaint(PaintEventArgs e)
				{
					// Normal paints copy the cached bitmap. Only a render into the bitmap, or a
					// paint before any bitmap exists, runs the full drawing below.
					if (Bitmap != null && !IsRenderingBitmap)
					{
						e.Graphics.DrawImage(Bitmap, 0, 0);
						return;
					}
					using (Brush brush = new SolidBrush(BackColor))
					{
						using (SolidBrush solidBrush = new SolidBrush(Color.Black))
						{
							using (Pen pen = new Pen(Color.Black))
							{
								int x = 0;
								if (DrawParameters.DrawOptions.ShowFlags)
								{
									Icon icon = couponMarket.Icon;
									// A full render always draws the icon. An update render draws
									// it only if the icon object differs from the last one drawn.
									if (!IsUpdatingData || LastIcon != icon)
									{
										if (icon != null)
										{
											e.Graphics.DrawIcon(icon, x + 4, (Height - icon.Height) / 2);
										}
										LastIcon = icon;
									}
									x += DrawParameters.FlagsColumnWidth;
								}
								if (DrawParameters.DrawOptions.ShowStatus)
								{
									Icon matchIcon = couponMarket.MatchIcon;
									if (!IsUpdatingData || LastMatchIcon != matchIcon)
									{
										if (matchIcon != null)
										{
											e.Graphics.DrawIcon(matchIcon, x + 4, (Height - matchIcon.Height) / 2);
										}
										else
										{
											// With no status icon, a 16×16 square in the row
											// colour is filled to clear any icon drawn before.
											e.Graphics.FillRectangle(brush, new Rectangle(x + 4, (Height - 16) / 2, 16, 16));
										}
										LastMatchIcon = matchIcon;
									}
									x += DrawParameters.StatusColumnWidth;
								}
								// Text is black by default, green when the market is on now and
								// red when it is suspended. The suspended check comes last, so red
								// wins when both apply.
								if (couponMarket.IsOnNow)
								{
									solidBrush.Color = Color.Green;
								}
								if (couponMarket.IsSuspended)
								{
									solidBrush.Color = Color.Red;
								}
								// The time is drawn bold when its last character is "m".
								bool boldTime = couponMarket.MarketTime.Substring(couponMarket.MarketTime.Length - 1, 1) == "m";
								x += MarketTimeLabel.DrawMe(e.Graphics, couponMarket.MarketTime, x, DrawParameters.TimeColumnWidth, boldTime ? DrawParameters.BoldFont : DrawParameters.StandardFont, solidBrush, couponMarket.IsSuspended, IsUpdatingData, brush);
								x += DrawParameters.SelectionButtonSpacer;
								// When both the back and lay price counts are 0, no buttons take
								// up width, so a divider line marks where they would be.
								if (DrawParameters.DrawOptions.BackPrices.Value + DrawParameters.DrawOptions.LayPrices.Value == 0)
								{
									e.Graphics.DrawLine(pen, x, 0, x, Height);
								}
								// Each DrawMe returns the width it used, and that width is added
								// to x. The buttons are placed at a vertical offset equal to the
								// HorizontalMargin option.
								x += PriceButtons[0].DrawMe(e.Graphics, couponMarket.Player1.BackPriceData, new Point(x, DrawParameters.DrawOptions.HorizontalMargin.Value), couponMarket.IsSuspended, IsUpdatingData, brush);
								x += PriceButtons[1].DrawMe(e.Graphics, couponMarket.Player1.LayPriceData, new Point(x, DrawParameters.DrawOptions.HorizontalMargin.Value), couponMarket.IsSuspended, IsUpdatingData, brush);
								x += DrawParameters.SelectionButtonSpacer;
								x += Player1Label.DrawMe(e.Graphics, couponMarket.Player1.Name, x, DrawParameters.SelectionWidth, DrawParameters.StandardFont, solidBrush, couponMarket.IsSuspended, IsUpdatingData, brush);
								x += Player1ScoreLabel.DrawMe(e.Graphics, couponMarket.Player1Score, x, DrawParameters.ScoreWidth, DrawParameters.BoldFont, solidBrush, couponMarket.IsSuspended, IsUpdatingData, brush);
								x += DrawParameters.SelectionButtonSpacer;
								if (DrawParameters.ShowDraw)
								{
									x += PriceButtons[2].DrawMe(e.Graphics, couponMarket.Draw.BackPriceData, new Point(x, DrawParameters.DrawOptions.HorizontalMargin.Value), couponMarket.IsSuspended, IsUpdatingData, brush);
									x += PriceButtons[3].DrawMe(e.Graphics, couponMarket.Draw.LayPriceData, new Point(x, DrawParameters.DrawOptions.HorizontalMargin.Value), couponMarket.IsSuspended, IsUpdatingData, brush);
								}
								else
								{
									// Without draw buttons, a single divider separates the two
									// sides.
									e.Graphics.DrawLine(pen, x, 0, x, Height);
								}
								x += DrawParameters.SelectionButtonSpacer;
								x += Player2ScoreLabel.DrawMe(e.Graphics, couponMarket.Player2Score, x, DrawParameters.ScoreWidth, DrawParameters.BoldFont, solidBrush, couponMarket.IsSuspended, IsUpdatingData, brush);
								x += Player2Label.DrawMe(e.Graphics, couponMarket.Player2.Name, x, DrawParameters.SelectionWidth, DrawParameters.StandardFont, solidBrush, couponMarket.IsSuspended, IsUpdatingData, brush);
								x += DrawParameters.SelectionButtonSpacer;
								x += PriceButtons[4].DrawMe(e.Graphics, couponMarket.Player2.BackPriceData, new Point(x, DrawParameters.DrawOptions.HorizontalMargin.Value), couponMarket.IsSuspended, IsUpdatingData, brush);
								x += PriceButtons[5].DrawMe(e.Graphics, couponMarket.Player2.LayPriceData, new Point(x, DrawParameters.DrawOptions.HorizontalMargin.Value), couponMarket.IsSuspended, IsUpdatingData, brush);
								if (DrawParameters.DrawOptions.BackPrices.Value + DrawParameters.DrawOptions.LayPrices.Value == 0)
								{
									e.Graphics.DrawLine(pen, x, 0, x, Height);
								}
								x += DrawParameters.SelectionButtonSpacer;
								if (DrawParameters.DrawOptions.ShowMatched)
								{
									x += TradedLabel.DrawMe(e.Graphics, couponMarket.Traded, x, DrawParameters.TradedWidth, DrawParameters.StandardFont, solidBrush, couponMarket.IsSuspended, IsUpdatingData, brush);
								}
								// Draws a separator along the bottom edge of every row except the
								// last child of the date group.
								if (Parent.Controls.IndexOf(this) != Parent.Controls.Count - 1)
								{
									e.Graphics.DrawLine(Options.Palette.Pen("Line Separator"), 0, Height - 1, Width, Height - 1);
								}
							}
						}
					}
					base.OnPaint(e);
				}

				/// <summary>
				/// Applies the row size, reuses the bitmap unless it is now too small, and does a
				/// full render into it.
				/// </summary>
				public void DoLayout()
				{
					Height = DrawParameters.LineHeight;
					Width = DrawParameters.Width;
					// The bitmap is replaced only when it is smaller than the row in either
					// dimension. If the width shrinks from 500 to 400, the 500 px bitmap is kept
					// and the copy in OnPaint is clipped to the control.
					if (Bitmap != null && (Bitmap.Width < Width || Bitmap.Height < Height))
					{
						Bitmap.Dispose();
						Bitmap = null;
					}
					if (Bitmap == null)
					{
						Bitmap = new Bitmap(Width, Height);
					}
					// The flag makes OnPaint draw the content while DrawToBitmap captures it.
					IsRenderingBitmap = true;
					DrawToBitmap(Bitmap, new Rectangle(0, 0, Width, Height));
					IsRenderingBitmap = false;
				}

				public void UpdateData()
				{
					// Nothing happens before the first DoLayout creates the bitmap.
					if (Bitmap != null)
					{
						// Both flags are set so that this render skips the background erase and
						// redraws only changed icons.
						IsRenderingBitmap = (IsUpdatingData = true);
						DrawToBitmap(Bitmap, new Rectangle(0, 0, Width, Height));
						IsRenderingBitmap = (IsUpdatingData = false);
						// The coupon's Refresh repaints its rows on Windows, but under Mono it
						// reaches only its own children, not these rows within them.
						Invalidate();
					}
				}

				private void OnPlayerLeftClick(LineLabel label)
				{
					// Opens the market with the clicked player's selection shown.
					MarketManager.OpenMarket(BuildOpenMarketInfo((label == Player1Label) ? ((int)couponMarket.Player1.ID) : ((int)couponMarket.Player2.ID), null));
				}

				private void OnPlayerRightClick(LineLabel label)
				{
					// Either name opens the market on the draw selection.
					MarketManager.OpenMarket(BuildOpenMarketInfo((int)couponMarket.Draw.ID, null));
				}

				private void OnBetButtonClick(PriceButtons.BetClickInfo BetInfo)
				{
					MarketManager.OpenMarket(BuildOpenMarketInfo(BetInfo.SelectionID, BetInfo));
				}

				private void OnMarketClick(LineLabel label)
				{
					// Selection id 0 and no bet info open the market without choosing a selection.
					MarketManager.OpenMarket(BuildOpenMarketInfo(0, null));
				}

				/// <summary>
				/// Builds the market key from the exchange id and the market id. No view is forced,
				/// and the source is marked as Coupon. The selection id and bet info are then
				/// attached.
				/// </summary>
				private MarketManager.OpenMarketInfo BuildOpenMarketInfo(int SelectionId, PriceButtons.BetClickInfo BetInfo)
				{
					MarketManager.OpenMarketInfo openMarketInfo = new MarketManager.OpenMarketInfo(new MarketKey(new BetfairAPI.Betfair.Sports.Global.MarketSummary
					{
						exchangeId = BetfairAPI.TaskBase.SportsExchangeTask.SportsExchange.ExchangeId(couponMarket.Exchange),
						marketId = (int)couponMarket.ID
					}), MarketManager.OpenMarketViewEnum.None, MarketManager.OpenMarketSourceEnum.Coupon);
					openMarketInfo.ShowSelectionId = SelectionId;
					openMarketInfo.BetInfo = BetInfo;
					return openMarketInfo;
				}

				protected override void OnClick(EventArgs e)
				{
					foreach (LineControl lineControl in LineControls)
					{
						// Every line control receives the click and is given the mouse arguments.
						lineControl.HandleClick(e as MouseEventArgs);
					}
					base.OnClick(e);
					// Focus moves to the row after the click handlers have run.
					Select();
				}
			}
		}

		/// <summary>
		/// Context menu whose items are bound to the coupon's draw options.
		/// </summary>
		private class CouponMenu : FenleVioContextMenuStrip<CouponDrawOptions>
		{
			public CouponMenu(CouponDrawOptions options, CouponControl CouponControl)
				: base(options)
			{
				// This item changes an application-wide option, not the coupon's own draw options.
				base.Items.Add(new EnhancedTypeEnumSubMenu<MarketManager.OpenMarketViewEnum>(Options.ApplicationOptionsManager.ApplicationOptions.DefaultCouponMarketOpen, TranslationManager.Translate("Coupon Menus", "Default Market Open"), "Coupon Menus", "177"));
				base.Items.Add(new EnhancedTypeBoolMenuItem(options.ShowFlags, TranslationManager.Translate("Coupon Menus", "Flags"), "16", "182", CouponControl));
				base.Items.Add(new EnhancedTypeBoolMenuItem(options.ShowStatus, TranslationManager.Translate("Coupon Menus", "Status"), "109", "183", CouponControl));
				base.Items.Add(new EnhancedTypeBoolMenuItem(options.ShowMatched, TranslationManager.Translate("Coupon Menus", "Matched"), "12", "181", CouponControl));
				base.Items.Add(new ToolStripSeparator());
				base.Items.Add(new EnhancedTypeBoolMenuItem(options.ShowDosh, TranslationManager.Translate("Coupon Menus", "Stakes"), "10", "184", CouponControl));
				// The back and lay counts each range from 0 to 3. When both are 0, the rows draw
				// divider lines instead of price buttons.
				base.Items.Add(new EnhancedTypeIntSubMenu(options.BackPrices, TranslationManager.Translate("Coupon Menus", "Back Prices"), 0, 3, CouponControl, "186"));
				base.Items.Add(new EnhancedTypeIntSubMenu(options.LayPrices, TranslationManager.Translate("Coupon Menus", "Lay Prices"), 0, 3, CouponControl, "187"));
				base.Items.Add(new ToolStripSeparator());
				// Refresh choices in seconds. 0 turns auto refresh off, because SetTimerInterval
				// then leaves the timer stopped.
				base.Items.Add(new AutoRefreshSubMenu(options.RefreshInterval, new int[17]
				{
					0, 1, 2, 3, 4, 5, 10, 15, 20, 25,
					30, 35, 40, 45, 50, 55, 60
				}));
				base.Items.Add(new FontSizeMenu(options.FontSize));
				base.Items.Add(new EnhancedTypeIntSubMenu(options.HorizontalMargin, TranslationManager.Translate("Coupon Menus", "Horizontal Spacing"), 0, 9, CouponControl, "158"));
			}

			/// <summary>
			/// Font size choices run from 5 to 15 in steps of 0.5.
			/// </summary>
			public class FontSizeMenu : EnhancedTypeSubMenu<float>
			{
				public FontSizeMenu(EnhancedType<float> data)
					: base(data, new float[21]
					{
						5f, 5.5f, 6f, 6.5f, 7f, 7.5f, 8f, 8.5f, 9f, 9.5f,
						10f, 10.5f, 11f, 11.5f, 12f, 12.5f, 13f, 13.5f, 14f, 14.5f,
						15f
					}, TranslationManager.Translate("Coupon Menus", "Font Size"))
				{
					ImageKey = "157";
				}
			}
		}
	}
}
