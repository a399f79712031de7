/*
 * A floating window that holds the grid tabs and shows or hides itself through the HideMe option.
 * The constructor wires it to the grid operation mode, profile saving and loading, the primary
 * market and changes to HideMe. A mode change or a loaded scheme hides the window, lets the grids
 * and floating grid windows rebuild, then shows it again only if grids remain. Setting the primary
 * market renames the window and passes the market to the race timer.
 */
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Options;

namespace FenleVio.Controls
{
  public class TabbedGridForm : FloatingForm
  {
    public GridTabs MyControl
    {
      get { return bm as GridTabs; }
    }

    public BOOL HideMe
    {
      get {  return DisplayOptions.HideMe; }
    }

    protected override bool CanClose
    {
      get { return MyControl.CanClose; }
    }

    public class TabbedGridFormOptions: FloatingForm.FloatingControlOptions
    {
      protected override FloatingForm.FloatingControlOptions NewObjectOptions()
      {
        return new TabbedGridForm.TabbedGridFormOptions();
      }
    }

    public TabbedGridForm(TabbedGridForm.TabbedGridFormOptions options) :
      base(options, new GridTabs(options), false)
    {
      DoubleBuffered = true;

      Icon = IconManager.GetIcon(IconManager.IconType.Icon_grids);
      Header.Refresh();

      Text = TranslationManager.Translate("Main Info Bar Menu", "Grids");

      JustHideOnClose = true;
      // Set before the HideMe handler is attached below, so this first value does not reach
      // OnHideMeChanged.
      HideMe.Value = true;

      ApplicationOptionsManager.ApplicationOptions.GridOperationMode.OnChanged.EventHandlers += OnGridOperationModeChanged;
      ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DisplayOptions.SaveCustomProfile;
      ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DisplayOptions.LoadCustomProfile;
      GridTabs.PrimaryMarketSet.EventHandlers += OnPrimaryMarketSet;
      HideMe.OnChanged.EventHandlers += OnHideMeChanged;
      ProfileSchemeManager.SchemeLoaded1.EventHandlers += OnSchemeLoaded;

      CreateHandle();
    }

    public void OnHideMeChanged()
    {
      Visible = !HideMe.Value;
    }

    public void OnGridOperationModeChanged()
    {
      // Hiding first keeps the window out of sight while the grids are rebuilt.
      HideMe.Value = true;
      MyControl.OnGridOperationModeChanged();
      FloatingMarketControlForm.GridOperationModeChanged.TriggerEvent();
      HideMe.Value = !MyControl.HasGrids;
    }

    private void OnPrimaryMarketSet(Market Market)
    {
      Text = Market.DisplayMarketName;
      Header.Refresh();

      FloatingFormRaceTimer.Market = Market;
    }

    public void OnSchemeLoaded()
    {
      Location = DisplayOptions.FloatingLocation;
      // The loaded profile's grid mode takes the open grids, as a change of the mode does.
      OnGridOperationModeChanged();
    }
  }
}
