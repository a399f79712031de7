/*
 * Holds application-wide localisation and currency settings as static state. That state covers the
 * chosen language code, a translation table filtered to that language, number separators from the
 * current culture, the active currency and the minimum stakes. The static constructor subscribes
 * LoadLanguage to LanguageCode changes, so setting a code reloads the rows and sets the exchange
 * API locale. Translate and ReverseTranslate look strings up in the loaded table and fall back to
 * the input text. The display helpers format amounts with two decimals, thousands separators and a
 * currency symbol, and SetMinnimumStake overrides minimum values from the currency list entry
 * matching Currency.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenleVio.Options;
using BetfairAPI.TaskBase;
using BetfairAPI.Betfair.Sports.Global;
using DB_To_XML_Converter;

namespace FenleVio.CoreDataTypes
{
    public class TranslationManager
    {
        /// <summary>
        /// Its OnChanged event drives LoadLanguage.
        /// </summary>
        public static readonly EnhancedType<string> LanguageCode = new EnhancedType<string>(""); //Language Code

        /// <summary>
        /// After LoadLanguage it holds only the rows for the current language.
        /// </summary>
        private static TranslationTable Translations = new TranslationTable();
        /// <summary>
        /// Both separators come from the current culture's currency format, read once when the type
        /// initialises.
        /// </summary>
        public static string DecimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
        public static string ThousandsSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;

        public static string Currency = "GBP";
        public static double MinnimumStake = 2.0;
        public static double MinnimumRangeStake = 1.0;
        public static double minimumBSPLayLiability = 2.0;
        public static double MinimumBetPayout = 0.0;
        /// <summary>
        /// SetMinnimumStake searches this list for the entry matching Currency.
        /// </summary>
        public static readonly List<CurrencyV2> Curriencies = new List<CurrencyV2>();

        /// <summary>
        /// Maps two-letter codes to specific cultures, with "cz" treated like "cs". A null or
        /// unlisted code gives the current culture.
        /// </summary>
        public static CultureInfo CultureByLanguage()
        {
            if (LanguageCode.Value == null)
            {
                return CultureInfo.CurrentCulture;
            }

            switch (LanguageCode.Value)
            {
                case "bg":
                    return CultureInfo.CreateSpecificCulture("bg-BG");
                case "cs":
                    return CultureInfo.CreateSpecificCulture("cs-CZ");
                case "cz":
                    return CultureInfo.CreateSpecificCulture("cs-CZ");
                case "de":
                    return CultureInfo.CreateSpecificCulture("de-DE");
                case "es":
                    return CultureInfo.CreateSpecificCulture("es-ES");
                case "it":
                    return CultureInfo.CreateSpecificCulture("it-IT");
                case "pl":
                    return CultureInfo.CreateSpecificCulture("pl-PL");
                case "pt":
                    return CultureInfo.CreateSpecificCulture("pt-PT");
                case "ru":
                    return CultureInfo.CreateSpecificCulture("ru-RU");
                case "sk":
                    return CultureInfo.CreateSpecificCulture("sk-SK");
                default:
                    return CultureInfo.CurrentCulture;
            }
        }

        /// <summary>
        /// Translates text to current language or if not available, returns English
        /// </summary>
        public static string Translate(string type, string text)
        {
            // This text is returned before any lookup, so it also escapes the exchange-name
            // replacement below.
            if (text == "Betfair 2013") return text;

            if (Translations == null)
            {
                return text;
            }
            else
            {
                string translated = "";

                //Exact match for language
                foreach (TranslationData tran in Translations.Rows)
                {
                    if (tran.English == text && tran.LanguageCode == LanguageCode.Value.ToUpper() && tran.TranslationType == type) translated = tran.Translation;
                }

                //OK so just get the first match
                if (translated == "")
                {
                    foreach (TranslationData tran in Translations.Rows)
                    {
                        if (tran.English == text) translated = tran.Translation;
                    }
                }

                // An empty result falls back to the original text, and '#' and '$' are stripped
                // from found translations.
                translated = translated == "" ? text : translated.Replace("#", "").Replace("$", "");

                // don't show Betfair if we are using Betdaq
                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq && text != "Betfair Live" && text != "Betfair Training Mode")
                    translated = translated.Replace("Betfair", "Betdaq");
                // don't show Betfair if we are using Matchbook
                else if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Matchbook && text != "Betfair Live" && text != "Betfair Training Mode")
                    translated = translated.Replace("Betfair", "Matchbook");
                else
                    translated = translated.Replace("Betfair", "Betfair");

                return translated == "" ? text : translated.Replace("#", "").Replace("$", "");
            }
        }

        /// <summary>
        /// Translates text back to English
        /// </summary>
        public static string ReverseTranslate(string type, string text)
        {
            // Works in reverse: the first pass matches type, translated text and the exact
            // language code, and the fallback takes any row with the same translation. The last
            // match wins, and the input comes back unchanged if nothing matches.
            string translated = "";

            //Exact match for language
            foreach (TranslationData tran in Translations.Rows)
            {
                if (tran.TranslationType == type && tran.Translation == text && tran.LanguageCode == LanguageCode.Value) translated = tran.English;
            }

            //OK so just get the first match
            if (translated == "")
            {
                foreach (TranslationData tran in Translations.Rows)
                {
                    if (tran.Translation == text) translated = tran.English;
                }
            }

            return translated == "" ? text : translated;
        }

        /// <summary>
        /// Wires LoadLanguage to LanguageCode changes so the loaded rows follow the chosen
        /// language.
        /// </summary>
        static TranslationManager()
        {
            LanguageCode.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(LoadLanguage);
        }

        /// <summary>
        /// Clears the table and refills it from the options' translation file, comparing language
        /// codes case-insensitively. It then sets the exchange API locale.
        /// </summary>
        public static void LoadLanguage()
        {
            //Load translation data
            Translations.Rows.Clear();
            foreach (TranslationData tran in ApplicationOptionsManager.TranslationFile.TranslationTable.Rows)
            {
                if (tran.LanguageCode.ToUpper() == LanguageCode.Value.ToUpper()) Translations.Rows.Add(tran);
            }

            BetfairAPITask.Locale = supportedLocale(LanguageCode.Value);
        }

        private static string supportedLocale(string locale)
        {
            // Any code other than the seven listed maps to "en".
            switch (locale)
            {
                case "es":
                    return "es";
                case "it":
                    return "it";
                case "de":
                    return "de";
                case "sv":
                    return "sv";
                case "pt":
                    return "pt";
                case "ru":
                    return "ru";
                case "da":
                    return "da";
            }

            return "en";
        }

        /// <summary>
        /// Example: "12.50" gives "€12.50" for EUR and "12.50kr" for DKK. An unlisted currency
        /// returns the value with no symbol.
        /// </summary>
        public static string AddCurrencySymbol(string value)
        {
            switch (Currency)
            {
                case "GBP":
                    return "£" + value;
                case "EUR":
                    return "€" + value;
                case "USD":
                    return "$" + value;
                case "AUD":
                    return "$" + value;
                case "CAD":
                    return "$" + value;
                case "HKD":
                    return "$" + value;
                case "MXN":
                    return "$" + value;
                case "NZD":
                    return "$" + value;
                case "BRL":
                    return "R$" + value;
                case "DKK":
                    return value + "kr";
                case "PEN":
                    return "S/." + value;
                case "SEK":
                    return value + "kr";
                case "NOK":
                    return value + "kr";
                case "ISK":
                    return value + "kr";
                case "HUF":
                    return "Ft" + value;
                case "ARS":
                    return "$" + value;
            }

            return value;
        }

        public static string CurrencyDisplay(double amount)
        {
            return AddCurrencySymbol(DecimalDisplay(amount, true));
        }

        /// <summary>
        /// Rounds to two places and pads to two decimals. When OOOs is set it also inserts
        /// thousands separators by counting back from the end. Example with '.' decimals and ','
        /// grouping: 1234.5 becomes "1234.5", then "1234.50", and the insert at Length-6 gives
        /// "1,234.50". 1234567 becomes "1234567.00"; the separator goes in at index 4 and again at
        /// 11-9-1 = 1, giving "1,234,567.00". Infinity and NaN display as zero, and an exception in
        /// the edits returns the string as built so far.
        /// </summary>
        public static string DecimalDisplay(double amount, bool OOOs)
        {
            if (double.IsInfinity(amount) || double.IsNaN(amount)) amount = 0.0;

            double temp = System.Math.Round(amount, 2);
            string ret = temp.ToString();
            try
            {
                if (!ret.Contains(".") && !ret.Contains(","))
                {
                    ret = ret + DecimalSeparator + "00";
                }
                if (ret.Substring(ret.Length - 2, 1) == "." || ret.Substring(ret.Length - 2, 1) == ",")
                {
                    ret += "0";
                }
                if (temp >= 1000 && ThousandsSeparator != "" && OOOs)
                {
                    ret = ret.Insert(ret.Length - 6, ThousandsSeparator);
                    if (temp >= 1000000)
                    {
                        ret = ret.Insert(ret.Length - 9 - ThousandsSeparator.Length, ThousandsSeparator);
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Rounds to whole units and inserts separators the same way. Example: 1234567 gives
        /// "1234,567", then the insert at 8-6-1 = 1 gives "1,234,567" before the symbol is added.
        /// </summary>
        public static string CurrencyDisplayMajorUnitOnly(double amount)
        {
            if (double.IsInfinity(amount)) amount = 0.0;

            int temp = (int)System.Math.Round(amount);
            string ret = temp.ToString();
            if (temp >= 1000 && ThousandsSeparator != "")
            {
                ret = ret.Insert(ret.Length - 3, ThousandsSeparator);
                if (temp >= 1000000)
                {
                    ret = ret.Insert(ret.Length - 6 - ThousandsSeparator.Length, ThousandsSeparator);
                }
            }
            return AddCurrencySymbol(ret);
        }

        /// <summary>
        /// Always returns false, whatever the price and size.
        /// </summary>
        public static bool belowMinBet(double price, double size)
        {
            return false;
        }

        /// <summary>
        /// Resets the stake, range stake and BSP lay liability to 1, 1 and 10. It then overrides
        /// them from the currency whose code matches Currency case-insensitively, with a null
        /// payout read as zero. MinimumBetPayout is not reset, so it keeps its earlier value when
        /// no currency matches.
        /// </summary>
        public static void SetMinnimumStake()
        {
            MinnimumStake = 1.0;
            MinnimumRangeStake = 1.0;
            minimumBSPLayLiability = 10.0;

            foreach (CurrencyV2 cur in Curriencies)
            {
                if (cur.currencyCode.ToLower() == Currency.ToLower())
                {
                    MinnimumStake = System.Math.Round(cur.minimumStake.Value, 2);
                    MinnimumRangeStake = (double)cur.minimumRangeStake;
                    minimumBSPLayLiability = (double)cur.minimumBSPLayLiability;
                    MinimumBetPayout = (double)(cur.minimumBetPayout ?? 0.0);
                }
            }
        }
    }
}
