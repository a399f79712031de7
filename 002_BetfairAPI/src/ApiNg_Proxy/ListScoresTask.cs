/*
 * Sends a scores request for one or more event ids and wraps the outcome in a ListScoresResp. Both
 * constructors turn ids into strings, convertRequest makes one UpdateKey per id, and Execute sends
 * the request through ApiNg.MakeCall. The header comes from the response, or from GetExchangeError
 * if anything throws.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace BetfairAPI.ApiNg_Proxy {
    public class ListScoresTask : ApiNgTask {
        private BettingExchangeType Exchange;
        /// <summary>
        /// Initialised here so both constructors can add to it; it stays empty when the list
        /// constructor gets null.
        /// </summary>
        private List<string> EventIds = new List<string>();
        public ListScoresTask(BettingExchangeType Exchange, string EventId) {
            this.Exchange = Exchange;
            this.EventIds.Add(EventId);
        }

        public ListScoresTask(BettingExchangeType Exchange, List<long> EventIds) {
            this.Exchange = Exchange;
            if (EventIds != null) {
                foreach (long id in EventIds) {
                    this.EventIds.Add(id.ToString());
                }
            }
        }
        public BetfairAPI.Betfair.Sports.Exchange.ListScoresResp Execute() {
            BetfairAPI.Betfair.Sports.Exchange.ListScoresResp results;
            try {
                ListScoresRequest request = convertRequest();
                ListScoresResult response = ApiNg.MakeCall<ListScoresResult>(request);
                results = new BetfairAPI.Betfair.Sports.Exchange.ListScoresResp();
                results.header = ApiNgTask.ExchangeHeader(response);
                results.retval = response;
                return results;
            } catch (Exception) {
                results = new BetfairAPI.Betfair.Sports.Exchange.ListScoresResp();
                results.header = GetExchangeError();
                return results;
            }
        }
        private ListScoresRequest convertRequest() {
            ListScoresRequest request = new ListScoresRequest();
            ListScores listScores = new ListScores();
            // With no ids, UpdateKeys is left unassigned rather than set to an empty list.
            if (this.EventIds.Count > 0) {
                listScores.UpdateKeys = new List<UpdateKey>();
                foreach (string id in this.EventIds) {
                    UpdateKey key = new UpdateKey();
                    key.EventId = id;
                    listScores.UpdateKeys.Add(key);
                }
            }
            request.Params = listScores;
            return request;
        }
    }
}
