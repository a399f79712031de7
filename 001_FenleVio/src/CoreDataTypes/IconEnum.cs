namespace FenleVio.CoreDataTypes
{
    /// <summary>
    /// Ids of icons in Icon.xml, for IconManager.GetIcon.
    /// </summary>
    public static class IconEnum
    {
        public const int Ladder = 173;
    }

    /// <summary>
    /// The grid's number-of-prices setting (ApplicationOptions.GridPrices) up to LTP shows the best
    /// prices with the last traded price and volume; more prices need the ladder's price display.
    /// </summary>
    public static class GridPriceEnum
    {
        public const int LTP = 3;
    }
}
