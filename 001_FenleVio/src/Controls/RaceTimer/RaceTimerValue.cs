/*
 * Holds one named race timer entry with a time and a sound flag, which the two-argument
 * constructor sets to false.
 */
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls.RaceTimer
{
  public class RaceTimerValue
  {
    public string Name { get; set; }
    public double Time { get; set; }
    public bool Sound { get; set; }

    public RaceTimerValue() { }
    public RaceTimerValue(string Name, double Time)
    {
      this.Name = Name;
      this.Time = Time;
      Sound = false;
    }
  }
}
