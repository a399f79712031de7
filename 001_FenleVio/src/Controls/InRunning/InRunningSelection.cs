using FenleVio.CoreDataTypes;

namespace FenleVio.Controls.InRunning
{
    /// <summary>
    /// The selection one row of the in-running window is for; the row's panels read it.
    /// </summary>
    public class InRunningSelection
    {
        public Selection Selection { get; set; }

        public InRunningSelection(Selection selection)
        {
            Selection = selection;
        }
    }
}
