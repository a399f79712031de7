/*
 * Draws one coupon row and routes clicks back to what was drawn there. LineLabel text cells and
 * PriceButtons groups add themselves to a shared LineControls list. Each control keeps the
 * rectangle or location from its last draw, and HandleClick tests the mouse point against it.
 * CouponDrawParameters measures every market's strings to size the columns, fonts and line height,
 * reading its settings from CouponDrawOptions. A change to any of those settings fires
 * PerformLayout, which also saves the options. An incremental draw (IsUpdatingData) compares
 * against the cached state and repaints only cells that changed, so a full draw must come first to
 * set that state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.CoreDataTypes;
using FenleVio.Options;


namespace FenleVio.Controls {
public abstract class LineControl {
  public abstract void HandleClick(MouseEventArgs e);
}





public class LineLabel:LineControl {
  /// <summary>
  /// Set by each DrawMe call. Until the first draw it is the default zero-size rectangle, so no
  /// click matches it.
  /// </summary>
  private Rectangle Rectangle;
  private readonly CouponDrawParameters DrawParameters;
  private readonly StringFormat Format;
  public readonly VoidEventWithParam<LineLabel> LeftClick = new VoidEventWithParam<LineLabel>();
  public readonly VoidEventWithParam<LineLabel> RightClick = new VoidEventWithParam<LineLabel>();
  private string Text;
  private bool was_suppressed;
  /// <summary>
  /// Text, was_suppressed and this colour cache what was last painted, so an incremental draw can
  /// skip an unchanged cell.
  /// </summary>
  private Color LastTextColor = Color.FromArgb(1, 2, 3);
  /// <summary>
  /// Registering with the row's list is what lets the row pass clicks to this label.
  /// </summary>
  public LineLabel(CouponDrawParameters param, List<LineControl> LineControls, StringFormat fmt) {
    LineControls.Add(this);
    DrawParameters = param;
    Format = fmt;
  }
  /// <summary>
  /// Returns the width it was given so the caller can move its left edge on. The suppress_draw flag
  /// only takes part in change detection; the text is drawn either way.
  /// </summary>
  public int DrawMe(Graphics g, string text, int left, int width, Font Font, SolidBrush TextBrush, bool suppress_draw, bool IsUpdatingData, Brush BackBrush) {
    Rectangle = new Rectangle(left, 0, width, DrawParameters.LineHeight);
    if (IsUpdatingData && text == Text && was_suppressed == suppress_draw && LastTextColor == TextBrush.Color) return width;
    Text = text; LastTextColor = TextBrush.Color;
    was_suppressed = suppress_draw;
    // During an incremental update the old text is cleared first, so new text is not drawn over
    // it. A full draw paints without clearing.
    if (IsUpdatingData) g.FillRectangle(BackBrush, Rectangle);

    g.DrawString(text, Font, TextBrush, Rectangle, Format);

    return width;
  }
  public override void HandleClick(MouseEventArgs e) {
    // The mouse point is treated as a 1×1 rectangle. Middle and other buttons are ignored.
    if (Rectangle.IntersectsWith(new Rectangle(e.X, e.Y, 1, 1))) {
      if (e.Button == MouseButtons.Left) LeftClick.TriggerEvent(this);
      else if (e.Button == MouseButtons.Right) RightClick.TriggerEvent(this);
    }
  }
}





public class PriceButtons:LineControl {
  /// <summary>
  /// Every child PriceButton's Click is chained to this event, so subscribers see clicks from the
  /// whole group.
  /// </summary>
  public readonly VoidEventWithParam<BetClickInfo> Click = new VoidEventWithParam<BetClickInfo>();
  public class BetClickInfo {
    public BetTypeEnum BetType;
    public double Price;
    public readonly int SelectionID;
    public readonly BetSubmissionOptions.BetExecution BetExecution;
    public BetClickInfo(BetTypeEnum betType, double price, int selectionID, BetSubmissionOptions.BetExecution betExecution) {
      BetExecution= betExecution;
      SelectionID = selectionID;
      BetType = betType;
      Price = price;
    }
  }
  #region PriceButton
  /// <summary>
  /// One price cell. When ShowDosh is on it has two rows: the price on top and the amount below.
  /// </summary>
  class PriceButton:LineControl {
    public readonly VoidEventWithParam<BetClickInfo> Click;
    public Point Location;
    /// <summary>
    /// The last data painted. It is compared with the new data to skip unchanged incremental draws.
    /// </summary>
    private PriceLine PriceData;
    private readonly BetTypeEnum BetType;
    private readonly CouponDrawParameters DrawParameters;
    private readonly int SelectionID;
    private bool was_suppressed;

    public Size Size {
      get {
        // For example, with FontHeight 14 the button is 28 high when ShowDosh is on and 14 high
        // when it is off.
        return new Size(DrawParameters.ButtonWidth, DrawParameters.FontHeight * (DrawParameters.DrawOptions.ShowDosh ? 2 : 1));
      }
    }
    public PriceButton(CouponDrawParameters options, BetTypeEnum betType, PriceButtons parent, int selectionID) {
      Click = new VoidEventWithParam<BetClickInfo>();
      SelectionID = selectionID;  BetType = betType; DrawParameters = options;
      Click.EventHandlers += parent.Click.TriggerEvent;
    }
    public void DrawMe(Graphics g, PriceLine priceData, bool suppress_draw, bool IsUpdatingData, Brush BackBrush) {
      if (suppress_draw) {
        // Stores the price with a "-1" amount, so the next unsuppressed draw is compared with this
        // placeholder and repaints.
        if (PriceData.Dosh!=-1) PriceData = new PriceLine(priceData.Price.ToString(), "-1");
        // The cleared area reaches one pixel past the outline drawn below: it starts at (X-1, Y-1)
        // and is Width+3 by Height+2.
        if(IsUpdatingData) g.FillRectangle(BackBrush, new Rectangle(new Point(Location.X - 1, Location.Y - 1), new Size(Size.Width + 3, Size.Height + 2)));
        was_suppressed = true;
        return;
      }
      if (IsUpdatingData && PriceData.Price == priceData.Price && PriceData.Dosh == priceData.Dosh)
        return;
      PriceData = priceData;

      // The outline lies outside the filled area, so it is redrawn only on a full draw or after
      // the button was hidden. Incremental draws leave it in place.
      if (!IsUpdatingData || was_suppressed) {
        g.DrawRectangle(Palette.Pen("Coupon Button Outline"), Location.X, Location.Y - 1, Size.Width + 1, Size.Height + 1);
        using (Pen p = new Pen(Color.White)) g.DrawRectangle(p, Location.X + 1, Location.Y, Size.Width - 1, Size.Height - 1);
        was_suppressed = false;
      }

      // The shadow fill is one pixel larger than the button fill, which leaves a one-pixel shadow
      // edge on the right and bottom.
      if (BetType == BetTypeEnum.B) {
        g.FillRectangle(Palette.Brush("Back Shadow"), Location.X + 2, Location.Y + 1, Size.Width - 1, Size.Height - 1);
        g.FillRectangle(Palette.Brush("Back Button"), Location.X + 2, Location.Y + 1, Size.Width - 2, Size.Height - 2);
      } else {
        g.FillRectangle(Palette.Brush("Lay Shadow"), Location.X + 2, Location.Y + 1, Size.Width - 1, Size.Height - 1);
        g.FillRectangle(Palette.Brush("Lay Button"), Location.X + 2, Location.Y + 1, Size.Width - 2, Size.Height - 2);
      }


      DrawPrice(g, PriceData.PriceDisplay);
      if (DrawParameters.DrawOptions.ShowDosh) DrawDosh(g, PriceData.DoshDisplay);
    }
    /// <summary>
    /// The price sits in the first FontHeight-high band, moved down one pixel when the amount row
    /// is shown.
    /// </summary>
    protected void DrawPrice(Graphics g, string text) {
      g.DrawString(text, DrawParameters.BoldFont,
            BetType == BetTypeEnum.B ? (SolidBrush)Palette.Brush("Back Button Text") : (SolidBrush)Palette.Brush("Lay Button Text"),
              new RectangleF(Location.X, Location.Y + (DrawParameters.DrawOptions.ShowDosh ? 1 : 0), Size.Width, DrawParameters.FontHeight),
                           MainInfoPanel.InfoControl.StringFormat_Center_Center);
    }
    /// <summary>
    /// The amount band starts one pixel above FontHeight, so the two text bands overlap by a pixel.
    /// </summary>
    protected void DrawDosh(Graphics g, string text) {
      g.DrawString(text, DrawParameters.StandardFont,
            BetType == BetTypeEnum.B ? (SolidBrush)Palette.Brush("Back Button Text") : (SolidBrush)Palette.Brush("Lay Button Text"),
              new RectangleF(Location.X, Location.Y + DrawParameters.FontHeight - 1, Size.Width, DrawParameters.FontHeight),
                           MainInfoPanel.InfoControl.StringFormat_Center_Center);
    }
    /// <summary>
    /// With ShowDosh on, a click in the top half uses PriceClickExecution and a click in the bottom
    /// half uses StakeClickExecution. For example, with height 28 the halves are Y..Y+13 and
    /// Y+14..Y+27. With ShowDosh off, the whole button uses PriceClickExecution.
    /// </summary>
    public override void HandleClick(MouseEventArgs e) {
      if (DrawParameters.DrawOptions.ShowDosh) {
        if (new Rectangle(Location, new Size(Size.Width, Size.Height / 2)).IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)))
          Click.TriggerEvent(new BetClickInfo(ApplicationOptionsManager.BetSubmissionOptions.GetBetType(e, BetType), PriceData.Price, SelectionID, ApplicationOptionsManager.BetSubmissionOptions.PriceClickExecution.Value));
        else if (new Rectangle(Location.X, Location.Y + Size.Height / 2, Size.Width, Size.Height / 2).IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)))
          Click.TriggerEvent(new BetClickInfo(ApplicationOptionsManager.BetSubmissionOptions.GetBetType(e, BetType), PriceData.Price, SelectionID, ApplicationOptionsManager.BetSubmissionOptions.StakeClickExecution.Value));
      } else if (new Rectangle(Location, Size).IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)))
        Click.TriggerEvent(new BetClickInfo(ApplicationOptionsManager.BetSubmissionOptions.GetBetType(e, BetType), PriceData.Price, SelectionID, ApplicationOptionsManager.BetSubmissionOptions.PriceClickExecution.Value));
    }
  }
  #endregion
  public Point Location {
    get {
      return location;
    }
    set {
      // Places the buttons side by side, one button width apart. With X 100 and ButtonWidth 40
      // they land at 100, 140 and 180.
      location = value;
      for (int a = 0; a < Buttons.Count; a++)
        Buttons[a].Location = new Point(location.X + Buttons[a].Size.Width * a, location.Y);
    }
  }
  private Point location;
  private readonly List<PriceButton> Buttons = new List<PriceButton>();
  public readonly BetTypeEnum BetType;
  private readonly CouponDrawParameters DrawParameters;
  /// <summary>
  /// The number of buttons must be at least the BackPrices or LayPrices count, because DrawMe and
  /// HandleClick index that many buttons. DrawMe also reads Buttons[0] to return the width.
  /// </summary>
  public PriceButtons(int number, CouponDrawParameters options, List<LineControl> LineControls, BetTypeEnum betType, int SelectionID) {
    LineControls.Add(this);
    BetType = betType; DrawParameters = options;
    for (int a = 0; a < number; a++) Buttons.Add(new PriceButton(options, betType, this, SelectionID));
  }
  /* this draws the prices. if back then goes from the right
   * to the left, if lay, it goes the other way, so that the
   * best back price is always next to the best lay */
  private int DrawMe(Graphics g, PriceData data, bool suppress_draw, bool IsUpdatingData, Brush BackBrush) {
    if (BetType == BetTypeEnum.B) {
      // With BackPrices 3, button 0 gets data[2] and button 2 gets data[0], so data[0] ends up
      // rightmost.
      for (int a = 0; a < DrawParameters.DrawOptions.BackPrices.Value; a++) Buttons[a].DrawMe(g, data[DrawParameters.DrawOptions.BackPrices.Value - a - 1], suppress_draw, IsUpdatingData, BackBrush);
      return Buttons[0].Size.Width * DrawParameters.DrawOptions.BackPrices.Value;
    }
    for (int a = 0; a < DrawParameters.DrawOptions.LayPrices.Value; a++) Buttons[a].DrawMe(g, data[a], suppress_draw, IsUpdatingData, BackBrush);
    return Buttons[0].Size.Width * DrawParameters.DrawOptions.LayPrices.Value;
  }
  public int DrawMe(Graphics g, PriceData data, Point loc, bool suppress_draw, bool IsUpdatingData, Brush BackBrush) {
    // Setting Location first moves every child button before any of them draws.
    Location = loc;
    return DrawMe(g, data, suppress_draw, IsUpdatingData, BackBrush);
  }
  /// <summary>
  /// Only the buttons currently displayed are hit-tested, and the count comes from the options, as
  /// in DrawMe.
  /// </summary>
  public override void HandleClick(MouseEventArgs e) {
    if (BetType == BetTypeEnum.B)
      for (int a = 0; a < DrawParameters.DrawOptions.BackPrices.Value; a++) Buttons[a].HandleClick(e);
    else
      for (int a = 0; a < DrawParameters.DrawOptions.LayPrices.Value; a++) Buttons[a].HandleClick(e);
  }
}





