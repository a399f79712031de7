/*
 * Abstract base for Betfair API tasks, holding exchange and event-type id constants, per-locale
 * menu headings and helpers shared by subclasses. Subclasses reach the HTTP layer through ApiNg,
 * which defaults to the ApiNgService singleton. MarketBookRequest builds a one-market
 * listMarketBook request. GlobalHeader and ExchangeHeader turn a BetFairResult into the Global or
 * Exchange APIResponseHeader shape, and the exchange header is built on top of the global one.
 * GetExchangeError supplies a ready-made failure header.
 */
using System.Collections.Generic;

using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.Betfair.Sports.Exchange;

namespace BetfairAPI.ApiNg_Proxy
{
    public abstract class ApiNgTask
    {
        /// <summary>
        /// Exchange and event type ids kept as string constants.
        /// </summary>
        public static readonly string UK_EXCHANGE__ID = "1";
        public static readonly string AU_EXCHANGE__ID = "2";
        public static readonly string GREYHOUND_EVENT_TYPE_ID = "4339";
        public static readonly string HORSE_EVENT_TYPE_ID = "7";
        public static readonly string SOCCER_EVENT_TYPE_ID = "1";

        /// <summary>
        /// Per-locale heading text for the soccer fixtures menu, today's horse racing menu and
        /// today's greyhound menu, keyed by two-letter locale code; each instance fills its own
        /// copies in the constructor.
        /// </summary>
        public Dictionary<string, string> soccerFixtureTranslator = new Dictionary<string, string>();
        public Dictionary<string, string> todaysHorsesTranslator = new Dictionary<string, string>();
        public Dictionary<string, string> todaysDogsTranslator = new Dictionary<string, string>();

        public ApiNgTask()
        {
            // Dictionary.Add throws on a repeated key, so each locale appears once per map; only
            // the nine codes listed here are present, and some of them map to English text.
            soccerFixtureTranslator.Add("bg", "Soccer - Fixtures");
            soccerFixtureTranslator.Add("cz", "Fotbal - Rozpisy");
            soccerFixtureTranslator.Add("de", "Fußball - Ansetzungen");
            soccerFixtureTranslator.Add("en", "Soccer - Fixtures");
            soccerFixtureTranslator.Add("es", "Partidos de fútbol");
            soccerFixtureTranslator.Add("it", "Calcio - Calendario incontri");
            soccerFixtureTranslator.Add("pl", "Soccer - Fixtures");
            soccerFixtureTranslator.Add("pt", "Futebol- Fixtures");
            soccerFixtureTranslator.Add("ru", "Футбол - календарь");

            todaysHorsesTranslator.Add("bg", "Horse Racing - Todays Card");
            todaysHorsesTranslator.Add("cz", "Koňské dostihy - Dnešní rozpis");
            todaysHorsesTranslator.Add("de", "Pferderennen - Heute");
            todaysHorsesTranslator.Add("en", "Horse Racing - Todays Card");
            todaysHorsesTranslator.Add("es", "Carreras de caballos - Tarjeta del día");
            todaysHorsesTranslator.Add("it", "Ippica - Palinsesto odierno");
            todaysHorsesTranslator.Add("pl", "Horse Racing - Todays Card");
            todaysHorsesTranslator.Add("pt", "Corridas de cavalos - Corridas de hoje");
            todaysHorsesTranslator.Add("ru", "Скачки - сегодня");

            todaysDogsTranslator.Add("bg", "Greyhound - Todays Card");
            todaysDogsTranslator.Add("cz", "Chrtí dostihy - Dnešní rozpis");
            todaysDogsTranslator.Add("de", "Hunderennen - Heute");
            todaysDogsTranslator.Add("en", "Greyhound - Todays Card");
            todaysDogsTranslator.Add("es", "Carreras de galgos - tarjeta del día");
            todaysDogsTranslator.Add("it", "Levrieri - Palinsesto odierno");
            todaysDogsTranslator.Add("pl", "Greyhound - Todays Card");
            todaysDogsTranslator.Add("pt", "Corridas de cães - Corridas de hoje");
            todaysDogsTranslator.Add("ru", "Собачьи бега - сегодня");
        }

