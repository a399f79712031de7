/*
 * Fetches live horse-racing results as JSON and renders them as one HTML table string. For each
 * race, GetResults appends a MarketHeader block, then one SelectionItem row per placed runner,
 * then the Ran row and, when there is data for them, the Non Runners and Status rows. It fills
 * each ##...## placeholder with string Replace. At most 50 races are drawn. Any exception, whether
 * from the request, a missing field or a bad number, returns an empty string instead of a partial
 * table.
 */
using BetfairAPI.Betdaq.Proxy;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace BetfairAPI.BetfairJSON
{
    // Quick results from horseracing.betfair.com
    public class QuickResults
    {
        public const string TableHeader = "<table border= 0; cellspacing=2; width=100%; style=\"font-size:11px; font-family: Tahoma, Verdana, Arial, sans-serif; color:#273A47\">" +
                "<tr><td width = 20></td><td></td><td width = 40</td><td width = 40</td></tr>";
        public const string MarketHeader = "<!------------------------- Row 1 -----------------------------------><tr><td colspan = 2; rowspan = 2><p style=\"font-size:12px; color:#2489D5\"><B>##EventName##</B></p></td><td align = center>Industry</td>" +
                                           "<td align = center>Betfair</td></tr>" +
                                           "<!------------------------- Row 2 Market -----------------------------------><tr><td align = center>SP</td><td align = center>SP</td></tr><!------------------------- Runner(s) ----------------------------------->";
        public const string SelectionItem = "<tr><td valign = top><B>##P##</B></td><td>##Runner##</td><td align = center>##ISP##</td><td align = center>##BSP##</td></tr>";
        public const string Ran = "<tr></tr><tr></tr>" +
                                  "<!------------------------- Row 4 Ran -----------------------------------><tr><td colspan = 4><B>Ran</B>: ##Ran##</td></tr>";
        public const string NonRunners = "<!------------------------- Row 5 Non Runners ----------------------------------->" +
                                         "<tr><td colspan = 4><B>Non Runners:</B> ##NonRunners##</td></tr>";
        public const string Status = "<!------------------------- Row 6 Status ----------------------------------->" +
                                     "<tr><td colspan = 4><B>Status: </B>##Status##</td></tr><tr>";
        public static string GetResults()
        {
            try
            {
                // Every race block is appended after this header, and the closing table tag is
                // added after the loop.
                string stringDrawing = TableHeader;
                WebClient _browser = new WebClient();
                _browser.Timeout = new TimeSpan(0, 0, 5);
                // Only the "results" array is walked; if it is absent the indexer yields null, the
                // foreach throws, and the method returns "".
                JToken raceresults = JObject.Parse(_browser.Get("https://horseracing.betfair.com/sportsservice/v1.0/liveResults?alt=json"))["results"];

                int raceCount = 0;
                foreach (Newtonsoft.Json.Linq.JToken racetokenR in raceresults)
                {
                    raceCount++;
                    string EventCloseDate = racetokenR["race_time"].ToString();
                    // Reads race_time by fixed character positions in a yyyy-MM-ddTHH:mm layout.
                    // Seconds are set to zero and the time is treated as UTC, so a shorter string
                    // throws.
                    DateTime Event = new DateTime(Convert.ToInt32(EventCloseDate.Substring(0, 4)), Convert.ToInt32(EventCloseDate.Substring(5, 2)), Convert.ToInt32(EventCloseDate.Substring(8, 2)), Convert.ToInt32(EventCloseDate.Substring(11, 2)), Convert.ToInt32(EventCloseDate.Substring(14, 2)), 00, DateTimeKind.Utc);
                    // The race title is the local short time followed by the course.
                    stringDrawing = stringDrawing + MarketHeader.Replace("##EventName##", Event.ToLocalTime().ToShortTimeString() + " " + racetokenR["course"]?.ToString());
                    JToken racetoken2 = racetokenR["horse"];
                    string PlaysR = racetokenR["num_places"].ToString();
                    string NonRunnerss = "";
                    foreach (Newtonsoft.Json.Linq.JToken token in racetoken2)
                    {
                        string returnString = SelectionItem;
                        returnString = returnString.Replace("##Runner##", token["cloth"].ToString() + ". " + token["horse_name"].ToString());
                        returnString = returnString.Replace("##BSP##", token["bsp_win"].ToString());
                        // Non-runners are collected here whatever their finish position, so they
                        // are still listed even when they get no row.
                        if (token["non_runner"].ToString() == "Y")
                        {
                            NonRunnerss = NonRunnerss + token["cloth"].ToString() + ". " + token["horse_name"].ToString() + ", ";
                        }
                        // Fractional SP is turned into decimal odds as num/den + 1, rounded to two
                        // places. For example, 5 and 2 give 3.5. If either part is empty or "0",
                        // the cell is left blank.
                        string isp_den = token["isp_den"].ToString();
                        string isp_num = token["isp_num"].ToString();
                        if (isp_den == "" || isp_den == "0" || isp_num == "" || isp_num == "0")
                        {
                            returnString = returnString.Replace("##ISP##", "");
                        }
                        else
                        {
                            returnString = returnString.Replace("##ISP##", Math.Round((Convert.ToDouble(isp_num) / Convert.ToDouble(isp_den)) + 1, 2).ToString());
                        }
                        string pos = token["finish_pos"].ToString();
                        string Pos = "";
                        // Only finish positions 1 to 5 can get a row. Any other value, including
                        // an empty one, draws nothing for that runner.
                        if (pos == "1" || pos == "2" || pos == "3" || pos == "4" || pos == "5")
                        {
                            if (pos == "1") Pos = "1st";
                            if (pos == "2") Pos = "2nd";
                            if (pos == "3") Pos = "3rd";
                            if (pos == "4") Pos = "4th";
                            if (pos == "5") Pos = "5th";
                            // A row is drawn only when the position is within num_places. For
                            // example, with num_places 3, the 4th and 5th finishers are skipped.
                            if (Convert.ToInt16(pos) <= Convert.ToInt16(racetokenR["num_places"].ToString()))
                            {
                                stringDrawing = stringDrawing + returnString.Replace("##P##", Pos);
                            }
                        }
                    }
                    stringDrawing = stringDrawing + Ran.Replace("##Ran##", racetokenR["num_runners"].ToString());
                    if (NonRunnerss != "")
                    {
                        // Drops the trailing ", " left by the loop, so "3. A, 7. B, " becomes "3.
                        // A, 7. B".
                        stringDrawing = stringDrawing + NonRunners.Replace("##NonRunners##", NonRunnerss.Substring(0, NonRunnerss.Length - 2));
                    }
                    if (racetokenR["race_status"].ToString() != "")
                    {
                        stringDrawing = stringDrawing + Status.Replace("##Status##", racetokenR["race_status"].ToString());
                    }
                    stringDrawing = stringDrawing + "</tr><tr></tr>";
                    // Stops after the 50th race has been fully appended.
                    if (raceCount >= 50)
                    {
                        break;
                    }
                }
                stringDrawing = stringDrawing + "</table>";
                return stringDrawing;
            }
            catch
            {
                // Every failure collapses to an empty string, so callers cannot tell an error
                // apart from an empty result.
                return "";
            }


        }
    }
}
