/*
 * Builds the context menu for one in-running button. The menu holds the button's own odds control,
 * hosted as a tool-strip item, and a submenu bound to the button's bet type under a translated
 * "Bet Type" label. ToolStripOddsControl attaches to the hosted control's odds-change event when
 * the host takes the control and detaches when it releases it.
 */
using FenleVio.CoreDataTypes;
using BetfairAPI.Betfair.Sports.Exchange;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls.InRunning
{
    public class InRunningButtonsMenu : FenleVioContextMenuStrip<InRunningForm.InRunningFormOptions>
    {
        public InRunningButtonsMenu(InRunningForm.InRunningFormOptions options, InRunningButton button)
            : base(options)
        {
            // The menu hosts the button's existing OddsControl instance, so odds edited here act
            // on that same control.
            this.Items.Add(new ToolStripOddsControl(button.OddsControl));
            this.Items.Add(new EnhancedTypeEnumSubMenu<BetTypeEnum>(button.BetType, TranslationManager.Translate("In-Play", "Bet Type"), "In-Play"));
        }
    }

    public class ToolStripOddsControl : ToolStripControlHost
    {
        protected override Size DefaultSize
        {
            get
            {
                // 40 by 20 pixels applies only when no explicit size is given to the item.
                return new Size(40, 20);
            }
        }

        public ToolStripOddsControl(OddsControl oddsControl)
            : base(oddsControl)
        {
        }

        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
            var odds = control as OddsControl;
            // Subscribing here and removing in the matching unsubscribe override keeps the handler
            // registered only while this host owns the control.
            odds.OnOddsChange.EventHandlers += OnOddsChange;
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
            var odds = control as OddsControl;
            odds.OnOddsChange.EventHandlers -= OnOddsChange;
        }

        private void OnOddsChange()
        {

        }
    }
}
