namespace BetfairAPI.DataTypes
{
    /// <summary>
    /// The exchange's regional hosts; World is the .com one.
    /// </summary>
    public enum BetfairEndPoint
    {
        World,
        NewZealand,
        Brasil,
        Romanian,
        Sweden
    }
}
