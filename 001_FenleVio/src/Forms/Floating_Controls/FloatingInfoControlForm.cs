/*
 * Hosts an info control in a floating window that hides rather than disposes when its close button
 * is used. The form follows changes to the control's HideMe option and to the shared info-control
 * list, and on each list change, and again when disposed, it records the control's position key
 * from its layout manager into the control's display options. Layout changes reset both the
 * floating and current layout, redraw the control and raise the static LayoutChanged event.
 */
using FenleVio.Controls;
using static FenleVio.Controls.LayoutManager;
using static FenleVio.Controls.MainInfoPanel;
using FenleVio.CoreDataTypes;
using System.Windows.Forms;

namespace FenleVio.Forms.Floating_Controls
{
    public class FloatingInfoControlForm : FloatingForm
    {
        public bool canClose = true;
        public static readonly VoidEvent LayoutChanged = new VoidEvent();
        public FloatingInfoControlForm(InfoControl ctrl, InfoControl.InfoControlDisplayOptions options)
            : base(options, ctrl, false)
        {
            // Auto-scroll is switched off only when the hosted control is a NavigatorControl.
            ControlContainer.AutoScroll = this.UseAutoScroll;
            JustHideOnClose = true; // Don't dispose floating form when the X is clicked. We have our own menu
            // to close the control

            options.HideMe.OnChanged.EventHandlers += OnDisplayOptionsChange;

            // Subscribing here and unsubscribing in Dispose keeps the form from handling list
            // changes after it is gone.
            InfoControlsList.ListChanged.EventHandlers += UpdateControlOrdering;
        }

        public bool VScroll
        {
            get
            {
                return base.VScroll;
            }
        }

        /// <summary>
        /// The floating layout value and the active layout type are set together so the control and
        /// the saved options agree before the redraw.
        /// </summary>
        private void SetLayout(BetLayoutTypeEnum Layout)
        {
            MyControl.DisplayOptions.FloatingLayout.Value = Layout;
            MyControl.DisplayOptions.LayoutType = Layout;
            MyControl.Refresh();
            this.DoLayout();
            LayoutChanged.TriggerEvent();
        }
        protected InfoControl MyControl { get { return bm as InfoControl; } }
        protected override bool UseAutoScroll
        {
            get
            {
                return !(MyControl is NavigatorControl);
            }
        }

        public string SubText
        {
            set
            {
                this.Header.SubDescriptionLabel.Text = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            InfoControlsList.ListChanged.EventHandlers -= UpdateControlOrdering;
            // Called once more after unsubscribing so the final ordering is written into the
            // display options before the form goes away.
            UpdateControlOrdering();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Stores the control's key from the market or selection control list as its view order; a
        /// control missing from a list leaves its stored order unchanged.
        /// </summary>
        private void UpdateControlOrdering()
        {
            if (MyControl.IsMarketControl)
            {
                int marketIndex = MyControl.LayoutManager.MarketControls.IndexOfValue(MyControl);
                if (marketIndex >= 0)
                    MyControl.DisplayOptions.MarketViewOrder = MyControl.LayoutManager.MarketControls.Keys[marketIndex];
            }
            if (MyControl.IsSelectionControl)
            {
                int selectionIndex = MyControl.LayoutManager.SelectionControls.IndexOfValue(MyControl);
                if (selectionIndex >= 0)
                    MyControl.DisplayOptions.SelectionViewOrder = MyControl.LayoutManager.SelectionControls.Keys[selectionIndex];
            }
        }

        /// <summary>
        /// Closing is allowed unless canClose has been set to false by other code.
        /// </summary>
        protected override bool CanClose
        {
            get
            {
                return canClose;
            }
        }
    }
}
