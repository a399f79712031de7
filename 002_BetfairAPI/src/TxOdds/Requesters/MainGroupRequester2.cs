/*
 * Loads main groups with the credentials passed to the constructor and serves lookups from one
 * shared cache, _mainGroups. execute fetches all main groups and execute2 only the active ones,
 * and each overwrites the cache. Lookups fill the cache on first use, so what it holds depends on
 * which lookup ran first.
 */
using System;
using BetfairAPI.TxOdds.TxTypes;
using System.Collections.Generic;

namespace BetfairAPI.TxOdds.Requesters
{
    public class MainGroupRequester2 : BaseRequester
    {
        private TxMainGroups _mainGroups;
        private string _username;
        private string _password;

        public MainGroupRequester2(string username, string password)
        {
            _username = username;
            // SleepAmount keeps the base default of 3 until the first download.
            _password = password;
        }

        public TxMainGroups execute()
        {
            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/mgroups.php?ident={0}&passwd={1}", _username, _password);
                var data = getData(uri);
                _mainGroups = TxXmlLoader<TxMainGroups>.load(data);
                return _mainGroups;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private TxMainGroups execute2()
        {
            try
            {
                var uri = String.Format("https://xml2.txodds.com/feed/mgroups.php?ident={0}&passwd={1}&active=1", _username, _password);
                var data = getData(uri);
                _mainGroups = TxXmlLoader<TxMainGroups>.load(data);
                return _mainGroups;
            }
            catch (Exception)
            {
                return null;
            }
        }


        public TxMainGroup getTxMainGroup(Int64 id)
        {
            try
            {
                if (_mainGroups == null) execute();
                // If the load failed, the cache is still null and this line throws; the catch
                // turns that into a null result.
                var mainGroup = _mainGroups.MGroups.Find(mg => mg.Id == id);
                // A miss triggers one full reload and a second search, so a group missing from an
                // active-only cache can still be found.
                if (mainGroup == null)
                {
                    execute();
                    mainGroup = _mainGroups.MGroups.Find(mg => mg.Id == id);
                }
                return mainGroup;
            }
            catch
            {
                return null;
            }
        }

        public List<TxMainGroup> getTxMainGroupsBySportId(Int64 id)
        {
            try
            {
                // Only an empty cache is filled with the active list; a cache already filled by
                // execute holds every group, so inactive groups can be returned as well.
                if (_mainGroups == null) execute2();
                var mainGroups = _mainGroups.MGroups.FindAll(mg => mg.SportId == id);
                return mainGroups;
            }
            catch
            {
                return null;
            }
        }
    }
}