public class CouponDrawOptions:ObjectOptions<CouponDrawOptions> {
  protected override CouponDrawOptions NewObjectOptions() { return new CouponDrawOptions(); }
  public readonly VoidEvent PerformLayout = new VoidEvent();
  public EnhancedType<int> HorizontalMargin = new EnhancedType<int>(0);
  public EnhancedType<int> BackPrices = new EnhancedType<int>(1);
  public EnhancedType<int> LayPrices = new EnhancedType<int>(1);
  public BOOL ShowDosh = new BOOL(true);
  public BOOL ShadeByMarketTime = new BOOL(false);
  public EnhancedType<float> FontSize = new EnhancedType<float>(8.5f);
  public EnhancedType<int> RefreshInterval = new EnhancedType<int>(5);
  public BOOL ShowMatched = new BOOL(true);
  public BOOL ShowStatus = new BOOL(true);
  public BOOL ShowFlags = new BOOL(true);
  /// <summary>
  /// Copies each Value into the existing setting objects rather than replacing them, so handlers
  /// already attached to their OnChanged events stay attached. The argument must be a
  /// CouponDrawOptions; anything else gives null from the cast, and the first access throws.
  /// </summary>
  protected override void SetObject(object obj) {
    CouponDrawOptions tmp = obj as CouponDrawOptions;
    HorizontalMargin.Value = tmp.HorizontalMargin.Value;
    BackPrices.Value = tmp.BackPrices.Value;
    LayPrices.Value = tmp.LayPrices.Value;
    ShowDosh.Value = tmp.ShowDosh.Value;
    ShadeByMarketTime.Value = tmp.ShadeByMarketTime.Value;
    FontSize.Value = tmp.FontSize.Value;
    RefreshInterval.Value = tmp.RefreshInterval.Value;
    ShowMatched.Value = tmp.ShowMatched.Value;
    ShowStatus.Value = tmp.ShowStatus.Value;
    ShowFlags.Value = tmp.ShowFlags.Value;
  }
  /// <summary>
  /// Each call adds another set of subscriptions, so calling it twice would fire PerformLayout
  /// twice per change.
  /// </summary>
  public void Initialise() {
    HorizontalMargin.OnChanged.EventHandlers		+= PerformLayout.TriggerEvent;
    BackPrices.OnChanged.EventHandlers						+= PerformLayout.TriggerEvent;
    LayPrices.OnChanged.EventHandlers							+= PerformLayout.TriggerEvent;
    ShowDosh.OnChanged.EventHandlers							+= PerformLayout.TriggerEvent;
    ShadeByMarketTime.OnChanged.EventHandlers		+= PerformLayout.TriggerEvent;
    FontSize.OnChanged.EventHandlers							+= PerformLayout.TriggerEvent;
    RefreshInterval.OnChanged.EventHandlers				+= PerformLayout.TriggerEvent;
    ShowMatched.OnChanged.EventHandlers						+= PerformLayout.TriggerEvent;
    ShowStatus.OnChanged.EventHandlers						+= PerformLayout.TriggerEvent;
    ShowFlags.OnChanged.EventHandlers							+= PerformLayout.TriggerEvent;

    // Every layout-affecting change also persists the options.
    PerformLayout.EventHandlers += SaveCoreOptions;
  }
}





