/*
 * Serves a Betfair-style sports browsing and pricing API from a shared dictionary of TxOdds match
 * snapshots, and also flattens those snapshots into price lists per bookmaker. Browsing goes down
 * four levels: GetEventTypes lists sports, and GetEvents returns main groups, groups, matches or
 * market summaries depending on which snapshot id the requested parent id equals. GetMarket and
 * getMarketPricesCompressed then answer for one market. Market ids are built by joining a match's
 * event id with a suffix from IMappings, and each lookup rebuilds ids the same way to find the
 * snapshot market key again. getTxPrices fills the data that getBookiesLastSeen returns, and
 * getBookieList caches its first result.
 */
using BetfairAPI.MarketMapper;
using BetfairAPI.TxOdds.Cache;
using BetfairAPI.TxOdds.Requesters;
using BetfairAPI.TxOdds.TxTypes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CH_Event = BetfairAPI.Betfair.Sports.Global.BFEvent;
using CH_EventType = BetfairAPI.Betfair.Sports.Global.EventType;
using CH_Market = BetfairAPI.Betfair.Sports.Exchange.Market;
using CH_MarketSummary = BetfairAPI.Betfair.Sports.Global.MarketSummary;

namespace BetfairAPI.TxOdds.Client
{
    /// <summary>
    /// No method here adds or removes entries in the snapshot dictionary. What each call returns
    /// depends on whatever that shared dictionary holds at the moment of the call.
    /// </summary>
    public class HierarchyManager : IHierarchManager
    {
        /// <summary>
        /// Match snapshots, keyed by the match id that IMappings.txMarketIdToMatchId gives for a
        /// market id. The lookup methods treat a null dictionary as having no data.
        /// </summary>
        private ConcurrentDictionary<long, MatchSnap> _snap;
        /// <summary>
        /// Converts between market keys, odds type codes, market id suffixes and match ids. Every
        /// market id built or resolved in this class goes through it.
        /// </summary>
        private IMappings _mappings;
        private OddsTypeRequester oddsTypeRequester = new OddsTypeRequester();

        /// <summary>
        /// Used only by GetEvents, to name main groups and to strip the main group name from group
        /// names. A null result from it drops that event from the response.
        /// </summary>
        private MainGroupRequester _mainGroupRequester;
        /// <summary>
        /// Distinct bookmaker names, filled by getBookieList on its first call made while the
        /// snapshot is non-null, then reused.
        /// </summary>
        private List<string> _bookieList;
        /// <summary>
        /// Latest LastSeen time for each bookmaker. getTxPrices rebuilds it on every call, and
        /// getBookiesLastSeen returns it.
        /// </summary>
        private Dictionary<string, DateTime> _bookiesLastSeen;

        /// <summary>
        /// Keeps references to the arguments rather than copies, so later changes to the snapshot
        /// dictionary are visible to every method.
        /// </summary>
        public HierarchyManager(ConcurrentDictionary<long, MatchSnap> snap, IMappings mappings, MainGroupRequester mainGroupRequester)
        {
            this._snap = snap;
            this._mappings = mappings;
            this._mainGroupRequester = mainGroupRequester;
        }

        /// <summary>
        /// Returns one event type for each distinct SportId found in the snapshots, named from the
        /// TxOdds sports list and always given exchange id 1. The sessionToken is echoed back from
        /// the request header.
        /// </summary>
        public Betfair.Sports.Global.GetEventTypesResp GetEventTypes(Betfair.Sports.Global.GetEventTypesReq GetEventTypesReq)
        {
            Betfair.Sports.Global.GetEventTypesResp resp = new Betfair.Sports.Global.GetEventTypesResp()
            {
                errorCode = Betfair.Sports.Global.GetEventsErrorEnum.OK,
                minorErrorCode = ""
            };

            resp.header = new Betfair.Sports.Global.APIResponseHeader()
            {
                errorCode = Betfair.Sports.Global.APIErrorEnum.OK,
                minorErrorCode = "",
                sessionToken = GetEventTypesReq.header.sessionToken,
                timestamp = DateTime.Now.ToUniversalTime(),
            };

            List<CH_EventType> eventTypes = new List<CH_EventType>();
            try
            {
                if (_snap != null)
                {
                    // The sports list is fetched once per call, before the loop, and every
                    // snapshot's sport is looked up in that one list.
                    TxSports txSports = ((ISportRequester)new SportRequester()).getSports();
                    foreach (KeyValuePair<long, MatchSnap> item in _snap)
                    {
                        //eventTypes
                        MatchSnap matchSnap = item.Value;
                        // Removes duplicate sports by id. For example, three snapshots with
                        // SportId 1 and one with SportId 2 give two event types.
                        CH_EventType bfSportType = eventTypes.Find(p => p.id == matchSnap.SportId);
                        if (bfSportType == null)
                        {
                            // If a sport id is not in the fetched list, txSport is null and the
                            // assignment below throws. That sends the whole call into the catch
                            // block.
                            TxSport txSport = txSports.Sports.Find(sp => sp.Id == matchSnap.SportId);
                            bfSportType = new CH_EventType();
                            bfSportType.id = txSport.Id;
                            bfSportType.name = txSport.Name;
                            bfSportType.exchangeId = 1;
                            eventTypes.Add(bfSportType);
                        }
                    }

                    // Set only when the loop finishes. Any exception leaves eventTypeItems unset
                    // and the header reports an internal error.
                    resp.eventTypeItems = eventTypes.ToArray();
                }
            }
            catch (Exception ex)
            {
                // Only the header error changes here. The body errorCode stays OK.
                resp.header.errorCode = Betfair.Sports.Global.APIErrorEnum.INTERNAL_ERROR;
            }

            return resp;
        }

