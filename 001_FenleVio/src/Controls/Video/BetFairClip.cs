/*
 * Parses one comma-separated record, made of quoted strings and embedded new Array(...) lists,
 * into a video clip's fields, then answers questions about that clip. The constructor reads 22
 * fields in a fixed order, each time taking the leading token with a parse helper and cutting the
 * record past the next comma, or past "),", for the four array fields. The record's field order
 * must therefore match the switch. The later methods compare the parsed start time, lead-in and
 * duration with the current UTC clock to class the clip as live or archived. They also apply
 * locale allow or deny lists and build query and id strings. Parse failures are caught and fall
 * back to an empty value, zero or a default time.
 */
namespace FenleVio.Controls.Video {
    using System;
    using System.Collections.Generic;

    public class BetFairClip {

        public string clipId;
        public string pvdrEventId;
        public string marketId;
        public string exchangeId;
        public string providerId;
        public string applyDrm;
        public string showMarketData;
        public string showMarketDropdown;
        public string applyGeoBlock;
        public string clipSportId;
        public int leadInMinutes;
        public int durationMinutes;
        public DateTime clipStartTime;
        public string location;
        public List<string> availableLocales;
        public List<string> arrayMarketIds;
        public List<string> arrayMarketDescs;
        public List<string> arrayBBVMarketIds;
        public string clipDescription;
        public string subId;
        public string subDate;
        public string marketEventId;

