/*
 * Label and panel types that simply switch on double buffering when created.
 */
using System.Windows.Forms;

namespace FenleVio.CoreDataTypes
{
    public class DBLabel : Label
    {
        public DBLabel()
        {
            this.DoubleBuffered = true;
        }
    }

    public class DBPanel : Panel
    {
        public DBPanel()
        {
            this.DoubleBuffered = true;
        }
    }
}
