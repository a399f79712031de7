/*
 * Builds the API settings page, a panel that stacks one settings control per API call option, with
 * a context menu for restoring defaults, the call rate and price streaming. Which rows and menu
 * items appear depends on the exchange selected in BetfairAPITask.BetdaqFlag. The panel and its
 * menu share state only through ApplicationOptionsManager.APICallOptions. The menu's streaming
 * item writes the Streaming option. The panel, subscribed to that option's change event, then
 * copies the value into BetfairAPITask and starts or stops StreamManager. Host code reaches the
 * menu through ParentMenu and the help topic through HelpFile.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Esa.Client;
using BetfairAPI.TaskBase;
using System;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class APISettingsPanel : System.Windows.Forms.Panel, IContextMenuStrip, IHelpFile
    {
        public string HelpFile
        {
            get
            {
                return "API Settings Manager";
            }
        }

        public VoidEvent ContextMenuChange
        {
            get
            {
                return contextMenuChange;
            }
        }

        public ContextMenuStrip ParentMenu
        {
            get
            {
                return menu;
            }
        }

        public readonly VoidEvent contextMenuChange = new VoidEvent();
        public APISettingsMenu menu = new APISettingsMenu();

        public APISettingsPanel()
        {
            DoubleBuffered = true;
            // Rows depend on the exchange: API_RPS is left out on Betdaq, Traded is left out on
            // Matchbook, and LiveScores appears only on Betfair.
            if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betdaq)
                Controls.Add(new API_RPS());

            Controls.Add(new APISettingsControl(ApplicationOptionsManager.APICallOptions.CurrentBets));
            Controls.Add(new APISettingsControl(ApplicationOptionsManager.APICallOptions.CurrentPrices));
            Controls.Add(new APISettingsControl(ApplicationOptionsManager.APICallOptions.HybridComplete));
            if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Matchbook)
                Controls.Add(new APISettingsControl(ApplicationOptionsManager.APICallOptions.Traded));
            Controls.Add(new APISettingsControl(ApplicationOptionsManager.APICallOptions.UnmatchedExternal));
            Controls.Add(new APISettingsControl(ApplicationOptionsManager.APICallOptions.Funds));
            if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
                Controls.Add(new APISettingsControl(ApplicationOptionsManager.APICallOptions.LiveScores));
            // Width is set and layout is run before the stacking loop, so each child's Height is
            // read after layout has been applied.
            Width = 558;
            PerformLayout();
            // Children are stacked top to bottom in the order they were added, and the panel
            // height is fitted to their sum. For example, rows of 40, 40 and 60 pixels get tops of
            // 0, 40 and 80 and a panel height of 140.
            int x = 0;
            foreach (Control C in Controls)
            {
                C.Top = x;
                x += C.Height;
            }
            Height = x;

            // Subscribing here means that a change to Streaming, from the menu or anywhere else,
            // reaches OnStreamingChanged.
            ApplicationOptionsManager.APICallOptions.Streaming.OnChanged.EventHandlers += OnStreamingChanged;
            ApplicationOptionsManager.APICallOptions.StreamingBets.OnChanged.EventHandlers += OnStreamingBetsChanged;
            try
            {
                // If streaming is already on when the panel is built, the Top_3 virtual bets view
                // is raised to Full. OnStreamingChanged applies the same rule when streaming is
                // switched on.
                if (ApplicationOptionsManager.APICallOptions.Streaming.Value)
                {
                    if (ApplicationOptionsManager.ApplicationOptions.ShowVirtualBets1.Value == ApplicationOptions.VirtualBetsEnum.Top_3)
                        ApplicationOptionsManager.ApplicationOptions.ShowVirtualBets1.Value = ApplicationOptions.VirtualBetsEnum.Full;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Copies the Streaming option into BetfairAPITask.BetfairPriceStreaming. When streaming is
        /// on, it replaces Top_3 virtual bets with Full and then starts StreamManager; when
        /// streaming is off, it stops StreamManager.
        /// </summary>
        private void OnStreamingChanged()
        {
            BetfairAPITask.BetfairPriceStreaming.Value = ApplicationOptionsManager.APICallOptions.Streaming.Value;
            if (ApplicationOptionsManager.APICallOptions.Streaming.Value)
            {
                if (ApplicationOptionsManager.ApplicationOptions.ShowVirtualBets1.Value == ApplicationOptions.VirtualBetsEnum.Top_3)
                    ApplicationOptionsManager.ApplicationOptions.ShowVirtualBets1.Value = ApplicationOptions.VirtualBetsEnum.Full;
                StreamManager.Instance.Start();
            }
            else
            {
                StreamManager.Instance.Stop();
            }
        }

        private void OnStreamingBetsChanged()
        {
            BetfairAPITask.BetfairBetStreaming.Value = false;
        }

        /// <summary>
        /// Context menu shown for the panel, bound to APICallOptions through the base class.
        /// </summary>
        public class APISettingsMenu : FenleVioContextMenuStrip<FenleVio.Options.APICallOptions>
        {
            public APISettingsMenu()
                : base(ApplicationOptionsManager.APICallOptions)
            {
                // RestoreDefaults is passed in as the action that this item triggers.
                Items.Add(new TriggerMenuItem(APICallOptions.RestoreDefaults, TranslationManager.Translate("API Settings Manager", "Restore Default Settings")));

                // Off Betdaq, a submenu limits the weighted calls per second to between 8 and 100.
                // On Betdaq, that submenu is replaced by a VIP code box, which is shown only while
                // SpecialBus is still false.
                if (BetfairAPITask.BetdaqFlag.Value != BetfairAPITask.ProductExchange.Betdaq)
                    Items.Add(new EnhancedTypeIntSubMenu(ApplicationOptionsManager.APICallOptions.MaxWeightedCost, TranslationManager.Translate("API Settings Manager", "Max Weighted Calls Per Second"), 8, 100, null));
                else if (!ApplicationOptionsManager.APICallOptions.SpecialBus)
                    Items.Add(new BetdaqVIPTextBox());


                if (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betfair)
                    Items.Add(new BetfairStreaming());
            }

            /// <summary>
            /// Check item bound to the Streaming option. A click writes the option, and every paint
            /// reads it again, so the tick follows changes made elsewhere.
            /// </summary>
            class BetfairStreaming : ToolStripMenuItem
            {
                public BetfairStreaming()
                {
                    Text = TranslationManager.Translate("API Settings Manager", "Stream Prices");
                    CheckOnClick = true;
                }

                protected override void OnCheckedChanged(EventArgs e)
                {
                    ApplicationOptionsManager.APICallOptions.Streaming.Value = Checked;
                    base.OnCheckedChanged(e);
                }

                protected override void OnPaint(PaintEventArgs e)
                {
                    Checked = ApplicationOptionsManager.APICallOptions.Streaming.Value;
                    base.OnPaint(e);
                }
            }

            class BetfairBetStreaming : ToolStripMenuItem
            {
                public BetfairBetStreaming()
                {
                    Text = TranslationManager.Translate("API Settings Manager", "Stream Bets");
                    CheckOnClick = true;
                }

                protected override void OnCheckedChanged(EventArgs e)
                {
                    ApplicationOptionsManager.APICallOptions.StreamingBets.Value = Checked;
                    base.OnCheckedChanged(e);
                }

                protected override void OnPaint(PaintEventArgs e)
                {
                    Checked = ApplicationOptionsManager.APICallOptions.StreamingBets.Value;
                    base.OnPaint(e);
                }
            }

            /// <summary>
            /// Text box for entering a VIP code; it starts out holding its translated caption.
            /// </summary>
            class BetdaqVIPTextBox : ToolStripTextBox
            {
                public BetdaqVIPTextBox()
                {
                    Text = TranslationManager.Translate("API Settings Manager", "Betdaq VIP");
                }

                protected override void OnKeyPress(KeyPressEventArgs e)
                {
                    // On Enter, the text is compared with a code built from characters of the
                    // current user name. A match sets SpecialBus, tells the user, and exits the
                    // application so that the setting takes effect after a restart. Enter is
                    // swallowed whether or not the code matches.
                    if (e.KeyChar == '\r')
                    {
                        string Temp = SportsGlobalTask<object>.UserName.ToUpper();


                        if (Text == "Q" + Temp.Substring(0, 1).ToUpper() + "A" + Temp.Substring(2, 1).ToUpper() + "D")
                        {
                            MessageBox.Show("Betdaq VIP Access Granted - The application will now close.  Please Restart the application.");
                            ApplicationOptionsManager.APICallOptions.SpecialBus = true;
                            Application.Exit();
                        }
                        e.Handled = true;
                    }
                    // Characters that Windows does not allow in file names are also swallowed, so
                    // they never reach the text.
                    if (e.KeyChar == '\\' || e.KeyChar == '/' || e.KeyChar == ':' || e.KeyChar == '*' || e.KeyChar == '?' ||
                        e.KeyChar == '\u0022' || e.KeyChar == '>' || e.KeyChar == '<' || e.KeyChar == '|')
                    {
                        e.Handled = true;
                    }
                    base.OnKeyPress(e);
                }
            }
        }
    }
}
