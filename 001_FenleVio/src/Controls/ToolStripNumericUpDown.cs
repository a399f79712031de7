using System.Windows.Forms;

namespace FenleVio.Controls
{
    /// <summary>
    /// create a control that can add numeric up down as a standard toolstrip item
    ///  
    /// sample use:
    /// 
    /// ToolStripNumericUpDown TSNU = new ToolStripNumericUpDown();
    /// 
    /// TSNU.NumericUpDownControl.Maximum = 20;
    /// TSNU.NumericUpDownControl.Minimum = 0;
    /// 
    /// TSNU.ControlFont = new System.Drawing.Font("Segoe UI", 12F);
    /// 
    /// TSNU.NumericUpDownControl.ValueChanged += new System.EventHandler(this.someFunction);
    /// this.Main_Toolstrip.Items.Add(TSNU);
    /// </summary>
 
    public class ToolStripNumericUpDown : ToolStripControlHost
    {
        /// <summary>
        /// The NumericUpDown created here is the hosted Control for the whole life of this item.
        /// </summary>
        public ToolStripNumericUpDown()
            : base(new NumericUpDown())
        {
            // Call the base constructor passing in a NumericUpDown instance.
        }
        /// <summary>
        /// Gives typed access to the hosted spinner for setting Minimum, Maximum and ValueChanged;
        /// returns null only if Control has been swapped for some other type.
        /// </summary>
        public NumericUpDown NumericUpDownControl
        {
            get
            {
                // Return the hosted control as a NumericUpDown control.
                return Control as NumericUpDown;
            }
        }
    }
}
