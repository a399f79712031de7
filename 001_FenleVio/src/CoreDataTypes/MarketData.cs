/*
 * Parses one market record, a '~'-separated string whose fields are read strictly in order by
 * GetAllMarkets.NextField, into a read-only MarketData, or copies a few fields from a UserMarket.
 * It also derives values from the backslash-separated menuPath and the '/'-separated
 * eventHierarchy. EventType reads the first hierarchy id. The SoccerFixtures* properties cut
 * segments out of both paths so that MarketHierarchy can file a market in a shorter fixtures tree.
 * The path properties scan for separators by index, so enough separators must be present or they
 * throw.
 */
using System;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI;
using BetfairAPI.DataTypes;

namespace FenleVio.CoreDataTypes
{
    /// <summary>
    /// Extends MarketSummary, whose inherited fields (marketId, marketName, startTime, betDelay and
    /// others) the constructors fill in alongside the ones declared here.
    /// </summary>
    public class MarketData : MarketSummary
    {
        public readonly string menuPath;

        public readonly string eventHierarchy;

        public readonly string ISO3CountryCode;

        /// <summary>
        /// Stored in the record as milliseconds since the Unix epoch; stays DateTime.MinValue when
        /// that field is empty.
        /// </summary>
        public readonly DateTime LastRefresh;

        public readonly int numberOfRunners;

        public readonly double totalAmountMatched;

        public readonly bool BSPMarket;

        public readonly bool turningInplay;

        /// <summary>
        /// Pairs the exchange with marketId; MarketHierarchy keys its market index by it, so a
        /// second record with the same key replaces the first there. The UserMarket constructor
        /// does not set it.
        /// </summary>
        public readonly MarketKey MarketKey;

        /// <summary>
        /// Parses the first field NextField reads from eventHierarchy starting at index 0;
        /// MarketHierarchy.SoccerFixtures compares it with the requested event type id, and a
        /// non-numeric field throws.
        /// </summary>
        public long EventType
        {
            get
            {
                int index = 0; return Convert.ToInt64(BetfairAPIImplementations.GetAllMarkets.NextField(eventHierarchy, '/', ref index));
            }
        }

        /// <summary>
        /// Scans back to the last backslash, then to the one before it, and returns the text
        /// between them with its leading backslash: "\A\B\C" has backslashes at 0, 2 and 4, so it
        /// returns Substring(2, 2) = "\B". With fewer than two backslashes the scan runs past the
        /// start and throws.
        /// </summary>
        private string SoccerFixtureDate {
            get
            {
                int index = menuPath.Length;
                while (menuPath[index-- - 1] != '\\');
                int index1 = index;
                while (menuPath[index1-- - 1] != '\\');

                return menuPath.Substring(index1, index - index1);
            }
        }

        /// <summary>
        /// Returns the last menu segment with its leading backslash, so "\A\B\C" gives "\C"; a path
        /// with no backslash makes the backward scan run off the start and throw.
        /// </summary>
        public string SoccerFixtureName
        {
            get
            {
                int index = menuPath.Length;

                while (menuPath[--index] != '\\');

                return menuPath.Substring(index, menuPath.Length - index);
            }
        }

        /// <summary>
        /// Keeps the text from the second backslash up to the second-to-last one, then appends the
        /// last segment, dropping the first segment and the one before the last. "\A\B\C\D" gives
        /// index 2 and EventEnd 4, so the result is "\B" + "\D". "\A\B\C" keeps MenuEnd at 4 and
        /// gives "\B\C". "\A\B" leaves nothing between, so the result is just "\B".
        /// </summary>
        public string SoccerFixturesMenuPath
        {
            get
            {
                int index = 0;
                while (menuPath[++index] != '\\');

                int MenuEnd = menuPath.Length;

                while (menuPath[--MenuEnd] != '\\');
                int EventEnd = MenuEnd;
                while (menuPath[--EventEnd] != '\\');

                if (index < EventEnd) MenuEnd = EventEnd;

                if (MenuEnd - index > 0)
                {
                    return menuPath.Substring(index, MenuEnd - index) + this.SoccerFixtureName;
                }

                return this.SoccerFixtureName;
            }
        }

