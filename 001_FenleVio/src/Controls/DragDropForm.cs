using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    /// <summary>
    /// The picture of a panel that follows the mouse while the panel is dragged by its header: a
    /// borderless, half see-through window on top that never takes the focus.
    /// </summary>
    public class DragDropForm : Form
    {
        public DragDropForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackgroundImageLayout = ImageLayout.None;
            Opacity = 0.6;
        }

        protected override bool ShowWithoutActivation => true;
    }
}
