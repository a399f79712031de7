namespace BetfairAPI.Esa.Cache
{
    /// <summary>
    /// A price and the size at it, in a full ladder (to back, to lay, starting price, traded).
    /// </summary>
    public class PriceSize
    {
        public PriceSize(double price, double size)
        {
            Price = price;
            Size = size;
        }

        public double Price { get; private set; }
        public double Size { get; private set; }
    }

    /// <summary>
    /// One level of a best-offers ladder, numbered as the stream numbers it: 0 is the best price.
    /// </summary>
    public class LevelPriceSize
    {
        public LevelPriceSize(int level, double price, double size)
        {
            Level = level;
            Price = price;
            Size = size;
        }

        public int Level { get; private set; }
        public double Price { get; private set; }
        public double Size { get; private set; }
    }
}