        /// <summary>
        /// Drops the first segment and the third-to-last one. "/1/2/3/4/5" gives DateStart 2,
        /// MarketStart 6 and DateEnd 4, so the result is "/2" + "/4/5". With "/1/2/3/4", DateEnd
        /// lands on DateStart, so everything from the second slash is returned: "/2/3/4".
        /// </summary>
        public string SoccerFixturesEventHierarchy
        {
            get
            {
                int DateStart = 0;
                int DateEnd = eventHierarchy.Length;

                while (eventHierarchy[--DateEnd] != '/');

                while (eventHierarchy[++DateStart] != '/');

                while (eventHierarchy[--DateEnd] != '/');

                int MarketStart = DateEnd;

                while (eventHierarchy[--DateEnd] != '/');

                this.SoccerFixtureDate.Trim();
                
                if (DateEnd - DateStart > 0)
                {
                    return this.eventHierarchy.Substring(DateStart, DateEnd- DateStart) +  this.eventHierarchy.Substring(MarketStart, eventHierarchy.Length - MarketStart);
                }

                return this.eventHierarchy.Substring(DateStart, (eventHierarchy.Length - DateStart));
            }
        }

        /// <summary>
        /// Written only in the constructor, which may add INPLAY to ACTIVE; exposed read-only
        /// through MarketStatus.
        /// </summary>
        private MarketStatusEnum marketStatus;

        public MarketStatusEnum MarketStatus { get { return this.marketStatus ; } }

        /// <summary>
        /// Each NextField call advances index past one '~' field, so the calls below must keep
        /// their order: dropping or reordering one shifts every later field. Empty numeric fields
        /// leave the inherited defaults, and non-numeric ones make Convert throw.
        /// </summary>
        public MarketData(string compressed_data, BettingExchangeType exchange)
        {
            // OnGotMarketData swapped every escaped "\:" for this placeholder token before
            // splitting records on ':'; putting ':' back here restores colons inside names and
            // paths.
            compressed_data = compressed_data.Replace("AFUCKINGDELIMITER", ":");

            int index = -1; string Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);;

            if (Data != "") this.marketId = Convert.ToInt64(Data);

            this.MarketKey = new MarketKey(exchange, this.marketId);

            this.marketName = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            // Only these four letters set marketType; any other value leaves the inherited
            // default.
            if (Data == "A") { this.marketType = MarketTypeEnum.A; }
            if (Data == "L") { this.marketType = MarketTypeEnum.L; }
            if (Data == "O") { this.marketType = MarketTypeEnum.O; }
            if (Data == "R") { this.marketType = MarketTypeEnum.R; }

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            if (Data != "") this.marketTypeNg = Data;

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            // Only these four words set the status; anything else leaves the default enum value.
            if (Data == "ACTIVE") { this.marketStatus = MarketStatusEnum.ACTIVE; }
            if (Data == "CLOSED") { this.marketStatus = MarketStatusEnum.CLOSED; }
            if (Data == "INACTIVE") { this.marketStatus = MarketStatusEnum.INACTIVE; }
            if (Data == "SUSPENDED") { this.marketStatus = MarketStatusEnum.SUSPENDED; }

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            // The start time arrives as milliseconds since the Unix epoch. The result has
            // Unspecified kind, and the ToLocalTime calls in MarketHierarchy treat that as UTC.
            if (Data != "") this.startTime = new DateTime(1970, 1, 1).AddMilliseconds(Convert.ToInt64(Data));

