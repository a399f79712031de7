/*
 * Holds a screen point, a top price, a row count and a row height, all read-only.
 */
using System.Drawing;

namespace FenleVio.Controls
{
    public class ChartLocator
    {
        public readonly Point ScreenLocatorl;
        public readonly double TopPrice;
        public readonly int RowCount;
        public readonly int RowHeight;

        public ChartLocator() { }
    }
}
