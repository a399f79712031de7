using System.Collections.Generic;
using System.Linq;
using BetfairAPI.Esa.types;

namespace BetfairAPI.Esa.Cache
{
    /// <summary>
    /// A runner: its selection id and handicap.
    /// </summary>
    public class RunnerId
    {
        public RunnerId(long selectionId, double? handicap)
        {
            SelectionId = selectionId;
            Handicap = handicap;
        }

        public long SelectionId { get; private set; }
        public double? Handicap { get; private set; }
    }

    /// <summary>
    /// A runner's prices at one moment. The lists are never null: AvailableToBack runs from the
    /// highest price down, AvailableToLay, StartingPriceBack, StartingPriceLay and Traded from the
    /// lowest up, and the best-offer ladders by level, the best first.
    /// </summary>
    public class MarketRunnerPrices
    {
        public IList<PriceSize> AvailableToBack { get; internal set; }
        public IList<PriceSize> AvailableToLay { get; internal set; }
        public IList<LevelPriceSize> BestAvailableToBack { get; internal set; }
        public IList<LevelPriceSize> BestAvailableToLay { get; internal set; }
        public IList<LevelPriceSize> BestDisplayAvailableToBack { get; internal set; }
        public IList<LevelPriceSize> BestDisplayAvailableToLay { get; internal set; }
        /// <summary>
        /// Back stake taken at the starting price, by price.
        /// </summary>
        public IList<PriceSize> StartingPriceBack { get; internal set; }
        /// <summary>
        /// Lay liability taken at the starting price, by price.
        /// </summary>
        public IList<PriceSize> StartingPriceLay { get; internal set; }
        public IList<PriceSize> Traded { get; internal set; }
        public double? LastTradedPrice { get; internal set; }
        public double? TradedVolume { get; internal set; }
        public double? StartingPriceNear { get; internal set; }
        public double? StartingPriceFar { get; internal set; }
    }

    /// <summary>
    /// A runner of a market snapshot. Definition is null for a runner that has prices but is not
    /// in the market definition. The get methods give its fields in the text form of the
    /// compressed price strings, "" for a value not sent.
    /// </summary>
    public class MarketRunnerSnap
    {
        public RunnerId RunnerId { get; internal set; }
        public RunnerDefinition Definition { get; internal set; }
        public MarketRunnerPrices Prices { get; internal set; }

        public string getTotalMatched()
        {
            return EsaText.Number(Prices.TradedVolume);
        }

        public string getLastTradedPrice()
        {
            return EsaText.Number(Prices.LastTradedPrice);
        }

        public string getHandicap()
        {
            return EsaText.Number(RunnerId.Handicap);
        }

        public string getFarSpPrice()
        {
            return EsaText.Number(Prices.StartingPriceFar);
        }

        public string getNearSpPrice()
        {
            return EsaText.Number(Prices.StartingPriceNear);
        }

        /// <summary>
        /// The actual starting price comes from the runner's definition, as bsp.
        /// </summary>
        public string getActualSpPrice(double? bsp, string noPrice)
        {
            return EsaText.ActualSp(bsp, noPrice);
        }

        public string getBspBackMatched()
        {
            return EsaText.Total(Prices.StartingPriceBack.Select(p => p.Size));
        }

        public string getBspLayMatched()
        {
            return EsaText.Total(Prices.StartingPriceLay.Select(p => p.Size));
        }
    }
}
