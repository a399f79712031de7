/*
 * Keeps ladder columns keyed by position. When one column's ColumnOrder changes, it shifts the
 * columns in between by one so that each position is still filled, and updates each shifted
 * column's ColumnOrder. The IsProcessing flag makes the change events raised by those updates
 * return without doing anything.
 */
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using System.Collections.Generic;

namespace FenleVio.Options
{
    public class LadderColumnOrderingManager : SortedList<int, LadderColumnOptions>
    {

        private bool IsProcessing = false;

        public readonly VoidEvent ColumnOrderChanged = new VoidEvent();

        public void OnColumnOrderChanged(LadderColumnOptions LadderColumnOptions)
        {
            if (!IsProcessing)
            {
                IsProcessing = true;
                // The old position is found from where the column still sits in the list, since
                // its ColumnOrder already holds the new value. For example, moving from 2 to 5
                // shifts the columns at keys 3, 4 and 5 down to 2, 3 and 4, then stores the moved
                // column at 5.
                int oldIndex = Keys[IndexOfValue(LadderColumnOptions)];
                if (LadderColumnOptions.ColumnOrder.Value > oldIndex)
                {
                    for (int i = oldIndex; i < LadderColumnOptions.ColumnOrder.Value; ++i)
                    {
                        this[i] = this[i + 1];
                        // This decrement fires the column's own order change, which comes back
                        // here and is ignored while IsProcessing is set.
                        this[i].ColumnOrder.Value--;
                    }
                }
                if (LadderColumnOptions.ColumnOrder.Value < oldIndex)
                {
                    for (int i = oldIndex; i > LadderColumnOptions.ColumnOrder.Value; --i)
                    {
                        this[i] = this[i - 1];
                        this[i].ColumnOrder.Value++;
                    }
                }
                this[LadderColumnOptions.ColumnOrder.Value] = LadderColumnOptions;

                IsProcessing = false;
            }
        }

        public void OnColumnOrderChangedDoLayout(LadderColumnOptions LadderColumnOptions)
        {
            OnColumnOrderChanged(LadderColumnOptions);
            // The layout event fires only when the call is not nested inside another reorder.
            if (!IsProcessing) ColumnOrderChanged.TriggerEvent();
        }

    }
}