            this.menuPath = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            // Each replacement cuts a group segment out from under a tennis, cricket or Gaelic
            // football heading in one of several languages, so those markets nest directly under
            // the sport. These run before any path property reads menuPath.
            this.menuPath = this.menuPath.Replace(@"\American Football\Gaelic Football\", @"\Gaelic Football\");
            this.menuPath = this.menuPath.Replace(@"\Tennis\Group A\", @"\Tennis\");
            this.menuPath = this.menuPath.Replace(@"\Cricket\Group C\", @"\Cricket\");
            this.menuPath = this.menuPath.Replace(@"\Tenis\Grupo A\", @"\Tenis\");
            this.menuPath = this.menuPath.Replace(@"\Tenis\Group A\", @"\Tenis\");
            this.menuPath = this.menuPath.Replace(@"\Criquet\Grupo C\", @"\Criquet\");
            this.menuPath = this.menuPath.Replace(@"\Criquet\Group C\", @"\Criquet\");
            this.menuPath = this.menuPath.Replace(@"\Tennis\Gruppo A\", @"\Tennis\");
            this.menuPath = this.menuPath.Replace(@"\Cricket\Gruppo C\", @"\Cricket\");
            this.menuPath = this.menuPath.Replace(@"\Ténis\Grupo A\", @"\Ténis\");
            this.menuPath = this.menuPath.Replace(@"\Ténis\Group A\", @"\Ténis\");
            this.menuPath = this.menuPath.Replace(@"\Críquete\Grupo C\", @"\Críquete\");
            this.menuPath = this.menuPath.Replace(@"\Críquete\Group C\", @"\Críquete\");
            this.menuPath = this.menuPath.Replace(@"\Теннис \Группа A\", @"\Теннис\");
            this.menuPath = this.menuPath.Replace(@"\Теннис\Группа A\", @"\Теннис\");
            this.menuPath = this.menuPath.Replace(@"\Крикет\Группа C\", @"\Крикет\");
            this.menuPath = this.menuPath.Replace(@"\Крикет \Группа C\", @"\Крикет\");
            this.menuPath = this.menuPath.Replace(@"\Tennis\Gruppe A\", @"\Tennis\");
            this.menuPath = this.menuPath.Replace(@"\Kricket\Gruppe C\", @"\Kricket\");
            this.menuPath = this.menuPath.Replace(@"\Tenis\Group A\", @"\Tenis\");
            this.menuPath = this.menuPath.Replace(@"\Krykiet\Group C\", @"\Krykiet\");
            this.menuPath = this.menuPath.Replace(@"\Τένις\Όμιλος Α\", @"\Τένις\");
            this.menuPath = this.menuPath.Replace(@"\Κρίκετ\Όμιλος Γ\", @"\Κρίκετ\");
            this.menuPath = this.menuPath.Replace(@"\Тенис\Group A\", @"\Тенис\");
            this.menuPath = this.menuPath.Replace(@"\Крикет\Group C\", @"\Крикет\");


            // Read right after menuPath; MarketHierarchy walks the two in step, one segment of
            // each per tree level.
            this.eventHierarchy = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            if (Data != "") this.betDelay = Convert.ToInt32(Data);

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            if (Data != "") this.exchangeId = Convert.ToInt32(Data);

            this.ISO3CountryCode = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            if (Data != "") this.LastRefresh = new DateTime(1970, 1, 1).AddMilliseconds(Convert.ToInt64(Data));

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index);

            if (Data != "") this.numberOfRunners = Convert.ToInt32(Data);

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index); ;

            if (Data != "") this.numberOfWinners = Convert.ToInt32(Data);

            // Parsed through GetAllMarkets.ConvertToDouble with no empty check, so that helper
            // decides what an empty field yields.
            this.totalAmountMatched = BetfairAPIImplementations.GetAllMarkets.ConvertToDouble(BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index));

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index); ;

            // Only the exact value "Y" sets this flag, and the same holds for turningInplay below;
            // anything else leaves false.
            if (Data == "Y") { this.BSPMarket = true; }

            Data = BetfairAPIImplementations.GetAllMarkets.NextField(compressed_data, '~', ref index); ;

            if (Data == "Y") { this.turningInplay = true; }

            // A non-zero bet delay on an ACTIVE market ORs the INPLAY flag into the status. For
            // example, betDelay 5 with status ACTIVE gives ACTIVE | INPLAY, which no longer equals
            // ACTIVE alone.
            if(this.betDelay !=0) 
                if(this.marketStatus == MarketStatusEnum.ACTIVE)
                  this.marketStatus = MarketStatusEnum.ACTIVE | MarketStatusEnum.INPLAY;
        }
        
        /// <summary>
        /// Copies only the fields below. menuPath and eventHierarchy stay null, so the menu-path
        /// properties throw on an instance built this way.
        /// </summary>
        public MarketData(UserMarket UserMarket)
        {
            this.eventTypeId = UserMarket.EventTypeId;
            this.marketName = UserMarket.MarketName;
            // The exchange enum is cast to its underlying int to fit exchangeId.
            this.exchangeId = (int) UserMarket.Exchange;
            this.marketId = UserMarket.MarketId;
            this.marketType = UserMarket.MarketType;
            this.turningInplay = UserMarket.InPlay;
            this.numberOfWinners = UserMarket.NumberOfWinners;
        }
    }
}
