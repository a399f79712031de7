using System.Windows.Forms;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls
{
    /// <summary>
    /// The runner rows of a grid: one SelectionControl per shown selection, in display order,
    /// one above the other. Rows are kept when the market goes, so there is always at least one.
    /// </summary>
    public class SelectionsPanel : Panel
    {
        private SelectionDisplayManager SelectionDisplayManager;

        public SelectionsPanel()
        {
            DoubleBuffered = true;
            Controls.Add(NewRow());
        }

        private static SelectionControl NewRow()
        {
            return new SelectionControl { Visible = false };
        }

        /// <summary>
        /// Shows the rows of the selections the display manager shows.
        /// </summary>
        public void SetSelections(SelectionDisplayManager selectionDisplayManager)
        {
            SelectionDisplayManager = selectionDisplayManager;
            DisplayChange();
        }

        /// <summary>
        /// Puts the shown selections in the rows again after their order or visibility changed.
        /// </summary>
        public void DisplayChange()
        {
            SuspendLayout();
            int count = SelectionDisplayManager == null ? 0 : SelectionDisplayManager.DisplayCount();
            while (Controls.Count < count) Controls.Add(NewRow());
            for (int i = 0; i < Controls.Count; i++)
            {
                SelectionControl row = (SelectionControl)Controls[i];
                Selection selection = i < count ? SelectionDisplayManager.GetVisibleSelection(i) : null;
                if (selection == null)
                {
                    if (row.Selection != null) row.Reset();
                    row.Visible = false;
                }
                else
                {
                    row.SetSelection(SelectionDisplayManager, selection);
                    row.Visible = true;
                }
            }
            ResumeLayout();
            DoLayout();
        }

        public void UpdateSelectionPrices()
        {
            foreach (SelectionControl row in Controls)
            {
                if (row.Selection != null) row.DisplayPrices();
            }
        }

        /// <summary>
        /// Lays out every row and stacks the shown ones from the top.
        /// </summary>
        public void DoLayout()
        {
            SuspendLayout();
            int top = 0;
            foreach (SelectionControl row in Controls)
            {
                row.DoLayout();
                row.Location = new System.Drawing.Point(0, top);
                if (row.Selection != null) top += row.Height;
            }
            ResumeLayout();
            Height = top;
        }
    }
}
