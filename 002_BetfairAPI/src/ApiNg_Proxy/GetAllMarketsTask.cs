/*
 * Builds a flat, tilde-separated market listing for one event type over a span of days, taking
 * market records from a cache held by LeftHandMarketTask and flagging each one from two live event
 * queries. Execute first sends two ListEvents calls through ApiNg, one for events whose markets
 * can turn in play and one for events in play now. It then walks the requested days one at a time,
 * collecting cached markets keyed by exchange, event type and day. getMarketData serialises each
 * market into a colon-prefixed record, and the response carries that string with a header built
 * from an empty catalogue result.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using static BetfairAPI.ApiNg_Proxy.ApiNgTask;
using TimeRange = BetfairAPI.SportsBook.TimeRange;

namespace BetfairAPI.ApiNg_Proxy
{
    public class GetAllMarketsTask : ApiNgTask
    {
        BettingExchangeType Exchange;

        public GetAllMarketsTask(BettingExchangeType Exchange)
        {
            this.Exchange = Exchange;
        }

        public GetAllMarketsResp Execute(GetAllMarketsReq getAllMarketsReq)
        {
            List<LeftHandMarketTask.MarketData> marketDataList = new List<LeftHandMarketTask.MarketData>();
            // Both bounds are read with Value, so Execute needs a fromDate and a toDate, and Date
            // cuts each to midnight so they match the day keys of the cache.
            DateTime fromDate = getAllMarketsReq.fromDate.Value.Date;
            DateTime toDate = getAllMarketsReq.toDate.Value.Date;
            // Only the first event type selects the cache branch, while the two event queries
            // below filter on every id in the list.
            String eventType = getAllMarketsReq.eventTypeIds[0].ToString();
            // The UK exchange maps to cache key "1" and any other exchange to "2".
            String Exch = Exchange == BettingExchangeType.UK ? "1" : "2";

            List<EventResult> inPlayEvents = findInPlayEvents(getAllMarketsReq);
            List<EventResult> onNowEvents = findOnNowEvents(getAllMarketsReq);

            // The loop is strict and toDate is already cut to midnight, so its day is left out:
            // from Monday 15:00 to Wednesday 09:00 collects Monday and Tuesday, and two bounds on
            // the same day collect nothing.
            while (fromDate < toDate)
            {
                // Only the day is tested with ContainsKey; a day with no cached markets is
                // skipped.
                if (LeftHandMarketTask.Instance.MarketDataByExchangeEventTypeDate[Exch][eventType].ContainsKey(fromDate))
                {
                    marketDataList.AddRange(LeftHandMarketTask.Instance.MarketDataByExchangeEventTypeDate[Exch][eventType][fromDate]);
                }
                fromDate = fromDate.AddDays(1);
            }
            string marketData = getMarketData(marketDataList, inPlayEvents, onNowEvents);

            // The catalogue result stays empty and is built only so ExchangeHeader can produce the
            // response header.
            ListMarketCatalogueResult resp = new ListMarketCatalogueResult();

            resp.Result = new List<MarketCatalogue>();

            return new GetAllMarketsResp()
            {
                errorCode = GetAllMarketsErrorEnum.OK,
                header = ExchangeHeader(resp),
                marketData = marketData
            };
        }

        /// <summary>
        /// Asks for events with TurnInPlayEnabled set; the ids returned decide the final Y/N field
        /// of each record.
        /// </summary>
        private List<EventResult> findInPlayEvents(GetAllMarketsReq getAllMarketsReq)
        {
            ListEventsRequest req = new ListEventsRequest();
            ListEvents listEvents = new ListEvents();
            listEvents.filter = new MarketFilter();
            listEvents.filter.TurnInPlayEnabled = true;
            if (getAllMarketsReq.eventTypeIds != null)
            {
                listEvents.filter.EventTypeIds = new List<string>();
                foreach (long l in getAllMarketsReq.eventTypeIds)
                {
                    listEvents.filter.EventTypeIds.Add(l.ToString());
                }
            }
            // Either bound alone is enough to send a range, and the other side goes through as
            // null; unlike Execute, the original times are sent without cutting them to midnight.
            if (getAllMarketsReq.fromDate != null || getAllMarketsReq.toDate != null)
            {
                listEvents.filter.MarketStartTime = new TimeRange();
                listEvents.filter.MarketStartTime.From = getAllMarketsReq.fromDate;
                listEvents.filter.MarketStartTime.To = getAllMarketsReq.toDate;
            }
            listEvents.Locale = getAllMarketsReq.locale;
            req.Params = listEvents;
            return ApiNg.MakeCall<ListEventsResult>(req).Result;
        }

        /// <summary>
        /// Same query as findInPlayEvents but with InPlayOnly, so it returns events running now;
        /// these set the ninth field to 1 or 0.
        /// </summary>
        private List<EventResult> findOnNowEvents(GetAllMarketsReq getAllMarketsReq)
        {
            ListEventsRequest req = new ListEventsRequest();
            ListEvents listEvents = new ListEvents();
            listEvents.filter = new MarketFilter();
            listEvents.filter.InPlayOnly = true;
            if (getAllMarketsReq.eventTypeIds != null)
            {
                listEvents.filter.EventTypeIds = new List<string>();
                foreach (long l in getAllMarketsReq.eventTypeIds)
                {
                    listEvents.filter.EventTypeIds.Add(l.ToString());
                }
            }
            if (getAllMarketsReq.fromDate != null || getAllMarketsReq.toDate != null)
            {
                listEvents.filter.MarketStartTime = new TimeRange();
                listEvents.filter.MarketStartTime.From = getAllMarketsReq.fromDate;
                listEvents.filter.MarketStartTime.To = getAllMarketsReq.toDate;
            }
            listEvents.Locale = getAllMarketsReq.locale;
            req.Params = listEvents;
            return ApiNg.MakeCall<ListEventsResult>(req).Result;
        }

        /// <summary>
        /// Each record starts with ":" and holds 17 fields joined by "~", and records are appended
        /// back to back, so the colon is what separates one market from the next.
        /// </summary>
        private string getMarketData(List<LeftHandMarketTask.MarketData> marketDataList, List<EventResult> inPlayEvents, List<EventResult> onNowEvents)
        {
            int baseCapacity = 300;
            string fieldSeparator = "~";
            // Capacity is reserved at 300 characters per market so the builder rarely has to grow.
            StringBuilder sb = new StringBuilder(marketDataList.Count * baseCapacity);
            foreach (LeftHandMarketTask.MarketData marketData in marketDataList)
            {

                // Both flags come from linear scans, matching the cached market's eventId against
                // each returned event id.
                bool onNow = onNowEvents.Exists(p => p.Event.Id == marketData.eventId);
                bool inPlay = inPlayEvents.Exists(p => p.Event.Id == marketData.eventId);

                StringBuilder buf = new StringBuilder(":", baseCapacity);
                buf.Append(marketData.marketIdNoExchange);
                buf.Append(fieldSeparator);
                buf.Append(marketData.marketName);
                buf.Append(fieldSeparator);
                buf.Append(marketData.marketType);
                buf.Append(fieldSeparator);
                buf.Append(marketData.marketTypeNG);
                buf.Append(fieldSeparator);
                buf.Append(marketData.marketStatus);
                buf.Append(fieldSeparator);
                // Start time goes out as milliseconds since the Unix epoch in UTC, so a start one
                // second after the epoch is written as 1000.
                buf.Append((long)(marketData.marketStartTime.ToUniversalTime() 
                    - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
                buf.Append(fieldSeparator);
                buf.Append(marketData.menuPath);
                buf.Append(fieldSeparator);
                buf.Append(marketData.eventHierarchy);
                buf.Append(fieldSeparator);
                buf.Append(onNow ? "1" : "0");
                buf.Append(fieldSeparator);
                buf.Append(marketData.exchangeId);
                buf.Append(fieldSeparator);
                buf.Append(marketData.countryCode);
                buf.Append(fieldSeparator);
                // The twelfth, fifteenth and sixteenth fields are written as the same fixed values
                // for every market.
                buf.Append("0");
                buf.Append(fieldSeparator);
                buf.Append(marketData.numberofRunners);
                buf.Append(fieldSeparator);
                buf.Append(marketData.numberofWinners);
                buf.Append(fieldSeparator);
                buf.Append("0");
                buf.Append(fieldSeparator);
                buf.Append("Y");
                buf.Append(fieldSeparator);
                // This last flag uses Y/N, while the on-now flag earlier uses 1/0.
                buf.Append(inPlay ? "Y" : "N");

                sb.Append(buf.ToString());
            }
            return sb.ToString();
        }
    }
}
