/*
 * Puts a single RaceTimeManager, built from the form's options, into an auto-sizing panel;
 * HelpFile returns a fixed help name.
 */
using FenleVio.CoreDataTypes;
using System.Windows.Forms;

namespace FenleVio.Controls.RaceTimer
{
  public class RaceTimeManagerPanel : Panel, IHelpFile
  {
    RaceTimeManagerForm.RaceTimeManagerFormOptions options;
    RaceTimeManager raceTimeManager;

    public string HelpFile{get{return "Race Time Manager";}}

    public RaceTimeManagerPanel(RaceTimeManagerForm.RaceTimeManagerFormOptions options)
    {
      this.options = options;
      AutoSize = true;
      raceTimeManager = new RaceTimeManager(options);
      Controls.Add(raceTimeManager);
    }
  }
}
