using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Options
{
    /// <summary>
    /// The settings of one ladder column, saved inside LadderOptions: its position, text alignment,
    /// font style, text width and padding.
    /// </summary>
    public class LadderColumnOptions
    {
        /// <summary>
        /// Position from 1 (left); 0 means no saved position.
        /// </summary>
        public EnhancedType<int> ColumnOrder = new EnhancedType<int>(0);
        public EnhancedType<HorizontalAlignment> TextAlignment = new EnhancedType<HorizontalAlignment>(HorizontalAlignment.Center);
        public EnhancedType<FontStyle> FontStyle = new EnhancedType<FontStyle>(System.Drawing.FontStyle.Regular);
        /// <summary>
        /// Width of the column's text in pixels; the ladder sets it from the font.
        /// </summary>
        public EnhancedType<int> ColumnTextWidth = new EnhancedType<int>(40);
        public EnhancedType<int> ColumnPadding = new EnhancedType<int>(1);
        /// <summary>
        /// Amounts of a thousand and more are shown in thousands ("1.5k").
        /// </summary>
        public BOOL AbbrieviateThousands = new BOOL(false);

        public LadderColumnOptions()
        {
        }

        public LadderColumnOptions(int columnOrder)
        {
            ColumnOrder.Value = columnOrder;
        }

        /// <summary>
        /// Copies the values of another column's options into this one.
        /// </summary>
        public void SetObject(LadderColumnOptions options)
        {
            ColumnOrder.Value = options.ColumnOrder.Value;
            TextAlignment.Value = options.TextAlignment.Value;
            FontStyle.Value = options.FontStyle.Value;
            ColumnTextWidth.Value = options.ColumnTextWidth.Value;
            ColumnPadding.Value = options.ColumnPadding.Value;
            AbbrieviateThousands.Value = options.AbbrieviateThousands.Value;
        }
    }
}
