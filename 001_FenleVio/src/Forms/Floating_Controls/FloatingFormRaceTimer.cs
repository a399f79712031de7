/*
 * Shows a progress bar that fills over a configured race duration once a market goes in play.
 * Setting Market picks the matching RaceTimerValue from the application options and resets the
 * bar; the static Market.TurnedInplay event then starts a 100 ms timer for the current market, and
 * each tick sets Percent to the elapsed fraction until it reaches 1. The control starts hidden and
 * hides itself when given a market that is not a race-timer market.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using FenleVio.CoreDataTypes;
using System.Timers;
using FenleVio.Options;
using FenleVio.Controls.RaceTimer;

namespace FenleVio.Forms.Floating_Controls
{
    public partial class FloatingFormRaceTimer : UserControl
    {
        System.Timers.Timer timer = new System.Timers.Timer();
        DateTime startDate;
        private RaceTimerValue raceTimerValue;
        private Market market;

        public bool IsRaceTimerMarket
        {
            // A null market yields false before the market's own flag is read.
            get { return this.market != null && this.Market.IsRaceTimerMarket; }
        }

        public Market Market
        {
            get { return market; }
            set
            {
                // Assigning the same market again leaves a running timer and the bar untouched.
                if (this.market == value)
                    return;

                // Cleared first so a race market with no matching entry leaves no value, and the
                // next tick stops the timer.
                this.raceTimerValue = null;

                this.market = value;

                if (this.IsRaceTimerMarket)
                {
                    RaceTimerValue[] raceTimerValues = new RaceTimerValue[ApplicationOptionsManager.RaceTimeManagerFormOptions.RaceTimerValues.Count];
                    ApplicationOptionsManager.RaceTimeManagerFormOptions.RaceTimerValues.CopyTo(raceTimerValues, 0);
                    // Reversed, so later entries in the options list are tried first; the first
                    // whose Name appears in the display name wins.
                    Array.Reverse(raceTimerValues);
                    foreach (RaceTimerValue raceTimerValue in raceTimerValues)
                        if (this.market.DisplayMarketName.Contains(raceTimerValue.Name))
                        {
                            this.InPlay.Value = true;
                            this.raceTimerValue = raceTimerValue;
                            this.timer.Stop();
                            this.RaceTimerProgressBar.Percent = 0;
                            // With a nonzero Delay the entry is still kept, so a later
                            // TurnedInplay can start the timer, but InPlay is reported false and
                            // the bar stays at 0.
                            if (market.Delay != 0)
                            {
                                this.timer.Stop();
                                this.RaceTimerProgressBar.Percent = 0;
                                this.InPlay.Value = false;
                                return;
                            }
                            return;
                        }
                }
                else
                {
                    this.timer.Stop();
                    this.RaceTimerProgressBar.Percent = 0;
                    this.InPlay.Value = false;
                    this.Visible = false;
                }
            }
        }

        public BOOL InPlay = new BOOL(false);

        public FloatingFormRaceTimer()
        {
            this.InitializeComponent();
            this.DoubleBuffered = true;
            this.AutoSize = true;
            this.Visible = false;

            this.RaceTimerProgressBar.Percent = 0;
            this.RaceTimerProgressBar.Visible = true;

            this.timer.Enabled = false;
            this.timer.AutoReset = true;
            // Elapsed is marshalled onto this control's thread, where the progress bar can be
            // updated.
            this.timer.SynchronizingObject = this;
            this.timer.Interval = 100f;
            this.timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            // One static event covers all markets; AtMarketTurnedInPlay filters for this control's
            // market.
            Market.TurnedInplay.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(this.AtMarketTurnedInPlay);
        }

        private void FloatingFormRaceTimer_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Palette.Colour("Header Dark Shade")))
                e.Graphics.FillRectangle(brush, 0, 0, this.Width, this.Height);
        }

        void AtMarketTurnedInPlay(Market Market)
        {
            // Starts only for this control's market with a matched entry; startDate is the
            // reference point for every tick.
            if (Market == this.market && this.raceTimerValue != null)
            {
                this.startDate = DateTime.Now;
                this.timer.Start();
            }
        }

        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.raceTimerValue == null)
            {
                this.timer.Stop();
                this.RaceTimerProgressBar.Percent = 0;
                return;
            }

            // With Time 60, a tick 15 seconds after start sets 0.25; past 60 seconds the bar is
            // set to 1 and the timer stops, and a Time of 0 fills the bar on the first tick.
            TimeSpan factTimeSpan = TimeSpan.FromSeconds(this.raceTimerValue.Time);
            TimeSpan raceTimerTimeSpan = e.SignalTime - this.startDate;
            if (raceTimerTimeSpan.TotalMilliseconds > factTimeSpan.TotalMilliseconds)
            {
                this.timer.Stop();
                this.RaceTimerProgressBar.Percent = 1;
            }
            else
                this.RaceTimerProgressBar.Percent = raceTimerTimeSpan.TotalMilliseconds / factTimeSpan.TotalMilliseconds;
        }
    }
}
