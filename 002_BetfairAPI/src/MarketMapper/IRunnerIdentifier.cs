/*
 * Identifies a runner by runner ID, its market ID and a handicap, plus a bookmaker string.
 */
namespace BetfairAPI.MarketMapper
{
    public interface IRunnerIdentifier
    {
        long RunnerID { get; set; }
        long MarketID { get; set; }
        double Handicap { get; set; }
        string getBookmaker();
    }
}
