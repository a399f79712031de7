/*
 * Hosts one market grid in a tab, with an optional race timer strip stacked above it. The
 * constructor adds both children and adds the grid again once the tab's handle exists. DoLayout
 * then uses the race timer option and the grid's market to decide whether the timer is shown,
 * places the grid below it and sizes the tab to fit. IdealGridHeight applies the same test, so
 * callers can learn the height DoLayout will give.
 */
using FenleVio.Options;
using FenleVio.Forms.Floating_Controls;
using System.Windows.Forms;
using System.Drawing;

namespace FenleVio.Controls
{
  public class GridTab : Control
  {
    public readonly MarketControl         MarketControl;
    public readonly FloatingFormRaceTimer RaceTimer  = new FloatingFormRaceTimer();

    public int IdealGridHeight
    {
      get
      {
        // Same condition as DoLayout; with a 300-pixel grid and a 40-pixel timer setting this
        // gives 340.
        if ((ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.ShowRaceTimer) && MarketControl.Market != null && MarketControl.Market.IsRaceTimerMarket)
        {
          return MarketControl.Height + ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.RaceTimerHeight.Value;
        }

        return MarketControl.Height;
      }
    }

    public GridTab(MarketControl marketControl)
    {
      Dock                  = DockStyle.Fill;
      MarketControl         = marketControl;
      // Starts at zero height when the timer option is off, so the timer takes no space before
      // DoLayout runs.
      RaceTimer.Height      = ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.ShowRaceTimer == false ? 0 : ApplicationOptionsManager.LadderOptions.RaceTimerOptions.RaceTimerHeight.Value;

      Controls.Add(MarketControl);
      Controls.Add(RaceTimer);
      // A grid moved in from its floating window brings its window, which Mono keeps in its hidden parking
      // window while this tab has none (a blank tab): it is added again once the tab's window is made.
      HandleCreated += delegate { Controls.Remove(MarketControl); Controls.Add(MarketControl); Controls.SetChildIndex(MarketControl, 0); };

      // Right-clicking the timer opens the grid's own menu.
      RaceTimer.ContextMenuStrip = MarketControl.ParentMenu;
    }

    public void DoLayout()
    {
      if ((ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.ShowRaceTimer) && MarketControl.Market != null && MarketControl.Market.IsRaceTimerMarket)
      {
        RaceTimer.Market = MarketControl.Market;
        RaceTimer.Visible = true;
        RaceTimer.Height = ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.RaceTimerHeight.Value;
        RaceTimer.Padding = new Padding(1, 1, 1, 1);
        // The grid starts at the timer's height, leaving the top strip to the timer.
        MarketControl.Location = new Point(0, ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.RaceTimerHeight.Value);
  
        Height = MarketControl.Height + ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.RaceTimerHeight.Value;
      }
      else
      {
        RaceTimer.Visible = false;
        MarketControl.Location = new Point(0, 0);
        Height = MarketControl.Height;
      }

      BackColor = Palette.Colour("Control Back Color");

      ApplicationOptionsManager.LadderOptions.RedrawBackBuffers.Value = true;
      Width = MarketControl.Width;

      MarketControl.Visible = true;
      Visible = true;
      // Set last because Width is only known once it has been taken from the grid above.
      RaceTimer.Width = Width;
    }
  }
}