/// <summary>
/// Holds column widths and the font height measured by SetDrawOptions. It combines them with the
/// current CouponDrawOptions into row geometry.
/// </summary>
public class CouponDrawParameters {
  private int timeColumnWidth;
  public int TimeColumnWidth {
    get { return timeColumnWidth; }
  }
  private int selectionWidth;
  public int SelectionWidth {
    get { return selectionWidth; }
  }
  private int scoreWidth;
  public int ScoreWidth {
    get { return scoreWidth; }
  }
  private int buttonWidth;
  public int ButtonWidth {
    get { return buttonWidth; }
  }
  private int tradedWidth;
  public int TradedWidth {
    // The traded column collapses to zero width when ShowMatched is off, so Width shrinks with it.
    get { return DrawOptions.ShowMatched? tradedWidth:0; }
  }
  private int fontHeight;
  public int FontHeight {
    get { return fontHeight; }
  }
  private bool includesDraw;
  public bool IncludesDraw {
    get { return includesDraw; }
  }
  public bool ShowDraw {
    // The draw column is shown only when some market has three runners and at least one price
    // column is enabled.
    get { return includesDraw && Options.ApplicationOptionsManager.CouponDrawOptions.BackPrices.Value + ApplicationOptionsManager.CouponDrawOptions.LayPrices.Value > 0; }
  }
  public int SelectionButtonSpacer {
    get { return 4; }
  }

