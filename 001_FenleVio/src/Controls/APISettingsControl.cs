/*
 * Shows and edits one API call's options as a captioned row with two spin boxes. The delay box
 * writes MinimumDelay, then ApplyMinExchangeTimes runs and the row reads the option back. The
 * threads box writes MaxParrallelThreads. Changes made elsewhere reach the boxes through the
 * OnChanged handlers, and the Setting flag keeps those redraws from being written straight back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;

namespace FenleVio.Controls
{
    /// <summary>
    /// One API settings row: the call's name, the least time between two of its requests
    /// (milliseconds, never under the exchange's minimum) and how many may run at once.
    /// </summary>
    public class APISettingsControl : Panel
    {
        private readonly APICallOption Option;
        private readonly Label Caption = new Label();
        private readonly NumericUpDown Delay = new NumericUpDown();
        private readonly NumericUpDown Threads = new NumericUpDown();
        /// <summary>
        /// True only while ShowOption is filling the boxes, so the ValueChanged events it raises
        /// are not taken as user edits.
        /// </summary>
        private bool Setting;

        public APISettingsControl(APICallOption option)
        {
            Option = option;
            Height = 26;
            Width = 558;

            Caption.Dock = DockStyle.Fill;
            Caption.TextAlign = ContentAlignment.MiddleLeft;
            Caption.Text = TranslationManager.Translate("API Settings", option.Name);

            Delay.Dock = DockStyle.Right;
            Delay.Width = 80;
            Delay.Minimum = 0;
            Delay.Maximum = 600000;
            Delay.Increment = 50;
            Delay.ValueChanged += OnDelayChanged;

            Threads.Dock = DockStyle.Right;
            Threads.Width = 50;
            Threads.Minimum = 1;
            Threads.Maximum = 10;
            Threads.ValueChanged += OnThreadsChanged;

            // The Fill caption is added first, so the two right-docked boxes are placed before it
            // and it takes the width left over.
            Controls.Add(Caption);
            Controls.Add(Delay);
            Controls.Add(Threads);

            ShowOption();
            Option.MinimumDelay.OnChanged.EventHandlers += ShowOption;
            Option.MaxParrallelThreads.OnChanged.EventHandlers += ShowOption;
        }

        protected override void Dispose(bool disposing)
        {
            Option.MinimumDelay.OnChanged.EventHandlers -= ShowOption;
            Option.MaxParrallelThreads.OnChanged.EventHandlers -= ShowOption;
            base.Dispose(disposing);
        }

        private void ShowOption()
        {
            Setting = true;
            // Clamps the option into each box's range before assigning, since NumericUpDown throws
            // on an out-of-range Value; a delay of 700000 shows as 600000 and a thread count of 0
            // as 1.
            Delay.Value = Math.Max(Delay.Minimum, Math.Min(Delay.Maximum, Option.MinimumDelay.Value));
            Threads.Value = Math.Max(Threads.Minimum, Math.Min(Threads.Maximum, Option.MaxParrallelThreads.Value));
            Setting = false;
        }

        private void OnDelayChanged(object sender, EventArgs e)
        {
            if (Setting) return;
            Option.MinimumDelay.Value = (int)Delay.Value;
            // The option is read back after ApplyMinExchangeTimes, so the box shows whatever value
            // the option holds once that call returns.
            Option.ApplyMinExchangeTimes();
            ShowOption();
        }

        private void OnThreadsChanged(object sender, EventArgs e)
        {
            if (!Setting) Option.MaxParrallelThreads.Value = (int)Threads.Value;
        }
    }
}
