/*
 * Floating window that hosts a GridStackControl and is visible only while its HideMe flag is
 * false. HideMe changes flow through OnHideMeChanged into Visible, and the grid's own DoLayout
 * sets HideMe when no rows remain. Application-wide events re-run OnGridOperationModeChanged,
 * which hides the form, re-lays out the grid and shows the form again only when some column holds
 * items.
 */
using System.Drawing; 
using System.Windows.Forms; 
using FenleVio.Options; 
using FenleVio.CoreDataTypes; 
using FenleVio.Controls; 
using FenleVio.Forms.Floating_Controls; 

namespace FenleVio.Controls
{
    public class GridStackForm : FenleVio.Forms.Floating_Controls.FloatingForm
    {
        public class StackedGridFormOptions : FenleVio.Forms.Floating_Controls.FloatingForm.FloatingControlOptions
        {
            protected override FenleVio.Forms.Floating_Controls.FloatingForm.FloatingControlOptions NewObjectOptions()
            {
                return new StackedGridFormOptions();
            }   
        }
        public GridStackControl MyControl { get { return bm as GridStackControl; } }
        public BOOL HideMe
        {
            get
            {
                return DisplayOptions.HideMe;
            }
        }
        /// <summary>
        /// Delegates to the grid, which, as a side effect, closes and removes every item that
        /// allows it.
        /// </summary>
        protected override bool CanClose
        {
            get
            {
                return MyControl.CanClose;
            }
        }
        public GridStackForm(StackedGridFormOptions options)
            : base(options, new GridStackControl(new GridStackControl.GridStackControlOptions()), false)
        { 
         
            this.DoubleBuffered = true;
     
            Icon = IconManager.GetIcon(172);
            Header.Refresh(); 
            Text = TranslationManager.Translate("Main Info Bar Menu", "Grids"); 
            JustHideOnClose = true;
            // HideMe starts true so the form stays hidden until grids are added.
            HideMe.Value = true;
            ApplicationOptionsManager.ApplicationOptions.GridOperationMode.OnChanged.EventHandlers += OnGridOperationModeChanged;
            ProfileSchemeManager.SaveSettingsScheme.EventHandlers += DisplayOptions.SaveCustomProfile;
            ProfileSchemeManager.LoadSettingsScheme.EventHandlers += DisplayOptions.LoadCustomProfile;
            ProfileSchemeManager.SchemeLoaded1.EventHandlers += this.OnSchemeLoaded;
            GridTabs.PrimaryMarketSet.EventHandlers += OnPrimaryMarketSet;
         
            HideMe.OnChanged.EventHandlers += OnHideMeChanged;
            // Forces the window handle to be created even though the form starts hidden.
            CreateHandle();
            // The form's own toolbar is suppressed; each grid item carries its market's toolbar
            // instead.
            ToolbarHolder.Height = 0;
            ToolbarHolder.Options.SuppressToolBar = true;

        }

        public void OnHideMeChanged()
        {
            Visible = !HideMe.Value;
        }


        /// <summary>
        /// Hides first, re-lays out, notifies floating market forms, then shows the form only if
        /// any column holds items.
        /// </summary>
        public void OnGridOperationModeChanged()
        {
            HideMe.Value = true;
            MyControl.OnGridOperationModeChanged();
            FloatingMarketControlForm.GridOperationModeChanged.TriggerEvent();
            HideMe.Value = !MyControl.HasGrids;
        }
        void OnPrimaryMarketSet(Market Market)
        {
            Text = "Grids";
            Header.Refresh();
            FloatingFormRaceTimer.Market = Market;
        }
        /// <summary>
        /// Restores the saved location before visibility is worked out again.
        /// </summary>
        public void OnSchemeLoaded()
        {
            Location = DisplayOptions.FloatingLocation;
            OnGridOperationModeChanged();
        }


    }
}
