/*
 * A floating window that hosts one Ladders control for a single market and keeps it laid out as
 * the ladder options change. The constructor subscribes OnScreenReLayout to many ladder, toolbar,
 * race-timer and profile option events, so almost any option change rebuilds the layout. Depending
 * on the operation mode (Tabbed, Single or Floating), OnLadderOpened moves the ladder into or out
 * of the tabbed ladder form held by MainInfoPanel. Setting Market rebinds the control and relays
 * it out. Closing the market, or the window, unbinds the ladder and removes it from the tabbed
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Options;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls
{
    public class LadderForm : FloatingForm
    {
        /// <summary>
        /// Static, so one raise reaches every open ladder form; each instance handles it in
        /// OnLadderOperationModeChanged.
        /// </summary>
        public static readonly VoidEvent LadderOperationModeChanged = new VoidEvent();

        /// <summary>
        /// Size captured in OnResizeBegin so that OnResizeEnd can tell a real resize from a plain
        /// move.
        /// </summary>
        Size LastSize;

        public readonly LadderFormOptions LadderFormOptions;

        /// <summary>
        /// Cast with as, so it is null if the hosted control is not a Ladders.
        /// </summary>
        protected Ladders MyControl{ get { return bm as Ladders; } }

        /// <summary>
        /// The ladder may close if a grid still shows the same market, or if the market manager
        /// allows that market to close.
        /// </summary>
        protected override bool CanClose
        {
            get
            {
                return MarketControlManager.GridIsOpen(MyControl.Market) || MarketManager.CanCloseMarket(MyControl.Market);
            }
        }

        public bool CanCloseLadder
        {
            get
            {
                return CanClose;
            }
        }

        public LadderForm(LadderFormOptions ladderFormOptions, Ladders Ladders)
            : base(ladderFormOptions, Ladders, false)
        {
            LadderFormOptions = ladderFormOptions;
            Icon = IconManager.GetIcon(IconEnum.Ladder);
            JustHideOnClose = true;
            Visible = false;

            MyControl.DoLayout();
            // Fills the maximum floating height minus header and border, e.g. 600 - 24 - 2 = 574.
            MyControl.Height = DisplayOptions.FloatingMaxHeight - Header.Height - DisplayOptions.BorderSize.Value;

            LadderOptions lo = ApplicationOptionsManager.LadderOptions;
            // Removed here and added again further down so Refresh is attached once, after the
            // other subscriptions.
            Palette.PaletteChanged.EventHandlers -= Refresh;

            lo.MaxRows.OnChanged.EventHandlers += OnScreenReLayout;
            lo.MaxColumns.OnChanged.EventHandlers += OnScreenReLayout;
            lo.HorizontalSpacing.OnChanged.EventHandlers += OnScreenReLayout;
            lo.VerticalSpacing.OnChanged.EventHandlers += OnScreenReLayout;
            lo.LadderFontSize.OnChanged.EventHandlers += OnScreenReLayout;
            lo.HeaderFontSize.OnChanged.EventHandlers += OnScreenReLayout;
            lo.StakeButtonsFontSize.OnChanged.EventHandlers += OnScreenReLayout;
            lo.HorizontalCellSpacing.OnChanged.EventHandlers += OnScreenReLayout;
            lo.VerticalCellSpacing.OnChanged.EventHandlers += OnScreenReLayout;
            lo.StakeButtons.OnChanged.EventHandlers += OnScreenReLayout;
            lo.BFGraphPosition.OnChanged.EventHandlers += OnScreenReLayout;
            lo.FooterFontSize.OnChanged.EventHandlers += OnScreenReLayout;
            lo.FooterBetCount.OnChanged.EventHandlers += OnScreenReLayout;
            lo.FooterMatchedBets.OnChanged.EventHandlers += OnScreenReLayout;
            lo.FooterUnmatchedBets.OnChanged.EventHandlers += OnScreenReLayout;
            lo.FooterBetOrder.OnChanged.EventHandlers += OnScreenReLayout;
            lo.BetDisplay.OnChanged.EventHandlers += OnScreenReLayout;
            lo.ShowTraded.OnChanged.EventHandlers += OnScreenReLayout;
            lo.PLColumnDisplay.OnChanged.EventHandlers += OnScreenReLayout;
            lo.PIQColumnDisplay.OnChanged.EventHandlers += OnScreenReLayout;
            lo.HeaderLines.OnChanged.EventHandlers += OnScreenReLayout;
            lo.ChartWidth.OnChanged.EventHandlers += OnScreenReLayout;
            lo.ShowJockeyTrainer.OnChanged.EventHandlers += OnScreenReLayout;
            lo.StreamingCharts.OnChanged.EventHandlers += OnScreenReLayout;
            lo.StreamingChartHeight.OnChanged.EventHandlers += OnScreenReLayout;
            lo.TradedVolumeDisplay.OnChanged.EventHandlers += OnScreenReLayout;

            LadderOptions.StandardLayoutChanged.EventHandlers += OnScreenReLayout;

            Market.MarketClosed.EventHandlers += OnMarketClose;
            Header.RefreshClick.EventHandlers += RefreshData;
            Header.ShowRefreshLabel = true;

            Palette.PaletteChanged.EventHandlers += Refresh;      
            ProfileSchemeManager.SchemeLoaded1.EventHandlers += OnScreenReLayout;
            
            Market.PricesChanged.EventHandlers += UpdateCaption;
            ApplicationOptionsManager.BetToolsOptions.UseGlobalTools.OnChanged.EventHandlers += OnScreenReLayout;
            ApplicationOptionsManager.LadderOptions.RaceTimerOptions.ShowRaceTimer.OnChanged.EventHandlers += OnScreenReLayout;           
            ApplicationOptionsManager.LadderOptions.RaceTimerOptions.RaceTimerHeight.OnChanged.EventHandlers += OnScreenReLayout;


            Header.MouseDown += Header_MouseDown;

            LadderOperationModeChanged.EventHandlers += OnLadderOperationModeChanged;
            ladderFormOptions.OperationMode.OnChanged.EventHandlers += OnLadderOpened;
            LadderOperationModeProfileChange.EventHandlers += OnLadderOpened;

            DisplayOptions.ToolBarOptions.ToolbarSettings.OnChanged.EventHandlers += OnScreenReLayout;

            frmMain.RefreshGridLadderToolbars.EventHandlers += Toolbar.RefreshToolBar;
            Toolbar.DrawBottomBorder = false;
            Toolbar.DrawSideBorder = true;
        }

        /// <summary>
        /// Places the ladder according to this form's operation mode; with no market the form is
        /// just hidden.
        /// </summary>
        public void OnLadderOpened()
        {    
            if (Market == null)
            {
                Visible = false;
                return;
            }

          if (LadderFormOptions.OperationMode.Value == LadderOptions.LadderOperationModeEnum.Tabbed)
          {
                MainInfoPanel.Instance.TabbedLadderForm.MyControl.AddLadders(MyControl);
                // Only the first ladder added switches the tabbed form's mode, because FirstMarket
                // is cleared right after.
                if (MainInfoPanel.Instance.TabbedLadderForm.FirstMarket)
                {
                    MainInfoPanel.Instance.TabbedLadderForm.OnLadderOperationModeChanged(false);
                }
                MainInfoPanel.Instance.TabbedLadderForm.FirstMarket = false;
          }


          if (LadderFormOptions.OperationMode.Value == LadderOptions.LadderOperationModeEnum.Single)
          {
 
              // In Single mode only the ladder for the main info panel's market joins the tabbed
              // form; any other is closed without the CanClose check.
              if(Market==MainInfoPanel.Instance.Market)
              {
                 
                  MainInfoPanel.Instance.TabbedLadderForm.MyControl.AddLadders(MyControl);
                  if (MainInfoPanel.Instance.TabbedLadderForm.FirstMarket)
                  {
                      MainInfoPanel.Instance.TabbedLadderForm.OnLadderOperationModeChanged(false);
                  }
                  MainInfoPanel.Instance.TabbedLadderForm.FirstMarket = false;       
              }
              else
              {
                  CloseLadder(false);
              }
          }


            // Going back to Floating takes the ladder out of the tabbed form, relays it out and
            // shows it as its own window.
            if (LadderFormOptions.OperationMode.Value == LadderOptions.LadderOperationModeEnum.Floating && MainInfoPanel.Instance.TabbedLadderForm.MyControl.HasLadder(MyControl))
            {
                MainInfoPanel.Instance.TabbedLadderForm.MyControl.RemoveLadders(MyControl);
                OnScreenReLayout();
                Visible = true;

            }
        }

        public Market Market
        {
            get
            {
                return MyControl.Market;
            }
            set
            {
                // Compared before SetMarket, since afterwards the getter already returns the new
                // value.
                bool mNew = Market != value;
               
               MyControl.SetMarket(value);
                
                if (value != null)
                {
                    Text = value.DisplayMarketName;
                }
                // Checks the control's market after SetMarket, so clearing the market skips the
                // relayout.
                if (MyControl.Market != null)
                {
                    OnScreenReLayout();
                }
                // Default stakes are applied only when the market actually changes to a non-null
                // one, not when the same market is set again.
                if (mNew && value != null)
                {
                    LadderHeader.SetDefaultStakes.TriggerEvent(MyControl.Market);
                }

                FloatingFormRaceTimer.Market = value;
            }
        }

        /// <summary>
        /// Empty override, so the base race-timer layout is not run; OnScreenReLayout places the
        /// race timer instead.
        /// </summary>
        public override void DoLayoutRaceTimer()
        {
            
        }

        protected override void OnResizeBegin(EventArgs e)
        {
            LastSize = Size;
            base.OnResizeBegin(e);
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            // The control is hidden during the height change so it does not redraw at an
            // intermediate size.
            if (LastSize != Size)
            {
                MyControl.Visible = false;
                // Height left for the ladder, e.g. 700 - 24 header - 2 border - 40 timer - 30
                // toolbar = 604; the timer term is 0 when it is hidden.
                MyControl.Height = Height - Header.Height - DisplayOptions.BorderSize.Value - (FloatingFormRaceTimer.Visible ? FloatingFormRaceTimer.Height : 0) - ToolbarHolder.Height ;
            }

            base.OnResizeEnd(e);
            // Back buffers are rebuilt and prices re-centred only after the base resize has
            // finished, and only if the size changed.
            if (LastSize != Size)
            {
                ApplicationOptionsManager.LadderOptions.RedrawBackBuffers.Value = true;
                MyControl.ResetBackBuffers();
                MyControl.Visible = true;
                MyControl.AutoCentreAll.TriggerEvent();
            }
        }

        /// <summary>
        /// Rebuilds sizes and positions for header, toolbar, race timer and ladder, and is called
        /// by every option handler.
        /// </summary>
        public void OnScreenReLayout()
        {
            ApplicationOptionsManager.LadderOptions.RedrawBackBuffers.Value = true;
            LadderBetsPanel.SetSizingParameters();
            // Skipped while a standard layout is being applied and when no market is bound.
            if (!ApplicationOptionsManager.LadderOptions.SettingStandardLayout && Market != null)
            {
                // Paired with OnEndLadderScreenReLayout below so the tabbed form can bracket the
                // relayout of this ladder.
                MainInfoPanel.Instance.TabbedLadderForm.MyControl.OnBeginLadderScreenReLayout(MyControl);
                // Hidden during relayout; it is shown again below only in Floating mode.
                this.Visible = false;

                // The race timer sits between toolbar and ladder, so the container starts below
                // all three.
                if (ApplicationOptionsManager.LadderOptions.RaceTimerOptions.ShowRaceTimer.Value && Market.IsRaceTimerMarket)
                {
                    FloatingFormRaceTimer.Visible = true;
                    FloatingFormRaceTimer.Location = new Point(0, Header.Height + ToolbarHolder.Height );
                    FloatingFormRaceTimer.Width = Width;
                    FloatingFormRaceTimer.Height = ApplicationOptionsManager.LadderOptions.RaceTimerOptions.RaceTimerHeight.Value;

                    ControlContainer.Location = new Point(DisplayOptions.BorderSize.Value, Header.Height + FloatingFormRaceTimer.Height + ToolbarHolder.Height);


                    // The height is set only while the ladder sits in this form's own container,
                    // not while it is hosted by the tabbed form.
                    if (this.MyControl.Parent == this.ControlContainer)
                    {
                        MyControl.Height = DisplayOptions.FloatingMaxHeight - Header.Height - FloatingFormRaceTimer.Height - DisplayOptions.BorderSize.Value - ToolbarHolder.Height;
                    }
                }
                else
                {
                    FloatingFormRaceTimer.Visible = false;
                    FloatingFormRaceTimer.Height = 0;

                    ControlContainer.Location = new Point(DisplayOptions.BorderSize.Value, Header.Height + ToolbarHolder.Height);


                    if (this.MyControl.Parent == this.ControlContainer)
                    {
                        MyControl.Height = DisplayOptions.FloatingMaxHeight - Header.Height - DisplayOptions.BorderSize.Value - ToolbarHolder.Height;
                    }
                }
              
                Location = DisplayOptions.FloatingLocation;
                ShowInTaskbar = DisplayOptions.ShowInTaskbar.Value;


               MyControl.ResetBackBuffers();


               // Re-shown only when the ladder is in its own container and the form is in Floating
               // mode.
               if (this.MyControl.Parent == this.ControlContainer && this.LadderFormOptions.OperationMode == LadderOptions.LadderOperationModeEnum.Floating)
               {
                   Visible = true;
               }
                MyControl.AutoCentreAll.TriggerEvent();
      
                MainInfoPanel.Instance.TabbedLadderForm.MyControl.OnEndLadderScreenReLayout(MyControl);
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

        }

        /// <summary>
        /// Ignores closures of other markets; for this one it drops the ladder from the tabbed
        /// form, unbinds it and hides the form.
        /// </summary>
        private void OnMarketClose(Market market)
        {
            
            if (market == Market)
            {
                MainInfoPanel.Instance.TabbedLadderForm.MyControl.RemoveLadders(MyControl);
                Market = null;

                Visible = false;
                DisplayOptions.HideMe.Value = true;
            }
        }

        /// <summary>
        /// Closes the whole market when no grid shows it; otherwise only unbinds this ladder and
        /// notifies the market so its subscriber state is updated.
        /// </summary>
        protected override void OnClosing()
        {
            // Kept in a local because setting Market to null below changes what the property
            // returns.
            Market market = Market;
            if (!MarketControlManager.GridIsOpen(Market))
            {
                MarketManager.CloseMarket(market);
                return;
            }
            Market = null;
            market.SubscriberChanged();
        }

        /// <summary>
        /// When CheckCanClose is false the CanClose test is bypassed, as OnLadderOpened does in
        /// Single mode.
        /// </summary>
        public bool CloseLadder(bool CheckCanClose)
        {
            return OnCloseRequest(CheckCanClose);
        }

        void RefreshData()
        {
            if (Market != null)
            {
                Market.RefreshData();
            }
        }

        protected void UpdateCaption(Market mkt)
        {

           if (Market == mkt)
            {
                // Caption is the market name, three spaces, then the total matched, refreshed on
                // each price change of this market.
                Text = mkt.DisplayMarketName + "   " + mkt.DisplayTotalMatched;
            }
        }

        void Header_MouseDown(object sender, MouseEventArgs e)
        {
            // Acts only when header click is the chosen market-switch method and the market has at
            // least one selection; the first selection is passed on.
            if (ApplicationOptionsManager.ApplicationOptions.MainInfoLadderSelect == ApplicationOptions.MainInfoBarMarketSwitch.Window_Header_Click && MyControl != null && MyControl.Market != null && MyControl.Market.selectionDisplayManager != null && MyControl.Market.selectionDisplayManager.Selections.Count > 0)
            {
                MainInfoPanel.Instance.OnControlSelectionNameClicked(MyControl.Market.selectionDisplayManager.Selections[0]);
            }

        }

        public static readonly VoidEvent LadderOperationModeProfileChange = new VoidEvent();
        /// <summary>
        /// Copies the global operation mode into this form's options, which raises OnLadderOpened
        /// through the handler added in the constructor.
        /// </summary>
        private void OnLadderOperationModeChanged()
        {
          
          LadderFormOptions.OperationMode.Value = ApplicationOptionsManager.LadderOptions.LadderOperationMode.Value;
          // In Single mode a ladder for a market other than the main info panel's is taken out of
          // the tabbed form.
          if (ApplicationOptionsManager.LadderOptions.LadderOperationMode.Value == LadderOptions.LadderOperationModeEnum.Single && Market != MainInfoPanel.Instance.Market)
          {
              {
                  MainInfoPanel.Instance.TabbedLadderForm.MyControl.RemoveLadders(MyControl);
              }
          }

         MyControl.AutoCentreAll.TriggerEvent();
         Toolbar.RefreshToolBar();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // When shown with RedrawBuffers set, the control is moved back into this form's
            // container at its floating size and origin.
            if (Visible && MyControl.RedrawBuffers)
            {
                MyControl.Size = MyControl.MyFloatingSize;
                MyControl.Location = new Point(0, 0);
                ControlContainer.Controls.Add(MyControl);
                MyControl.ResetBackBuffers();
          
                // Cleared so the re-parenting happens only once until the flag is set again.
                MyControl.RedrawBuffers = false;
             
            }


            base.OnVisibleChanged(e);
        }
    }
}
