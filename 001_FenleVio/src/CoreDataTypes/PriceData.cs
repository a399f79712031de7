/*
 * Holds the price and amount ladder read from runner records: PriceLine turns two text values into
 * numbers with display forms, and PriceData is a list of them read by 1-based level.
 */
using System.Collections.Generic;


namespace FenleVio.CoreDataTypes
{
    public struct PriceLine
    {
        public readonly double Price;
        public readonly double Dosh;

        public PriceLine(string price, string dosh)
        {
            Price = 0;
            Dosh = 0;
            // The literal "null" from the record leaves 0, which the display properties show as
            // blank.
            if (price != "null")
                Price = BetfairAPI.TaskBase.BetfairAPITask.ConvertToDouble(price);

            if (dosh != "null")
                Dosh = BetfairAPI.TaskBase.BetfairAPITask.ConvertToDouble(dosh);
        }

        public string PriceDisplay
        {
            get
            {
                if (Price == 0) return "";

                return Price.ToString();
            }
        }

        public string DoshDisplay
        {
            get
            {
                if (Dosh == 0) return "";
                // Rounds to the nearest whole amount, ties to even; above 10000 it shows whole
                // thousands, e.g. 12345 gives "12k+" while 10000 stays "10000".
                int iDosh = System.Convert.ToInt32(System.Math.Round(System.Convert.ToDouble(Dosh)));
                if (iDosh > 10000) return System.Convert.ToString(iDosh / 1000) + "k+";

                return iDosh.ToString();
            }
        }
    }
    public class PriceData : List<PriceLine>
    {
        public double Price(int Index)
        {
            // Levels run from 1 to Count; any other index gives 0 or an empty string instead of
            // throwing.
            if (Index > Count || Index < 1) return 0;
            return this[Index - 1].Price;
        }
        public double Dosh(int Index)
        {
            if (Index > Count || Index < 1) return 0;
            return this[Index - 1].Dosh;
        }
        public string PriceDisplay(int Index)
        {
            if (Index > Count || Index < 1) return "";
            return this[Index - 1].PriceDisplay;
        }
        public string DoshDisplay(int Index)
        {
            if (Index > Count || Index < 1) return "";
            return this[Index - 1].DoshDisplay;
        }
    }
}