        /// <summary>
        /// Picks the level of the hierarchy from the request. Only snapshots whose SportId equals
        /// eventTypeID are considered, and eventParentId is then compared with SportId, MGroupId,
        /// GroupId and EventId in that order.
        /// </summary>
        public Betfair.Sports.Global.GetEventsResp GetEvents(Betfair.Sports.Global.GetEventsReq GetEventsReq)
        {
            Betfair.Sports.Global.GetEventsResp resp = new Betfair.Sports.Global.GetEventsResp()
            {
                errorCode = Betfair.Sports.Global.GetEventsErrorEnum.OK,
                eventParentId = GetEventsReq.eventParentId,
                minorErrorCode = "",
            };

            resp.header = new Betfair.Sports.Global.APIResponseHeader()
            {
                errorCode = Betfair.Sports.Global.APIErrorEnum.OK,
                minorErrorCode = "",
                sessionToken = GetEventsReq.header.sessionToken,
                timestamp = DateTime.Now
            };

            List<CH_Event> events = new List<CH_Event>();
            List<CH_MarketSummary> marketSummaries = new List<CH_MarketSummary>();
            try
            {
                if (_snap != null)
                {
                    foreach (MatchSnap matchSnap in _snap.Values)
                    {
                        // Snapshots of other sports are skipped whatever the parent id is.
                        if (matchSnap.SportId == GetEventsReq.eventTypeID)
                        {
                            //eventParentId == sportID
                            //events are mainGroups
                            if (matchSnap.SportId == GetEventsReq.eventParentId)
                            {
                                // Duplicates are checked before the requester call. A main group
                                // whose lookup returns null is not added, so it is looked up again
                                // for each later snapshot that has the same MGroupId.
                                if (!events.Exists(p => p.eventId == matchSnap.MGroupId))
                                {
                                    TxMainGroup txMainGroup = _mainGroupRequester.getTxMainGroup((long)matchSnap.MGroupId);
                                    if (txMainGroup != null)
                                    {
                                        CH_Event ev = new CH_Event();
                                        ev.eventId = matchSnap.MGroupId;
                                        ev.eventName = txMainGroup.Name;
                                        ev.eventTypeId = matchSnap.SportId;
                                        ev.orderIndex = 0;
                                        events.Add(ev);
                                    }
                                }
                            }
                            //subParnetEvent == MGroupId
                            //events are Groups
                            else if (matchSnap.MGroupId == GetEventsReq.eventParentId)
                            {
                                if (!events.Exists(p => p.eventId == matchSnap.GroupId))
                                {
                                    // The main group is fetched here only so its name can be
                                    // removed from the group's display name.
                                    TxMainGroup txMainGroup = _mainGroupRequester.getTxMainGroup((long)matchSnap.MGroupId);
                                    if (txMainGroup != null)
                                    {
                                        CH_Event ev = new CH_Event();
                                        ev.eventId = matchSnap.GroupId;
                                        // Example: group "Spain Primera" under main group "Spain"
                                        // becomes "Primera". Replace removes every occurrence of
                                        // the name, not just a leading one.
                                        ev.eventName = matchSnap.Group.Replace(txMainGroup.Name, "").Trim();
                                        ev.eventTypeId = matchSnap.SportId;
                                        ev.orderIndex = 0;
                                        events.Add(ev);
                                    }
                                }
                            }
                            //subParnetEvent == GroupId
                            //events are Matches
                            else if (matchSnap.GroupId == GetEventsReq.eventParentId)
                            {
                                // One event per distinct EventId, named "Home v Away".
                                if (!events.Exists(p => p.eventId == matchSnap.EventId))
                                {
                                    CH_Event ev = new CH_Event();
                                    ev.eventId = matchSnap.EventId;
                                    ev.eventName = string.Format("{0} v {1}", matchSnap.Home, matchSnap.Away);
                                    ev.eventTypeId = matchSnap.SportId;
                                    ev.orderIndex = 0;
                                    // Golf pairings are shown with slashes. For example, "A & B v
                                    // C & D" becomes "A/B v C/D".
                                    if (ev.eventTypeId == (int)Sports.SportTypeID.Golf && ev.eventName.Contains(" & "))
                                    {
                                        ev.eventName = ev.eventName.Replace(" & ", "/");
                                    }
                                    events.Add(ev);
                                }
                            }
                            //subParnetEvent == EventId
                            //events are MarketSummaries
                            else if (matchSnap.EventId == GetEventsReq.eventParentId)
                            {
                                // At the match level, each market key of the snapshot becomes one
                                // market summary.
                                foreach (string key in matchSnap.MarketKeys)
                                {
                                    // The mapped odds type is a string parsed to a number. A
                                    // non-numeric value throws, which leaves both result arrays
                                    // null. Keys whose odds type matches none of the five cases
                                    // add nothing.
                                    long oddsType = long.Parse(_mappings.oddsTypeByKey(key));
                                    switch ((Sports.SportsBet)oddsType)
                                    {
                                        case Sports.SportsBet.Spread:
                                            marketSummaries.Add(GetMarketSummary_Spread(matchSnap, key));
                                            break;
                                        case Sports.SportsBet.MoneyLine:
                                            marketSummaries.Add(GetMarketSummary_MoneyLine(matchSnap, key));
                                            break;
                                        case Sports.SportsBet.ThreeWay:
                                            marketSummaries.Add(GetMarketSummary_ThreeWay(matchSnap, key));
                                            break;
                                        case Sports.SportsBet.Totals:
                                            marketSummaries.Add(GetMarketSummary_Totals(matchSnap, key));
                                            break;
                                        case Sports.SportsBet.AH:
                                            marketSummaries.Add(GetMarketSummary_AH(matchSnap, key));
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    // These are assigned only after the loop finishes. When no snapshot matches,
                    // both arrays are empty but not null, so the response stays OK.
                    resp.eventItems = events.ToArray();
                    resp.marketItems = marketSummaries.ToArray();
                }
            }
            catch (Exception ex)
            {
            }

            // Both arrays are null only when the snapshot is null or an exception was swallowed
            // above. Either case is reported as an invalid event id.
            if (resp.eventItems == null && resp.marketItems == null)
            {
                resp.errorCode = Betfair.Sports.Global.GetEventsErrorEnum.INVALID_EVENT_ID;
                resp.header.errorCode = Betfair.Sports.Global.APIErrorEnum.INTERNAL_ERROR;
            }

            return resp;
        }

        /// <summary>
        /// Builds the summary for a points market. Its id is the event id followed by the mapped
        /// suffix. For example, EventId 12345 with suffix "2" gives the string "123452", parsed to
        /// 123452. A suffix with non-digits, or a result too large for a long, throws into
        /// GetEvents' catch.
        /// </summary>
        private CH_MarketSummary GetMarketSummary_Spread(MatchSnap matchSnap, string marketKey)
        {
            string txMarketSuffix = _mappings.getMarketSuffix(marketKey);

            string marketName = "Points";
            // The name takes the second underscore-separated part of the key. For example, key
            // "x_1.5" gives "Points 1.5", and any further parts are ignored.
            if (marketKey.Contains("_"))
            {
                marketName = "Points " + marketKey.Split('_')[1];
            }

            CH_MarketSummary bfMarketSummary = new CH_MarketSummary();
            bfMarketSummary.exchangeId = 1;
            bfMarketSummary.eventParentId = matchSnap.EventId;
            bfMarketSummary.eventTypeId = matchSnap.SportId;
            bfMarketSummary.marketName = marketName;
            bfMarketSummary.marketId = long.Parse(String.Format("{0}{1}", matchSnap.EventId, txMarketSuffix));
            bfMarketSummary.numberOfWinners = 1;
            // All five summary builders set the same exchange id, winner count, market type and
            // start time. They differ only in the market name.
            bfMarketSummary.marketType = Betfair.Sports.Global.MarketTypeEnum.O;
            bfMarketSummary.startTime = matchSnap.StartTime;

            return bfMarketSummary;
        }

        /// <summary>
        /// The key is used only to look up the id suffix. The name is fixed.
        /// </summary>
        private CH_MarketSummary GetMarketSummary_MoneyLine(MatchSnap matchSnap, string marketKey)
        {
            string txMarketSuffix = _mappings.getMarketSuffix(marketKey);

            CH_MarketSummary bfMarketSummary = new CH_MarketSummary();
            bfMarketSummary.exchangeId = 1;
            bfMarketSummary.eventParentId = matchSnap.EventId;
            bfMarketSummary.eventTypeId = matchSnap.SportId;
            bfMarketSummary.marketName = "Money Line";
            bfMarketSummary.marketId = long.Parse(String.Format("{0}{1}", matchSnap.EventId, txMarketSuffix));
            bfMarketSummary.numberOfWinners = 1;
            bfMarketSummary.marketType = Betfair.Sports.Global.MarketTypeEnum.O;
            bfMarketSummary.startTime = matchSnap.StartTime;

            return bfMarketSummary;
        }

        /// <summary>
        /// Same shape as the money line summary, with the fixed name "Three Way".
        /// </summary>
        private CH_MarketSummary GetMarketSummary_ThreeWay(MatchSnap matchSnap, string marketKey)
        {
            string txMarketSuffix = _mappings.getMarketSuffix(marketKey);

            CH_MarketSummary bfMarketSummary = new CH_MarketSummary();
            bfMarketSummary.exchangeId = 1;
            bfMarketSummary.eventParentId = matchSnap.EventId;
            bfMarketSummary.eventTypeId = matchSnap.SportId;
            bfMarketSummary.marketName = "Three Way";
            bfMarketSummary.marketId = long.Parse(String.Format("{0}{1}", matchSnap.EventId, txMarketSuffix));
            bfMarketSummary.numberOfWinners = 1;
            bfMarketSummary.marketType = Betfair.Sports.Global.MarketTypeEnum.O;
            bfMarketSummary.startTime = matchSnap.StartTime;

            return bfMarketSummary;
        }

        /// <summary>
        /// Same as the points summary with an "Over/Under" name. For example, key "x_2.5" gives
        /// "Over/Under 2.5".
        /// </summary>
        private CH_MarketSummary GetMarketSummary_Totals(MatchSnap matchSnap, string marketKey)
        {
            string txMarketSuffix = _mappings.getMarketSuffix(marketKey);

            string marketName = "Over/Under";
            if (marketKey.Contains("_"))
            {
                marketName = "Over/Under " + marketKey.Split('_')[1];
            }

            CH_MarketSummary bfMarketSummary = new CH_MarketSummary();
            bfMarketSummary.exchangeId = 1;
            bfMarketSummary.eventParentId = matchSnap.EventId;
            bfMarketSummary.eventTypeId = matchSnap.SportId;
            bfMarketSummary.marketName = marketName;
            bfMarketSummary.marketId = long.Parse(String.Format("{0}{1}", matchSnap.EventId, txMarketSuffix));
            bfMarketSummary.numberOfWinners = 1;
            bfMarketSummary.marketType = Betfair.Sports.Global.MarketTypeEnum.O;
            bfMarketSummary.startTime = matchSnap.StartTime;

            return bfMarketSummary;
        }

        /// <summary>
        /// Same as the points summary with an "Asian Handicap" name, again taking the line from the
        /// second part of the key.
        /// </summary>
        private CH_MarketSummary GetMarketSummary_AH(MatchSnap matchSnap, string marketKey)
        {
            string txMarketSuffix = _mappings.getMarketSuffix(marketKey);

            string marketName = "Asian Handicap";
            if (marketKey.Contains("_"))
            {
                marketName = "Asian Handicap " + marketKey.Split('_')[1];
            }

            CH_MarketSummary bfMarketSummary = new CH_MarketSummary();
            bfMarketSummary.exchangeId = 1;
            bfMarketSummary.eventParentId = matchSnap.EventId;
            bfMarketSummary.eventTypeId = matchSnap.SportId;
            bfMarketSummary.marketName = marketName;
            bfMarketSummary.marketId = long.Parse(String.Format("{0}{1}", matchSnap.EventId, txMarketSuffix));
            bfMarketSummary.numberOfWinners = 1;
            bfMarketSummary.marketType = Betfair.Sports.Global.MarketTypeEnum.O;
            bfMarketSummary.startTime = matchSnap.StartTime;

            return bfMarketSummary;
        }

        /// <summary>
        /// Returns a display name for one of the five odds type codes, or an empty string for any
        /// other code. Totals is named "Totals" here, while the summaries and markets use
        /// "Over/Under".
        /// </summary>
        string getOddsTypeName(long oddsType)
        {
            switch ((Sports.SportsBet)oddsType)
            {
                case Sports.SportsBet.ThreeWay: return "Three Way";
                case Sports.SportsBet.MoneyLine: return "Money Line";
                case Sports.SportsBet.Spread: return "Points";
                case Sports.SportsBet.Totals: return "Totals";
                case Sports.SportsBet.AH: return "Asian Handicap";
            }

            return "";
        }

        /// <summary>
        /// Finds one market's definition. The requested market id is resolved to a match, then the
        /// id of each of that match's market keys is rebuilt and compared with the request. The
        /// first match dispatches on odds type and returns from inside the try.
        /// </summary>
        public Betfair.Sports.Exchange.GetMarketResp GetMarket(Betfair.Sports.Exchange.GetMarketReq GetMarketReq)
        {
            Betfair.Sports.Exchange.GetMarketResp resp = new Betfair.Sports.Exchange.GetMarketResp()
            {
                errorCode = Betfair.Sports.Exchange.GetMarketErrorEnum.OK,
                minorErrorCode = ""
            };

            resp.header = new Betfair.Sports.Exchange.APIResponseHeader()
            {
                errorCode = Betfair.Sports.Exchange.APIErrorEnum.OK,
                minorErrorCode = "",
            };

            // This call sits outside the try block, so an exception from it reaches the caller
            // instead of becoming an error code.
            long matchId = _mappings.txMarketIdToMatchId(GetMarketReq.marketId);

            try
            {
                if (_snap != null)
                {
                    if (_snap.ContainsKey(matchId))
                    {
                        MatchSnap matchSnap = _snap[matchId];
                        foreach (string key in matchSnap.MarketKeys)
                        {
                            // The id is built the same way as in the GetMarketSummary_ methods.
                            // The two must stay in step, or ids listed by GetEvents can no longer
                            // be found here.
                            long marketId = long.Parse(String.Format("{0}{1}", matchSnap.EventId, _mappings.getMarketSuffix(key)));
                            if (marketId == GetMarketReq.marketId)
                            {
                                long oddsType = long.Parse(_mappings.oddsTypeByKey(key));
                                // An odds type outside the five cases falls out of the switch, and
                                // the loop moves on to the next key.
                                switch ((Sports.SportsBet)oddsType)
                                {
                                    case Sports.SportsBet.Spread:
                                        resp.market = GetMarket_Spread(matchSnap, marketId, key);
                                        return resp;
                                    case Sports.SportsBet.MoneyLine:
                                        resp.market = GetMarket_MoneyLine(matchSnap, marketId, key);
                                        return resp;
                                    case Sports.SportsBet.ThreeWay:
                                        resp.market = GetMarket_ThreeWay(matchSnap, marketId, key);
                                        return resp;
                                    case Sports.SportsBet.Totals:
                                        resp.market = GetMarket_Totals(matchSnap, marketId, key);
                                        return resp;
                                    case Sports.SportsBet.AH:
                                        resp.market = GetMarket_AH(matchSnap, marketId, key);
                                        return resp;
                                }

                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {

            }

            // The market stays null when the snapshot is null, the match is missing, no key
            // rebuilds to the requested id, the odds type is unsupported, or an exception was
            // swallowed.
            if (resp.market == null)
            {
                resp.errorCode = Betfair.Sports.Exchange.GetMarketErrorEnum.INVALID_MARKET;
                resp.header.errorCode = Betfair.Sports.Exchange.APIErrorEnum.INTERNAL_ERROR;
            }

            return resp;
        }

        /// <summary>
        /// Points market with a home and an away runner. With key "x_3.5" the runners are "Home
        /// +3.5" and "Away -3.5" and the description is "Points 3.5". Without an underscore, the
        /// plain team names and "Points" are used.
        /// </summary>
        private CH_Market GetMarket_Spread(MatchSnap matchSnap, long marketId, string marketKey)
        {
            string homeName = matchSnap.Home;
            string awayName = matchSnap.Away;
            string description = "Points";
            if (marketKey.Contains("_"))
            {
                string handicap = marketKey.Split('_')[1];
                homeName = matchSnap.Home + " +" + handicap;
                awayName = matchSnap.Away + " -" + handicap;
                description = "Points " + handicap;
            }

            CH_Market bfMarket = new CH_Market()
            {
                numberOfWinners = 1,
                marketDescription = description,
                marketId = marketId,
                marketTime = matchSnap.StartTime,
                parentEventId = matchSnap.EventId
            };

            List<Betfair.Sports.Exchange.Runner> runners = new List<Betfair.Sports.Exchange.Runner>();
            runners.Add(new Betfair.Sports.Exchange.Runner() { name = homeName, selectionId = 1 });
            // Selection ids 1 and 2 are the runner ids that marketPrices_Spread gives to prices O1
            // and O2.
            runners.Add(new Betfair.Sports.Exchange.Runner() { name = awayName, selectionId = 2 });
            bfMarket.runners = runners.ToArray();

            return bfMarket;
        }

        private CH_Market GetMarket_MoneyLine(MatchSnap matchSnap, long marketId, string marketKey)
        {
            CH_Market bfMarket = new CH_Market()
            {
                numberOfWinners = 1,
                marketDescription = "Money Line",
                marketId = marketId,
                marketTime = matchSnap.StartTime,
                parentEventId = matchSnap.EventId
            };

            List<Betfair.Sports.Exchange.Runner> runners = new List<Betfair.Sports.Exchange.Runner>();
            // The two runners use selection ids 1 and 3, the same ids as home and away in the
            // three-way market. This matches the runner ids used by getRunners_MoneyLine and
            // marketPrices_MoneyLine. Golf names have " & " replaced by "/", as in GetEvents.
            if (matchSnap.SportId == (int)Sports.SportTypeID.Golf)
            {
                runners.Add(new Betfair.Sports.Exchange.Runner() { name = matchSnap.Home.Replace(" & ", "/"), selectionId = 1 });
                runners.Add(new Betfair.Sports.Exchange.Runner() { name = matchSnap.Away.Replace(" & ", "/"), selectionId = 3 });
            }
            else
            {
                runners.Add(new Betfair.Sports.Exchange.Runner() { name = matchSnap.Home, selectionId = 1 });
                runners.Add(new Betfair.Sports.Exchange.Runner() { name = matchSnap.Away, selectionId = 3 });
            }
            bfMarket.runners = runners.ToArray();

            return bfMarket;
        }

        private CH_Market GetMarket_ThreeWay(MatchSnap matchSnap, long marketId, string marketKey)
        {
            CH_Market bfMarket = new CH_Market()
            {
                numberOfWinners = 1,
                marketDescription = "Three Way",
                marketId = marketId,
                marketTime = matchSnap.StartTime,
                parentEventId = matchSnap.EventId
            };

            // Home, draw and away take selection ids 1, 2 and 3. These line up with prices O1, O2
            // and O3 in marketPrices_ThreeWay.
            List<Betfair.Sports.Exchange.Runner> runners = new List<Betfair.Sports.Exchange.Runner>();
            if (matchSnap.SportId == (int)Sports.SportTypeID.Golf)
            {
                runners.Add(new Betfair.Sports.Exchange.Runner() { name = matchSnap.Home.Replace(" & ", "/"), selectionId = 1 });
                runners.Add(new Betfair.Sports.Exchange.Runner() { name = "Draw", selectionId = 2 });
                runners.Add(new Betfair.Sports.Exchange.Runner() { name = matchSnap.Away.Replace(" & ", "/"), selectionId = 3 });
            }
            else
            {
                runners.Add(new Betfair.Sports.Exchange.Runner() { name = matchSnap.Home, selectionId = 1 });
                runners.Add(new Betfair.Sports.Exchange.Runner() { name = "Draw", selectionId = 2 });
                runners.Add(new Betfair.Sports.Exchange.Runner() { name = matchSnap.Away, selectionId = 3 });
            }
            bfMarket.runners = runners.ToArray();

            return bfMarket;
        }

        /// <summary>
        /// The description takes the line from the key, as in the totals summary. Over and Under
        /// are runners 1 and 2, matching O1 and O2 in marketPrices_Totals.
        /// </summary>
        private CH_Market GetMarket_Totals(MatchSnap matchSnap, long marketId, string marketKey)
        {
            string description = "Over/Under";
            if (marketKey.Contains("_"))
            {
                description = "Over/Under " + marketKey.Split('_')[1];
            }

            CH_Market bfMarket = new CH_Market()
            {
                numberOfWinners = 1,
                marketDescription = description,
                marketId = marketId,
                marketTime = matchSnap.StartTime,
                parentEventId = matchSnap.EventId
            };

            List<Betfair.Sports.Exchange.Runner> runners = new List<Betfair.Sports.Exchange.Runner>();
            runners.Add(new Betfair.Sports.Exchange.Runner() { name = "Over", selectionId = 1 });
            runners.Add(new Betfair.Sports.Exchange.Runner() { name = "Under", selectionId = 2 });
            bfMarket.runners = runners.ToArray();

            return bfMarket;
        }

        /// <summary>
        /// The description carries no handicap, and the runners are the literal names "Home" and
        /// "Away". The handicap value is attached to the prices by marketPrices_AH instead.
        /// </summary>
        private CH_Market GetMarket_AH(MatchSnap matchSnap, long marketId, string marketKey)
        {
            CH_Market bfMarket = new CH_Market()
            {
                numberOfWinners = 1,
                marketDescription = "Asian Handicap",
                marketId = marketId,
                marketTime = matchSnap.StartTime,
                parentEventId = matchSnap.EventId
            };

            List<Betfair.Sports.Exchange.Runner> runners = new List<Betfair.Sports.Exchange.Runner>();
            runners.Add(new Betfair.Sports.Exchange.Runner() { name = "Home", selectionId = 1 });
            runners.Add(new Betfair.Sports.Exchange.Runner() { name = "Away", selectionId = 2 });
            bfMarket.runners = runners.ToArray();

            return bfMarket;
        }


        /// <summary>
        /// Returns a compressed price string for one market. The market is found the same way as in
        /// GetMarket. The string holds fixed header fields followed by runner segments chosen by
        /// odds type, and only the market id and handicap come from request or key data.
        /// </summary>
        public Betfair.Sports.Exchange.GetMarketPricesCompressedResp getMarketPricesCompressed(Betfair.Sports.Exchange.GetMarketPricesCompressedReq GetMarketPricesCompressedReq)
        {
            Betfair.Sports.Exchange.GetMarketPricesCompressedResp resp = new Betfair.Sports.Exchange.GetMarketPricesCompressedResp()
            {
                errorCode = Betfair.Sports.Exchange.GetMarketPricesErrorEnum.OK,
                minorErrorCode = ""
            };

            resp.header = new Betfair.Sports.Exchange.APIResponseHeader()
            {
                errorCode = Betfair.Sports.Exchange.APIErrorEnum.OK,
                minorErrorCode = "",
                sessionToken = GetMarketPricesCompressedReq.header.sessionToken
            };

            // Resolved outside the try block, as in GetMarket, so exceptions from the mapping
            // reach the caller.
            long matchId = _mappings.txMarketIdToMatchId(GetMarketPricesCompressedReq.marketId);

            try
            {
                if (_snap != null)
                {
                    if (_snap.ContainsKey(matchId))
                    {
                        MatchSnap matchSnap = _snap[matchId];
                        foreach (string key in matchSnap.MarketKeys)
                        {
                            long marketId = long.Parse(String.Format("{0}{1}", matchSnap.EventId, _mappings.getMarketSuffix(key)));

                            if (marketId == GetMarketPricesCompressedReq.marketId)
                            {
                                long oddsType = long.Parse(_mappings.oddsTypeByKey(key));

                                // The string starts with the requested market id. Fixed values
                                // follow, separated by '~', and the status field is the enum name
                                // of MarketStatusEnum.ACTIVE.
                                StringBuilder marketPrices = new StringBuilder(GetMarketPricesCompressedReq.marketId.ToString());
                                marketPrices.Append("~GBP~");
                                marketPrices.Append(Enum.GetName(typeof(MarketStatusEnum), MarketStatusEnum.ACTIVE) + "~");
                                marketPrices.Append("0~");
                                marketPrices.Append("1~");
                                marketPrices.Append("~");
                                marketPrices.Append("true~");
                                marketPrices.Append("1.0~");
                                marketPrices.Append("0~");
                                marketPrices.Append("~");
                                marketPrices.Append("N~");

                                // Asian handicap and any other type not listed fall to the default
                                // case and get the three-runner block.
                                switch ((Sports.SportsBet)oddsType)
                                {
                                    case Sports.SportsBet.Spread:
                                        marketPrices.Append(getRunners_Spread(key));
                                        break;
                                    case Sports.SportsBet.MoneyLine:
                                        marketPrices.Append(getRunners_MoneyLine());
                                        break;
                                    case Sports.SportsBet.ThreeWay:
                                        marketPrices.Append(getRunners_ThreeWay());
                                        break;
                                    case Sports.SportsBet.Totals:
                                        marketPrices.Append(getRunners_Totals(key));
                                        break;
                                    default:
                                        marketPrices.Append(getRunners_ThreeWay());
                                        break;
                                }

                                resp.marketPrices = marketPrices.ToString();
                                // Stops at the first key whose rebuilt id equals the request. Any
                                // later keys are not examined.
                                break;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {

            }

            // Null here means no key matched, the snapshot or match was missing, or an exception
            // was swallowed. Each of these is reported as an invalid market.
            if (resp.marketPrices == null)
            {
                resp.errorCode = Betfair.Sports.Exchange.GetMarketPricesErrorEnum.INVALID_MARKET;
                resp.header.errorCode = Betfair.Sports.Exchange.APIErrorEnum.INTERNAL_ERROR;
            }

            return resp;
        }

        /// <summary>
        /// Returns three runner segments, each starting with ':', with runner ids 1, 2 and 3. Only
        /// the first segment takes the handicap. For example, key "x_-1.5" puts "-1.5" there, a key
        /// without an underscore puts "0", and the other two segments always have 0.
        /// </summary>
        string getRunners_Spread(string marketKey)
        {
            string handicap = "0";
            if (marketKey.Contains("_"))
            {
                handicap = marketKey.Split('_')[1];
            }
            return string.Format(":1~1~0~0.0~{0}~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~:2~1~0~0.0~0~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~:3~1~0~0.0~0~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~", handicap);
        }

        /// <summary>
        /// Two fixed runner segments, with ids 1 and 3 to match the money line runners.
        /// </summary>
        string getRunners_MoneyLine()
        {
            return ":1~1~0~0.0~0~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~:3~1~0~0.0~0~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~";
        }

        /// <summary>
        /// Three fixed runner segments, with ids 1, 2 and 3. The same block is used as the default
        /// for other odds types.
        /// </summary>
        string getRunners_ThreeWay()
        {
            return ":1~1~0~0.0~0~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~:2~1~0~0.0~0~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~:3~1~0~0.0~0~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~";
        }

        /// <summary>
        /// Built the same way as getRunners_Spread: the line from the key goes into the first
        /// segment only.
        /// </summary>
        string getRunners_Totals(string marketKey)
        {
            string handicap = "0";
            if (marketKey.Contains("_"))
            {
                handicap = marketKey.Split('_')[1];
            }
            return string.Format(":1~1~0~0.0~{0}~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~:2~1~0~0.0~0~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~:3~1~0~0.0~0~0.0~false~~~~|2.00~1.00~L~1~|2.10~1.00~B~1~", handicap);
        }

        /// <summary>
        /// Returns the dictionary built by the most recent getTxPrices call, and null before the
        /// first one. Each getTxPrices call replaces the instance instead of changing it, so a
        /// reference obtained earlier keeps the older values.
        /// </summary>
        public Dictionary<string, DateTime> getBookiesLastSeen()
        {
            return _bookiesLastSeen;
        }

        /// <summary>
        /// Flattens every snapshot into lists of market prices keyed by bookmaker name. It records
        /// each bookmaker's latest LastSeen time along the way.
        /// </summary>
        public Dictionary<string, List<MarketPrices>> getTxPrices()
        {
            // A new dictionary each call, so bookmakers no longer found in any snapshot drop out
            // of the last-seen data.
            _bookiesLastSeen = new Dictionary<string, DateTime>();
            Dictionary<string, List<MarketPrices>> txPrices = new Dictionary<string, List<MarketPrices>>();

            //check if snap has been initilaised
            if (this._snap != null)
            {
                foreach (MatchSnap matchSnap in this._snap.Values)
                {
                    foreach (BookieSnap bookieSnap in matchSnap.BookMakers)
                    {
                        if (_bookiesLastSeen.ContainsKey(bookieSnap.BookMakerName))
                        {
                            // A negative CompareTo means the stored time is earlier. For example,
                            // stored 10:00 and snapshot 10:05 replace it with 10:05, while a
                            // snapshot at 09:55 leaves 10:00.
                            if (_bookiesLastSeen[bookieSnap.BookMakerName].CompareTo(bookieSnap.LastSeen) < 0)
                            {
                                _bookiesLastSeen[bookieSnap.BookMakerName] = bookieSnap.LastSeen;
                            }
                        }
                        else
                        {
                            _bookiesLastSeen.Add(bookieSnap.BookMakerName, bookieSnap.LastSeen);
                        }

                        // Every bookmaker seen gets a list, even one with no offers, so the result
                        // can hold empty lists.
                        if (!txPrices.ContainsKey(bookieSnap.BookMakerName))
                        {
                            txPrices.Add(bookieSnap.BookMakerName, new List<MarketPrices>());
                        }

                        foreach (OfferSnap os in bookieSnap.Offers)
                        {
                            List<MarketPrices> bookiePrices = txPrices[bookieSnap.BookMakerName];

                            //prevent dublicate markets
                            if (!bookiePrices.Exists(p => p.MarketID == os.ID))
                            {
                                MarketPrices marketPrices = new MarketPrices();
                                marketPrices.MarketID = os.ID;
                                marketPrices.EventID = matchSnap.EventId;

                                // An offer whose odds type matches none of the five cases is still
                                // added, with no runner prices.
                                switch ((Sports.SportsBet)os.OddsType)
                                {
                                    case Sports.SportsBet.AH:
                                        marketPrices_AH(os, marketPrices);
                                        break;
                                    case Sports.SportsBet.MoneyLine:
                                        marketPrices_MoneyLine(os, marketPrices);
                                        break;
                                    case Sports.SportsBet.Spread:
                                        marketPrices_Spread(os, marketPrices);
                                        break;
                                    case Sports.SportsBet.ThreeWay:
                                        marketPrices_ThreeWay(os, marketPrices);
                                        break;
                                    case Sports.SportsBet.Totals:
                                        marketPrices_Totals(os, marketPrices);
                                        break;
                                }

                                bookiePrices.Add(marketPrices);
                            }
                        }
                    }
                }
            }

            return txPrices;
        }

        /// <summary>
        /// Maps O1, O2 and O3 to runners 1, 2 and 3, with one price each and an available stake of
        /// 0.
        /// </summary>
        private void marketPrices_ThreeWay(OfferSnap os, MarketPrices marketPrices)
        {
            RunnerPrices runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 1;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O1, AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);

            runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 2;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O2, AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);

            runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 3;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O3, AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);
        }

        /// <summary>
        /// Maps O1 to runner 1 and O3 to runner 3, matching the money line selection ids. O2 is not
        /// read.
        /// </summary>
        private void marketPrices_MoneyLine(OfferSnap os, MarketPrices marketPrices)
        {
            RunnerPrices runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 1;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O1, AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);

            runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 3;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O3, AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);
        }

        /// <summary>
        /// Maps O1 to runner 1 and O2 to runner 2. No handicap is set on either runner.
        /// </summary>
        private void marketPrices_Spread(OfferSnap os, MarketPrices marketPrices)
        {
            RunnerPrices runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 1;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O1, AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);

            runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 2;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O2 , AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);
        }
        /// <summary>
        /// Maps O1 (Over) to runner 1 and O2 (Under) to runner 2, without a handicap.
        /// </summary>
        private void marketPrices_Totals(OfferSnap os, MarketPrices marketPrices)
        {
            RunnerPrices runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 1;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O1, AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);

            runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 2;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O2, AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);
        }

        /// <summary>
        /// O3 is stored as the same handicap on both runners, with prices O1 and O2. For example,
        /// O1 1.9, O2 2.0 and O3 -0.5 give runner 1 at 1.9 and runner 2 at 2.0, both with handicap
        /// -0.5.
        /// </summary>
        private void marketPrices_AH(OfferSnap os, MarketPrices marketPrices)
        {
            RunnerPrices runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 1;
            runnerPrices.Handicap = (double)os.O3;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O1, AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);

            runnerPrices = new RunnerPrices();
            runnerPrices.RunnerID = 2;
            runnerPrices.Handicap = (double)os.O3;
            runnerPrices.Prices.Add(new RunnerPrice() { Price = (double)os.O2, AvailableStake = 0 });

            marketPrices.RunnerPrices.Add(runnerPrices);
        }

        /// <summary>
        /// Wraps each given event type in a MarketMapper.CH_EventType built with this manager,
        /// keeping the input order. An empty input gives an empty list.
        /// </summary>
        public List<BetfairAPI.MarketMapper.CH_EventType> getCombinedHeirarchy(List<BetfairAPI.MarketMapper.ICH_EventType> other)
        {
            List<BetfairAPI.MarketMapper.CH_EventType> combinedHeirarchy = new List<BetfairAPI.MarketMapper.CH_EventType>();

            foreach (BetfairAPI.MarketMapper.ICH_EventType cH_EventType in other)
            {
                combinedHeirarchy.Add(new BetfairAPI.MarketMapper.CH_EventType(cH_EventType, this));
            }

            return combinedHeirarchy;
        }

        /// <summary>
        /// Finds, for one TxOdds market, the matching offer of each bookmaker in the same match.
        /// Each match becomes a market identifier carrying the bookmaker name.
        /// </summary>
        public List<BetfairAPI.MarketMapper.CH_Market.MarketIdentifier> processMarketIdentifier(BetfairAPI.MarketMapper.IMarketIdentifier txMarketIdentifier)
        {
            List<BetfairAPI.MarketMapper.CH_Market.MarketIdentifier> marketIdentifiers = new List<BetfairAPI.MarketMapper.CH_Market.MarketIdentifier>();

            long txMarketId = txMarketIdentifier.MarketID;
            // The key and the match id both come from the mappings. The offers are then matched by
            // key rather than by id.
            string marketKey = _mappings.txMarketIdToKey(txMarketId);
            long txMatchId = _mappings.txMarketIdToMatchId(txMarketId);

            //check if snap has been initilaised
            if (this._snap != null)
            {
                if (this._snap.ContainsKey(txMatchId))
                {
                    MatchSnap match = this._snap[txMatchId];

                    // get offers that share the same marketKey, one per bookie
                    foreach (BookieSnap bookieSnap in match.BookMakers)
                    {
                        foreach (OfferSnap offerSnap in bookieSnap.Offers)
                        {
                            // An ordinary string comparison. Offers whose MarketKey is null never
                            // match a non-null key.
                            if (marketKey == offerSnap.MarketKey)
                            {
                                BetfairAPI.MarketMapper.CH_Market.MarketIdentifier mI = new BetfairAPI.MarketMapper.CH_Market.MarketIdentifier();
                                mI.Bookmaker =bookieSnap.BookMakerName;
                                // EventID is copied from the input identifier, while MarketID is
                                // the bookmaker's own offer id.
                                mI.EventID = txMarketIdentifier.EventID;
                                mI.MarketID = offerSnap.ID;
                                marketIdentifiers.Add(mI);
                                // Leaves only the inner loop, so each bookmaker gives at most one
                                // identifier: its first matching offer. Bookmakers with no match
                                // give none.
                                break;
                            }
                        }

                    }
                }
            }

            return marketIdentifiers;
        }

        /// <summary>
        /// Builds the list of distinct bookmaker names once, in the order first seen, and returns
        /// the same list on later calls even if the snapshot has changed. It returns null while the
        /// snapshot is null and nothing has been cached.
        /// </summary>
        public List<string> getBookieList()
        {
            if (this._snap != null && this._bookieList == null)
            {
                this._bookieList = new List<string>();
                foreach (MatchSnap matchSnap in this._snap.Values)
                {
                    foreach (BookieSnap bookieSnap in matchSnap.BookMakers)
                    {
                        if(!this._bookieList.Contains(bookieSnap.BookMakerName))
                        {
                            this._bookieList.Add(bookieSnap.BookMakerName);
                        }
                        
                    }

                    
                }
            }

            return this._bookieList;
        }
    }
}
