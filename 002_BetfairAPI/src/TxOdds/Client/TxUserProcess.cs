/*
 * Loads odds for one feed user into a shared TxOddsCache and then keeps the cache current.
 * InitImage walks sports, days, main groups and groups. When a broader request gets a null result
 * it falls back to finer ones, and batches of bookmakers are the last resort. UpdateImage polls
 * deleted matches, then deleted offers, then odds changes since the stored feed timestamp. Each
 * request first waits the number of seconds the previous requester reported, and the timestamp
 * from the first full fetch is the point that incremental requests continue from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BetfairAPI.TxOdds.Cache;
using BetfairAPI.TxOdds.Requesters;
using BetfairAPI.TxOdds.TxTypes;
using System.Threading.Tasks;
using static BetfairAPI.TxOdds.TxOddsEngine;

namespace BetfairAPI.TxOdds.Client
{
    public class TxUserProcess : IUserProcess
    {
        private TxOddsUserInfo _txOddsUserInfo;
        private TxOddsCache _cache;
        /// <summary>
        /// Seconds to wait before the next request, taken from the last requester's SleepAmount; it
        /// starts at 0, so the first request is not delayed.
        /// </summary>
        private int _sleep;
        /// <summary>
        /// Feed timestamp for incremental odds requests; it stays 0 until the first successful full
        /// fetch sets it.
        /// </summary>
        private long _oddsTimeStamp;
        private DateTime _lastUpdatedAt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private TxBookmakers _txBookmakers;
        private MainGroupRequester2 _mainGroupRequester;
        private LeagueRequester2 _leagueRequester;
        /// <summary>
        /// These filters apply only to sport id 1; empty lists exclude nothing.
        /// </summary>
        private List<long> excludedCountries = new List<long>();
        private List<long> excludedMainGroups = new List<long>();
        private List<long> excludedGroups = new List<long>();

        public TxUserProcess(TxOddsCache cache, TxOddsUserInfo txOddsUserInfo)
        {
            _txOddsUserInfo = txOddsUserInfo;
            _cache = cache;
        }

        /// <summary>
        /// Returns false as soon as cancellation is seen or a bookmaker batch fails, keeping
        /// whatever was already loaded into the cache. Returns true after every sport and day has
        /// been walked.
        /// </summary>
        public bool InitImage(ParallelOptions po)
        {
            BookieRequester2 bookieRequester = new BookieRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password);

            _mainGroupRequester = new MainGroupRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password);
            _leagueRequester = new LeagueRequester2(_txOddsUserInfo.Username, _txOddsUserInfo.Password);

            //let it throw if it fails in parent thread
            _txBookmakers = bookieRequester.execute();
            // Grows by one sport per outer pass, so the incremental fetch after each day covers
            // every sport visited so far. With SportIds [1, 2] it asks for "1" during sport 1 and
            // "1,2" during sport 2.
            List<long> _txOddsSportIdList = new List<long>();
            foreach (long _txOddsSportId in _txOddsUserInfo.SportIds)
            {
                _txOddsSportIdList.Add(_txOddsSportId);
                string st = _txOddsSportId.ToString();
                if (po.CancellationToken.IsCancellationRequested)
				{
                    return false;
				}
                foreach (string day in _txOddsUserInfo.Days)
                {
                    if (po.CancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }
                    foreach (TxMainGroup txMainGroup in _mainGroupRequester.getTxMainGroupsBySportId(_txOddsSportId))
                    {
                        if (po.CancellationToken.IsCancellationRequested)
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
                        // For sport 1 the main-group request is skipped and groups are always
                        // visited. For other sports, groups are visited only when the main-group
                        // fetch gets a null result.
                        if (_txOddsSportId == 1 || !getData(_txOddsUserInfo.OddsType, st, day, name, null, null))
                        {
                            foreach (TxGroup txGroup in _leagueRequester.execute(name).Groups)
                            {
                                if (po.CancellationToken.IsCancellationRequested)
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
                                    if (po.CancellationToken.IsCancellationRequested)
                                    {
                                        return false;
                                    }
                                    // Falls back to odds types "0,1" for the whole group, and
                                    // splits the request by bookmaker only if that also gets a
                                    // null result.
                                    if (!getData("0,1", st, day, name, groupId, null))
                                    {
                                        if (po.CancellationToken.IsCancellationRequested)
                                        {
                                            return false;
                                        }
                                        // Batches of ten: with 25 bookmakers, i takes 0, 10 and
                                        // 20, giving batches of 10, 10 and 5. Any failed batch
                                        // ends the whole initialisation with false.
                                        for (int i = 0; i < _txBookmakers.Bookmaker.Count; i += 10)
                                        {
                                            if (po.CancellationToken.IsCancellationRequested)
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
                    // Runs after each day's main groups, pulling changes since the stored
                    // timestamp and advancing it.
                    getDataUpdate(string.Join(",", _txOddsSportIdList));
                }
            }
            return true;
        }

        /// <summary>
        /// Checks cancellation before each stage and returns false if it is set. Returns false when
        /// the odds fetch gets a null result.
        /// </summary>
        public bool UpdateImage(ParallelOptions po)
        {
            if (po.CancellationToken.IsCancellationRequested)
			{
                return false;
			}
            // When the stored wait is 30 s or more, only the excess over 30 s is slept here; for
            // example, _sleep 45 sleeps 15 s. Below 30 there is no wait before the first request.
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

            if (po.CancellationToken.IsCancellationRequested)
            {
                return false;
            }

            System.Threading.Thread.Sleep(_sleep * 1000);
            //deleteted offers
            DeletedBetOffers deletedBetoffers = deletedOffersRequester.getDeletedOffers();
            _sleep = deletedOffersRequester.SleepAmount;
            _cache.OnOffersDeleted(deletedBetoffers);

            if (po.CancellationToken.IsCancellationRequested)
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
        /// Full fetch of one slice with timestamp 0. It returns false only when the requester
        /// yields null, and in that case _sleep keeps its old value. Only the first successful call
        /// seeds _oddsTimeStamp, and an empty Match list is not passed to the cache.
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
        /// Incremental fetch for the listed sports since _oddsTimeStamp. Unlike getData, it always
        /// takes the new sleep and timestamp and never reports failure.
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
