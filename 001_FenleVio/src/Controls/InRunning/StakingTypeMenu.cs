/*
 * Builds a context menu for choosing a staking type and binds every entry to the same EnhancedType
 * object handed to the constructor. The constructor fills the menu with two entries, but each
 * opening clears them and puts in four, so what the user sees comes from OnOpened. Each entry is
 * painted by hand as a coloured square holding a letter, both taken from StakeControl for that
 * type, followed by a translated label.
 */
namespace FenleVio.Controls.InRunning
{
    using FenleVio.CoreDataTypes;
    using FenleVio.Options;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class StakingTypeMenu : FenleVioContextMenuStrip<EnhancedType<StakingTypeEnum>>
    {
        public StakingTypeMenu(EnhancedType<StakingTypeEnum> StakingType)
            : base(StakingType)
        {
            ShowImageMargin = false;
            // These two items are cleared when the menu opens, so they only matter before the
            // first opening.
            this.Items.Add(new StakingTypeMenuItem(base.MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Stake)));
            this.Items.Add(new StakingTypeMenuItem(base.MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Liability)));
        }

        protected override void OnOpened(EventArgs e)
        {
            // AutoSize is switched on so PerformLayout sizes the new items, then switched off so
            // the fixed width of 150 is kept.
            this.AutoSize = true;
            this.Items.Clear();
            this.Items.Add(new StakingTypeMenuItem(base.MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Stake)));
            this.Items.Add(new StakingTypeMenuItem(base.MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Liability)));
            this.Items.Add(new StakingTypeMenuItem(base.MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Payout)));
            this.Items.Add(new StakingTypeMenuItem(base.MenuObject, new EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum>(StakingTypeEnum.Exposure)));
            this.PerformLayout();
            this.AutoSize = false;
            this.Width = 150;
            base.OnOpened(e);
        }

        public class StakingTypeMenuItem : EnhancedTypeSubMenu<StakingTypeEnum>.EnhancedTypeMenuItem<StakingTypeEnum>
        {
            public StakingTypeMenuItem(EnhancedType<StakingTypeEnum> Data, EnhancedTypeSubMenu<StakingTypeEnum>.MenuItem<StakingTypeEnum> menuItem)
                : base(Data, menuItem)
            {
                this.Padding = new Padding(0);
                this.BackColor = Color.White;
                this.AutoSize = false;
            }

            public override void SetMenu()
            {
                base.SetMenu();
                this.Enabled = true;
                // Sizing each row to one pixel less than its owning strip makes the rows fill the
                // fixed-width menu.
                this.Width = this.Parent.Width - 1;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // Clearing Text stops the base paint from drawing the label, because a translated
                // label is drawn below instead.
                this.Text = "";
                base.OnPaint(e);
                using (Brush brush = new SolidBrush(StakeControl.StakingTypeBackColorDark(base.MenuItem.Data)))
                {
                    // The swatch is a square whose side is the row height, starting 2 pixels in; a
                    // 20-pixel row gives a 20 by 19 box at x = 2.
                    e.Graphics.FillRectangle(brush, 2, 0, this.Height, this.Height - 1);
                }
                using (Brush brush2 = new SolidBrush(Color.White))
                {
                    e.Graphics.DrawString(StakeControl.StakingTypeLetter(base.MenuItem.Data), this.Font, brush2, new RectangleF(2, 0, this.Height, this.Height), MainInfoPanel.InfoControl.StringFormat_Center_Center);
                }
                using (Brush brush3 = new SolidBrush(Color.Black))
                {
                    // The label starts 5 pixels past the swatch. For a 20-pixel row it starts at x
                    // = 25 and is Width − 25 wide, and underscores in the type name become spaces
                    // before translation.
                    e.Graphics.DrawString(TranslationManager.Translate("Misc Controls", base.MenuItem.Text.Replace('_', ' ')), this.Font, brush3, new RectangleF(this.Height + 5, 0, this.Width - this.Height - 5, this.Height), MainInfoPanel.InfoControl.StringFormat_Left_Center);
                }
            }
        }
    }
}
