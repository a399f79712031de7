/*
 * Holds two groups of data types. The first is price snapshots: runner prices grouped by runner
 * and by market, with deep clone methods and wrappers around lists. The second is a tree of event
 * types, nested events, markets and runners, copied from the ICH_* interface objects by
 * constructors that call each other downwards. During that copy, the bookmaker names decide what
 * happens to each identifier. BetfairSports identifiers are repeated once per name in
 * hm.getBookieList(). A TxOdds market identifier is replaced by the identifiers that
 * hm.processMarketIdentifier returns, and those are then used to expand the market's TxOdds runner
 * identifiers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace BetfairAPI.MarketMapper
{
    public class RunnerPrice
    {
        public double Price;
        public double AvailableStake;

        public RunnerPrice clone()
        {
            return new RunnerPrice { AvailableStake = AvailableStake, Price = Price };
        }
    }

    public class RunnerPrices
    {
        public long RunnerID;
        public double Handicap;
        public List<RunnerPrice> Prices = new List<RunnerPrice>();

        /// <summary>
        /// This is a deep copy: each RunnerPrice is cloned too, so the copy's list and entries can
        /// be changed without touching the original.
        /// </summary>
        public RunnerPrices clone()
        {
            RunnerPrices retval = new RunnerPrices();
            retval.RunnerID = RunnerID;
            retval.Handicap = Handicap;
            Prices.ForEach(rp => retval.Prices.Add(rp.clone()));
            return retval;
        }

        /// <summary>
        /// The price with the lowest odds (the first of equals); the list must not be empty.
        /// </summary>
        public RunnerPrice bestPrice()
        {
            // Starts from the first entry and replaces it only on a strictly lower Price. For
            // prices 3.5, 2.0, 2.0 the entry at index 1 is returned, as the same object and not a
            // copy.
            RunnerPrice best = Prices[0];
            foreach (RunnerPrice rp in Prices)
                if (rp.Price < best.Price)
                    best = rp;
            return best;
        }
    }

    public class MarketPrices
    {
        public long EventID;
        public long MarketID;
        public List<RunnerPrices> RunnerPrices = new List<RunnerPrices>();
        public MarketPrices() { }

        /// <summary>
        /// Clones each RunnerPrices, which clones its prices, so the whole market is copied down to
        /// every RunnerPrice.
        /// </summary>
        public MarketPrices clone()
        {
            MarketPrices retval = new MarketPrices();
            retval.EventID = EventID;
            retval.MarketID = MarketID;
            RunnerPrices.ForEach(rp => retval.RunnerPrices.Add(rp.clone()));
            return retval;
        }
    }
    
    public class MarketPricesSnap
    {
        public List<MarketPrices> marketPrices;
        /// <summary>
        /// Keeps the reference to the list passed in, so later changes to that list show through
        /// this snapshot.
        /// </summary>
        public MarketPricesSnap(List<MarketPrices> marketPrices)
        {
            this.marketPrices = marketPrices;
        }
    }

    public class HorseIdentifiersSnap
    {
        public List<IMarketIdentifier> marketIdentifiers;
        public HorseIdentifiersSnap(List<IMarketIdentifier> marketIdentifiers)
        {
            this.marketIdentifiers = marketIdentifiers;
        }
    }

    public class TextDescription
    {
        /// <summary>
        /// Only this constructor defaults the language to "EN"; the copying constructor takes the
        /// other's code as it is.
        /// </summary>
        public TextDescription()
        {
            LanguageCode = "EN";
        }

        public TextDescription(ITextDescription other)
        {
            Description = other.Description;
            LanguageCode = other.LanguageCode;
        }

        public string LanguageCode { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The description in the language (case ignored), else the first one, else "".
        /// </summary>
        public static string getName(List<TextDescription> names, string locale)
        {
            // For names EN "A" and FR "B", locale "en" gives "A" and locale "de" falls back to "A"
            // as the first entry. An empty list gives "".
            TextDescription name = names.Find(n => string.Equals(n.LanguageCode, locale, StringComparison.OrdinalIgnoreCase));
            if (name == null && names.Count > 0)
                name = names[0];
            return name == null ? "" : name.Description;
        }
    }

    public class CH_Runner
    {
        public List<TextDescription> Name = new List<TextDescription>();
        public List<RunnerIdentifier> RunnerIdentifiers = new List<RunnerIdentifier>();

        public CH_Runner() { }

        public string getName(string locale) { return TextDescription.getName(Name, locale); }

        /// <summary>
        /// Copies names, then identifiers according to their bookmaker. txMarketIdentifiers is the
        /// list built by the owning CH_Market constructor and may be null.
        /// </summary>
        public CH_Runner(ICH_Runner other, List<CH_Market.MarketIdentifier> txMarketIdentifiers, IHierarchManager hm, bool horses)
        {
            foreach (ITextDescription otherName in other.getNames())
            {
                Name.Add(new TextDescription(otherName));
            }
            List<string> bookieNames = hm.getBookieList();
            foreach (IRunnerIdentifier item in other.getRunnerIdentifiers())
            {
                // Identifiers not from TxOdds are kept. A BetfairSports one is also copied once
                // per bookie name with only Bookmaker changed, and unlike the market constructor
                // this does not depend on horses.
                if (item.getBookmaker() != "TxOdds")
                {
                    RunnerIdentifiers.Add(new RunnerIdentifier(item));
                    if (item.getBookmaker() == "BetfairSports" && bookieNames != null)
                    {
                        foreach (string bkmr in bookieNames)
                        {
                            RunnerIdentifier ri = new RunnerIdentifier(item);
                            ri.Bookmaker = bkmr;
                            RunnerIdentifiers.Add(ri);
                        }
                    }
                }
                else if (txMarketIdentifiers != null)
                {
                    foreach (CH_Market.MarketIdentifier mi in txMarketIdentifiers)
                    {
                        RunnerIdentifier rideldaar = new RunnerIdentifier(item);
                        rideldaar.Bookmaker = mi.Bookmaker;
                        rideldaar.MarketID = mi.MarketID;
                        RunnerIdentifiers.Add(rideldaar);
                    }
                }
            }
        }

        public class RunnerIdentifier
        {
            public string Bookmaker;
            public RunnerIdentifier() { }

            public RunnerIdentifier(IRunnerIdentifier other)
            {
                Bookmaker = other.getBookmaker();
                RunnerID = other.RunnerID;
                MarketID = other.MarketID;
                Handicap = other.Handicap;
            }

            public long RunnerID { get; set; }
            public long MarketID { get; set; }
            public double Handicap { get; set; }
        }
    }

    public class CH_Market
    {
        public List<TextDescription> Name = new List<TextDescription>();
        public List<MarketIdentifier> MarketIdentifiers = new List<MarketIdentifier>();
        public List<CH_Runner> Runners = new List<CH_Runner>();
        public List<string> Bookie2UPs = new List<string>();
        public CH_Market() { }

        public string getName(string locale) { return TextDescription.getName(Name, locale); }

        /// <summary>
        /// Market identifiers must be processed before the runners, because the runners need
        /// txMarketIdentifiers.
        /// </summary>
        public CH_Market(ICH_Market other, IHierarchManager hm, bool horses)
        {
            StartTime = other.StartTime;
            NumberOfWinners = other.NumberOfWinners;
            MarketType = other.MarketType;
            Bookie2UPs = other.getTwoUps();
            // Stays null unless a TxOdds identifier is met. If several are met, only the list from
            // the last one reaches the runners.
            List<MarketIdentifier> txMarketIdentifiers = null;
            foreach (ITextDescription otherName in other.getNames())
            {
                Name.Add(new TextDescription(otherName));
            }
            
            List<string> bookieNames = hm.getBookieList();
            foreach (IMarketIdentifier marketIdentifier in other.getMarketIdentifiers())
            {
                if (marketIdentifier.getBookmaker() != "TxOdds")
                {
                    MarketIdentifiers.Add(new MarketIdentifier(marketIdentifier));
                    // BetfairSports market identifiers are repeated per bookie only when horses is
                    // true.
                    if (marketIdentifier.getBookmaker() == "BetfairSports" & horses && bookieNames != null)
                    {
                        foreach (string bkmr in bookieNames)
                        {
                            MarketIdentifier mi = new MarketIdentifier(marketIdentifier);
                            mi.Bookmaker = bkmr;
                            MarketIdentifiers.Add(mi);
                        }
                    }
                }
                else
                {
                    // The TxOdds identifier itself is dropped, and the identifiers hm derives from
                    // it are added in its place.
                    txMarketIdentifiers = hm.processMarketIdentifier(marketIdentifier);
                    MarketIdentifiers.AddRange(txMarketIdentifiers);
                }
            }

            foreach (ICH_Runner runner in other.getRunners())
            {
                Runners.Add(new CH_Runner(runner, txMarketIdentifiers, hm, horses));
            }
        }
        
        public DateTime StartTime { get; set; }
        public long NumberOfWinners { get; set; }
        public string MarketType { get; set; }

        public class MarketIdentifier
        {
            public string Bookmaker;
            public MarketIdentifier() { }

            /// <summary>
            /// EventTypeID is not copied here and stays 0.
            /// </summary>
            public MarketIdentifier(IMarketIdentifier other)
            {
                Bookmaker = other.getBookmaker();
                EventID = other.EventID;
                MarketID = other.MarketID;
            }

            public long EventTypeID { get; set; }
            public long EventID { get; set; }
            public long MarketID { get; set; }
        }
    }

    public class CH_Event
    {
        public List<TextDescription> Name = new List<TextDescription>();
        public List<CH_Event> Events = new List<CH_Event>();
        public List<CH_Market> Markets = new List<CH_Market>();

        public CH_Event() { }

        public string getName(string locale) { return TextDescription.getName(Name, locale); }

        /// <summary>
        /// Sub-events are built recursively with the same hm and horses flag, so the flag set at
        /// the event-type level reaches every nested market.
        /// </summary>
        public CH_Event(ICH_Event other, IHierarchManager hm, bool horses)
        {
            EventID = other.EventID;
            foreach (ITextDescription otherName in other.getNames())
            {
                Name.Add(new TextDescription(otherName));
            }
            foreach (ICH_Event subEvent in other.getEvents())
            {
                Events.Add(new CH_Event(subEvent, hm, horses));
            }
            foreach (ICH_Market item in other.getMarkets())
            {
                Markets.Add(new CH_Market(item, hm, horses));
            }
        }
        
        public long EventID { get; set; }
    }

    public class CH_EventType
    {
        public List<TextDescription> Name = new List<TextDescription>();
        public List<CH_Event> Events = new List<CH_Event>();

        public CH_EventType() { }

        public CH_EventType(ICH_EventType other, IHierarchManager hm)
        {
            EventTypeID = other.EventTypeID;
            foreach (ITextDescription otherName in other.getNames())
            {
                Name.Add(new TextDescription(otherName));
            }
            foreach (ICH_Event etEvent in other.getEvents())
            {
                // horses is true only when EventTypeID is 7.
                Events.Add(new CH_Event(etEvent, hm,(EventTypeID == 7)));
            }
        }

        public long EventTypeID { get; set; }
    }

    public class PriceLoginRequest
    {
        /// <summary>
        /// JsonProperty sets the JSON keys to userName, password and exchange, whatever the field
        /// names are.
        /// </summary>
        [JsonProperty(PropertyName = "userName")]
        public string username;

        [JsonProperty(PropertyName = "password")]
        public string password;

        [JsonProperty(PropertyName = "exchange")]
        public string exchange;

        public string SerializeObject()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
