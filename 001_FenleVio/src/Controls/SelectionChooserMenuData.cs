/*
 * Pairs a Selection, fixed at construction, with a Ladder field that can be assigned afterwards
 * for a menu entry.
 */
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.CoreDataTypes;
using FenleVio.Controls;


namespace FenleVio.Controls
{
    public class SelectionChooserMenuData
    {
        public readonly Selection Selection;

        public Ladder Ladder;

        public SelectionChooserMenuData(Selection selection)
        {
            this.Selection = selection;            
        }      
    }
}
