/*
 * Lays out the pair of in-running buttons for one selection inside a double-buffered panel. Both
 * buttons share the same options and selection and differ only in their given positions. The
 * constructor gives a provisional 80 by 20 size, and DoLayout must then be called to apply the
 * finish-line option: Left or Right stacks the buttons in a 40-pixel-wide column, while every
 * other value puts them side by side in a 20-pixel-high row. Layout errors are logged rather than
 * thrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls.InRunning
{
    public class InRunningButtonsPanel : Panel
    {
        InRunningForm.InRunningFormOptions options;
        InRunningSelection inRunningSelection;
        readonly InRunningButton button1;
        readonly InRunningButton button2;

        public InRunningButtonsPanel(
            InRunningForm.InRunningFormOptions options,
            InRunningSelection inRunningSelection,
            ButtonPositionEnum button1Position,
            ButtonPositionEnum button2Position)
        {
            this.options = options;
            this.inRunningSelection = inRunningSelection;

            this.DoubleBuffered = true;

            button1 = new InRunningButton(options, inRunningSelection, button1Position);
            button2 = new InRunningButton(options, inRunningSelection, button2Position);

            // Provisional size only; DoLayout replaces it.
            Width = 20 * 4; // 4 columns on the screen
            Height = 20;   // 1 runner row height who's width is the number of cols showing per selection
            button1.BorderStyle = BorderStyle.FixedSingle;
            button2.BorderStyle = BorderStyle.FixedSingle;
            button1.TextAlign = ContentAlignment.MiddleCenter;
            button2.TextAlign = ContentAlignment.MiddleCenter;

            this.Controls.Add(button1);
            this.Controls.Add(button2);
        }

        public void DoLayout()
        {
            SuspendLayout();
            try
            {
                // The returns inside the cases still run the finally block, so ResumeLayout is
                // always paired with SuspendLayout.
                switch (options.FinishLineOptions.Value)
                {
                    case FinishLineOptionsEnum.Left:
                    case FinishLineOptionsEnum.Right:
                        {
                            DoLayoutLeftRight();
                            return;
                        }
                    default:
                        {
                            DoLayoutTopBottom();
                            return;
                        }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, so the panel can be left with partly
                // applied sizes.
                ErrorManager.LogException(this, "DoLayout()", ex);
            }
            finally
            {
                ResumeLayout();
            }
        }

        private void DoLayoutLeftRight()
        {
            this.Height = options.SelectionWidth.Value; // 1 runner row height who's width is the number of cols showing per selection
            this.Width = 40;

            // Each button takes half the panel height, e.g. SelectionWidth 60 gives a 40 by 60
            // panel with two 40 by 30 buttons; an odd height such as 61 gives 30 each and leaves a
            // 1-pixel gap between the top- and bottom-docked buttons.
            int buttonWidth = this.Height / 2; // like == this.Height/2
            button1.Size = new Size(this.Width, buttonWidth);
            button2.Size = new Size(this.Width, buttonWidth);
            button1.Dock = DockStyle.Top;
            button2.Dock = DockStyle.Bottom;
        }

        private void DoLayoutTopBottom()
        {
            this.Height = 20; // 1 runner row height who's width is the number of cols showing per selection
            this.Width = options.SelectionHeight.Value;

            // Each button takes half the panel width, e.g. SelectionHeight 80 gives an 80 by 20
            // panel with two 40 by 20 buttons docked to opposite sides.
            int buttonWidth = this.Width / 2;
            button1.Size = new Size(buttonWidth, this.Height);
            button2.Size = new Size(buttonWidth, this.Height);
            button1.Dock = DockStyle.Left;
            button2.Dock = DockStyle.Right;
        }
    }
}
