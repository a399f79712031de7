using System.Windows.Forms;

namespace FenleVio.Controls
{
    /// <summary>
    /// A menu's text box whose Enter (handled in OnKeyPress as '\r') reaches it also where the menu
    /// takes Enter as a dialog key before the box sees it (Mono's menus).
    /// </summary>
    public class MenuTextBox : ToolStripTextBox
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData != Keys.Enter) return base.ProcessDialogKey(keyData);
            OnKeyPress(new KeyPressEventArgs('\r'));
            return true;
        }
    }
}
