namespace BetfairAPI.Esa.Stream
{
    /// <summary>
    /// Marks a market that the price stream can be told about; StreamManager.AddMarket takes one
    /// but calls nothing on it.
    /// </summary>
    public interface IMarketPriceChange
    {
    }
}
