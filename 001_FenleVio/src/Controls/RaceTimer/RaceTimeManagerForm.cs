/*
 * Shows a floating window that hosts a race time manager panel built from the same options object,
 * and hides or shows itself by following the HideMe flag held in those options. The constructor
 * starts the window hidden, then subscribes to later HideMe changes, and refreshes the window
 * whenever a profile scheme loads.
 */
using FenleVio.Forms.Floating_Controls;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using System.ComponentModel;
using FenleVio.Options;

namespace FenleVio.Controls.RaceTimer
{
  public class RaceTimeManagerForm : FloatingForm
  {
    /// <summary>
    /// Casts the base options back to the nested options type; the result is null if the base holds
    /// options of another type.
    /// </summary>
    public new RaceTimeManagerFormOptions DisplayOptions
    {
      get
      {
        return base.DisplayOptions as RaceTimeManagerFormOptions;
      }
    }

    public BOOL HideMe
    {
      get { return DisplayOptions.HideMe; }
    }

    public RaceTimeManagerForm(RaceTimeManagerFormOptions options) : base(options, new RaceTimeManagerPanel(options), false)
    { 
      CreateHandle();
      Header.Refresh();
      DoubleBuffered = true;
      this.JustHideOnClose = true;
      // Set before OnHideMeChanged is attached, so this first value does not pass through that
      // handler.
      HideMe.Value = true;
      HideMe.OnChanged.EventHandlers += OnHideMeChanged;

      Text = TranslationManager.Translate("Main Info Bar Menu", "Race Time Manager");

			ProfileSchemeManager.SchemeLoaded.EventHandlers += Refresh;
    }

    public void OnHideMeChanged()
    {
      Visible = !HideMe.Value;
    }

    public class RaceTimeManagerFormOptions : FloatingControlOptions
    {
      protected override FloatingControlOptions NewObjectOptions()
      {
        return new RaceTimeManagerFormOptions();
      }

      /// <summary>
      /// Kept in the options so the timer list travels with them; a BindingList raises change
      /// notifications to controls bound to it.
      /// </summary>
      public BindingList<RaceTimerValue> RaceTimerValues = new BindingList<RaceTimerValue>();
    }
  }
}
