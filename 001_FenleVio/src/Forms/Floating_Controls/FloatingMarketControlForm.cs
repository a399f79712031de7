/*
 * Hosts a market grid control in a floating window and keeps it in step with the global grid
 * operation mode: floating, tabbed, stacked or single. Each form subscribes to profile scheme
 * loads, race timer option changes, global and per-form mode changes and toolbar refresh requests.
 * When the mode changes, OnGridOpened moves the control into the tabbed or stacked host, removes
 * it from the others, or closes it, and shows the floating form only in floating mode. Closing the
 * form closes its market only when no ladder is open on that market, which keeps the market alive
 * while a ladder still uses it.
 */
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using static FenleVio.Options.ApplicationOptions;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Forms.Floating_Controls
{
    public class FloatingMarketControlForm : FloatingForm
    {
        /// <summary>
        /// Market the toolbar menu was last set for, compared in SetToolBarMenu to decide whether
        /// to clear the toolbar.
        /// </summary>
        private Market LastMarket;
        public static readonly VoidEvent GridOperationModeProfileChange = new VoidEvent();
        public FloatingMarketControlForm(MarketControl ctrl, FloatingMarketControlOptions options)
            : base(options, ctrl, false)
        {
            JustHideOnClose = true; // Don't dispose floating form when the X is clicked. We have our own menu
            // to close the control
            this.Icon = IconManager.GetIcon(172);

            // Reload profile when scheme changes
            ProfileSchemeManager.SchemeLoaded1.EventHandlers += this.OnSchemeLoaded;

            // Both showing the race timer and changing its height re-run DoLayoutRaceTimer so the
            // control container moves below it.
            ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.ShowRaceTimer.OnChanged.EventHandlers += this.DoLayoutRaceTimer;
            ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.RaceTimerHeight.OnChanged.EventHandlers += this.DoLayoutRaceTimer;

            this.Header.MouseDown += new MouseEventHandler(Header_MouseDown);

            // A global mode change first copies the mode into this form's own option, and that
            // option's OnChanged handler is OnGridOpened, which then places the control.
            GridOperationModeChanged.EventHandlers += this.OnGridOperationModeChanged;
            // Show/Hide this grid based on global mode setting
            ((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.OnChanged.EventHandlers += this.OnGridOpened;

            GridOperationModeProfileChange.EventHandlers += this.OnGridOpened;

            // Add toolbar event handler
            frmMain.RefreshGridLadderToolbars.EventHandlers += this.Toolbar.RefreshToolBar;


            Toolbar.DrawBottomBorder = false;
            Toolbar.DrawSideBorder = true;
        }

        protected MarketControl MyControl { get { return bm as MarketControl; } }

        /// <summary>
        /// The title is refreshed on every show or hide while the control holds a market, so it
        /// follows the market the control currently holds.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (MyControl.Market != null)
                Text = MyControl.Market.DisplayMarketName;

            base.OnVisibleChanged(e);
        }



        /// <summary>
        /// Closes the market only when no ladder is open on it; otherwise the ladder keeps the
        /// market open after the grid window closes.
        /// </summary>
        protected override void OnClosing()
        {
            if (!MarketControlManager.LadderIsOpen(MyControl.Market))
                MarketManager.CloseMarket(MyControl.Market);
        }

        /// <summary>
        /// Stacks header, toolbar, race timer and control container from the top; for example
        /// header 20, toolbar 25 and timer height 40 put the timer at y 45 and the container at y
        /// 85.
        /// </summary>
        public override void DoLayoutRaceTimer()
        {
            // Floating ladders use race timer, too.  Do our own layout
            if (ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.ShowRaceTimer.Value && FloatingFormRaceTimer.IsRaceTimerMarket)
            {
                FloatingFormRaceTimer.Visible = true;
                int HEIGHT = ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.RaceTimerHeight.Value;
                FloatingFormRaceTimer.Location = new Point(0, Header.Height + ToolbarHolder.Height);
                this.ControlContainer.Location = new Point(DisplayOptions.BorderSize.Value, Header.Height + HEIGHT + ToolbarHolder.Height);
                FloatingFormRaceTimer.Width = this.Width;
                FloatingFormRaceTimer.Height = HEIGHT;
            }
            else
            {
                FloatingFormRaceTimer.Visible = false;
                FloatingFormRaceTimer.Height = 0;
                this.ControlContainer.Location = new Point(DisplayOptions.BorderSize.Value, Header.Height + ToolbarHolder.Height);
            }
            base.DoLayoutRaceTimer();
        }


        /// <summary>
        /// After a scheme loads, the form returns to its saved location and either hides or fully
        /// redraws the control.
        /// </summary>
        public void OnSchemeLoaded()
        {
            Location = DisplayOptions.FloatingLocation;

            if (DisplayOptions.HideMe) // Force it to hide, cos it doesn't raise an event
            {
                this.Visible = false;
                return;
            }

            MyControl.DoFullRedraw();
        }

        /// <summary>
        /// Only in Window_Header_Click mode, and only when the market has at least one selection,
        /// does clicking the header select the market's first selection in the main info panel.
        /// </summary>
        private void Header_MouseDown(object sender, MouseEventArgs e)
        {
            // select the market in the main info panel, if needed
            if (ApplicationOptionsManager.ApplicationOptions.MainInfoGridSelect == ApplicationOptions.MainInfoBarMarketSwitch.Window_Header_Click
                && MyControl != null && MyControl.Market != null
                && MyControl.Market.selectionDisplayManager != null
                && MyControl.Market.selectionDisplayManager.Selections.Count > 0)
            {
                MainInfoPanel.Instance.OnControlSelectionNameClicked(MyControl.Market.selectionDisplayManager.Selections[0]);
            }
        }

        /// <summary>
        /// Passes CheckCanClose on to OnCloseRequest; calls in this class pass false.
        /// </summary>
        public bool CloseGrid(bool CheckCanClose)
        {
            return OnCloseRequest(CheckCanClose);
        }

        public static VoidEvent GridOperationModeChanged = new VoidEvent();

        /// <summary>
        /// Per-form options adding the grid's operation mode, defaulting to Floating, and a hedge
        /// flag.
        /// </summary>
        public class FloatingMarketControlOptions : FloatingControlOptions
        {
            public EnhancedType<ApplicationOptions.GridOperationModeEnum> OperationMode = new EnhancedType<ApplicationOptions.GridOperationModeEnum>(ApplicationOptions.GridOperationModeEnum.Floating);
            public readonly BOOL HedgeMarket = new BOOL();

            public override void SaveCustomProfile(string x)
            {
            }

            /// <summary>
            /// Copies the operation mode from another options object before the base copy; obj must
            /// be a FloatingMarketControlOptions.
            /// </summary>
            protected override void SetObject(object obj)
            {
                FloatingMarketControlOptions opt = obj as FloatingMarketControlOptions;
                OperationMode.Value = opt.OperationMode.Value;
                base.SetObject(obj);
            }

            /// <summary>
            /// Public route to the protected SetObject.
            /// </summary>
            public void SetObject2(object obj)
            {
                SetObject(obj);
            }
        }

        private void OnGridOperationModeChanged()
        {
            ((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.Value = ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value;


            // In single mode only the market shown in the main info panel keeps a grid, so any
            // other grid is closed.
            if (ApplicationOptionsManager.ApplicationOptions.GridOperationMode.Value == ApplicationOptions.GridOperationModeEnum.Single
                && MyControl.Market != MainInfoPanel.Instance.Market)
            {
                this.CloseGrid(false);
            }

            Toolbar.RefreshToolBar();
        }

        /// <summary>
        /// A form with no market is simply hidden and none of the mode handling runs.
        /// </summary>
        public void OnGridOpened()
        {
            if (MyControl.Market == null)
            {
                this.Visible = false;
                return;
            }

            // Tabbed adds the control to the tabbed grid form and stacked adds it at position 0 of
            // the stacked grid form.
            if (((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.Value == ApplicationOptions.GridOperationModeEnum.Tabbed)
            {
                MainInfoPanel.Instance.TabbedGridForm.MyControl.AddMarketControl(MyControl);
            }

            if (((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.Value == ApplicationOptions.GridOperationModeEnum.Stacked)
            {
                MainInfoPanel.Instance.StackedGridForm.MyControl.AddControl(MyControl, 0);
            }

            // In single mode the control joins the tabbed form only for the main panel's market;
            // any other market's grid is closed.
            if (((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.Value == ApplicationOptions.GridOperationModeEnum.Single)
            {
                if (MyControl.Market == MainInfoPanel.Instance.Market)
                {
                    MainInfoPanel.Instance.TabbedGridForm.MyControl.AddMarketControl(MyControl);
                }
                else
                {
                    this.CloseGrid(false);
                }
            }

            MyControl.DoLayout();

            // Floating and stacked modes remove the control from the tabbed form; the second
            // argument is true only in floating mode.
            if (((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.Value != ApplicationOptions.GridOperationModeEnum.Single &&
                 ((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.Value != ApplicationOptions.GridOperationModeEnum.Tabbed)
            {
                MainInfoPanel.Instance.TabbedGridForm.MyControl.RemoveMarketControl(MyControl, ((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.Value != ApplicationOptions.GridOperationModeEnum.Stacked);
            }

            // Every mode but stacked removes the control from the stacked form; the second
            // argument is false only in tabbed mode.
            if (((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.Value != ApplicationOptions.GridOperationModeEnum.Stacked)
            {
                MainInfoPanel.Instance.StackedGridForm.MyControl.RemoveMarketControl(MyControl, ((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.Value != ApplicationOptions.GridOperationModeEnum.Tabbed);
            }
            // Only floating mode shows the window itself, and only when HideMe is not set.
            if (((FloatingMarketControlOptions)this.DisplayOptions).OperationMode.Value == ApplicationOptions.GridOperationModeEnum.Floating && !((FloatingMarketControlOptions)this.DisplayOptions).HideMe.Value)
            {
                this.Visible = true;
            }
            this.MyControl.Visible = true;

        }

        public override void DoLayout()
        {
            FloatingFormRaceTimer.Location = new Point(0, Header.Height + ToolbarHolder.Height);
            base.DoLayout();
        }

        /// <summary>
        /// Closing is allowed while a ladder holds the market, because OnClosing then leaves the
        /// market open, or when MarketManager says the market itself can be closed.
        /// </summary>
        protected override bool CanClose
        {
            get
            {
                return MarketControlManager.LadderIsOpen(MyControl.Market) || MarketManager.CanCloseMarket(MyControl.Market);
            }
        }

        public bool CanCloseGrid
        {
            get
            {
                return CanClose;
            }
        }

        /// <summary>
        /// The toolbar is cleared only when the market has changed since the previous call; the
        /// first call, with LastMarket null, never clears.
        /// </summary>
        public void SetToolBarMenu()
        {
            // Clear toolbar if we've changed market
            if (LastMarket != null && MyControl.Market != LastMarket)
            {
                Toolbar.ClearToolBar();
            }

            Toolbar.Menu = MyControl.ParentMenu as FenleVioContextMenuStripBase;
            LastMarket = MyControl.Market;
        }
    }
}
