/*
 * Wraps a ColourSchemeManagerPanel in a floating window that hides instead of closing and whose
 * visibility follows the HideMe display option. It also connects the profile scheme save and load
 * events to this window's display options, so that saved profiles include those settings.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Options;
namespace FenleVio.Controls {
public class ColourSchemeManagerForm : FloatingForm {
  public ColourSchemeManagerForm() : base(ObjectOptions<FloatingForm.FloatingControlOptions>.LoadCoreOptions(new ColourSchemeManagerOptions()), new ColourSchemeManagerPanel(), false) {
    DoubleBuffered = true;
    Icon = IconManager.GetIcon(163);
    Header.Refresh();
    Text = TranslationManager.Translate("Colour Scheme Manager", "Colour Scheme Manager");
    this.JustHideOnClose = true;
    // HideMe is set before OnHideMeChanged is attached, so this assignment does not call the
    // handler.
    HideMe.Value = true;
    HideMe.OnChanged.EventHandlers += OnHideMeChanged;
    ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DisplayOptions.SaveCustomProfile;
    ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DisplayOptions.LoadCustomProfile;
  }
  public BOOL HideMe {
    get { return DisplayOptions.HideMe; }
  }
  /// <summary>
  /// Visibility is always the inverse of HideMe, so toggling the option shows or hides the window
  /// without closing it.
  /// </summary>
  public void OnHideMeChanged() { Visible = !HideMe.Value; }
  public class ColourSchemeManagerOptions : FloatingControlOptions {
    protected override FloatingControlOptions NewObjectOptions() { return new ColourSchemeManagerOptions(); }
  }
}
}
