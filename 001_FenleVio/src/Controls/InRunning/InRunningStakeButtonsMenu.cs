/*
 * Builds the context menu for an in-running stake button: the button's stake entry control hosted
 * at the top, then items for the Stake, Liability, Payout and Exposure staking types, all bound to
 * one shared staking-type value. The item list is rebuilt every time the menu opens, after which
 * the menu width is pinned. Each staking-type item draws its own coloured letter tile and
 * translated label, and shows the current staking type in bold.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.Options;
using static FenleVio.Controls.MainInfoPanel;
using FenleVio.CoreDataTypes;
 

namespace FenleVio.Controls.InRunning
{
	public class InRunningStakeButtonsMenu : FenleVioContextMenuStrip<EnhancedType<StakingTypeEnum>>
	{
        /// <summary>
        /// Kept so that OnOpened can rehost the button's StakeControl on every opening.
        /// </summary>
        private InRunningStakeButton button;

        public InRunningStakeButtonsMenu(EnhancedType<StakingTypeEnum> StakingType, InRunningStakeButton button)
            : base(StakingType)
        {
            this.button = button;

            ShowImageMargin = false;
            Items.Add(new ToolStripStakeControl(button.StakeControl));
            Items.Add(new StakingTypeMenuItem(MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Stake)));
            Items.Add(new StakingTypeMenuItem(MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Liability)));
            Items.Add(new StakingTypeMenuItem(MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Payout)));
            Items.Add(new StakingTypeMenuItem(MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Exposure)));
        }

        protected override void OnOpened(EventArgs e)
        {
            AutoSize = true;

            // Items are cleared and recreated on every opening, so each item starts from the
            // current staking value and the hosted control is wrapped anew. The items added by the
            // constructor only last until the first opening.
            Items.Clear();
            Items.Add(new ToolStripStakeControl(button.StakeControl));
            Items.Add(new StakingTypeMenuItem(MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Stake)));
            Items.Add(new StakingTypeMenuItem(MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Liability)));
            Items.Add(new StakingTypeMenuItem(MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Payout)));
            Items.Add(new StakingTypeMenuItem(MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Exposure)));
            

            // With AutoSize on, PerformLayout measures the new items. The width is then fixed at
            // 160, and SetMenu sizes each item to Parent.Width - 1, which is 159 here.
            PerformLayout();

            AutoSize = false;
            Width = 160;

            base.OnOpened(e);
        }
	}

    public class StakingTypeMenuItem : EnhancedTypeSubMenu<StakingTypeEnum>.EnhancedTypeMenuItem<StakingTypeEnum>
    {
        public StakingTypeMenuItem(EnhancedType<StakingTypeEnum> Data, EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum> menuItem)
            : base(Data, menuItem)
        {
            Padding = new System.Windows.Forms.Padding(0);
            BackColor = Color.White;
            AutoSize = false;
        }

        public override void SetMenu()
        {
            // The item whose type equals the bound value gets the bold header font; the others get
            // the standard one.
            Font = MenuItem.Data == MenuObject.Value ? Options.ApplicationOptionsManager.LadderOptions.HeaderBoldFont : Options.ApplicationOptionsManager.LadderOptions.HeaderStandardFont;
            base.SetMenu();
            // Set after base.SetMenu so the item ends up enabled whatever the base did.
            Enabled = true;

            Width = Parent.Width - 1;
        }

       
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Clearing Text before the base paint stops the base from drawing the label,
                // because this method draws the label itself.
                Text = "";
                base.OnPaint(e);

                using (Brush b = new SolidBrush(StakeControl.StakingTypeBackColorDark(MenuItem.Data)))
                {
                    // Draws a tile Height wide at x 2, one pixel shorter than the item; at Height
                    // 21 it spans x 2 to 23.
                    e.Graphics.FillRectangle(b, 2, 0, Height, Height - 1);
                }

                // The staking-type letter is drawn in white, centred on the tile.
                using (Brush b = new SolidBrush(Color.White))
                    e.Graphics.DrawString(StakeControl.StakingTypeLetter(MenuItem.Data), Font, b, new RectangleF(2, 0, Height, Height), InfoControl.StringFormat_Center_Center);

                // The label starts at Height + 5, for example x 26 when Height is 21, and fills
                // the rest of the width. Underscores in the item text become spaces before
                // translation.
                using (Brush b = new SolidBrush(Color.Black))
                    e.Graphics.DrawString(TranslationManager.Translate("Misc Controls", MenuItem.Text.Replace('_', ' ')), Font, b, new RectangleF(Height + 5, 0, Width - Height - 5, Height), InfoControl.StringFormat_Left_Center);

            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "DoLayout()", ex);
            }
        }

    }

    /// <summary>
    /// Hosts a StakeControl as a menu item with a default size of 100 by 21. AutoSize is off so the
    /// item keeps its set size instead of resizing to the control.
    /// </summary>
    public class ToolStripStakeControl : ToolStripControlHost
    {
        protected override Size DefaultSize {
            get { return new Size(100, 21); }
        }

        public ToolStripStakeControl(StakeControl stakeControl)
            : base(stakeControl)
        {
            AutoSize = false;
        }


        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
        }

       
    }

}
