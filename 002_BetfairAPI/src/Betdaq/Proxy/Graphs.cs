using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BetfairAPI.Betdaq.Proxy {
    /// <summary>
    /// Scrapes public market pages to build chart links for a market's selections; scraped results
    /// are cached per market ID for the lifetime of the instance, so a market's selections are read
    /// only once.
    /// </summary>
    public class Graphs {
        /// <summary>
        /// Overrides the client defaults: a 5 second timeout and up to 3 attempts per page.
        /// </summary>
        private WebClient webclient = new WebClient() {
            Timeout = TimeSpan.FromSeconds(5),
            AllowAutoRedirect = true,
            MaxAttempts = 3
        };

        /// <summary>
        /// Holds a Market only when the page was fetched; a failed fetch adds no entry, so a later
        /// call for that market tries again.
        /// </summary>
        private Dictionary<long, Market> markets = new Dictionary<long, Market>();

        private class Market {
            /// <summary>
            /// The chart server's market ID, which is distinct from the ID used in the page
            /// address.
            /// </summary>
            public String ID { get; set; }
            /// <summary>
            /// Maps selection name to the selection ID used by the chart server.
            /// </summary>
            public Dictionary<String, String> Selections { get; set; }
        }

        public String GetWebsiteUrl(long marketID) {
            return "http://pricecheck.betdaq.com/PriceCheck/" + marketID.ToString() + "/historic-odds";
        }

        /// <summary>
        /// Make URL containing the history of a selection for a given market. This is done by a) going to the Betdaq
        /// website, scraping the site, b) finding the page containing the history of the odds and sizes of a market, and
        /// c) use that to build a URL that goes to Betdaq.com's Graph servers to render the table.
        /// </summary>
        public String GetUrl(long marketID, String selectionName, bool inverse, string period) {
            return GetUrl(marketID, new string[] { selectionName }, inverse, period);
        }

        /// <summary>
        /// Returns null when the page cannot be fetched, it has no selections, or anything throws.
        /// </summary>
        public String GetUrl(long marketID, String[] selectionNames, bool inverse, string period) {
            try {
                Market market;

                //Look in cache for data
                if (markets.ContainsKey(marketID)) {
                    market = markets[marketID];
                } else {
                    //Get the parameters we need
                    String response = webclient.Get(GetWebsiteUrl(marketID));
                    if (response == null) {
                        return null;
                    }

                    // If the page has no "MID:" text this gives an empty ID, and the empty market
                    // is still cached.
                    String id = Regex.Match(response, "MID: (\\d+)").Groups[1].Value;

                    //Setup the market
                    markets[marketID] = market = new Market() { ID = id, Selections = new Dictionary<String, String>() };

                    //Parse the data and get the selection data
                    //Each selection has its own section. Each section has an 'Id' and a 'Name'. The match
                    //parses each section into parameters called 'ID' and 'Name',
                    var matches = Regex.Matches(
                        response,
                        "name=\"Selection\" value=\"(?<ID>\\d+)\" />.*?<td class=\"Name\">(?<Name>.*?)</td>",
                        RegexOptions.Singleline
                    );

                    foreach (Match match in matches) {
                        // Add throws on a repeated selection name; the outer catch then returns
                        // null while the partly filled market stays cached.
                        market.Selections.Add(match.Groups["Name"].Value, match.Groups["ID"].Value);
                    }
                }

                //There's no selections that can be got
                if (market.Selections.Count == 0) {
                    return null;
                }

                String selectionParams = "";
                // Every requested name maps to some selection, never "not found", because the
                // closest match is always taken.
                foreach (String selectionName in selectionNames) {
                    //Find the most suitable selection. If the selection we're after isn't in there, is there anything similar?
                    String bestMatch = GetBestSelection(selectionName, market.Selections.Keys);
                    // A trailing comma follows each ID, and the format adds one more: for IDs 11
                    // and 22 this gives "selections=11,22,,".
                    selectionParams += market.Selections[bestMatch] + ",";
                }

                return String.Format(
                    "http://pricecheck.betdaq.com/chart/historic-odds/{0}?view={2}&chartType=selections&" +
                    "period={3}&selections={1},&bookmakers=6005",
                    market.ID,
                    selectionParams,
                    inverse ? "probability" : "price",
                    (period ?? "auto").ToLower()
                );
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Scores each choice by how many characters of the requested name occur anywhere in it,
        /// repeats counted, ignoring order and case. "Ab" scores 2 against "Bad" for its 'a'? No:
        /// 'A' differs from 'a', so it scores 1. Ties keep the earlier choice; returns null only
        /// when there are no choices.
        /// </summary>
        private String GetBestSelection(String selection, IEnumerable<String> choices) {
            String bestChoice = null;
            int bestLetters = -1;
            foreach (String testSelection in choices) {
                int equalLetters = 0;
                for (int i = 0; i < selection.Length; i++) {
                    for (int j = 0; j < testSelection.Length; j++) {
                        if (selection[i] == testSelection[j]) {
                            equalLetters++;
                            break;
                        }
                    }
                }

                if (equalLetters > bestLetters) {
                    bestLetters = equalLetters;
                    bestChoice = testSelection;
                }
            }

            return bestChoice;
        }
    }
}
