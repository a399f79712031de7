/*
 * Answers a Betfair-style profile request from the Matchbook account held in
 * MatchbookApiClient.Account. A static table, filled once in the static constructor, maps ISO 3166
 * two-letter country codes to their three-letter forms. VeiwProfile uses that table to convert the
 * account's country code, and copies names, email address and currency across unchanged while
 * leaving the forum name empty. GetAccountFunds is a shortcut that calls VeiwProfile with a
 * request carrying a freshly built header.
 */
using BetfairAPI.Betfair.Sports.Global;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MatchbookAPI
{
    public class ViewProfile : BetfairAPI6Emulator
    {
        /// <summary>
        /// Keyed by the two-letter code; SortedList keeps keys ordered, so a lookup is a binary
        /// search and the order of the Add calls below does not matter.
        /// </summary>
        static private readonly SortedList<string, string> CountryCodes;

        /// <summary>
        /// Runs once, before the first use of the type. SortedList.Add throws on a key that is
        /// already present, so adding a code twice would make this constructor fail and leave every
        /// ViewProfile member unusable.
        /// </summary>
        static ViewProfile()
        {
            CountryCodes = new SortedList<string, string>();

            // Entries run roughly in country-name order, not code order; SortedList sorts the keys
            // itself as they are added.
            CountryCodes.Add("AF", "AFG");
            CountryCodes.Add("AX", "ALA");
            CountryCodes.Add("AL", "ALB");
            CountryCodes.Add("DZ", "DZA");
            CountryCodes.Add("AS", "ASM");
            CountryCodes.Add("AD", "AND");
            CountryCodes.Add("AO", "AGO");
            CountryCodes.Add("AI", "AIA");
            CountryCodes.Add("AQ", "ATA");
            CountryCodes.Add("AG", "ATG");
            CountryCodes.Add("AR", "ARG");
            CountryCodes.Add("AM", "ARM");
            CountryCodes.Add("AW", "ABW");
            CountryCodes.Add("AU", "AUS");
            CountryCodes.Add("AT", "AUT");
            CountryCodes.Add("AZ", "AZE");
            CountryCodes.Add("BS", "BHS");
            CountryCodes.Add("BH", "BHR");
            CountryCodes.Add("BD", "BGD");
            CountryCodes.Add("BB", "BRB");
            CountryCodes.Add("BY", "BLR");
            CountryCodes.Add("BE", "BEL");
            CountryCodes.Add("BZ", "BLZ");
            CountryCodes.Add("BJ", "BEN");
            CountryCodes.Add("BM", "BMU");
            CountryCodes.Add("BT", "BTN");
            CountryCodes.Add("BO", "BOL");
            CountryCodes.Add("BQ", "BES");
            CountryCodes.Add("BA", "BIH");
            CountryCodes.Add("BW", "BWA");
            CountryCodes.Add("BV", "BVT");
            CountryCodes.Add("BR", "BRA");
            CountryCodes.Add("IO", "IOT");
            CountryCodes.Add("BN", "BRN");
            CountryCodes.Add("BG", "BGR");
            CountryCodes.Add("BF", "BFA");
            CountryCodes.Add("BI", "BDI");
            CountryCodes.Add("KH", "KHM");
            CountryCodes.Add("CM", "CMR");
            CountryCodes.Add("CA", "CAN");
            CountryCodes.Add("CV", "CPV");
            CountryCodes.Add("KY", "CYM");
            CountryCodes.Add("CF", "CAF");
            CountryCodes.Add("TD", "TCD");
            CountryCodes.Add("CL", "CHL");
            CountryCodes.Add("CN", "CHN");
            CountryCodes.Add("CX", "CXR");
            CountryCodes.Add("CC", "CCK");
            CountryCodes.Add("CO", "COL");
            CountryCodes.Add("KM", "COM");
            CountryCodes.Add("CG", "COG");
            CountryCodes.Add("CD", "COD");
            CountryCodes.Add("CK", "COK");
            CountryCodes.Add("CR", "CRI");
            CountryCodes.Add("CI", "CIV");
            CountryCodes.Add("HR", "HRV");
            CountryCodes.Add("CU", "CUB");
            CountryCodes.Add("CW", "CUW");
            CountryCodes.Add("CY", "CYP");
            CountryCodes.Add("CZ", "CZE");
            CountryCodes.Add("DK", "DNK");
            CountryCodes.Add("DJ", "DJI");
            CountryCodes.Add("DM", "DMA");
            CountryCodes.Add("DO", "DOM");
            CountryCodes.Add("EC", "ECU");
            CountryCodes.Add("EG", "EGY");
            CountryCodes.Add("SV", "SLV");
            CountryCodes.Add("GQ", "GNQ");
            CountryCodes.Add("ER", "ERI");
            CountryCodes.Add("EE", "EST");
            CountryCodes.Add("ET", "ETH");
            CountryCodes.Add("FK", "FLK");
            CountryCodes.Add("FO", "FRO");
            CountryCodes.Add("FJ", "FJI");
            CountryCodes.Add("FI", "FIN");
            CountryCodes.Add("FR", "FRA");
            CountryCodes.Add("GF", "GUF");
            CountryCodes.Add("PF", "PYF");
            CountryCodes.Add("TF", "ATF");
            CountryCodes.Add("GA", "GAB");
            CountryCodes.Add("GM", "GMB");
            CountryCodes.Add("GE", "GEO");
            // The three-letter code cannot be derived from the two-letter one by any string rule:
            // DE becomes DEU, not a code starting with the same letters in every case, which is
            // why each pair is listed explicitly.
            CountryCodes.Add("DE", "DEU");
            CountryCodes.Add("GH", "GHA");
            CountryCodes.Add("GI", "GIB");
            CountryCodes.Add("GR", "GRC");
            CountryCodes.Add("GL", "GRL");
            CountryCodes.Add("GD", "GRD");
            CountryCodes.Add("GP", "GLP");
            CountryCodes.Add("GU", "GUM");
            CountryCodes.Add("GT", "GTM");
            CountryCodes.Add("GG", "GGY");
            CountryCodes.Add("GN", "GIN");
            CountryCodes.Add("GW", "GNB");
            CountryCodes.Add("GY", "GUY");
            CountryCodes.Add("HT", "HTI");
            CountryCodes.Add("HM", "HMD");
            CountryCodes.Add("VA", "VAT");
            CountryCodes.Add("HN", "HND");
            CountryCodes.Add("HK", "HKG");
            CountryCodes.Add("HU", "HUN");
            CountryCodes.Add("IS", "ISL");
            CountryCodes.Add("IN", "IND");
            CountryCodes.Add("ID", "IDN");
            CountryCodes.Add("IR", "IRN");
            CountryCodes.Add("IQ", "IRQ");
            CountryCodes.Add("IE", "IRL");
            CountryCodes.Add("IM", "IMN");
            CountryCodes.Add("IL", "ISR");
            CountryCodes.Add("IT", "ITA");
            CountryCodes.Add("JM", "JAM");
            CountryCodes.Add("JP", "JPN");
            CountryCodes.Add("JE", "JEY");
            CountryCodes.Add("JO", "JOR");
            CountryCodes.Add("KZ", "KAZ");
            CountryCodes.Add("KE", "KEN");
            CountryCodes.Add("KI", "KIR");
            // KP and KR share their first letter but map to PRK and KOR, another case where an
            // explicit entry is required.
            CountryCodes.Add("KP", "PRK");
            CountryCodes.Add("KR", "KOR");
            CountryCodes.Add("KW", "KWT");
            CountryCodes.Add("KG", "KGZ");
            CountryCodes.Add("LA", "LAO");
            CountryCodes.Add("LV", "LVA");
            CountryCodes.Add("LB", "LBN");
            CountryCodes.Add("LS", "LSO");
            CountryCodes.Add("LR", "LBR");
            CountryCodes.Add("LY", "LBY");
            CountryCodes.Add("LI", "LIE");
            CountryCodes.Add("LT", "LTU");
            CountryCodes.Add("LU", "LUX");
            CountryCodes.Add("MO", "MAC");
            CountryCodes.Add("MK", "MKD");
            CountryCodes.Add("MG", "MDG");
            CountryCodes.Add("MW", "MWI");
            CountryCodes.Add("MY", "MYS");
            CountryCodes.Add("MV", "MDV");
            CountryCodes.Add("ML", "MLI");
            CountryCodes.Add("MT", "MLT");
            CountryCodes.Add("MH", "MHL");
            CountryCodes.Add("MQ", "MTQ");
            CountryCodes.Add("MR", "MRT");
            CountryCodes.Add("MU", "MUS");
            CountryCodes.Add("YT", "MYT");
            CountryCodes.Add("MX", "MEX");
            CountryCodes.Add("FM", "FSM");
            CountryCodes.Add("MD", "MDA");
            CountryCodes.Add("MC", "MCO");
            CountryCodes.Add("MN", "MNG");
            CountryCodes.Add("ME", "MNE");
            CountryCodes.Add("MS", "MSR");
            CountryCodes.Add("MA", "MAR");
            CountryCodes.Add("MZ", "MOZ");
            CountryCodes.Add("MM", "MMR");
            CountryCodes.Add("NA", "NAM");
            CountryCodes.Add("NR", "NRU");
            CountryCodes.Add("NP", "NPL");
            CountryCodes.Add("NL", "NLD");
            CountryCodes.Add("NC", "NCL");
            CountryCodes.Add("NZ", "NZL");
            CountryCodes.Add("NI", "NIC");
            CountryCodes.Add("NE", "NER");
            CountryCodes.Add("NG", "NGA");
            CountryCodes.Add("NU", "NIU");
            CountryCodes.Add("NF", "NFK");
            CountryCodes.Add("MP", "MNP");
            CountryCodes.Add("NO", "NOR");
            CountryCodes.Add("OM", "OMN");
            CountryCodes.Add("PK", "PAK");
            CountryCodes.Add("PW", "PLW");
            CountryCodes.Add("PS", "PSE");
            CountryCodes.Add("PA", "PAN");
            CountryCodes.Add("PG", "PNG");
            CountryCodes.Add("PY", "PRY");
            CountryCodes.Add("PE", "PER");
            CountryCodes.Add("PH", "PHL");
            CountryCodes.Add("PN", "PCN");
            CountryCodes.Add("PL", "POL");
            CountryCodes.Add("PT", "PRT");
            CountryCodes.Add("PR", "PRI");
            CountryCodes.Add("QA", "QAT");
            CountryCodes.Add("RE", "REU");
            CountryCodes.Add("RO", "ROU");
            CountryCodes.Add("RU", "RUS");
            CountryCodes.Add("RW", "RWA");
            CountryCodes.Add("BL", "BLM");
            CountryCodes.Add("SH", "SHN");
            CountryCodes.Add("KN", "KNA");
            CountryCodes.Add("LC", "LCA");
            CountryCodes.Add("MF", "MAF");
            CountryCodes.Add("PM", "SPM");
            CountryCodes.Add("VC", "VCT");
            CountryCodes.Add("WS", "WSM");
            CountryCodes.Add("SM", "SMR");
            CountryCodes.Add("ST", "STP");
            CountryCodes.Add("SA", "SAU");
            CountryCodes.Add("SN", "SEN");
            CountryCodes.Add("RS", "SRB");
            CountryCodes.Add("SC", "SYC");
            CountryCodes.Add("SL", "SLE");
            CountryCodes.Add("SG", "SGP");
            CountryCodes.Add("SX", "SXM");
            CountryCodes.Add("SK", "SVK");
            CountryCodes.Add("SI", "SVN");
            CountryCodes.Add("SB", "SLB");
            CountryCodes.Add("SO", "SOM");
            CountryCodes.Add("ZA", "ZAF");
            CountryCodes.Add("GS", "SGS");
            CountryCodes.Add("SS", "SSD");
            CountryCodes.Add("ES", "ESP");
            CountryCodes.Add("LK", "LKA");
            CountryCodes.Add("SD", "SDN");
            CountryCodes.Add("SR", "SUR");
            CountryCodes.Add("SJ", "SJM");
            CountryCodes.Add("SZ", "SWZ");
            CountryCodes.Add("SE", "SWE");
            CountryCodes.Add("CH", "CHE");
            CountryCodes.Add("SY", "SYR");
            CountryCodes.Add("TW", "TWN");
            CountryCodes.Add("TJ", "TJK");
            CountryCodes.Add("TZ", "TZA");
            CountryCodes.Add("TH", "THA");
            CountryCodes.Add("TL", "TLS");
            CountryCodes.Add("TG", "TGO");
            CountryCodes.Add("TK", "TKL");
            CountryCodes.Add("TO", "TON");
            CountryCodes.Add("TT", "TTO");
            CountryCodes.Add("TN", "TUN");
            CountryCodes.Add("TR", "TUR");
            CountryCodes.Add("TM", "TKM");
            CountryCodes.Add("TC", "TCA");
            CountryCodes.Add("TV", "TUV");
            CountryCodes.Add("UG", "UGA");
            CountryCodes.Add("UA", "UKR");
            CountryCodes.Add("AE", "ARE");
            // GB maps to GBR, so an account whose country code is "gb" reports "GBR" after
            // upper-casing and lookup.
            CountryCodes.Add("GB", "GBR");
            CountryCodes.Add("US", "USA");
            CountryCodes.Add("UM", "UMI");
            CountryCodes.Add("UY", "URY");
            CountryCodes.Add("UZ", "UZB");
            CountryCodes.Add("VU", "VUT");
            CountryCodes.Add("VE", "VEN");
            CountryCodes.Add("VN", "VNM");
            CountryCodes.Add("VG", "VGB");
            CountryCodes.Add("VI", "VIR");
            CountryCodes.Add("WF", "WLF");
            CountryCodes.Add("EH", "ESH");
            CountryCodes.Add("YE", "YEM");
            CountryCodes.Add("ZM", "ZMB");
            // Codes absent from this table are passed through upper-cased rather than rejected, so
            // the table only needs to cover the codes that should be converted.
            CountryCodes.Add("ZW", "ZWE");
        }


        /// <summary>
        /// Returns the whole profile, not just balances. The header is newly built, so the session
        /// token echoed back comes from that empty header rather than from any caller's session.
        /// </summary>
        public static ViewProfileResp GetAccountFunds()
        {
            return VeiwProfile(new ViewProfileReq { header = new APIRequestHeader() });
        }

        /// <summary>
        /// Reads the account from a static property, so the result reflects whatever account data
        /// the client last holds. Nothing here catches exceptions, so a missing account, name,
        /// address or country reaches the caller as an exception.
        /// </summary>
        public static ViewProfileResp VeiwProfile(ViewProfileReq ViewProfileReq)
        {
            GetAccount.Account account = MatchbookApiClient.Account;

                // The country code is upper-cased before lookup so lower-case input still matches;
                // for example "gb" becomes "GB" and then "GBR", while a code such as "XK" that is
                // not in the table is returned as "XK". The header's timestamp is taken in UTC
                // when this object is built.
                ViewProfileResp response = new ViewProfileResp() {
                header = DefaultBetfairAPI6ResponseHeader(ViewProfileReq.header),
                forumName = "",
                    firstName = account.Name.First,
                    surname = account.Name.Last,
                    countryOfResidence = CountryCodes.Keys.Contains(account.Address.Country.Code.ToUpper()) ? CountryCodes[account.Address.Country.Code.ToUpper()] : account.Address.Country.Code.ToUpper(),
                    emailAddress = account.eMail,
                    currency = account.Currency
                };
     
            // The response always carries errorCode OK from the default header, since every
            // failure above surfaces as an exception instead.
            return response;
        }

    }
}