        /// <summary>
        /// Virtual so a subclass can return a different service than the singleton.
        /// </summary>
        public virtual ApiNgService ApiNg => ApiNgService.Instance;

        /// <summary>listMarketBook for one market of the given exchange, with the given price data.</summary>
        protected static ListMarketBookRequest MarketBookRequest(BettingExchangeType exchange, long marketId, bool? virtualise, params PriceData[] priceData)
        {
            // The market id is the exchange's prefix from IdConverter followed by the numeric id
            // formatted with DecompressionCulture, so prefix P and id 123456 give P then "123456".
            // The priceData array is copied into a new list, and calling with no price data sends
            // an empty list. Virtualise is passed through unchanged, null included.
            return new ListMarketBookRequest
            {
                Params = new ListMarketBook
                {
                    MarketIds = new List<string> { IdConverter.getMarketPrefix(exchange) + marketId.ToString(TaskBase.BetfairAPITask.DecompressionCulture) },
                    PriceProjection = new PriceProjection { PriceData = new List<PriceData>(priceData), Virtualise = virtualise }
                }
            };
        }

        public static BetfairAPI.Betfair.Sports.Global.APIResponseHeader GlobalHeader(BetFairResult response)
        {
            // Global
            var globalHeader = new BetfairAPI.Betfair.Sports.Global.APIResponseHeader();

            // Success needs both a response and no Error; a null response still yields
            // INTERNAL_ERROR, but with no minor code and no timestamp.
            if (response != null && response.Error == null)
            {
                globalHeader.errorCode = BetfairAPI.Betfair.Sports.Global.APIErrorEnum.OK;
            }
            else
            {
                globalHeader.errorCode = BetfairAPI.Betfair.Sports.Global.APIErrorEnum.INTERNAL_ERROR;
                if (response != null && response.Error != null)
                {
                    globalHeader.minorErrorCode = response.Error.ToString();
                }
            }

            if (response != null)
            {
                globalHeader.timestamp = response.BetfairTime;
            }
            // sessionToken is always the same constant, whatever the response.
            globalHeader.sessionToken = "123";

            return globalHeader;
        }

        public static BetfairAPI.Betfair.Sports.Exchange.APIResponseHeader ExchangeHeader(BetFairResult response)
        {
            // The response must not be null here: GlobalHeader tolerates null, but the reads of
            // RequestTime and the rest below do not. The error code is cast between the two enums,
            // so it depends on their numeric values matching. rawResponse is the result object
            // serialized again, not the body as received.
            var globalHeader = GlobalHeader(response);

            return new BetfairAPI.Betfair.Sports.Exchange.APIResponseHeader()
            {
                errorCode = (BetfairAPI.Betfair.Sports.Exchange.APIErrorEnum)globalHeader.errorCode,
                minorErrorCode = globalHeader.minorErrorCode,
                sessionToken = globalHeader.sessionToken,
                requestTime = response.RequestTime,
                responseTime = response.ResponseTime,
                timestamp = response.BetfairTime,
                BetFairTimeSpan = response.BetFairTimeSpan,
                rawResponse = response.SerializeObject()
            };
        }

        /// <summary>
        /// Used for Betfair's Schema Entities
        /// </summary>
        public BetfairAPI.Betfair.Sports.Exchange.APIResponseHeader GetExchangeError()
        {
            // Each timestamp reads UtcNow separately, so the three can differ by a few ticks; the
            // span is zero and rawResponse is empty.
            return new BetfairAPI.Betfair.Sports.Exchange.APIResponseHeader()
            {
                errorCode = BetfairAPI.Betfair.Sports.Exchange.APIErrorEnum.INTERNAL_ERROR,
                BetFairTimeSpan = System.TimeSpan.Zero,
                requestTime = System.DateTime.UtcNow,
                responseTime = System.DateTime.UtcNow,
                timestamp = System.DateTime.UtcNow,
                rawResponse = ""
            };
        }
    }
}
