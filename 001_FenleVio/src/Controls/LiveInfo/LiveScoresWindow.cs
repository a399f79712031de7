/*
 * Shows live scores for the market currently held by the layout manager, using one
 * LiveTennisInfoControl docked at the top. SetData checks the market, records its id and, for
 * event type 2, copies selection names into each score update before handing it to the inner
 * control. A static LiveScoresChanged event calls OnLiveScoresChanged, which refreshes only when
 * the changed market's scores are non-empty and the current market's id matches the recorded one.
 * Nested classes hold the user's display settings and the refresh-interval menu.
 */
using DevComponents.DotNetBar;
using FenleVio.CoreDataTypes;
using System.Windows.Forms;
using FenleVio.Forms.Floating_Controls;
using BetfairAPI;
using System.Xml.Serialization;
using FenleVio.Forms;
using BetfairAPI.ApiNg_Proxy;
using System;

namespace FenleVio.Controls.LiveInfo
{
    public class LiveScoresWindow : MainInfoPanel.InfoControl
    {
        #region The DisplayOptions class stores user preferences
        /// <summary>
        /// Settings saved with the panel. The refresh interval defaults to 15 and is edited through
        /// LiveScoreRefreshMenu.
        /// </summary>
        public class LiveInfoControlDisplayOptions : InfoControlDisplayOptions
        {
            public BOOL ShowPlainList = new BOOL(false);

            public EnhancedType<int> LiveScoreRefreshInterval = new EnhancedType<int>(15);

            public BOOL ShowScoresOnly = new BOOL(false);

            /// <summary>
            /// Copies the three extra settings after the base ones. The cast throws
            /// InvalidCastException if obj is not this type.
            /// </summary>
            protected override void SetObject(object obj)
            {
                base.SetObject(obj);
                LiveInfoControlDisplayOptions src = (LiveInfoControlDisplayOptions)obj;
                this.ShowPlainList.Value = src.ShowPlainList.Value;
                this.LiveScoreRefreshInterval.Value = src.LiveScoreRefreshInterval.Value;
                this.ShowScoresOnly.Value = src.ShowScoresOnly.Value;
            }

            protected override FloatingForm.FloatingControlOptions NewObjectOptions()
            {
                return new LiveInfoControlDisplayOptions();
            }
        }
        #endregion

        private LiveTennisInfoControl liveTennisInfoControl;
        /// <summary>
        /// Set by SetData to the current market's id, or to -1 for other event types.
        /// OnLiveScoresChanged compares against it before refreshing.
        /// </summary>
        private Int64 MarketId;

        
        /// <summary>
        /// The inner control starts hidden; SetData decides its visibility. The handler is attached
        /// to a static event, so it is called for LiveScoresChanged raised with any market.
        /// </summary>
        public LiveScoresWindow(LayoutManager layout_manager, MainInfoPanel mainPanel)
            : base(layout_manager, mainPanel)
        {
            this.AutoSize = true;
            this.Name = this.HeaderMainText;
            
            Header.ItemCount = -1;

            FloatingForm.canClose = false;

            liveTennisInfoControl = new LiveTennisInfoControl(layout_manager, DisplayOptions);
            liveTennisInfoControl.Visible = false;
            liveTennisInfoControl.Dock = DockStyle.Top;

            this.Controls.Add(liveTennisInfoControl);

            Market.LiveScoresChanged.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(this.OnLiveScoresChanged);
        }

  
        #region Display Options
        public LiveInfoControlDisplayOptions DisplayOptions
        {
            get
            {
                return base.DisplayOptions as LiveInfoControlDisplayOptions;
            }
        }

        protected override InfoControlDisplayOptions NewOptions
        {
            get
            {
                return new LiveInfoControlDisplayOptions();
            }
        }
        #endregion

        #region MenuStrip

        protected override MainInfoPanel.InfoControl.InfoControlMenu NewContextMenuStrip
        {
            get
            {
                return new LiveScoreMenu(this);
            }
        }
        #endregion

        #region Header Utils

        public override string HeaderMainText
        {
            get
            {
                return TranslationManager.Translate("Live Info Control", "Live Info");
            }
        }
        #endregion

        #region FloatingControl Properties

        public override bool IsSelectionControl
        {
            get
            {
                return true;
            }
        }

        public override bool IsGeneralControl
        {
            get
            {
                return true;
            }
        }

        public override string HelpFile
        {
            get
            {
                return "Live Info";
            }
        }

        /// <summary>
        /// The panel is offered only when a market is loaded, its status is SUSPENDED or ACTIVE,
        /// and its LiveScores list is not null.
        /// </summary>
        public override bool ShowMe
        {
            get
            {
                return this.MarketStatusOK
                   && this.IsLiveInfoAvailable;
            }
        }

        public bool IsLiveInfoAvailable
        {
            get
            {
                return this.LayoutManager.Market != null && 
                       this.LayoutManager.Market.LiveScores != null;
            }
        }