        public BetFairClip(string rawRecord) {
            // The switch runs each case once, in index order, so the default branch is never
            // reached while i stays below 22.
            for (int i = 0; i < 22; i++) {
                switch (i) {
                    case 0: clipId = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 1: pvdrEventId = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 2: marketId = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break; ;
                    case 3: exchangeId = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 4: providerId = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 5: applyDrm = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 6: showMarketData = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 7: showMarketDropdown = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 8: applyGeoBlock = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 9: clipSportId = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 10: leadInMinutes = parseInt(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 11: durationMinutes = parseInt(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 12: clipStartTime = parseDateTime(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 13: location = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    // An array field ends with ')' and a comma, so the cut skips both; for example
                    // "new Array('GB'),'x'," leaves "'x',".
                    case 14: availableLocales = parseArray(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf("),") + 2); break;
                    case 15: arrayMarketIds = parseArray(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf("),") + 2); break;
                    case 16: arrayMarketDescs = parseArray(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf("),") + 2); break;
                    case 17: arrayBBVMarketIds = parseArray(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf("),") + 2); break;
                    case 18: clipDescription = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 19: subId = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 20: subDate = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    case 21: marketEventId = parseString(rawRecord); rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                    default: rawRecord = rawRecord.Substring(rawRecord.IndexOf(',') + 1); break;
                }
            }
        }

        public string getQueryString() {
            string s = "";
            // A market id takes priority. The provider form is built only when there is no market
            // id and the event id or the location is set; otherwise the result is empty.
            if (marketId != "") {
                s += ("mID=" + marketId);
            }
            else if (providerId != "") {
                if ((pvdrEventId != "") || (location != "")) {
                    s += ("pvdr=" + providerId + "&eventId=" + pvdrEventId + "&loc=" + location);
                }
            }
            return s;
        }

        string parseString(string rawRecord) {
            // Takes the text up to the first comma and strips quotes, so "'abc',rest" gives abc.
            // With no comma, Substring throws and the empty string is returned, so a field needs a
            // following comma to be read.
            try { return rawRecord.Substring(0, rawRecord.IndexOf(',')).Replace("'", ""); } catch (Exception) { }
            return "";
        }

        int parseInt(string rawRecord) {
            // A non-numeric or missing token throws inside the try and yields 0.
            try { return int.Parse(rawRecord.Substring(0, rawRecord.IndexOf(','))); } catch (Exception) { }
            return 0;
        }

        /// <summary>
        /// Expects text such as "05 Mar 2021 14:30:00 GMT". The GMT suffix is matched as literal
        /// text and not converted, so the value is compared against UTC as it stands.
        /// </summary>
        DateTime parseDateTime(string rawRecord) {
            try {
                string presentaionFormat = "dd MMM yyyy HH:mm:ss 'GMT'";
                return DateTime.ParseExact(rawRecord.Substring(0, rawRecord.IndexOf(',')).Replace("'", ""), presentaionFormat, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception) { }
            // When the text cannot be parsed, the start time falls back to one day before the
            // local clock's current time.
            return DateTime.Now.AddDays(-1);
        }

        List<string> parseArray(string rawRecord) {
            List<string> s = new List<string>();

            try {
                // Only a token that starts exactly with "new Array(" is read; items begin at index
                // 10, the length of that prefix.
                if (rawRecord.IndexOf("new Array(") == 0) {

                    // i is the position of the array's closing ')'; no item is read past it.
                    int i = rawRecord.IndexOf("),");

                    // For "new Array('GB','IE')," i is 19. The first item runs from 10 to the
                    // comma at 14, giving GB. The next starts at 15, and its comma at 20 is
                    // clamped to 19, giving IE. The following start of 21 ends the loop. "new
                    // Array()" gives an empty list.
                    for (int arrayLocation = 10; arrayLocation < i; arrayLocation = rawRecord.IndexOf(',', arrayLocation) + 1) {
                        int itemEnd = rawRecord.IndexOf(',', arrayLocation);
                        if (itemEnd > i) itemEnd = i;
                        int len = (itemEnd) - arrayLocation;
                        string item = rawRecord.Substring(arrayLocation, len);

                        item = item.Replace("'", "");
                        s.Add(item);
                    }
                }
            }
            catch (Exception) { }

            return s;
        }

        public bool isLiveNow() {
            bool b = false;
            try {
                DateTime clipNow = DateTime.UtcNow;

                DateTime clipStart = clipStartTime;
                clipStart = clipStart.AddMinutes(-leadInMinutes); //clip leadin

                DateTime clipEnd = clipStartTime;
                clipEnd = clipEnd.AddMinutes(durationMinutes); //clip duration

                int scompare;
                int ecompare;

                scompare = clipStart.CompareTo(clipNow);
                ecompare = clipEnd.CompareTo(clipNow);

                // Both bounds are strict. For example, a start of 14:30 with a lead-in of 15 and a
                // duration of 60 is live after 14:15 and before 15:30 UTC.
                if ((scompare < 0) && (ecompare > 0)) {
                    b = true;
                }
            }
            catch (Exception) { }
            return b;
        }

        public bool isArchiveClip() {
            bool b = false;
            try {
                DateTime clipCurrent = DateTime.UtcNow;

                DateTime clipEnd = clipStartTime;
                clipEnd = clipEnd.AddMinutes(durationMinutes);
                // Archived only once the end has passed, so a clip that has not yet ended is not
                // archived.
                if (clipEnd < clipCurrent) {
                    b = true;
                }
            }
            catch (Exception) { }
            return b;
        }

        public bool isGeoblocked(string userCountry) {
            bool b = false;
            try {
                // With "Y", availableLocales is an allow list, and the clip is blocked unless the
                // country matches one entry, ignoring case. A null, empty, "null" or "undefined"
                // country skips both checks and leaves the clip unblocked.
                if ((applyGeoBlock == "Y") && (userCountry != "undefined") && (userCountry != null) && (userCountry != "null") && (userCountry != ""))
                {//stream has whitelist of locations to allow
                    bool match = false;
                    for (int i = 0; i < availableLocales.Count; i++)
                    {
                        if (availableLocales[i].ToUpper() == userCountry.ToUpper())
                        {
                            match = true;
                        }
                    }
                    b = !match;
                }
                // With "X", the same list is a deny list, and a matching country blocks the clip.
                if ((b == false) && (applyGeoBlock == "X") && (userCountry != "undefined") && (userCountry != null) && (userCountry != "null") && (userCountry != ""))
                {//stream has blacklist of locations to ignore
                    bool match = false;
                    for (int i = 0; i < availableLocales.Count; i++)
                    {
                        if (availableLocales[i].ToUpper() == userCountry.ToUpper())
                        {
                            match = true;
                        }
                    }
                    b = match;
                }

            }
            catch (Exception) { }
            return b;
        }

        public long getClipStartTimeFormatted() {
            // Returns the raw tick count of the parsed start time, with no zone conversion.
            return clipStartTime.Ticks;
        }

        public string getBBVMarketIdsFormatted() {
            string s = "";
            try {
                for (int i = 0; i < arrayBBVMarketIds.Count; i++) {
                    s += arrayBBVMarketIds[i] + "||";
                }
                // Removes the trailing separator, so [a, b] gives "a||b"; an empty list gives an
                // empty string.
                if (s.Length >= 2) s = s.Substring(0, s.Length - 2);
            }
            catch (Exception) { }
            return s;
        }

        public override string ToString() {
            return clipDescription + marketId;
        }

        public bool isClipWithoutMarket() {

            // True only when marketEventId is the text "0"; an empty id does not count as a clip
            // without a market.
            return (marketEventId == "" + 0);

        }

    }
}
