namespace BetfairAPI.Constants
{
    /// <summary>
    /// The release this build is, as the maker's services are told it.
    /// </summary>
    public static class VersionConstant
    {
        public const string Version = "309";
    }
}
