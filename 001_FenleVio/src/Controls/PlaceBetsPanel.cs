/*
 * Provides the sub-panels that stack bet rows in the bets display: panels for bets being placed at
 * a price or at SP, and panels for unmatched SP, unmatched and matched bets. Each subclass names
 * its header and row types through NewHeader and NewControl and narrows DisplayOptions to its own
 * options type. Rows are addressed from Controls[1] onward. Each panel fills its rows from market
 * or bet data, and DoLayout then stacks them under the header and sizes the panel. The place
 * panels keep one row per selection and open or close rows through Enabled when the static bet
 * toggle event fires, while the bet list panels refill their rows from a BDL_List on each SetData
 * call.
 */
namespace FenleVio.Controls
{
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using FenleVio;
using FenleVio.CoreDataTypes;
using static FenleVio.CoreDataTypes.BetDisplayLine;
using BetfairAPI.Betfair.Sports.Exchange;

public class PlaceBetsPanel: BetsSubPanel
{

public PlaceBetsPanel( LayoutManager layout_manager, PlaceBetsControl.PlaceBetDisplayOptions BetOptions, BetTypeEnum type)
    : base( layout_manager, BetOptions, type)
{
    // Both events are static, so every place panel receives every toggle and selection-name click,
    // and each handler filters for its own category or market.
    PlaceBetControl.OnBetToggle.EventHandlers += OnBetToggle;
    MainInfoPanel.ShowSelection.EventHandlers += OnSelectionControlSelectionNameClicked;
} // PlaceBetsPanel

protected
override
BetSubPanelHeader
NewHeader( BetTypeEnum type)
{
    return new PlaceBetPanelHeader( LayoutManager, DisplayOptions, type);
} // NewHeader

protected
override
BetControl
NewControl
{
    // Each read creates a new row control, so callers get a fresh instance on every access.
    get { return new PlaceBetControl( LayoutManager, DisplayOptions); }
} // NewControl

new
public
PlaceBetsControl.PlaceBetDisplayOptions DisplayOptions
{
    get { return ( PlaceBetsControl.PlaceBetDisplayOptions) base.DisplayOptions; }
} // DisplayOptions

public
void
SetMarket()
{
    List<Selection>  list;

    // betCount is reset here and recomputed by DoLayout from the rows left enabled.
    betCount = 0;

    if ( LayoutManager.Market != null)
        list = LayoutManager.Market.Selections;
    else
        list = new List<Selection>();

    int  count = 0;

    // With a single panel, every selection needs a back row and a lay row, so 5 selections ask for
    // 10 rows; otherwise there is one row per selection.
    if ( list != null)
        count =  ( ( DisplayOptions.UseSinglePanel) ? ( list.Count * 2) : list.Count);

    // Make sure we have enough controls - back and lay

    AddBetControls( count);

    // Disable all controls

    for ( int  i1 = 0 ; i1 < Controls.Count ; i1++)

        if ( ( Controls[ i1] is PlaceBetControl) && ( Controls[ i1].Enabled))
            Controls[ i1].Visible = Controls[ i1].Enabled = false;


    // If we're using a single panel there'll be two selections for each

    if ( ( ( EnhancedType <bool>) DisplayOptions.UseSinglePanel == true ) &&
         ( Header.HeaderType == BetHeaderTypeEnum.Both) &&
         ( count > 0))
    {
        // Rows are paired from Controls[1]. With 3 selections count is 6, so c = 0, 2, 4 fills
        // rows 1/2, 3/4 and 5/6 with list[0], list[1] and list[2], back then lay, and links each
        // back row to its lay row as partner.
        for ( int  c = 0; c < count ; c += 2)
        {
            (( PlaceBetControl) ( Controls[ c + 1])).DoLayout();
            (( PlaceBetControl) ( Controls[ c + 1])).SetData( list[ c / 2], BetTypeEnum.B);
            (( PlaceBetControl) ( Controls[ c + 2])).SetData( list[ c / 2], BetTypeEnum.L);
            (( PlaceBetControl) ( Controls[ c + 1])).SetPartnerControl( ( PlaceBetControl) ( Controls[ c + 2]));
        }
    }

    if ( ( EnhancedType <bool>) DisplayOptions.UseSinglePanel == false)
    {
        // With separate panels, row i1 + 1 holds list[i1], backing or laying according to this
        // panel's header type.
        for ( int  i1 = 0 ; i1 < count ; i1++)
        {
            PlaceBetControl  pbc = ( PlaceBetControl) ( Controls[ i1 + 1]);

            Selection        selection = list[ i1];

            pbc.SetData( selection, ( ( Header.HeaderType == BetHeaderTypeEnum.Back) ? BetTypeEnum.B : BetTypeEnum.L));
            (( PlaceBetControl) ( Controls[ i1 + 1])).DoLayout();
        }

        // Rows past the selection count are given a null selection, so they hold nothing from a
        // previous market.
        for ( int  i1 = ( count + 1) ; i1 < Controls.Count ; i1++)

            (( PlaceBetControl) ( Controls[ i1])).SetData( null, BetTypeEnum.B);
    }

    // DoLayout(0) stacks only the rows that are enabled at this point and sizes the panel to fit
    // them.
    DoLayout( 0);
} // SetMarket

public
void
SetPartnerControls( PlaceBetsPanel panel)
{
    // Links row i of this panel with row i of the other panel for each selection, so both panels
    // must already hold a row for every selection after index 0.
    if ( LayoutManager.Market != null)
        for ( int  i1 = 1 ; i1 <= LayoutManager.Market.Selections.Count ; i1++)

            (( PlaceBetControl) Controls[ i1]).SetPartnerControl( ( PlaceBetControl) panel.Controls[ i1]);
} // SetPartnerControl

/// <summary>
/// Orders rows by the position of their selection in the display manager's selection list, then by
/// bet type. A selection missing from that list gets index -1 and sorts first.
/// </summary>
int
Sort( PlaceBetControl x, PlaceBetControl y)
{
    int  ret = LayoutManager.SelectionDisplayManager.Selections.IndexOf( x.Selection)
            .CompareTo( LayoutManager.SelectionDisplayManager.Selections.IndexOf( y.Selection));

    if ( ret == 0)
        ret = x.BetType.CompareTo( y.BetType);

    return ret;
} // Sort

public
override
void
DoLayout( int total_required)
{
    // Only enabled rows take part in the layout and in betCount; disabled rows keep their old
    // positions.
    List<PlaceBetControl>  list = new List<PlaceBetControl>();

    foreach ( Control control in Controls)

        if ( ( control is PlaceBetControl) && control.Enabled)

            list.Add( ( PlaceBetControl) control);

    list.Sort( Sort);

    // Stacking starts below the header when headers are shown, otherwise at the top of the panel.
    Int32 top = ( DisplayOptions.ShowHeaders ) ? Header.Height : 0;

    betCount = list.Count;

    foreach ( PlaceBetControl bec in list)
    {
        bec.DoLayout();
        bec.Top  = top;

        top += bec.Height;
    }

    // If we'll be hiding this panel make sure the header and all controls are
    // visible - this makes sure they'll be the right size when we display, and all
    // we need to do then is make sure the panel is visible

    if ( Header.HeaderType == BetHeaderTypeEnum.Lay)
        this.BringToFront();

    // && binds tighter than ||, so the panel collapses to height 0 in two cases: a Lay panel in
    // single-panel mode, or a stack that ends at the header height. For example, headers shown
    // with no enabled rows leaves top equal to Header.Height.
    if ( ( Header.HeaderType == BetHeaderTypeEnum.Lay) &&
           ( ( EnhancedType <bool>) DisplayOptions.UseSinglePanel == true) ||
        ( top == Header.Height))
    {
        Height = 0;
    }
    else
        Height = top;

    Header.Visible = ( ( EnhancedType <bool>) DisplayOptions.ShowHeaders).Value;

    // The panel itself stays visible; an empty or merged panel is hidden by its zero height
    // instead.
    Visible = true;

    base.DoLayout( total_required);
} // DoLayout

public
void
SetPreviouslyActiveControls( List <BetDisplayLine>  List)
{
    // Re-enables the rows whose selection and bet type appear in the saved lines and restores
    // their stake and price; if several lines match one row, the last line's values remain.
    foreach ( Control control in Controls)

        if ( control is PlaceBetControl)

            foreach ( var item in List)

                if ( ( ( PlaceBetControl) control).Selection == item.Selection &&
                    ( ( PlaceBetControl) control).BetType == item.BetType)
                {
                    control.Enabled = control.Visible = true;

                    ( ( PlaceBetControl) control).Stake = item.Stake;

                    ( ( PlaceBetControl) control).Price = item.Price;
                } // foreach
} // SetPreviouslyActiveControls

public
void
OnBetToggle( PlaceBetToggleEventInfo info)
{
    // Panels of other bet categories ignore the toggle; a toggle for this category always unrolls
    // the panel.
    if ( info.BetCategoryType != DisplayOptions.BetCategoryType)
        return;

    (( EnhancedType <bool>) DisplayOptions.RolledUp ).Value = false;

    foreach ( Control control in Controls)

        if ( control is PlaceBetControl)

            if ( ( ( PlaceBetControl) control).Selection == info.Selection &&
                ( ( PlaceBetControl) control).BetType == info.BetType)
            {
                PlaceBetControl  pbc = ( PlaceBetControl) control;

                // Clicking the same price on a row that is already open closes it: the row is
                // disabled and hidden, and the panel re-lays out and repaints its parent.
                if ( pbc.Enabled && info.Price == pbc.LastValidPrice)
                {
                    pbc.Visible = pbc.Enabled = false;

                    DoLayout( 0);
                    Parent.Refresh();
                    return;
                } // if ( pbc.Enabled && info...

                // A new price, or a closed row, is loaded with the clicked price and the default
                // stake.
                pbc.Price = info.Price;
                pbc.SetDefaultStake();
                pbc.Refresh();

                // A closed row is opened, and HideMe is cleared so the panel can show; the layout
                // then includes the row.
                if ( ! pbc.Enabled)
                {
                    (( EnhancedType <bool>) DisplayOptions.HideMe).Value = false;
                    pbc.Visible = pbc.Enabled = true;
                    DoLayout( 0);
                    Parent.Refresh();
                }

                // In both cases the row ends with its inputs shown and the stake selected for
                // typing. Only the first matching row is handled.
                pbc.ShowControls = true;
                pbc.SelectStake();
                return;
            } // if ( ( ( PlaceBetControl...
} // OnBetToggle

public
void
ShowAll( BetTypeEnum betType)
{
    // Opens every closed row of the given bet type whose selection belongs to the current market,
    // with a fresh price and a zero stake.
    foreach ( Control control in Controls)

        if ( ( control is PlaceBetControl) &&
            ( ! control.Enabled) && ( ( ( PlaceBetControl) control).Selection != null) &&
              ( ( PlaceBetControl) control).Selection.Market == LayoutManager.Market &&
              ( betType == ( ( PlaceBetControl) control).BetType))

  {
            (( PlaceBetControl)( control)).SetPrice( true);

            (( PlaceBetControl)( control)).Stake = 0;
            control.Visible = control.Enabled = true;
        } // if ( ( control is PlaceBetControl)...

    DoLayout( 0);
} // ShowAll

public
void
HideAll()
{
    // Closes every row and hides the panel, then moves focus to the parent, which must be set, and
    // raises PlaceBetsChanged for the current market.
    betCount = 0;

    Visible = false;

    foreach ( Control control in Controls)

        if ( ( control is PlaceBetControl) && ( control.Enabled))

            control.Enabled = control.Visible = false;

    this.Parent.Focus();

    PlaceBetControl.PlaceBetsChanged.TriggerEvent( LayoutManager.Market);
} // HideAll

public
void
OnSelectionControlSelectionNameClicked( Selection  Selection)
{
    // Only clicks on selections of this panel's market cause a relayout; the selection must not be
    // null.
    if ( Selection.Market != LayoutManager.Market)
        return;

    DoLayout( 0);
} // OnSelectionControlSelectionNameClicked

public
void
GetActiveBetControls( PlaceBetControls  PlaceBetControls)
{
    // Appends every enabled row to the caller's collection without clearing it first.
    foreach ( Control control in Controls)

        if ( control.Enabled && control is PlaceBetControl)

            PlaceBetControls.Add( ( PlaceBetControl) control);
} // GetActiveBetControls

} // PlaceBetsPanel


/// <summary>
/// Keeps the same place-bet behaviour as PlaceBetsPanel, with SP row and header types and SP
/// display options.
/// </summary>
public
class PlaceSPBetsPanel: PlaceBetsPanel
{

public PlaceSPBetsPanel( LayoutManager layout_manager, PlaceSPBetsControl.PlaceSPBetDisplayOptions BetOptions, BetTypeEnum type)
    : base( layout_manager, BetOptions, type){}

protected
override
BetControl
NewControl
{
    get { return new PlaceSPBetControl( LayoutManager, DisplayOptions); }
}

new
public
PlaceSPBetsControl.PlaceSPBetDisplayOptions  DisplayOptions
{
    get { return ( PlaceSPBetsControl.PlaceSPBetDisplayOptions) base.DisplayOptions; }
} // DisplayOptions

protected
override
BetSubPanelHeader
NewHeader( BetTypeEnum type)
{
    return new PlaceSPBetPanelHeader( LayoutManager, DisplayOptions, type);
} // NewHeader

} // PlaceSPBetsPanel


public
class UnmatchedSPBetsPanel: BetsSubPanel
{

protected
override
BetSubPanelHeader
NewHeader( BetTypeEnum type)
{
    return new UnmatchedSPBetPanelHeader( LayoutManager, DisplayOptions, type);
} // NewHeader

protected
override
BetControl
NewControl
{
    get { return new UnmatchedSPBetControl( LayoutManager, DisplayOptions); }
}

new
public
UnmatchedSPBetsControl.UnmatchedSPBetDisplayOptions DisplayOptions
{
    get { return ( UnmatchedSPBetsControl.UnmatchedSPBetDisplayOptions) base.DisplayOptions; }
} // DisplayOptions

public
override
void
DoLayout( int total_required)
{
    // Stacks rows 1 to total_required in order; with no market those rows are hidden, and the
    // panel height stays at the header height or 0.
    Int32 top = ( DisplayOptions.ShowHeaders) ? Header.Height : 0;

    betCount = 0;

    for ( Int32  c = 1 ; c <= total_required ; c++)

        if ( LayoutManager.Market == null)
            Controls [ c].Visible = false;
        else
        {
            Controls[ c].Top = top;
            top += Controls[ c].Height;

            betCount++;

            Controls[ c].Visible = true;
            Controls[ c].Height = ( top - Controls[ c].Top);
        }

    // Rows past the bets in use are emptied with null data.
    for ( int  c = ( total_required + 1) ; c < Controls.Count ; c++)

        ( ( UnmatchedSPBetControl) Controls[ c]).SetData( null);

    Header.Visible = ( ( EnhancedType <bool>) DisplayOptions.ShowHeaders).Value;

    Height = top;

    // The panel shows only when at least one bet is counted, and never as a Lay panel in
    // single-panel mode.
    Visible = ( ( BetCount > 0) &&
               ( ( Header.HeaderType != BetHeaderTypeEnum.Lay) || ((EnhancedType <bool>) DisplayOptions.UseSinglePanel == false)));

    base.DoLayout( total_required);
} // DoLayout

public
UnmatchedSPBetsPanel( LayoutManager                               layout_manager,
                      UnmatchedSPBetsControl.UnmatchedSPBetDisplayOptions   BetOptions,
                      BetTypeEnum                                type)
                : base( layout_manager, BetOptions, type){}

/// <summary>
/// Number of lay bets among the unmatched bets of the last SetData call.
/// </summary>
public int layBetCount;

public int LayBetCount { get { return layBetCount; } }

public
void
SetData( BetDisplayLine.BDL_List  list)
{
    // The bets arrive already filtered by this panel's header type and display options.
    BetDisplayLine.BDL_List  bets = list.GetUnmatchedBets( Header.HeaderType, DisplayOptions);

    layBetCount = 0;

    foreach ( BetDisplayLine  bdl in bets)

        layBetCount += ( bdl.BetType == BetTypeEnum.L) ? 1 : 0;

    AddBetControls( bets.Count);

    UnmatchedSPBetControl[]  bet_controls = new UnmatchedSPBetControl[ bets.Count];

    // First find out which unmatched controls are already in existence...

    for ( int  u = 0 ; u < bets.Count ; u++)

        {
            // Controls.Find matches on the control's Name, so a row is reused only when exactly
            // one child carries this bet id as its name.
            Control[]  cs = Controls.Find( bets[ u].BetId.ToString(), false);

            if ( cs.Length == 1)
                bet_controls[ u] = ( UnmatchedSPBetControl) cs[ 0];
        } // for ( int u = 0 ...


    // Bets without a row take the next unclaimed row, scanning from Controls[1] with c carried
    // across bets. If bet A already owns row 2 and bets B and C have none, B takes row 1, and C
    // skips row 2 and takes row 3. AddBetControls must have created enough rows, or the scan runs
    // past the end of Controls.
    for ( int  u = 0, c = 1 ; u < bet_controls.Length ; u++)
    {
        while ( bet_controls[ u] == null)
        {
                if ( Array.IndexOf( bet_controls, ( UnmatchedSPBetControl) Controls[ c]) == -1)
                    bet_controls[ u] = ( UnmatchedSPBetControl) Controls[ c];

                c++;
        } // while ( bet_controls[ u] == null) 
    }

    // Now get them in the right order and layout...

    for ( int  c = 0 ; c < bet_controls.Length ; c++)
    {
        bet_controls[ c].SetData( bets[ c]);
        Controls.SetChildIndex( bet_controls[ c], c + 1);
    }

    DoLayout( bets.Count);
} // SetData

} // UnmatchedSPBetsPanel


/// <summary>
/// Unmatched priced bets reuse the unmatched SP panel's row matching and layout, changing only the
/// header, row and options types.
/// </summary>
public
class UnmatchedBetsPanel: UnmatchedSPBetsPanel
{

public
UnmatchedBetsPanel( LayoutManager                             layout_manager,
                    UnmatchedBetsControl.UnmatchedBetDisplayOptions BetOptions,
                    BetTypeEnum                              type)
                : base( layout_manager, BetOptions, type){}

protected
override
BetSubPanelHeader
NewHeader( BetTypeEnum type)
{
    return new UnmatchedBetPanelHeader( LayoutManager, DisplayOptions, type);
} // NewHeader

protected
override
BetControl
NewControl
{
    get { return new UnmatchedBetControl( LayoutManager, DisplayOptions); }
}

new
public
UnmatchedBetsControl.UnmatchedBetDisplayOptions DisplayOptions
{
    get { return ( UnmatchedBetsControl.UnmatchedBetDisplayOptions) base.DisplayOptions; }
} // DisplayOptions

} // UnmatchedBetsPanel


public
class MatchedBetsPanel: BetsSubPanel
{

protected
override
BetSubPanelHeader
NewHeader( BetTypeEnum type)
{
    return new MatchedBetPanelHeader( LayoutManager, DisplayOptions, type);
} // NewHeader

protected
override
BetControl
NewControl
{
    get { return new MatchedBetControl( LayoutManager, DisplayOptions); }
}

new
public
MatchedBetsControl.MatchedBetDisplayOptions DisplayOptions
{
    get { return ( MatchedBetsControl.MatchedBetDisplayOptions) base.DisplayOptions; }
} // DisplayOptions

public
override
void
DoLayout( int total_required)
{
    // Layout is suspended while rows are moved, so the panel does not re-lay out after each
    // change.
    SuspendLayout();

    Int32 top = ( DisplayOptions.ShowHeaders) ? Header.Height : 0;

    betCount = 0;

    for ( Int32  c = 1 ; c <= total_required ; c++)

        if ( LayoutManager.Market == null)
            Controls [ c].Visible = false;
        else
        {
            Controls[ c].Visible = true;

            Controls[ c].Top = top;
            top += Controls[ c].Height;

            Controls[ c].Height = ( top - Controls[ c].Top);

            betCount++;
        } // if ( LayoutManager.Market == null) ... else ...

    for ( int  c = ( total_required + 1) ; c < Controls.Count ; c++)

        ( ( MatchedBetControl) Controls[ c]).SetData( null);

    Header.Visible = ( ( EnhancedType <bool>) DisplayOptions.ShowHeaders).Value;

    Height = top;

    Visible = ( ( BetCount > 0) &&
               ( ( Header.HeaderType != BetHeaderTypeEnum.Lay) || ((EnhancedType <bool>) DisplayOptions.UseSinglePanel == false)));

    base.DoLayout( total_required);

    ResumeLayout();
} // DoLayout

public
MatchedBetsPanel( LayoutManager                                 layout_manager,
                  MatchedBetsControl.MatchedBetDisplayOptions BetOptions,
                  BetTypeEnum                                   type)
                : base( layout_manager, BetOptions, type){}

public
void
SetData( BetDisplayLine.BDL_List  list)
{
    SuspendLayout();

    // When the layout manager is limited to one selection, only matched bets on that selection are
    // listed; otherwise no selection filter is passed.
    BetDisplayLine.BDL_List  bets = list.GetMatchedBets(
                                                Header.HeaderType, 
                                                DisplayOptions,
                                                ( LayoutManager.SingleSelectionOnly) ? LayoutManager.Selection
                    : null);

	AddBetControls( bets.Count);

    int  match_count = 0;

    // Rows are filled in bet order from Controls[1], the pre-increment skipping index 0.
    foreach ( BetDisplayLine  bdl in bets)

        ( ( MatchedBetControl) Controls[ ++match_count]).SetData( bdl);

    // DoLayout then stacks exactly these rows and empties any rows left over.
    DoLayout( bets.Count);

    ResumeLayout();
} // SetData


} // MatchedBetsPanel
} // FenleVio.Controls
