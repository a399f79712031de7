/*
 * Label whose background turns yellow when its text changes, and white once that change is older
 * than the ladder's LTP flash persistence setting, in milliseconds.
 */
using FenleVio.Options;
using System;
using System.Windows.Forms;

namespace FenleVio.Controls.InRunning
{
    public class ProfitLossLabel : Label
    {
        private DateTime LastChange = DateTime.MinValue;
        public ProfitLossLabel()
        {
            DoubleBuffered = true;
        }

        public new string Text
        {
            get { return base.Text; }
            set
            {
                // Only a different value resets the timestamp, so setting the same text again lets
                // the highlight expire.
                if (Text != value)
                {
                    LastChange = DateTime.Now;
                    base.Text = value;
                }
                // The colour is checked only when Text is set, not on a timer, so yellow clears
                // only on a later set. Empty text is always white.
                if ((DateTime.Now - LastChange).TotalMilliseconds > ApplicationOptionsManager.LadderOptions.LTPFlashPersistence.Value
                    || Text == "")
                {
                    BackColor = System.Drawing.Color.White;
                }
                else
                {
                    BackColor = System.Drawing.Color.Yellow;
                }
            }
        }
    }
}
