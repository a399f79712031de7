/*
 * Hosts a ladders control with a race timer strip stacked above it, filling its parent. The timer
 * is shown only when the race timer option is on and the ladders' market is non-null and flagged
 * as a race timer market; otherwise the ladders take the full height. DoLayout must run after the
 * control is parented, since it copies the parent's height, and it applies the timer's height
 * offset that IdealLadderHeight also reports.
 */
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using FenleVio.Forms.Floating_Controls;

namespace FenleVio.Controls
{
    public class LadderTab : Control
    {
        public readonly Ladders Ladders;

        public readonly FloatingFormRaceTimer RaceTimer = new FloatingFormRaceTimer();

        /// <summary>
        /// Height left for the ladders, using the same three-part test as DoLayout; for example, a
        /// height of 600 with a timer height of 40 gives 560.
        /// </summary>
        public int IdealLadderHeight
        {
            get
            {
                if (ApplicationOptionsManager.LadderOptions.RaceTimerOptions.ShowRaceTimer == true && this.Ladders.Market != null &&
                    this.Ladders.Market.IsRaceTimerMarket)
                {
                    return this.Height - ApplicationOptionsManager.LadderOptions.RaceTimerOptions.RaceTimerHeight.Value;
                }
                return this.Height;
            }
        }

        public LadderTab(Ladders ladders)
            : base()
        {
            this.Dock = DockStyle.Fill;
            this.Ladders = ladders;
            // A hidden timer starts at zero height so it takes no space before the first layout.
            this.RaceTimer.Height = ApplicationOptionsManager.LadderOptions.RaceTimerOptions.ShowRaceTimer == false ? 0 :
                ApplicationOptionsManager.LadderOptions.RaceTimerOptions.RaceTimerHeight.Value;
            this.Controls.Add(this.Ladders);
            this.Controls.Add(this.RaceTimer);
            // The timer shares the ladders' menu, so right-clicking either one opens the same
            // menu.
            this.RaceTimer.ContextMenuStrip = this.Ladders.ParentMenu;
        }

        public void DoLayout()
        {
            // Throws if the control has not been added to a parent yet.
            this.Height = this.Parent.Height;
            if (ApplicationOptionsManager.LadderOptions.RaceTimerOptions.ShowRaceTimer == true && this.Ladders.Market != null &&
                this.Ladders.Market.IsRaceTimerMarket)
            {
                this.RaceTimer.Market = this.Ladders.Market;
                this.RaceTimer.Visible = true;
                this.RaceTimer.Height = ApplicationOptionsManager.LadderOptions.RaceTimerOptions.RaceTimerHeight.Value;
                this.RaceTimer.Padding = new Padding(1);
                // The ladders sit directly below the timer: with a timer height of 40 they start
                // at y = 40 and fill the remaining height.
                this.Ladders.Location = new Point(0, ApplicationOptionsManager.LadderOptions.RaceTimerOptions.RaceTimerHeight.Value);
                this.Ladders.Height = this.Height - ApplicationOptionsManager.LadderOptions.RaceTimerOptions.RaceTimerHeight.Value;
            }
            else
            {
                this.RaceTimer.Visible = false;
                this.Ladders.Location = new Point(0, 0);
                this.Ladders.Height = this.Height;
            }

            this.BackColor = Palette.Colour("Control Back Color");
            // The flag is raised before the buffers are reset so that the ladders repaint at their
            // new size.
            ApplicationOptionsManager.LadderOptions.RedrawBackBuffers.Value = true;
            Ladders.ResetBackBuffers();
            // The tab takes its width from the ladders, and the timer is then stretched to that
            // width.
            this.Width = Ladders.Width;
            Ladders.Visible = true;
            this.Visible = true;
            this.RaceTimer.Width = this.Width;
            // Centring runs last, once every height and width has been set.
            Ladders.AutoCentreAll.TriggerEvent();
        }
    }
}
