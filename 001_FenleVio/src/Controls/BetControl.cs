/*
 * Defines the abstract base for one bet row in the bet panels: a double-buffered control that
 * draws the selection name, profit/loss, stake, odds, bet reference and placed date into
 * rectangles. DoLayout sets the width for the current layout type and then dispatches to one of
 * four abstract Layout methods. The rectangles are never set in this class, so subclass layout
 * code must fill them before OnPaint draws into them. Subclasses supply the bet's data through
 * abstract properties and turn optional parts on by overriding ShowBetInfo, IPToggle and DrawOdds.
 * The shared images are loaded once per type from the image directory.
 */
namespace FenleVio.Controls
{

using System;
using System.Drawing;
using System.Windows.Forms;

using FenleVio;
using FenleVio.CoreDataTypes;
using BetfairAPI.Betfair.Sports.Exchange;
using Market = FenleVio.CoreDataTypes.Market;

using static FenleVio.Controls.BetsControl;


public
abstract
class BetControl: Control
{
/// <summary>
/// Each image is loaded when the class is first used; a missing file makes LoadImage throw at that
/// point, which surfaces as a type initialisation failure of BetControl.
/// </summary>
public static readonly Image  Cancel_X_Image              = LoadImage( "Bet Control\\Cancel_X.bmp");
public static readonly Image  Apply_Odds_Change_Image     = LoadImage( "Bet Control\\Submit_Tick.bmp");
public static readonly Image  IPSP_Image                  = LoadImage( "Bet Control\\IPSP.bmp");
public static readonly Image  IPKP_Image                  = LoadImage( "Bet Control\\IPKP.bmp");
public static readonly Image  IPCN_Image                  = LoadImage( "Bet Control\\IPCN.bmp");

protected
readonly LayoutManager
                LayoutManager;

/// <summary>
/// Display options for this row; its LayoutType picks both the width and the layout routine in
/// DoLayout, and decides whether OnPaint prefixes the bet reference with "Ref: ".
/// </summary>
protected
readonly BetDisplayOptions  br;

#region Variable Fields

protected
const Int32   TextBoxHeight = 13;

protected
bool
              ShowBetInfoHeaders = false;
protected
StringFormat
              BetPlacedAlignment = null;
/// <summary>
/// Top-left point at which OnPaint draws the persistence image when IPToggle is on.
/// </summary>
protected
Point         IP_ImagePoint;

protected
BetTypeEnum        betType;

#region Rectangles

protected
Rectangle     StakeRect;

protected
Rectangle     PriceRect;

protected
Rectangle     SelectionRect;

protected
Rectangle     ProfitLossRect;

protected
Rectangle     BetInfoRect;

protected
Rectangle     PlacedDateRect;

#endregion Rectangles

#region Abstract Methods

public abstract BetPersistenceTypeEnum  BetPersistenceType { get; }

public abstract bool        ShowControls { get; set; }

public abstract bool        ShowSelectionName { get; }

public abstract Selection   Selection { get; }

public abstract Double      Stake { get; set; }
public abstract Double      Price { get; set; }

public abstract String      StakeDisplay { get; }

abstract
protected
Double      ProfitLoss { get; }

public abstract void        LayoutList();

public abstract void        LayoutStandard();

public abstract void        LayoutSlim();

public abstract void        LayoutUltraSlim();

#endregion Abstract Methods

#endregion Variable Fields

#region Constructor

public
BetControl( LayoutManager layout_manager, BetDisplayOptions options)
    : base()
{
    LayoutManager    = layout_manager;

    br = options;

    TabStop = false; // By default. Become true when control input is revealed (Needs class to implement when this is and is not the case)
    DoubleBuffered = true;

    this.Margin = new Padding( 0);
} // Constructor

#endregion Constructor

#region Virtual Properties

protected
virtual
Boolean      ShowBetInfo { get { return false; } }

protected
virtual
Boolean      IPToggle { get { return false; } }

/// <summary>
/// Amount at risk on a lay, computed as stake times price minus stake; stake 10 at price 3.0 gives
/// 20.
/// </summary>
public
Double
Liability { get { return ( Stake * Price) - Stake; } }

protected
virtual
Brush        ProfitLossBrush { get { return Options.Palette.Brush( "Bet Detail Text") ; } }

protected
virtual
Brush        StakeBrush { get { return Options.Palette.Brush( "Bet Detail Text") ; } }

protected
virtual
Boolean      ShowOdds { get { return true; } }

protected
virtual
void         DrawOdds( Graphics g) {}

protected
virtual
String       BetInfo { get { return "";} }

protected
virtual
String       BetInfoDate { get { return ""; } }

protected
virtual
StringFormat StakeAlignment { get { return LayoutManager.CenterAlignStringFormat; } }

public virtual BetTypeEnum BetType
{
    get { return betType; }
    set { betType = value; }
} // BetType

protected
Double
StandardProfitLoss
{get
    {
        // Returns 0 when the market is set not to show bet profit/loss, which also makes OnPaint
        // skip the figure. Otherwise, for stake 10 at price 3.0, the Profit_Liability total
        // display gives 20 and any other setting gives 30.
        if ( ! Market.ShowBetPL( LayoutManager.Market))
            return 0;

        return ( ( BetDisplayOptions.BetTotalDisplay == LayoutManager.BetTotalDisplayEnum.Profit_Liability)
                                        ? ( ( Stake * Price) - Stake) : ( Stake * Price));
    }
} // StandardProfitLoss

#endregion Virtual Properties

public
static
Image
LoadImage( String name)
{
    // Image.FromFile keeps its source file locked until the image is disposed, so the pixels are
    // copied into a new Bitmap and the file-backed image is released. Backslashes are mapped to
    // the platform separator so the relative paths also resolve outside Windows.
    Image
        image1 = Image.FromFile(( frmMain.ImageDir + name).Replace('\\', System.IO.Path.DirectorySeparatorChar)),
        image2 = new Bitmap( image1);

    image1.Dispose();

    return image2;
}

#region Layout Methods

public
virtual
void
DoLayout() // This manages each control size and location
{
    // Width is set before the layout routine runs, so that routine sees the width for this layout
    // type; a layout type outside the four cases only resizes the control.
    Width = LayoutManager.ControlWidth( br.LayoutType);

	switch ( br.LayoutType)
    {
        case LayoutManager.BetLayoutTypeEnum.List:       LayoutList();        break;
        case LayoutManager.BetLayoutTypeEnum.Standard:   LayoutStandard();    break;
        case LayoutManager.BetLayoutTypeEnum.Slim:       LayoutSlim();        break;
        case LayoutManager.BetLayoutTypeEnum.Ultra_Slim: LayoutUltraSlim();   break;
    } // switch
}

#endregion Layout Methods

protected
override
void
OnPaint( PaintEventArgs e)
{
    if ( ShowSelectionName)
        e.Graphics.DrawString( Selection.DisplayName,
                               LayoutManager.BoldFont, Options.Palette.Brush( "Bet Detail Text"),
                               SelectionRect, LayoutManager.LeftAlignStringFormat);

    // A zero value, as when the market hides bet profit/loss, leaves the profit/loss area blank.
    if ( ProfitLoss != 0)
        e.Graphics.DrawString( TranslationManager.CurrencyDisplay( ProfitLoss),
                                LayoutManager.StandardFont, ProfitLossBrush, ProfitLossRect,
                                LayoutManager.RightAlignStringFormat);

    e.Graphics.DrawString(  StakeDisplay, LayoutManager.StandardFont,
                            StakeBrush, StakeRect, StakeAlignment);

	DrawOdds( e.Graphics);

    if ( ShowBetInfo)
    {
        // The List layout shows the bare reference; the other layouts prefix it with "Ref: ".
        string  str = ( br.LayoutType != LayoutManager.BetLayoutTypeEnum.List ? "Ref: " : "") + BetInfo;
        e.Graphics.DrawString(  str,
                                LayoutManager.StandardFont,
                                Options.Palette.Brush( "Bet Info Text"),
                                BetInfoRect, LayoutManager.LeftAlignStringFormat);

        e.Graphics.DrawString(  BetInfoDate,
                                LayoutManager.StandardFont,
                                Options.Palette.Brush( "Bet Info Text"),
                                PlacedDateRect, BetPlacedAlignment);
    }

    // The persistence image is drawn only for subclasses that override IPToggle to return true.
    if ( IPToggle)
    {
        if ( BetPersistenceType == BetPersistenceTypeEnum.IP)
            e.Graphics.DrawImage( IPCN_Image, IP_ImagePoint);

        if ( BetPersistenceType == BetPersistenceTypeEnum.IP)
            e.Graphics.DrawImage( IPKP_Image, IP_ImagePoint);

        if ( BetPersistenceType == BetPersistenceTypeEnum.SP)
            e.Graphics.DrawImage( IPSP_Image, IP_ImagePoint);
    }

    // Base painting runs last, after all text and images, so Paint event handlers draw on top of
    // them.
    base.OnPaint( e);
} // OnPaint

} // BetControl
} // FenleVio.Controls
