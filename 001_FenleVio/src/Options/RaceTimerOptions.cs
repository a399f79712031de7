namespace FenleVio.Options
{
    /// <summary>
    /// Whether a window of a race market shows the race timer strip, and its height; saved inside
    /// ApplicationOptions (grids) and LadderOptions (ladders).
    /// </summary>
    public class RaceTimerOptions
    {
        public BOOL ShowRaceTimer = new BOOL(true);
        public EnhancedType<int> RaceTimerHeight = new EnhancedType<int>(20);

        public void SetObject(RaceTimerOptions options)
        {
            ShowRaceTimer.Value = options.ShowRaceTimer.Value;
            RaceTimerHeight.Value = options.RaceTimerHeight.Value;
        }
    }
}
