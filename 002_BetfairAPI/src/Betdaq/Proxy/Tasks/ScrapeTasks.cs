namespace BetfairAPI.Betdaq.Proxy.Tasks
{
    /// <summary>
    /// Market information page address; set from the "BetdaqScrape" rows (type "MI") of Bulk.xml at start.
    /// </summary>
    public class MarketTask : BetdaqTask
    {
        public static string MarketInformationURL { get; set; }
    }

    /// <summary>
    /// Silks address; set from the "BetdaqScrape" rows (type "SI") of Bulk.xml at start.
    /// </summary>
    public class SilksTask : BetdaqTask
    {
        public static string SilksURL { get; set; }
    }
}
