using System;
using System.Collections.Generic;
using BetfairAPI.TaskBase;

namespace BetfairAPI.Esa
{
    /// <summary>
    /// Numbers in the text form of the exchange's compressed price strings: the decompression
    /// culture, and an empty field for a value the stream has not sent.
    /// </summary>
    internal static class EsaText
    {
        /// <summary>
        /// 2.5 gives "2.5"; null, NaN and infinity give "".
        /// </summary>
        public static string Number(double? value)
        {
            if (value == null || double.IsNaN(value.Value) || double.IsInfinity(value.Value))
            {
                return "";
            }
            return value.Value.ToString(BetfairAPITask.DecompressionCulture);
        }

        /// <summary>
        /// The actual starting price rounded to 2 places (3.456 gives "3.46"), or noPrice while
        /// there is none.
        /// </summary>
        public static string ActualSp(double? bsp, string noPrice)
        {
            string text = Number(bsp);
            return text == "" ? noPrice : Math.Round(bsp.Value, 2).ToString(BetfairAPITask.DecompressionCulture);
        }

        /// <summary>
        /// The sum of the sizes of a ladder; "0" for none.
        /// </summary>
        public static string Total(IEnumerable<double> sizes)
        {
            double total = 0;
            if (sizes != null)
            {
                foreach (double size in sizes)
                {
                    total += size;
                }
            }
            return total.ToString(BetfairAPITask.DecompressionCulture);
        }
    }
}
