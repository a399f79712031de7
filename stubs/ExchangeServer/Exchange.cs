// Stands in for the exchange itself: its identity service (login, keepAlive, logout), the API-NG betting,
// account and scores JSON-RPC services and the navigation menu. Events, markets, prices and accounts come
// from exchange.json; orders are matched against those prices and change them; funds follow the orders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExchangeServer
{
    /// <summary>An API-NG error, sent back as a JSON-RPC error.</summary>
    public class ApiError : Exception
    {
        public readonly int RpcCode;
        public ApiError(string code, int rpcCode = -32099) : base(code) { RpcCode = rpcCode; }
    }

    class Account
    {
        [JsonProperty("username")] public string User;
        [JsonProperty("password")] public string Password;
        [JsonProperty("currency")] public string Currency;
        [JsonProperty("balance")] public double Balance;
        [JsonProperty("discountRate")] public double DiscountRate;
        [JsonProperty("pointsBalance")] public int PointsBalance;
        [JsonProperty("firstName")] public string FirstName;
        [JsonProperty("lastName")] public string LastName;
        [JsonProperty("countryCode")] public string CountryCode;
        [JsonProperty("region")] public string Region;
        [JsonProperty("timezone")] public string Timezone;
        [JsonProperty("locale")] public string Locale;
        [JsonProperty("vendorClientId")] public string VendorClientId;
        [JsonProperty("lastLoginDate")] public DateTime? LastLogin;
    }

    class Evt
    {
        [JsonProperty("id")] public string Id;
        [JsonProperty("eventTypeId")] public string TypeId;
        [JsonProperty("name")] public string Name;
        [JsonProperty("countryCode")] public string CountryCode;
        [JsonProperty("timezone")] public string Timezone;
        [JsonProperty("venue")] public string Venue;
        [JsonProperty("startMinutes")] public double StartMinutes;
        [JsonProperty("competition")] public JObject Competition;
        [JsonProperty("score")] public JObject Score;
        [JsonIgnore] public DateTime Open;
    }

    class Runner
    {
        [JsonProperty("id")] public long Id;
        [JsonProperty("name")] public string Name;
        [JsonProperty("handicap")] public double Handicap;
        [JsonProperty("sortPriority")] public int SortPriority;
        [JsonProperty("status")] public string Status = "ACTIVE";
        [JsonProperty("adjustmentFactor")] public double? AdjustmentFactor;
        // Ladders as [price, size]: back = offers a backer can take, lay = offers a layer can take.
        [JsonProperty("back")] public List<double[]> Back = new List<double[]>();
        [JsonProperty("lay")] public List<double[]> Lay = new List<double[]>();
        [JsonProperty("traded")] public List<double[]> Traded = new List<double[]>();
        [JsonProperty("lastPriceTraded")] public double? LastPriceTraded;
        [JsonProperty("metadata")] public Dictionary<string, string> Metadata;
        public double TotalMatched => Math.Round(Traded.Sum(t => t[1]), 2);
    }

    class Market
    {
        [JsonProperty("id")] public string Id;
        [JsonProperty("eventId")] public string EventId;
        [JsonProperty("name")] public string Name;
        [JsonProperty("marketType")] public string MarketType;
        [JsonProperty("bettingType")] public string BettingType = "ODDS";
        /// <summary>
        /// Status comes only from exchange.json, and nothing in this stub changes it. Markets never
        /// suspend, close or settle as they do on the live exchange, so balances only ever move
        /// through exposure from open orders, never through settled bets.
        /// </summary>
        [JsonProperty("status")] public string Status = "OPEN";
        [JsonProperty("startMinutes")] public double? StartMinutes;
        [JsonProperty("numberOfWinners")] public int Winners = 1;
        [JsonProperty("betDelay")] public int BetDelay;
        [JsonProperty("bspMarket")] public bool Bsp;
        [JsonProperty("turnInPlayEnabled")] public bool TurnInPlay;
        [JsonProperty("persistenceEnabled")] public bool Persistence;
        [JsonProperty("lineRangeInfo")] public JObject LineRange;
        [JsonProperty("runners")] public List<Runner> Runners = new List<Runner>();
        [JsonIgnore] public Evt Event;
        [JsonIgnore] public DateTime Start;
        [JsonIgnore] public DateTime? LastMatch;
        [JsonIgnore] public long Version = 1;
        public bool Line => BettingType == "LINE";
        public bool InPlay => TurnInPlay && Status == "OPEN" && Start <= DateTime.UtcNow;
    }

    class Data
    {
        [JsonProperty("accounts")] public List<Account> Accounts;
        [JsonProperty("currencyRates")] public Dictionary<string, double> Rates;
        [JsonProperty("eventTypes")] public Dictionary<string, string> EventTypes;
        [JsonProperty("events")] public List<Evt> Events;
        [JsonProperty("markets")] public List<Market> Markets;
    }

    class Fill { public string MatchId; public double Price, Size; public DateTime Date; }

    class Order
    {
        public string BetId, MarketId, User, Side, Persistence, OrderType;
        public long Selection;
        public double Handicap, Price, Size, BspLiability, Cancelled;
        public DateTime Placed;
        public bool Gone;   // cancelled before any part matched: no longer listed
        public List<Fill> Fills = new List<Fill>();
        public double Matched => Math.Round(Fills.Sum(f => f.Size), 2);
        public double Remaining => OrderType == "LIMIT" ? Math.Round(Size - Matched - Cancelled, 2) : 0;
        public string Status => Remaining > 0 ? "EXECUTABLE" : "EXECUTION_COMPLETE";
        public double? AvgPrice => Matched > 0 ? Math.Round(Fills.Sum(f => f.Price * f.Size) / Matched, 2) : (double?)null;
    }

    public partial class Exchange
    {
        readonly object sync = new object();
        readonly Data data;
        readonly Dictionary<string, Market> markets;
        readonly List<Order> orders = new List<Order>();
        /// <summary>
        /// Sessions here last until logout, and keepAlive only checks that the token exists. The
        /// live exchange's session tokens expire after a period without use or keepAlive.
        /// </summary>
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        readonly Dictionary<string, List<JObject>> subscriptions = new Dictionary<string, List<JObject>>();
        readonly DateTime loaded = new DateTime(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
        long nextId = 230000000001;

        public Exchange(string dataFile)
        {
            data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataFile));
            foreach (var e in data.Events) e.Open = loaded.AddMinutes(e.StartMinutes);
            markets = data.Markets.ToDictionary(m => m.Id);
            foreach (var m in data.Markets)
            {
                m.Event = data.Events.First(e => e.Id == m.EventId);
                m.Start = loaded.AddMinutes(m.StartMinutes ?? m.Event.StartMinutes);
                foreach (var r in m.Runners) { r.Back.Sort((a, b) => b[0].CompareTo(a[0])); r.Lay.Sort((a, b) => a[0].CompareTo(b[0])); }
            }
        }

        /// <summary>Test hook only: gives a client a subscription token it can then activate.</summary>
        public void GrantSubscription(string vendorClientId, string token, DateTime expiryUtc)
        {
            lock (sync)
            {
                if (!subscriptions.ContainsKey(vendorClientId)) subscriptions[vendorClientId] = new List<JObject>();
                subscriptions[vendorClientId].Add(new JObject { ["subscriptionToken"] = token, ["expiryDateTime"] = expiryUtc,
                    ["createdDateTime"] = DateTime.UtcNow, ["subscriptionStatus"] = "UNACTIVATED", ["vendorClientId"] = vendorClientId });
            }
        }

        /// <summary>Expiry of the client's activated, unexpired subscription; null when it has none (unpaid).</summary>
        public DateTime? ActiveSubscription(string vendorClientId)
        {
            lock (sync)
                return subscriptions.TryGetValue(vendorClientId, out var l) ? l.Where(s => (string)s["subscriptionStatus"] == "ACTIVATED"
                    && (DateTime)s["expiryDateTime"] > DateTime.UtcNow).Select(s => (DateTime?)s["expiryDateTime"]).Max() : null;
        }

        string NextId() => (nextId++).ToString();

        // ---------------------------------------------------------------- identity
        public JObject Login(string user, string password, string appKey)
        {
            lock (sync)
            {
                var a = data.Accounts.Find(x => x.User == user);
                if (a == null || a.Password != password)
                    return new JObject { ["token"] = "", ["product"] = appKey, ["status"] = "FAIL", ["error"] = "INVALID_USERNAME_OR_PASSWORD" };
                var token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('/', '_').Replace('+', '-');
                sessions[token] = a;
                var reply = new JObject { ["token"] = token, ["product"] = appKey, ["status"] = "SUCCESS", ["error"] = "" };
                if (a.LastLogin != null) reply["lastLoginDate"] = a.LastLogin.Value.ToString("yyyy-MM-dd HH:mm:ss");   // UTC; the program adds the Z
                a.LastLogin = DateTime.UtcNow;
                return reply;
            }
        }

        /// <summary>keepAlive and logout: the session must exist; logout ends it.</summary>
        public JObject Session(string token, string appKey, bool logout)
        {
            lock (sync)
            {
                bool ok = token != null && sessions.ContainsKey(token);
                if (ok && logout) sessions.Remove(token);
                return new JObject { ["token"] = token ?? "", ["product"] = appKey, ["status"] = ok ? "SUCCESS" : "FAIL", ["error"] = ok ? "" : "NO_SESSION" };
            }
        }

        // ---------------------------------------------------------------- JSON-RPC dispatch
        public JToken Call(string service, string method, JObject p, string token)
        {
            var prefix = service == "betting" ? "SportsAPING/v1.0/" : service == "account" ? "AccountAPING/v1.0/" : "ScoresAPING/v1.0/";
            if (method == null || !method.StartsWith(prefix)) throw new ApiError("Method not found", -32601);
            lock (sync)
            {
                if (token == null) throw new ApiError("NO_SESSION");
                if (!sessions.TryGetValue(token, out var a)) throw new ApiError("INVALID_SESSION_INFORMATION");
                switch (method.Substring(prefix.Length))
                {
                    case "listEventTypes": return Grouped(p, m => m.Event.TypeId, m => new JObject { ["id"] = m.Event.TypeId, ["name"] = data.EventTypes[m.Event.TypeId] }, "eventType");
                    case "listEvents": return Grouped(p, m => m.EventId, m => EventJson(m.Event), "event");
                    case "listMarketCatalogue": return Catalogue(p);
                    case "listMarketBook": return Books(a, p);
                    case "placeOrders": return Place(a, p);
                    case "cancelOrders": return Cancel(a, p);
                    case "replaceOrders": return Replace(a, p);
                    case "updateOrders": return Update(a, p);
                    case "listCurrentOrders": return CurrentOrders(a, p);
                    case "getAccountFunds":
                        double exp = Exposure(a);
                        return new JObject { ["availableToBetBalance"] = Math.Round(a.Balance + exp, 2), ["exposure"] = Math.Round(exp, 2),
                            ["discountRate"] = a.DiscountRate, ["pointsBalance"] = a.PointsBalance };
                    case "getAccountDetails":
                        return new JObject { ["currencyCode"] = a.Currency, ["firstName"] = a.FirstName, ["lastName"] = a.LastName, ["localeCode"] = a.Locale,
                            ["region"] = a.Region, ["timezone"] = a.Timezone, ["discountRate"] = a.DiscountRate, ["pointsBalance"] = a.PointsBalance, ["countryCode"] = a.CountryCode };
                    case "listCurrencyRates":
                        var from = (string)p["fromCurrency"] ?? "GBP";
                        if (!data.Rates.ContainsKey(from)) throw new ApiError("INVALID_INPUT_DATA");
                        return new JArray(data.Rates.Select(r => new JObject { ["currencyCode"] = r.Key, ["rate"] = Math.Round(r.Value / data.Rates[from], 6) }));
                    case "getVendorClientId": return a.VendorClientId;
                    case "getApplicationSubscriptionHistory":
                        return new JArray(subscriptions.TryGetValue((string)p["vendorClientId"] ?? a.VendorClientId, out var h) ? h : new List<JObject>());
                    case "activateApplicationSubscription":
                        var sub = subscriptions.TryGetValue(a.VendorClientId, out var l) ? l.Find(s => (string)s["subscriptionToken"] == (string)p["subscriptionToken"]
                            && (string)s["subscriptionStatus"] == "UNACTIVATED" && (DateTime)s["expiryDateTime"] > DateTime.UtcNow) : null;
                        if (sub == null) throw new ApiError("INVALID_SUBSCRIPTION_TOKEN");
                        sub["subscriptionStatus"] = "ACTIVATED"; sub["activationDateTime"] = DateTime.UtcNow;
                        return "SUCCESS";
                    case "listAvailableEvents": return AvailableEvents(p);
                    case "listScores": return Scores(p);
                }
                throw new ApiError("Method not found", -32601);
            }
        }

        // ---------------------------------------------------------------- navigation and catalogue
        static DateTime Utc(JToken t) { var d = (DateTime)t; return d.Kind == DateTimeKind.Utc ? d : d.Kind == DateTimeKind.Local ? d.ToUniversalTime() : DateTime.SpecifyKind(d, DateTimeKind.Utc); }

        static bool Matches(JObject f, Market m)
        {
            if (f == null) return true;
            bool In(string key, string v) => !(f[key] is JArray a) || a.Count == 0 || a.Any(x => (string)x == v);
            var e = m.Event;
            if (!In("eventTypeIds", e.TypeId) || !In("eventIds", e.Id) || !In("marketIds", m.Id) || !In("competitionIds", (string)e.Competition?["id"])
                || !In("venues", e.Venue) || !In("marketCountries", e.CountryCode) || !In("marketTypeCodes", m.MarketType) || !In("marketBettingTypes", m.BettingType))
                return false;
            if ((bool?)f["inPlayOnly"] == true && !m.InPlay) return false;
            if (f["turnInPlayEnabled"] != null && (bool)f["turnInPlayEnabled"] != m.TurnInPlay) return false;
            if ((bool?)f["bspOnly"] == true && !m.Bsp) return false;
            var t = f["marketStartTime"];
            if (t?["from"] != null && m.Start < Utc(t["from"])) return false;
            if (t?["to"] != null && m.Start > Utc(t["to"])) return false;
            return true;
        }

        JArray Grouped(JObject p, Func<Market, string> key, Func<Market, JObject> item, string name) =>
            new JArray(data.Markets.Where(m => Matches(p["filter"] as JObject, m)).GroupBy(key)
                .Select(g => new JObject { [name] = item(g.First()), ["marketCount"] = g.Count() }));

        static JObject EventJson(Evt e)
        {
            var o = new JObject { ["id"] = e.Id, ["name"] = e.Name, ["countryCode"] = e.CountryCode, ["timezone"] = e.Timezone, ["openDate"] = e.Open };
            if (e.Venue != null) o["venue"] = e.Venue;
            return o;
        }

        JArray Catalogue(JObject p)
        {
            var proj = (p["marketProjection"] as JArray)?.Select(x => (string)x).ToList() ?? new List<string>();
            var list = data.Markets.Where(m => Matches(p["filter"] as JObject, m));
            switch ((string)p["sort"])
            {
                case "FIRST_TO_START": list = list.OrderBy(m => m.Start); break;
                case "LAST_TO_START": list = list.OrderByDescending(m => m.Start); break;
                case "MAXIMUM_TRADED": list = list.OrderByDescending(m => m.Runners.Sum(r => r.TotalMatched)); break;
                case "MINIMUM_TRADED": list = list.OrderBy(m => m.Runners.Sum(r => r.TotalMatched)); break;
            }
            // A missing or zero maxResults returns every matching market, and no request is
            // refused for its size. The live listMarketCatalogue requires maxResults and fails
            // requests whose projected data would be too large.
            int max = (int?)p["maxResults"] ?? 0;
            if (max > 0) list = list.Take(max);
            var result = new JArray();
            foreach (var m in list)
            {
                var o = new JObject { ["marketId"] = m.Id, ["marketName"] = m.Name };
                if (proj.Contains("MARKET_START_TIME")) o["marketStartTime"] = m.Start;
                if (proj.Contains("MARKET_DESCRIPTION"))
                {
                    var d = new JObject { ["persistenceEnabled"] = m.Persistence, ["bspMarket"] = m.Bsp, ["marketTime"] = m.Start, ["suspendTime"] = m.Start,
                        ["bettingType"] = m.BettingType, ["turnInPlayEnabled"] = m.TurnInPlay, ["marketType"] = m.MarketType, ["regulator"] = "MALTA LOTTERIES AND GAMBLING AUTHORITY",
                        ["marketBaseRate"] = 5.0, ["discountAllowed"] = true, ["wallet"] = "UK", ["rulesHasDate"] = true,
                        ["priceLadderDescription"] = new JObject { ["type"] = m.Line ? "LINE_RANGE" : "CLASSIC" } };
                    if (m.LineRange != null) d["lineRangeInfo"] = m.LineRange;
                    o["description"] = d;
                }
                if (proj.Contains("RUNNER_DESCRIPTION"))
                    o["runners"] = new JArray(m.Runners.Select(r => new JObject { ["selectionId"] = r.Id, ["runnerName"] = r.Name, ["handicap"] = r.Handicap, ["sortPriority"] = r.SortPriority,
                        ["metadata"] = proj.Contains("RUNNER_METADATA") && r.Metadata != null ? JObject.FromObject(r.Metadata) : null }));
                if (proj.Contains("EVENT_TYPE")) o["eventType"] = new JObject { ["id"] = m.Event.TypeId, ["name"] = data.EventTypes[m.Event.TypeId] };
                if (proj.Contains("COMPETITION") && m.Event.Competition != null) o["competition"] = m.Event.Competition;
                if (proj.Contains("EVENT")) o["event"] = EventJson(m.Event);
                result.Add(o);
            }
            return result;
        }

        /// <summary>The navigation tree: event types, competitions as groups, events, races (events with a venue), markets.</summary>
        public JObject Menu()
        {
            lock (sync)
            {
                JObject Node(string type, object id, string name) => new JObject { ["type"] = type, ["id"] = JToken.FromObject(id), ["name"] = name, ["children"] = new JArray() };
                JObject Child(JObject parent, string type, string id, string name)
                {
                    var kids = (JArray)parent["children"];
                    var n = kids.OfType<JObject>().FirstOrDefault(k => (string)k["type"] == type && (string)k["id"] == id);
                    if (n == null) kids.Add(n = Node(type, id, name));
                    return n;
                }
                var root = Node("GROUP", 0, "ROOT");
                foreach (var m in data.Markets)
                {
                    var e = m.Event;
                    var parent = Child(root, "EVENT_TYPE", e.TypeId, data.EventTypes[e.TypeId]);
                    if (e.Competition != null) parent = Child(parent, "GROUP", (string)e.Competition["id"], (string)e.Competition["name"]);
                    parent = Child(parent, "EVENT", e.Id, e.Name);
                    parent["countryCode"] = e.CountryCode;
                    if (e.Venue != null)
                    {
                        parent = Child(parent, "RACE", e.Id + "." + m.Start.ToString("HHmm"), m.Name);
                        parent["startTime"] = m.Start; parent["venue"] = e.Venue; parent["countryCode"] = e.CountryCode;
                    }
                    ((JArray)parent["children"]).Add(new JObject { ["type"] = "MARKET", ["exchangeId"] = m.Id.Substring(0, m.Id.IndexOf('.')), ["id"] = m.Id,
                        ["name"] = m.Name, ["marketStartTime"] = m.Start, ["marketType"] = m.MarketType, ["marketStatus"] = m.Status == "OPEN" ? "ACTIVE" : m.Status,
                        ["numberofWinners"] = m.Winners.ToString(), ["numberofRunners"] = m.Runners.Count.ToString(), ["countryCode"] = e.CountryCode, ["bettingType"] = m.BettingType });
                }
                return root;
            }
        }

        // ---------------------------------------------------------------- prices and orders
        static JArray Ladder(IEnumerable<double[]> levels, int depth) =>
            new JArray(levels.Take(depth).Select(l => new JObject { ["price"] = l[0], ["size"] = Math.Round(l[1], 2) }));

        JArray Books(Account a, JObject p)
        {
            var pp = p["priceProjection"];
            var pd = new HashSet<string>((pp?["priceData"] as JArray)?.Select(x => (string)x) ?? new string[0]);
            int depth = pd.Contains("EX_ALL_OFFERS") ? int.MaxValue : pd.Contains("EX_BEST_OFFERS") ? (int?)pp?["exBestOffersOverrides"]?["bestPricesDepth"] ?? 3 : 0;
            string op = (string)p["orderProjection"], mp = (string)p["matchProjection"];
            var betIds = (p["betIds"] as JArray)?.Select(x => (string)x).ToList();
            var result = new JArray();
            // Every named market is returned whatever the projections ask for; the stub applies
            // none of the request data-weight limits that the live listMarketBook enforces.
            foreach (var id in (p["marketIds"] as JArray)?.Select(x => (string)x) ?? new string[0])
            {
                if (!markets.TryGetValue(id, out var m)) continue;
                var runners = new JArray();
                foreach (var r in m.Runners)
                {
                    var rj = new JObject { ["selectionId"] = r.Id, ["handicap"] = r.Handicap, ["status"] = r.Status, ["totalMatched"] = r.TotalMatched };
                    if (r.AdjustmentFactor != null) rj["adjustmentFactor"] = r.AdjustmentFactor;
                    if (r.LastPriceTraded != null) rj["lastPriceTraded"] = r.LastPriceTraded;
                    if (pd.Contains("SP_AVAILABLE") || pd.Contains("SP_PROJECTED") || pd.Contains("SP_TRADED"))
                    {
                        double? near = r.Back.Count > 0 && r.Lay.Count > 0 ? Math.Round((r.Back[0][0] + r.Lay[0][0]) / 2, 2) : r.LastPriceTraded;
                        // The starting-price data is only a guess from the best ladder prices. The
                        // far price is set equal to the near price and no BSP stakes are listed,
                        // whereas the live exchange works these out from the BSP orders placed.
                        rj["sp"] = new JObject { ["nearPrice"] = near, ["farPrice"] = near, ["backStakeTaken"] = new JArray(), ["layLiabilityTaken"] = new JArray() };
                    }
                    rj["ex"] = new JObject { ["availableToBack"] = Ladder(r.Back, depth), ["availableToLay"] = Ladder(r.Lay, depth),
                        ["tradedVolume"] = Ladder(pd.Contains("EX_TRADED") ? r.Traded.OrderBy(t => t[0]) : Enumerable.Empty<double[]>(), int.MaxValue) };
                    var mine = orders.Where(o => o.User == a.User && !o.Gone && o.MarketId == m.Id && o.Selection == r.Id && o.Handicap == r.Handicap
                                                 && (betIds == null || betIds.Contains(o.BetId))).ToList();
                    if (op != null)
                        rj["orders"] = new JArray(mine.Where(o => op == "ALL" || o.Status == op).Select(OrderJson));
                    if (mp != null)
                    {
                        var fills = mine.SelectMany(o => o.Fills.Select(f => new { o, f })).ToList();
                        rj["matches"] = mp == "NO_ROLLUP"
                            ? new JArray(fills.Select(x => new JObject { ["betId"] = x.o.BetId, ["matchId"] = x.f.MatchId, ["side"] = x.o.Side, ["price"] = x.f.Price, ["size"] = x.f.Size, ["matchDate"] = x.f.Date }))
                            : new JArray(fills.GroupBy(x => mp == "ROLLED_UP_BY_PRICE" ? x.o.Side + x.f.Price : x.o.Side).Select(g => new JObject { ["side"] = g.First().o.Side,
                                ["price"] = Math.Round(g.Sum(x => x.f.Price * x.f.Size) / g.Sum(x => x.f.Size), 2), ["size"] = Math.Round(g.Sum(x => x.f.Size), 2) }));
                    }
                    runners.Add(rj);
                }
                result.Add(new JObject { ["marketId"] = m.Id, ["isMarketDataDelayed"] = false, ["status"] = m.Status, ["betDelay"] = m.InPlay ? m.BetDelay : 0,
                    ["bspReconciled"] = false, ["complete"] = true, ["inplay"] = m.InPlay, ["numberOfWinners"] = m.Winners, ["numberOfRunners"] = m.Runners.Count,
                    ["numberOfActiveRunners"] = m.Runners.Count(r => r.Status == "ACTIVE"), ["lastMatchTime"] = m.LastMatch, ["totalMatched"] = m.Runners.Sum(r => r.TotalMatched),
                    ["totalAvailable"] = Math.Round(m.Runners.Sum(r => r.Back.Sum(l => l[1]) + r.Lay.Sum(l => l[1])), 2), ["crossMatching"] = false,
                    ["runnersVoidable"] = false, ["version"] = m.Version, ["runners"] = runners });
            }
            return result;
        }

        static JObject OrderJson(Order o)
        {
            // Orders never lapse in this stub. Nothing acts on a LAPSE persistence type when a
            // market turns in play, while the live exchange lapses such unmatched bets at that
            // point, so sizeLapsed and sizeVoided are always 0 here.
            var j = new JObject { ["betId"] = o.BetId, ["orderType"] = o.OrderType, ["status"] = o.Status, ["persistenceType"] = o.Persistence, ["side"] = o.Side,
                ["price"] = o.Price, ["size"] = o.Size, ["bspLiability"] = o.BspLiability, ["placedDate"] = o.Placed, ["sizeMatched"] = o.Matched,
                ["sizeRemaining"] = o.Remaining, ["sizeLapsed"] = 0.0, ["sizeCancelled"] = o.Cancelled, ["sizeVoided"] = 0.0 };
            if (o.AvgPrice != null) { j["avgPriceMatched"] = o.AvgPrice; j["matchedDate"] = o.Fills.Last().Date; }
            return j;
        }

        static readonly double[][] Ticks = { new[] { 1.01, 2, 0.01 }, new[] { 2, 3, 0.02 }, new[] { 3, 4, 0.05 }, new[] { 4, 6, 0.1 }, new[] { 6, 10, 0.2 },
            new[] { 10, 20, 0.5 }, new[] { 20, 30, 1.0 }, new[] { 30, 50, 2.0 }, new[] { 50, 100, 5.0 }, new[] { 100, 1000, 10.0 } };

        static bool OnStep(double p, double from, double to, double step)
        {
            double n = (p - from) / step;
            return p >= from - 1e-9 && p <= to + 1e-9 && Math.Abs(n - Math.Round(n)) < 1e-6;
        }

        static bool ValidPrice(Market m, double p) => m.Line
            ? OnStep(p, (double)m.LineRange["minUnitValue"], (double)m.LineRange["maxUnitValue"], (double)m.LineRange["interval"])
            : Ticks.Any(t => OnStep(p, t[0], t[1], t[2]));

        /// <summary>What an order gains or loses if its runner wins (or not); unmatched parts count only when they lose.</summary>
        static double Pnl(Order o, bool wins, bool line)
        {
            double Gain(double price, double size, bool back) => back ? (wins ? size * ((line ? 2 : price) - 1) : -size) : (wins ? -size * ((line ? 2 : price) - 1) : size);
            bool isBack = o.Side == "BACK";
            double v = o.Fills.Sum(f => Gain(f.Price, f.Size, isBack));
            if (o.OrderType == "LIMIT") return v + Math.Min(0, Gain(o.Price, o.Remaining, isBack));
            return o.Gone ? 0 : (isBack ? (wins ? 0 : -o.BspLiability) : (wins ? -o.BspLiability : 0));
        }

        /// <summary>Worst outcome of the account's orders, market by market (a negative number or 0).</summary>
        double Exposure(Account a)
        {
            double total = 0;
            foreach (var g in orders.Where(o => o.User == a.User).GroupBy(o => o.MarketId))
            {
                var m = markets[g.Key];
                if (m.Winners == 1 && !m.Line && m.Runners.Count > 1)
                    total += Math.Min(0, m.Runners.Where(r => r.Status == "ACTIVE").Min(w => g.Sum(o => Pnl(o, o.Selection == w.Id, false))));
                else
                    total += g.GroupBy(o => o.Selection).Sum(s => Math.Min(0, Math.Min(s.Sum(o => Pnl(o, true, m.Line)), s.Sum(o => Pnl(o, false, m.Line)))));
            }
            return total;
        }

        JObject Report(string marketId, JArray reports, string marketError = null)
        {
            bool failed = marketError != null || reports.Any(r => (string)r["status"] != "SUCCESS");
            var rep = new JObject { ["status"] = failed ? "FAILURE" : "SUCCESS", ["marketId"] = marketId, ["instructionReports"] = reports };
            if (failed) rep["errorCode"] = marketError ?? "BET_ACTION_ERROR";
            return rep;
        }

        static JObject Failed(JObject instruction, string code) =>
            new JObject { ["status"] = "FAILURE", ["errorCode"] = code, ["instruction"] = instruction };

        /// <summary>Market-level check shared by the order calls; null when bets may be placed.</summary>
        string MarketError(string marketId, out Market m) =>
            !markets.TryGetValue(marketId ?? "", out m) ? "INVALID_MARKET_ID" : m.Status != "OPEN" ? "MARKET_NOT_OPEN_FOR_BETTING" : null;

        JObject Place(Account a, JObject p)
        {
            string mid = (string)p["marketId"];
            var ins = (p["instructions"] as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
            var err = MarketError(mid, out var m);
            var reports = new JArray(ins.Select(i => err != null ? Failed(i, "ERROR_IN_ORDER") : PlaceOne(a, m, i)));
            var rep = Report(mid, reports, err);
            if (p["customerRef"] != null) rep["customerRef"] = p["customerRef"];
            return rep;
        }

        JObject PlaceOne(Account a, Market m, JObject i)
        {
            string type = (string)i["orderType"] ?? "LIMIT";
            var o = new Order { BetId = NextId(), MarketId = m.Id, User = a.User, Side = (string)i["side"], OrderType = type, Placed = DateTime.UtcNow,
                Selection = (long?)i["selectionId"] ?? 0, Handicap = (double?)i["handicap"] ?? 0 };
            var r = m.Runners.Find(x => x.Id == o.Selection && x.Handicap == o.Handicap);
            string err = null;
            if (r == null || r.Status != "ACTIVE") err = "INVALID_RUNNER";
            else if (o.Side != "BACK" && o.Side != "LAY") err = "INVALID_BACK_LAY_COMBINATION";
            else if (type == "LIMIT" && i["limitOrder"] is JObject lo)
            {
                o.Price = (double?)lo["price"] ?? 0; o.Size = Math.Round((double?)lo["size"] ?? 0, 2); o.Persistence = (string)lo["persistenceType"] ?? "LAPSE";
                err = o.Size <= 0 ? "INVALID_BET_SIZE" : !ValidPrice(m, o.Price) ? "INVALID_ODDS" : null;
            }
            else if ((type == "LIMIT_ON_CLOSE" || type == "MARKET_ON_CLOSE") && i[type == "LIMIT_ON_CLOSE" ? "limitOnCloseOrder" : "marketOnCloseOrder"] is JObject so)
            {
                o.BspLiability = Math.Round((double?)so["liability"] ?? 0, 2); o.Price = (double?)so["price"] ?? 0; o.Persistence = "MARKET_ON_CLOSE";
                err = !m.Bsp ? "MARKET_NOT_OPEN_FOR_BSP_BETTING" : o.BspLiability <= 0 ? "INVALID_BET_SIZE"
                    : type == "LIMIT_ON_CLOSE" && !ValidPrice(m, o.Price) ? "INVALID_ODDS" : null;
            }
            else err = "INVALID_ORDER_TYPE";
            if (err == null)
            {
                orders.Add(o);
                if (a.Balance + Exposure(a) < 0) { orders.Remove(o); err = "INSUFFICIENT_FUNDS"; }
            }
            if (err != null) return Failed(i, err);
            // Matching happens at once against the file's ladders, even in play. The reported
            // betDelay holds nothing back, whereas the live exchange holds in-play bets for that
            // delay before matching. Only LIMIT orders ever match here; on-close (BSP) orders stay
            // unmatched for good, because no starting price is ever reconciled.
            if (type == "LIMIT") Match(m, r, o);
            var rep = new JObject { ["status"] = "SUCCESS", ["instruction"] = i, ["betId"] = o.BetId, ["placedDate"] = o.Placed,
                ["sizeMatched"] = o.Matched, ["orderStatus"] = o.Status };
            if (o.AvgPrice != null) rep["averagePriceMatched"] = o.AvgPrice;
            return rep;
        }

        /// <summary>Takes the opposite side's offers at the order's price or better; the matched size leaves the ladder and is traded.</summary>
        void Match(Market m, Runner r, Order o)
        {
            bool back = o.Side == "BACK";
            var book = back ? r.Back : r.Lay;
            while (o.Remaining > 0 && book.Count > 0 && (back ? book[0][0] >= o.Price - 1e-9 : book[0][0] <= o.Price + 1e-9))
            {
                var level = book[0];
                double take = Math.Min(o.Remaining, level[1]);
                level[1] = Math.Round(level[1] - take, 2);
                if (level[1] <= 0) book.RemoveAt(0);
                o.Fills.Add(new Fill { MatchId = NextId(), Price = level[0], Size = take, Date = DateTime.UtcNow });
                var t = r.Traded.Find(x => Math.Abs(x[0] - level[0]) < 1e-9);
                if (t == null) r.Traded.Add(new[] { level[0], take }); else t[1] = Math.Round(t[1] + take, 2);
                r.LastPriceTraded = level[0];
                m.LastMatch = DateTime.UtcNow;
            }
            m.Version++;
        }

        Order Find(Account a, string marketId, JToken betId) =>
            orders.Find(o => o.BetId == (string)betId && o.User == a.User && !o.Gone && (marketId == null || o.MarketId == marketId));

        JObject CancelOne(Order o, double? reduction, JObject instruction)
        {
            if (o == null) return Failed(instruction, "INVALID_BET_ID");
            double size;
            if (o.OrderType != "LIMIT") { size = o.BspLiability; o.Gone = true; }
            else
            {
                if (o.Remaining <= 0) return Failed(instruction, "BET_TAKEN_OR_LAPSED");
                size = Math.Min(o.Remaining, reduction ?? o.Remaining);
                o.Cancelled = Math.Round(o.Cancelled + size, 2);
                if (o.Remaining <= 0 && o.Matched == 0) o.Gone = true;
            }
            markets[o.MarketId].Version++;
            return new JObject { ["status"] = "SUCCESS", ["instruction"] = instruction, ["sizeCancelled"] = size, ["cancelledDate"] = DateTime.UtcNow };
        }

        JObject Cancel(Account a, JObject p)
        {
            string mid = (string)p["marketId"];
            var ins = (p["instructions"] as JArray)?.OfType<JObject>().ToList();
            JArray reports;
            if (ins == null || ins.Count == 0)   // no instructions: every open order of the account (in the market, if one is named)
                reports = new JArray(orders.Where(o => o.User == a.User && !o.Gone && (o.Remaining > 0 || o.OrderType != "LIMIT") && (mid == null || o.MarketId == mid)).ToList()
                    .Select(o => CancelOne(o, null, new JObject { ["betId"] = o.BetId })));
            else
                reports = new JArray(ins.Select(i => CancelOne(Find(a, mid, i["betId"]), (double?)i["sizeReduction"], i)));
            return Report(mid, reports, mid != null && !markets.ContainsKey(mid) ? "INVALID_MARKET_ID" : null);
        }

        JObject Replace(Account a, JObject p)
        {
            string mid = (string)p["marketId"];
            var err = MarketError(mid, out var m);
            var reports = new JArray();
            foreach (var i in (p["instructions"] as JArray)?.OfType<JObject>() ?? new JObject[0])
            {
                var o = err == null ? Find(a, mid, i["betId"]) : null;
                double price = (double?)i["newPrice"] ?? 0;
                var cancelIns = new JObject { ["betId"] = i["betId"] };
                var placeIns = new JObject { ["orderType"] = "LIMIT", ["selectionId"] = o?.Selection ?? 0, ["handicap"] = o?.Handicap ?? 0, ["side"] = o?.Side ?? "BACK",
                    ["limitOrder"] = new JObject { ["size"] = o?.Remaining ?? 0, ["price"] = price, ["persistenceType"] = o?.Persistence ?? "LAPSE" } };
                string code = err != null ? "ERROR_IN_ORDER" : o == null ? "INVALID_BET_ID" : o.OrderType != "LIMIT" || o.Remaining <= 0 ? "BET_TAKEN_OR_LAPSED"
                    : !ValidPrice(m, price) ? "INVALID_ODDS" : Math.Abs(price - o.Price) < 1e-9 ? "INVALID_PRICE_EDIT" : null;
                if (code != null)
                {
                    reports.Add(new JObject { ["status"] = "FAILURE", ["errorCode"] = code, ["cancelInstructionReport"] = Failed(cancelIns, code),
                        ["placeInstructionReport"] = Failed(placeIns, "ERROR_IN_ORDER") });
                    continue;
                }
                var cancel = CancelOne(o, null, cancelIns);
                var place = PlaceOne(a, m, placeIns);
                var rep = new JObject { ["status"] = (string)place["status"], ["cancelInstructionReport"] = cancel, ["placeInstructionReport"] = place };
                if ((string)place["status"] != "SUCCESS") rep["errorCode"] = place["errorCode"];
                reports.Add(rep);
            }
            return Report(mid, reports, err);
        }

        JObject Update(Account a, JObject p)
        {
            string mid = (string)p["marketId"];
            var err = MarketError(mid, out var m);
            var reports = new JArray();
            foreach (var i in (p["instructions"] as JArray)?.OfType<JObject>() ?? new JObject[0])
            {
                var o = err == null ? Find(a, mid, i["betId"]) : null;
                string type = (string)i["newPersistenceType"];
                string code = err != null ? "ERROR_IN_ORDER" : o == null ? "INVALID_BET_ID" : o.OrderType != "LIMIT" || o.Remaining <= 0 ? "BET_TAKEN_OR_LAPSED"
                    : type != "LAPSE" && type != "PERSIST" && type != "MARKET_ON_CLOSE" || type == o.Persistence ? "INVALID_PERSISTENCE_TYPE" : null;
                if (code == null) o.Persistence = type;
                reports.Add(code == null ? new JObject { ["status"] = "SUCCESS", ["instruction"] = i } : Failed(i, code));
            }
            return Report(mid, reports, err);
        }

        JObject CurrentOrders(Account a, JObject p)
        {
            bool In(string key, string v) => !(p[key] is JArray x) || x.Count == 0 || x.Any(t => (string)t == v);
            string op = (string)p["orderProjection"] ?? "ALL";
            var list = orders.Where(o => o.User == a.User && !o.Gone && In("betIds", o.BetId) && In("marketIds", o.MarketId) && (op == "ALL" || o.Status == op)).OrderBy(o => o.Placed).ToList();
            if ((string)p["sortDir"] == "LATEST_TO_EARLIEST") list.Reverse();
            int from = (int?)p["fromRecord"] ?? 0, count = (int?)p["recordCount"] ?? 0;
            var page = list.Skip(from).Take(count > 0 ? count : int.MaxValue).ToList();
            return new JObject
            {
                ["currentOrders"] = new JArray(page.Select(o =>
                {
                    var j = new JObject { ["betId"] = o.BetId, ["marketId"] = o.MarketId, ["selectionId"] = o.Selection, ["handicap"] = o.Handicap,
                        ["priceSize"] = new JObject { ["price"] = o.Price, ["size"] = o.Size }, ["bspLiability"] = o.BspLiability, ["side"] = o.Side, ["status"] = o.Status,
                        ["persistenceType"] = o.Persistence, ["orderType"] = o.OrderType, ["placedDate"] = o.Placed, ["sizeMatched"] = o.Matched,
                        ["sizeRemaining"] = o.Remaining, ["sizeLapsed"] = 0.0, ["sizeCancelled"] = o.Cancelled, ["sizeVoided"] = 0.0 };
                    if (o.AvgPrice != null) { j["averagePriceMatched"] = o.AvgPrice; j["matchedDate"] = o.Fills.Last().Date; }
                    return j;
                })),
                ["moreAvailable"] = from + page.Count < list.Count
            };
        }

        // ---------------------------------------------------------------- scores
        static string EventStatus(Evt e) => e.Open <= DateTime.UtcNow ? "IN_PROGRESS" : "PENDING";

        JArray AvailableEvents(JObject p)
        {
            bool In(string key, string v) => !(p[key] is JArray x) || x.Count == 0 || x.Any(t => (string)t == v);
            return new JArray(data.Events.Where(e => e.Score != null && In("eventIds", e.Id) && In("eventTypeIds", e.TypeId) && In("eventStatus", EventStatus(e)))
                .Select(e => new JObject { ["eventId"] = e.Id, ["eventTypeId"] = e.TypeId, ["eventStatus"] = EventStatus(e) }));
        }

        JArray Scores(JObject p)
        {
            var result = new JArray();
            foreach (var k in (p["updateKeys"] as JArray)?.OfType<JObject>() ?? new JObject[0])
            {
                var e = data.Events.Find(x => x.Id == (string)k["eventId"] && x.Score != null);
                if (e == null) continue;
                long seq = (long?)e.Score["updateSequence"] ?? 1;
                bool fresh = !long.TryParse((string)k["lastUpdateSequenceProcessed"], out var last) || last < seq;
                var s = new JObject { ["eventId"] = e.Id, ["eventTypeId"] = e.TypeId, ["eventStatus"] = EventStatus(e), ["responseCode"] = fresh ? "SUCCESS" : "NO_NEW_UPDATES",
                    ["updateContext"] = new JObject { ["eventTime"] = DateTime.UtcNow, ["lastUpdated"] = loaded, ["updateSequence"] = seq, ["updateType"] = "score" } };
                if (fresh) s["values"] = e.Score["values"];
                result.Add(s);
            }
            return result;
        }
    }
}
