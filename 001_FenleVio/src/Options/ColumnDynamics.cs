/*
 * Holds the layout state of one ladder column around a LadderColumnOptions. ColumnWidth adds twice
 * the margin to the text width. The margin is the larger of the column padding and the ladder's
 * vertical spacing. CellFormat picks a StringFormat from the text alignment. The column's context
 * menu edits alignment, font style, margin and position. A position change goes to the shared
 * ApplicationOptionsManager.ColumnOrdering, as a plain reorder while a standard layout is being
 * set and as a reorder plus layout event otherwise.
 */
using FenleVio.Controls;
using static FenleVio.Controls.MainInfoPanel;
using FenleVio.CoreDataTypes;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Options
{

    public class ColumnDynamics
    {

        /// <summary>
        /// Sets the upper bound of the Column Position submenu, which runs from 1 to 9.
        /// </summary>
        public const int LadderColumns = 9;

        public readonly LadderColumnOptions LadderColumnOptions;
        private Bitmap backgroundBitmap;
        public Bitmap BackgroundBitmap { get { return backgroundBitmap; } }
        public void SetBackgroundBitmap(Bitmap bitmap) { backgroundBitmap = bitmap; }

        /// <summary>
        /// For example, a text width of 40 with a margin of 3 gives 40 + 3 * 2 = 46.
        /// </summary>
        public int ColumnWidth { get { return LadderColumnOptions.ColumnTextWidth.Value + ColumnMargin * 2; } }

        private FenleVio.Controls.Ladders Ladders;

        private readonly bool SuppressMargin;
        /// <summary>
        /// For example, a vertical spacing of 4 with a padding of 2 gives 4. A padding of 6 with
        /// the same spacing gives 6. With SuppressMargin set the margin is 0, so ColumnWidth equals
        /// the text width.
        /// </summary>
        public int ColumnMargin
        {
            get
            {
                if (SuppressMargin) return 0;
                if (Ladders.LadderOptions.VerticalSpacing.Value > LadderColumnOptions.ColumnPadding.Value) return Ladders.LadderOptions.VerticalSpacing.Value;
                return LadderColumnOptions.ColumnPadding.Value;
            }
        }

        /// <summary>
        /// Any alignment other than Center or Left falls through to right alignment.
        /// </summary>
        public virtual StringFormat CellFormat
        {
            get
            {
                if (LadderColumnOptions.TextAlignment.Value == HorizontalAlignment.Center)
                {
                    return InfoControl.StringFormat_Center_Center;
                }
                else if (LadderColumnOptions.TextAlignment.Value == HorizontalAlignment.Left)
                {
                    return InfoControl.StringFormat_Left_Center;
                }
                return InfoControl.StringFormat_Right_Center;
            }
        }

        public class ColumnDynamicsContextMenuStrip : FenleVioContextMenuStrip<ColumnDynamics>
        {
            public ColumnDynamicsContextMenuStrip(ColumnDynamics ColumnDynamics)
                : base(ColumnDynamics)
            {
                Items.Add(new EnhancedTypeEnumSubMenu<HorizontalAlignment>(ColumnDynamics.LadderColumnOptions.TextAlignment, TranslationManager.Translate("Ladder Menu", "Text Alignment"), "Ladder Menu"));
                Items.Add(new EnhancedTypeEnumSubMenu<FontStyle>(ColumnDynamics.LadderColumnOptions.FontStyle, TranslationManager.Translate("Ladder Menu", "Font Style"), "Ladder Menu"));
                // The Margin item is left out when SuppressMargin is set. Otherwise it offers
                // padding values from 1 to 20.
                if (!ColumnDynamics.SuppressMargin) Items.Add(new EnhancedTypeIntSubMenu(ColumnDynamics.LadderColumnOptions.ColumnPadding, TranslationManager.Translate("Ladder Menu", "Margin"), 1, 20, null));
                Items.Add(new EnhancedTypeIntSubMenu(ColumnDynamics.LadderColumnOptions.ColumnOrder, TranslationManager.Translate("Ladder Menu", "Column Position"), 1, LadderColumns, null));
            }
        }

        public readonly ColumnDynamicsContextMenuStrip ColumnDynamicsMenu;

        private readonly VoidEventWithParam<LadderColumnOptions> ColumnOrderChanged = new VoidEventWithParam<LadderColumnOptions>();
        private readonly VoidEventWithParam<LadderColumnOptions> ColumnOrderChangedDoLayout = new VoidEventWithParam<LadderColumnOptions>();

        public ColumnDynamics(FenleVio.Controls.Ladders ladders, int columnOrder, LadderColumnOptions options)
        {
            LadderColumnOptions = options;
            Ladders = ladders;
            // A stored order of 0 counts as unset and is seeded from the constructor argument.
            if (LadderColumnOptions.ColumnOrder.Value == 0)
                LadderColumnOptions.ColumnOrder.Value = columnOrder;
            ColumnDynamicsMenu = new ColumnDynamicsContextMenuStrip(this);
            // A padding change fires the vertical spacing's changed event, so whatever redraws on
            // spacing changes also redraws on padding changes.
            LadderColumnOptions.ColumnPadding.OnChanged.EventHandlers += Ladders.LadderOptions.VerticalSpacing.OnChanged.TriggerEvent;
            LadderColumnOptions.ColumnOrder.OnChanged.EventHandlers += OnColumnOrderChanged;
            ColumnOrderChanged.EventHandlers += new VoidEventWithParam<LadderColumnOptions>.DataChangedDelegate<LadderColumnOptions>(ApplicationOptionsManager.ColumnOrdering.OnColumnOrderChanged);
            ColumnOrderChangedDoLayout.EventHandlers += new VoidEventWithParam<LadderColumnOptions>.DataChangedDelegate<LadderColumnOptions>(ApplicationOptionsManager.ColumnOrdering.OnColumnOrderChangedDoLayout);
        }
        public ColumnDynamics(FenleVio.Controls.Ladders ladders, int columnOrder, LadderColumnOptions options, bool suppressMargin)
            : this(ladders, columnOrder, options)
        {
            SuppressMargin = suppressMargin;
        }
        /// <summary>
        /// While a standard layout is being set, only the reorder runs, with no layout event.
        /// Otherwise the DoLayout variant reorders and then raises ColumnOrderChanged.
        /// </summary>
        private void OnColumnOrderChanged()
        {
            if (ApplicationOptionsManager.LadderOptions.SettingStandardLayout)
            {
                ColumnOrderChanged.TriggerEvent(LadderColumnOptions);
                return;
            }
            ColumnOrderChangedDoLayout.TriggerEvent(LadderColumnOptions);
        }
    }
}
