/*
 * Does the same cache loading as a blocking worker. InitImage runs the initial crawl and signals
 * an init countdown. It then polls for updates about every 30 seconds, or longer if the feed asks
 * for more, until the token is cancelled or stopUpdating is set, and finally signals an update
 * countdown. The crawl walks sports, days, main groups and groups; when a broader request gets a
 * null result it falls back to narrower ones and finally to batches of ten bookmakers. Each poll
 * fetches deleted matches, deleted offers and odds changes since the last feed timestamp, in that
 * order. A failure in either phase cancels the passed token source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BetfairAPI.TxOdds.Cache;
using BetfairAPI.TxOdds.Requesters;
using BetfairAPI.TxOdds.TxTypes;
using System.Threading;
using static BetfairAPI.TxOdds.TxOddsEngine;

namespace BetfairAPI.TxOdds.Client
{
    public class TxUserProcess2
    {
        private TxOddsUserInfo _txOddsUserInfo;
        private TxOddsCache _cache;
        /// <summary>
        /// Seconds to wait before the next request, taken from the last requester's SleepAmount; it
        /// starts at 0.
        /// </summary>
        private int _sleep;
        /// <summary>
        /// Feed timestamp for incremental requests; it stays 0 until the first successful full
        /// fetch.
        /// </summary>
        private long _oddsTimeStamp;
        private DateTime _lastUpdatedAt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private TxBookmakers _txBookmakers;
        private MainGroupRequester2 _mainGroupRequester;
        private LeagueRequester2 _leagueRequester;

        /// <summary>
        /// Signalled once when the initial crawl ends, whether it succeeded or not.
        /// </summary>
        private CountdownEvent _initEvent;
        /// <summary>
        /// Signalled once when the polling loop exits.
        /// </summary>
        private CountdownEvent _updateEvent;
        /// <summary>
        /// Volatile, so a value set by another thread is seen by the loop; setting it ends polling
        /// after the current cycle.
        /// </summary>
        public volatile bool stopUpdating = false;

        /// <summary>
        /// These filters apply only to sport id 1; empty lists exclude nothing.
        /// </summary>
        private List<long> excludedCountries = new List<long>();
        private List<long> excludedMainGroups = new List<long>();
        private List<long> excludedGroups = new List<long>();

        public TxUserProcess2(TxOddsCache cache, TxOddsUserInfo txOddsUserInfo,
                                CountdownEvent initEvent, CountdownEvent updateEvent)
        {
            _txOddsUserInfo = txOddsUserInfo;
            _cache = cache;
            _initEvent = initEvent;
            _updateEvent = updateEvent;
        }

        /// <summary>
        /// Blocks the calling thread for the whole life of the worker. A failed init cancels cts,
        /// so the loop is skipped, but both events are still signalled. An exception thrown out of
        /// init or UpdateImage skips the signals.
        /// </summary>
        public void InitImage(CancellationTokenSource cts)
        {
            // Cleared first, so a stop request left over from an earlier run does not end this
            // one.
            stopUpdating = false;
            
            if (!init(cts))
			{
                cts.Cancel();
			}

            _initEvent.Signal();

            while (!cts.IsCancellationRequested && !stopUpdating)
			{
                // Fixed 30 s pause. UpdateImage then sleeps only the part of the feed's wait above
                // 30 s; for example, _sleep 45 gives 30 s here plus 15 s there, and anything under
                // 30 gives just these 30 s.
                Thread.Sleep(30000);
                if (!UpdateImage(cts))
				{
                    cts.Cancel();
				}
            }

            _updateEvent.Signal();
        }

        /// <summary>
        /// Checks cancellation before each stage and returns false if it is set. Returns false when
        /// the odds fetch gets a null result, which makes the loop cancel cts.
        /// </summary>
        public bool UpdateImage(CancellationTokenSource cts)
        {
            if (cts.IsCancellationRequested)
			{
                return false;
			}
            if (_sleep >= 30)
            {
                System.Threading.Thread.Sleep((_sleep - 30) * 1000);
            }

            IDeletedMatchesRequester deletedMatchesRequester = new DeletedMatchesRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password);
            IDeletedOffersRequester deletedOffersRequester = new DeletedOffersRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password);

            //deleteted Matches
            DeletedMatches deletedMatches = deletedMatchesRequester.getDeletedMatches();
            // Each requester's SleepAmount replaces _sleep and sets the wait before the next
            // request.
            _sleep = deletedMatchesRequester.SleepAmount;
            _cache.OnMatchesDeleted(deletedMatches);

            if (cts.IsCancellationRequested)
			{
                return false;
			}

            System.Threading.Thread.Sleep(_sleep * 1000);
            //deleteted offers
            DeletedBetOffers deletedBetoffers = deletedOffersRequester.getDeletedOffers();
            _sleep = deletedOffersRequester.SleepAmount;
            _cache.OnOffersDeleted(deletedBetoffers);

            if (cts.IsCancellationRequested)
            {
                return false;
            }


            var st = string.Join(",", _txOddsUserInfo.SportIds);
            System.Threading.Thread.Sleep(_sleep * 1000);
            IOddsRequester oddsRequester = new OddsRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password, st, _txOddsUserInfo.OddsType, null, null, null, null, _oddsTimeStamp);
            Matches matches = oddsRequester.getMatches();
            _sleep = oddsRequester.SleepAmount;
            // The returned timestamp becomes the starting point for the next poll.
            _oddsTimeStamp = oddsRequester.TimeStamp;
            _lastUpdatedAt = DateTime.UtcNow;
            _cache.OnMatchesChange(matches);
            if (matches == null)
            {
                Notify.TriggerEvent(new TxOddsEngineNotification("INFO", _txOddsUserInfo.Username + " update image - error"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false as soon as cancellation is seen or a bookmaker batch fails, keeping what
        /// was already cached. An exception from the bookmaker list request propagates out of
        /// InitImage.
        /// </summary>
        private bool init(CancellationTokenSource cts)
        {
            BookieRequester2 bookieRequester = new BookieRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password);

            _mainGroupRequester = new MainGroupRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password);
            _leagueRequester = new LeagueRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password);

            _txBookmakers = bookieRequester.execute();
            // Grows by one sport per outer pass, so the update after each day covers every sport
            // visited so far: "1", then "1,2" for SportIds [1, 2].
            List<long> _txOddsSportIdList = new List<long>();
            foreach (long _txOddsSportId in _txOddsUserInfo.SportIds)
            {
                _txOddsSportIdList.Add(_txOddsSportId);
                string st = _txOddsSportId.ToString();
                if (cts.IsCancellationRequested)
                {
                    return false;
                }
                foreach (string day in _txOddsUserInfo.Days)
                {
                    if (cts.IsCancellationRequested)
                    {
                        return false;
                    }
                    foreach (TxMainGroup txMainGroup in _mainGroupRequester.getTxMainGroupsBySportId(_txOddsSportId))
                    {
                        if (cts.IsCancellationRequested)
                        {
                            return false;
                        }

                        //exclude countries and their children
                        if (_txOddsSportId == 1 && excludedCountries.Exists(p => p == txMainGroup.Countryid))
                        {
                            continue;
                        }

                        //exclude competitions
                        if (_txOddsSportId == 1 && excludedMainGroups.Exists(p => p == txMainGroup.Id))
                        {
                            continue;
                        }

                        string name = txMainGroup.Name;
                        // Sport 1 always drills into groups; other sports do so only when the
                        // main-group fetch gets a null result.
                        if (_txOddsSportId == 1 || !getData(_txOddsUserInfo.OddsType, st, day, name, null, null))
                        {
                            foreach (TxGroup txGroup in _leagueRequester.execute(name).Groups)
                            {
                                if (cts.IsCancellationRequested)
                                {
                                    return false;
                                }
                                if (_txOddsSportId == 1 && excludedGroups.Exists(p => p == txGroup.Id))
                                {
                                    continue;
                                }

                                string groupId = txGroup.Id.ToString();
                                if (_txOddsSportId == 1 || !getData(_txOddsUserInfo.OddsType, st, day, name, groupId, null))
                                {
                                    if (cts.IsCancellationRequested)
                                    {
                                        return false;
                                    }
                                    // Falls back to odds types "0,1" for the whole group, and
                                    // splits by bookmaker only if that also gets a null result.
                                    if (!getData("0,1", st, day, name, groupId, null))
                                    {
                                        if (cts.IsCancellationRequested)
                                        {
                                            return false;
                                        }
                                        // Batches of ten: 25 bookmakers give i = 0, 10, 20 and
                                        // batches of 10, 10 and 5; one failed batch ends init with
                                        // false.
                                        for (int i = 0; i < _txBookmakers.Bookmaker.Count; i += 10)
                                        {
                                            if (cts.IsCancellationRequested)
                                            {
                                                return false;
                                            }
                                            string bookieIds = string.Join(",", _txBookmakers.Bookmaker.Skip(i).Take(10));
                                            if (!getData("0,1", st, day, name, groupId, bookieIds))
                                            {
                                                Notify.TriggerEvent(new TxOddsEngineNotification("INFO", _txOddsUserInfo.Username + " init image - error"));
                                                return false;
                                            }
                                        }
                                    }

                                }
                            }

                        }
                    }
                    // After each day, pulls changes since the stored timestamp and advances it.
                    getDataUpdate(string.Join(",", _txOddsSportIdList));
                }
            }
            return true;
        }

        /// <summary>
        /// Full fetch of one slice with timestamp 0. A null result returns false and leaves _sleep
        /// unchanged. Only the first success seeds _oddsTimeStamp, and empty results are not passed
        /// to the cache.
        /// </summary>
        private bool getData(string oddsType, string sport, string day, string mGroup, string group, string bookies)
        {
            System.Threading.Thread.Sleep(_sleep * 1000);
            IOddsRequester oddsRequester = new OddsRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password, sport, oddsType, day, mGroup, group, bookies, 0);

            Matches matches = oddsRequester.getMatches();
            if (matches == null)
            {
                return false;
            }
            _sleep = oddsRequester.SleepAmount;
            if (_oddsTimeStamp == 0)
            {
                _lastUpdatedAt = DateTime.UtcNow;
                _oddsTimeStamp = oddsRequester.TimeStamp;
            }

            if (matches.Match != null && matches.Match.Count > 0)
            {
                _cache.OnMatchesChange(matches);
            }
            return true;
        }

        /// <summary>
        /// Incremental fetch since _oddsTimeStamp; it always takes the new sleep and timestamp and
        /// never reports failure.
        /// </summary>
        private void getDataUpdate(string sport)
        {
            System.Threading.Thread.Sleep(_sleep * 1000);
            IOddsRequester oddsRequester = new OddsRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password, sport, _txOddsUserInfo.OddsType, null, null, null, null, _oddsTimeStamp);

            Matches matches = oddsRequester.getMatches();
            _sleep = oddsRequester.SleepAmount;
            _oddsTimeStamp = oddsRequester.TimeStamp;
            _lastUpdatedAt = DateTime.UtcNow;
            if (matches != null && matches.Match != null && matches.Match.Count > 0)
            {
                _cache.OnMatchesChange(matches);
            }
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy, so later edits to that list change the
        /// filtering.
        /// </summary>
        public void SetExcludedCountries(List<long> ExcludedCountries)
        {
            this.excludedCountries = ExcludedCountries;
        }

        public void SetExcludedMainGroups(List<long> ExcludedMainGroups)
        {
            this.excludedMainGroups = ExcludedMainGroups;
        }

        public void SetExcludedGroups(List<long> ExcludedGroups)
        {
            this.excludedGroups = ExcludedGroups;
        }
    }
}
