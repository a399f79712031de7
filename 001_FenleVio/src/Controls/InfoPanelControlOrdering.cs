/*
 * Small dialog for reordering the info controls of a panel. The constructor takes the layout
 * manager's market control list and fills the list box with SetList. The up and down buttons move
 * the selected entry in that list, rebuild the list box and repaint the owner control. Buttons are
 * enabled according to the selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.Forms;
using FenleVio.Forms.Floating_Controls;

namespace FenleVio.Controls
{
    public partial class InfoPanelControlOrdering : Form
    {
        #region Control Setup

        //================
        // Control Setup
        //================
        public readonly LayoutManager LayoutManager;
        public readonly Control Control;

        /// <summary>
        /// The list being reordered; moves change it directly, not a copy held by the dialog.
        /// </summary>
        private LayoutManager.InfoControlsList CurrentList;
        
        public InfoPanelControlOrdering()
        {
            InitializeComponent();

            Text = TranslationManager.Translate("Control Name", "Set Display Order");
        }

        /// <summary>
        /// Needs a non-null control: OnLoad places the dialog next to it and the buttons repaint
        /// it.
        /// </summary>
        public InfoPanelControlOrdering(LayoutManager mgr, Control ctrl)
            : this()
        {
            LayoutManager = mgr;
            Control = ctrl;
            CurrentList = LayoutManager.MarketControls;
            SetList();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The dialog's right edge lines up with the control's right edge.
            Location = Control.PointToScreen(new Point(Control.Width - Width, Control.Location.Y));
            base.OnLoad(e);
        }

        #endregion

        #region Event Handlers
        private void ControlList_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            MainInfoPanel.InfoControl i = (MainInfoPanel.InfoControl)ControlList.Items[e.Index];
            using (Brush brush = new SolidBrush(e.ForeColor))
                e.Graphics.DrawString(TranslationManager.Translate("Control Name", i.Name), e.Font, brush, e.Bounds, StringFormat.GenericDefault);
        }

        /// <summary>
        /// After the move, SetList shows the new order and keeps the moved item selected, and
        /// Refresh repaints the owner control with it.
        /// </summary>
        private void ButtonUp_Click(object sender, EventArgs e)
        {
            CurrentList.MoveUp((MainInfoPanel.InfoControl)ControlList.SelectedItem);
            SetList();
            Control.Refresh();
        }

        private void ButtonDown_Click(object sender, EventArgs e)
        {
            CurrentList.MoveDown((MainInfoPanel.InfoControl)ControlList.SelectedItem);
            SetList();
            Control.Refresh();
        }

        private void ControlList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Up needs an entry below the top; Down needs a selection that is not the last row.
            // With 3 items and index 2 selected, Up is on and Down is off; with no selection both
            // are off.
            ButtonUp.Enabled = (ControlList.SelectedIndex > 0);
            ButtonDown.Enabled = (ControlList.SelectedIndex != -1 && ControlList.SelectedIndex != ControlList.Items.Count - 1);
        }
        #endregion

        public void SetList()
        {
            MainInfoPanel.InfoControl i = null;
            if (ControlList.SelectedIndex != -1)
                i = (MainInfoPanel.InfoControl)ControlList.SelectedItem;

            ControlList.Items.Clear();
            // Entries are listed in reverse: values [A, B, C] appear as C, B, A.
            for (Int32 n = CurrentList.Values.Count - 1; n >= 0; n--)
                ControlList.Items.Add(CurrentList.Values[n]);
            
            // The height leaves one empty row under the last item.
            ControlList.Height = ControlList.ItemHeight * (ControlList.Items.Count + 1);

            // The moved item stays selected, and the button states are then updated directly
            // because setting no selection may not raise the event.
            if (i != null)
                ControlList.SelectedItem = i;
            ControlList_SelectedIndexChanged(null, null);
        }
    }
}
