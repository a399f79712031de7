/*
 * Supplies a trap colour image for a greyhound runner, chosen from the runner's name and the
 * market's exchange or country. Every image is loaded once from the Dogs folder, and GetSilk
 * returns one of those shared instances or null.
 */
using System.Drawing;
using BetfairAPI;
using BetfairAPI.DataTypes;
using FenleVio.Controls;

namespace FenleVio.CoreDataTypes
{
    class GreyhoundSilks
    {
        public static string Path { get { return "Dogs\\"; } }
        /// <summary>
        /// These static fields load during type initialisation, so the first use of the class reads
        /// all sixteen files.
        /// </summary>
        public static readonly Image UK1 = BetControl.LoadImage(Path + "UK1.bmp");
        public static readonly Image UK2 = BetControl.LoadImage(Path + "UK2.bmp");
        public static readonly Image UK3 = BetControl.LoadImage(Path + "UK3.bmp");
        public static readonly Image UK4 = BetControl.LoadImage(Path + "UK4.bmp");
        public static readonly Image UK5 = BetControl.LoadImage(Path + "UK5.bmp");
        public static readonly Image UK6 = BetControl.LoadImage(Path + "UK6.bmp");
        public static readonly Image AU1 = BetControl.LoadImage(Path + "AU1.bmp");
        public static readonly Image AU2 = BetControl.LoadImage(Path + "AU2.bmp");
        public static readonly Image AU3 = BetControl.LoadImage(Path + "AU3.bmp");
        public static readonly Image AU4 = BetControl.LoadImage(Path + "AU4.bmp");
        public static readonly Image AU5 = BetControl.LoadImage(Path + "AU5.bmp");
        public static readonly Image AU6 = BetControl.LoadImage(Path + "AU6.bmp");
        public static readonly Image AU7 = BetControl.LoadImage(Path + "AU7.bmp");
        public static readonly Image AU8 = BetControl.LoadImage(Path + "AU8.bmp");
        public static readonly Image AU9 = BetControl.LoadImage(Path + "AU9.bmp");
        public static readonly Image AU10 = BetControl.LoadImage(Path + "AU10.bmp");


        /// <summary>
        /// Australian images apply on the AUS exchange, or on Betfair for a market whose country is
        /// AUS. Names match by their leading number and full stop, e.g. "3. Swift" gives AU3 there
        /// and UK3 on the UK exchange; UK names may also be "Trap N", and unmatched names give
        /// null.
        /// </summary>
        public static Image GetSilk(Selection Selection)
        {
            if (Selection.Market.MarketKey.Exchange == BettingExchangeType.AUS ||
                (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair && Selection.Market.CountryISO3 == "AUS"))
            {
                // Needs a three-character test, because the two-character prefix of "10." is "10",
                // which matches none of the checks below.
                if (Selection.Name.Substring(0, 3) == "10.") return AU10;
                if (Selection.Name.Substring(0, 2) == "1.") return AU1;
                if (Selection.Name.Substring(0, 2) == "2.") return AU2;
                if (Selection.Name.Substring(0, 2) == "3.") return AU3;
                if (Selection.Name.Substring(0, 2) == "4.") return AU4;
                if (Selection.Name.Substring(0, 2) == "5.") return AU5;
                if (Selection.Name.Substring(0, 2) == "6.") return AU6;
                if (Selection.Name.Substring(0, 2) == "7.") return AU7;
                if (Selection.Name.Substring(0, 2) == "8.") return AU8;
                if (Selection.Name.Substring(0, 2) == "9.") return AU9;
            }
            // Also reached when the Australian checks found no match, so an AUS-country market on
            // the UK exchange can still get a UK silk.
            if (Selection.Market.MarketKey.Exchange == BettingExchangeType.UK)
            {
                if (Selection.Name.Substring(0, 2) == "1." || Selection.Name == "Trap 1") return UK1;
                if (Selection.Name.Substring(0, 2) == "2." || Selection.Name == "Trap 2") return UK2;
                if (Selection.Name.Substring(0, 2) == "3." || Selection.Name == "Trap 3") return UK3;
                if (Selection.Name.Substring(0, 2) == "4." || Selection.Name == "Trap 4") return UK4;
                if (Selection.Name.Substring(0, 2) == "5." || Selection.Name == "Trap 5") return UK5;
                if (Selection.Name.Substring(0, 2) == "6." || Selection.Name == "Trap 6") return UK6;
            }

            return null;
        }
    }
}