  private Font standardFont;
  public Font StandardFont {
    get {
      // A cached font is rebuilt whenever the FontSize option no longer matches its size.
      if (standardFont == null || standardFont.Size != ApplicationOptionsManager.CouponDrawOptions.FontSize)
        standardFont = new Font("Tahoma", ApplicationOptionsManager.CouponDrawOptions.FontSize.Value, FontStyle.Regular, GraphicsUnit.Point, 0);
      return standardFont;
    }
  }
  private Font boldFont;
  public Font BoldFont {
    get {
      if (boldFont == null || boldFont.Size != ApplicationOptionsManager.CouponDrawOptions.FontSize)
        boldFont = new Font("Tahoma", ApplicationOptionsManager.CouponDrawOptions.FontSize.Value, FontStyle.Bold, GraphicsUnit.Point, 0);
      return boldFont;
    }
  }
  public CouponDrawOptions DrawOptions {
    get { return ApplicationOptionsManager.CouponDrawOptions; }
  }
  public int IdealHeight;
  public int Width {
    get {
      // The row is made of flags, status and time columns, two selection blocks (name plus
      // buttons), the centre draw block, spacers, the traded column plus two pixels, and two score
      // columns.
      return FlagsColumnWidth +
             StatusColumnWidth +
             TimeColumnWidth +
             2 * FullSelectionWidth +
             CenterWidth +
             SelectionButtonSpacer * 2 +
             TradedWidth + 2 +
             ScoresWidth;
    }
  }
  public int FlagsColumnWidth {
    get { return DrawOptions.ShowFlags? 24:0; }
  }
  public int StatusColumnWidth {
    get { return DrawOptions.ShowStatus? 24:0; }
  }
  public int ScoresWidth {
    get { return 2 * scoreWidth; }
  }
  public int CenterWidth {
    get {
      // With ButtonWidth 40, one back and one lay price and a draw shown, this gives 8 + 40×2 =
      // 88. Without a draw it is 8.
      return SelectionButtonSpacer * 2 + (ShowDraw ? ButtonWidth * (ApplicationOptionsManager.CouponDrawOptions.BackPrices.Value + ApplicationOptionsManager.CouponDrawOptions.LayPrices.Value) : 0);
    }
  }
  public static Point GetCenteredImageLocation(Image image, int Left, int Width, int Height) {
    // For example, a 16×16 image with Left 100, Width 24 and Height 20 is placed at (104, 2).
    return new Point(Left + (Width - image.Width) / 2,
                     (Height - image.Height) / 2);
  }
  public static Point GetRightImageLocation(Image image, int Left, int Width, int Height) {
    return new Point(Left + (Width - image.Width),
                     (Height - image.Height) / 2);
  }
  /// <summary>
  /// With ButtonHeight 28 and HorizontalMargin 2 the line is 32 high.
  /// </summary>
  public int LineHeight { get { return ButtonHeight + ApplicationOptionsManager.CouponDrawOptions.HorizontalMargin.Value * 2; } }
  public int ButtonHeight {
    get {
      // Height doubles only when amounts are shown and there is at least one price column to show
      // them in.
      return ApplicationOptionsManager.CouponDrawOptions.ShowDosh.Value && (ApplicationOptionsManager.CouponDrawOptions.BackPrices.Value + ApplicationOptionsManager.CouponDrawOptions.LayPrices.Value) > 0 ? FontHeight * 2 : FontHeight;
    }
  }
  public int FullSelectionWidth {
    get { return ButtonsWidth + SelectionWidth + SelectionButtonSpacer; }
  }
  public int ButtonsWidth {
    get { return ButtonWidth * (ApplicationOptionsManager.CouponDrawOptions.BackPrices.Value + ApplicationOptionsManager.CouponDrawOptions.LayPrices.Value); }
  }
  /// <summary>
  /// Measures with a throwaway 1×1 bitmap's Graphics. Every size is reset to zero, then raised to
  /// the largest value across all markets, so an empty coupon leaves them all zero.
  /// </summary>
  public void SetDrawOptions(Coupon Coupon) {
    using (Bitmap b = new Bitmap(1, 1))
    using (Graphics g = Graphics.FromImage(b)) {
      includesDraw = false;
      fontHeight = 0;
      selectionWidth = 0;
      timeColumnWidth = 0;
      buttonWidth = 0;
      tradedWidth = 0;
      scoreWidth = 0;
      foreach (CouponMarket Market in Coupon.CouponMarkets) {
        MaxStringSize(g, Market.Player1.Name, ref fontHeight, ref selectionWidth, StandardFont);
        MaxStringSize(g, Market.Player2.Name, ref fontHeight, ref selectionWidth, StandardFont);
        MaxStringSize(g, Market.MarketTime, ref fontHeight, ref timeColumnWidth, StandardFont);
        // Button and score widths come from fixed sample strings in the bold font, not from live
        // prices.
        MaxStringSize(g, "88888", ref fontHeight, ref buttonWidth, BoldFont);
        MaxStringSize(g, "8-8-8", ref fontHeight, ref scoreWidth, BoldFont);
        MaxStringSize(g, Market.Traded, ref fontHeight, ref tradedWidth, StandardFont);
        MaxStringSize(g, "Traded999", ref fontHeight, ref tradedWidth, StandardFont);
        // If any single three-runner market is present, every row gets the draw column.
        if (Market.Runners == 3) includesDraw = true;
      }
    }
  }
  private static void MaxStringSize(Graphics g, string str, ref int cur_max_height, ref int cur_max_width, Font font) {
    SizeF tmp = g.MeasureString(str, font);
    // Sizes only ever grow. Adding 1 before the rounding conversion rounds most sizes up: 37.4
    // becomes 38 and 37.6 becomes 39.
    if (tmp.Width > cur_max_width) cur_max_width = Convert.ToInt32(tmp.Width + 1);
    if (tmp.Height > cur_max_height) cur_max_height = Convert.ToInt32(tmp.Height + 1);
  }
}
}