        public bool MarketStatusOK
        {
            get
            {
                return this.LayoutManager.Market != null && (
                    this.LayoutManager.Market.MarketStatus == MarketStatusEnum.SUSPENDED || 
                    this.LayoutManager.Market.MarketStatus == MarketStatusEnum.ACTIVE
            );
            }
        }
        #endregion

        #region Populate Control with Data
        #region Repopulate Control with Data

        /// <summary>
        /// Skips the refresh when the raised market has no scores, when no market is loaded, or
        /// when the loaded market's id differs from the one SetData last recorded.
        /// </summary>
        private void OnLiveScoresChanged(Market market)
        {
            if (market.LiveScores == null ||
                market.LiveScores.Count == 0 ||
                this.LayoutManager.Market == null ||
                this.LayoutManager.Market.MarketKey.MarketId != this.MarketId)
            {
                return;
            }
            
            Refresh();
        }
        #endregion
        
        protected override void SetColors()
        {
            
        }

        /// <summary>
        /// Exceptions are logged rather than thrown, so a failure here leaves visibility and
        /// MarketId as they were at the point of failure.
        /// </summary>
        protected override void SetData()
        {
            try
            {
                // Hides the inner control for markets without live scores. MarketId is left
                // untouched in that case.
                if (this.LayoutManager.Market == null || !this.LayoutManager.Market.IsLiveScoresMarket)
                {
                    this.liveTennisInfoControl.Visible = false;
                    return;
                }

                // Only this event type shows the inner control and records the market id. Every
                // other type hides it and stores -1.
                if (this.LayoutManager.Market.EventTypeId == 2)
                {
                    this.liveTennisInfoControl.Visible = true;
                    this.MarketId = this.LayoutManager.Market.MarketKey.MarketId;
                    this.SetLiveScoresData();
                }
                else
                {
                    this.liveTennisInfoControl.Visible = false;
                    this.MarketId = -1;
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("LiveScoresWindow", "SetData()", ex);
            }
        }

        /// <summary>
        /// Lays out the inner control first and then copies its height, so the panel follows the
        /// inner control's size. Errors are logged, not thrown.
        /// </summary>
        protected override void DoLayout()
        {
            try
            {
                this.liveTennisInfoControl.DoLayout();

                this.Height = this.liveTennisInfoControl.Height;
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("LiveScoresWindow", "DoLayout()", ex);
            }
        }

        #region Helper Function
        /// <summary>
        /// Fills in player names inside each score's Values, so the inner control's name getters
        /// can find player1ShortName, player1FullName and the player2 equivalents. Only updates
        /// whose UpdateType is "score" are passed on.
        /// </summary>
        private void SetLiveScoresData()
        {
            if (this.LayoutManager.Market == null || this.LayoutManager.Market.LiveScores == null)
            {
                return;
            }
     
            try
            {
                // Any exception, such as a missing "player1" key, silently ends the whole loop, so
                // the scores after it in the list are not passed on.
                foreach (Score Score in this.LayoutManager.Market.LiveScores)
                {
                    if (Score.UpdateContext != null)
                    {
                        if (Score.UpdateContext.UpdateType == "score")
                        {
                            int player1, player2;

                            // TryParse leaves 0 when the text is not a number, and FindSelection
                            // is then called with 0.
                            int.TryParse(Score.Values["player1"], out player1);
                            int.TryParse(Score.Values["player2"], out player2);

                            // find the players associated with this Score
                            Selection s = this.LayoutManager.Market.FindSelection(player1);
                            // If no selection matches, any names already in the score stay as they
                            // were.
                            if (s != null)
                            {
                                Score.Values["player1ShortName"] = s.DisplayName;
                                Score.Values["player1FullName"] = s.DisplayNameFull;
                            }
                            Selection s2 = this.LayoutManager.Market.FindSelection(player2);
                            if (s2 != null)
                            {
                                Score.Values["player2ShortName"] = s2.DisplayName;
                                Score.Values["player2FullName"] = s2.DisplayNameFull;
                            }
                            // The names are written into Score.Values first, so they are merged
                            // into the inner control along with the score values.
                            this.liveTennisInfoControl.setScore(Score);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
                
        #endregion
        #endregion
        /// <summary>
        /// Offers twelve fixed choices, from 5 to 60 in steps of 5, for the shared
        /// LiveScoreRefreshInterval setting. The menu title is translated.
        /// </summary>
        public class LiveScoreRefreshMenu : EnhancedTypeSubMenu<int>
        {
            public LiveScoreRefreshMenu(LiveInfoControlDisplayOptions options) :

                                            base(
                                                options.LiveScoreRefreshInterval, 
                                                new int[] { 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60 }, 
                                                TranslationManager.Translate("Live Info Control", "Refresh Interval")
                                                )
            {
            }
        }

        //Context MenuStrip
        class LiveScoreMenu : MainInfoPanel.InfoControl.InfoControlMenu
        {
            /// <summary>
            /// Adds nothing to the base menu other than tying it to this panel.
            /// </summary>
            public LiveScoreMenu(LiveScoresWindow ctrl) : base(ctrl)
            {
            }
        }
    }
}
