/*
 * Paints tool strips and their plain and drop-down buttons with vertical gradients taken from
 * palette colours. Pressed or checked buttons switch to fixed orange tones, and hovered buttons to
 * lighter ones. A separate editor window lists a toolbar's items. It first makes sure the edited
 * toolbar is shown, then adds option entries for active items that have none, then builds one row
 * per entry. Each row's checkbox writes the entry's Hide flag and asks the toolbar to refresh.
 */
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Options;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class ToolbarRenderer : ToolStripProfessionalRenderer
    {
        public ToolbarRenderer() : base()
        {
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            using (Brush brush = new SolidBrush(Color.Black))
            {
                e.Graphics.FillRectangle(brush, new Rectangle(0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1));
            }
            // The gradient spans the whole strip, running from Toolbar Top at the upper edge to
            // Toolbar Bottom at the lower edge.
            Rectangle rect = new Rectangle(Point.Empty, e.ToolStrip.Size);
            Color colorBottom = Palette.Colour("Toolbar Bottom");
            Color colorTop = Palette.Colour("Toolbar Top");
            using (Brush brush = new LinearGradientBrush(rect, colorTop, colorBottom, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle rect = new Rectangle(Point.Empty, e.Item.Size);
            Color colorBottom = Palette.Colour("Toolbar Bottom");
            Color colorTop = Palette.Colour("Toolbar Top");
            ToolStripButton ckbButton = e.Item as ToolStripButton;
            // Pressed or checked is tested first, so a checked button under the mouse keeps the
            // orange gradient instead of the hover one.
            if (ckbButton.Pressed || ckbButton.Checked)
            {
                colorTop = Color.FromArgb(254, 128, 62);
                colorBottom = Color.FromArgb(255, 223, 154);
            }
            else if (ckbButton.Selected)
            {
                colorTop = Color.FromArgb(255, 255, 222);
                colorBottom = Color.FromArgb(255, 203, 136);
                // Hovering a button selects its owning form. A strip that is not on a form skips
                // this step.
                if (e.ToolStrip != null && e.ToolStrip.FindForm() != null)
                {
                    e.ToolStrip.FindForm().Select();
                }
            }
            using (Brush brush = new LinearGradientBrush(rect, colorTop, colorBottom, LinearGradientMode.Vertical))
            {
                graphics.FillRectangle(brush, rect);
            }
            // A one-pixel dark line down the right edge separates neighbouring buttons; for a
            // button 24 pixels wide it is drawn at x = 23.
            graphics.DrawLine(SystemPens.ControlDarkDark, rect.Width - 1, rect.Y, rect.Width - 1, rect.Height);
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // The base background is drawn first and is then fully painted over by the gradient
            // below.
            base.OnRenderDropDownButtonBackground(e);
            Graphics graphics = e.Graphics;
            Rectangle rect = new Rectangle(Point.Empty, e.Item.Size);
            Color colorBottom = Palette.Colour("Toolbar Bottom");
            Color colorTop = Palette.Colour("Toolbar Top");
            ToolStripDropDownButton DropDownButton = e.Item as ToolStripDropDownButton;
            // Only pressed and hover states are checked here, because a drop-down button has no
            // checked state in this method.
            if (DropDownButton.Pressed)
            {
                colorTop = Color.FromArgb(254, 128, 62);
                colorBottom = Color.FromArgb(255, 223, 154);
            }
            else if (DropDownButton.Selected)
            {
                colorTop = Color.FromArgb(255, 255, 222);
                colorBottom = Color.FromArgb(255, 203, 136);
                if (e.ToolStrip != null && e.ToolStrip.FindForm() != null)
                {
                    e.ToolStrip.FindForm().Select();
                }
            }
            using (Brush brush = new LinearGradientBrush(rect, colorTop, colorBottom, LinearGradientMode.Vertical))
            {
                graphics.FillRectangle(brush, rect);
            }
            graphics.DrawLine(SystemPens.ControlDarkDark, rect.Width - 1, rect.Y, rect.Width - 1, rect.Height);
        }
    }

    class ToolBarEditorForm : FloatingForm
    {

        readonly Toolbar ToolBarToEdit;
        readonly ToolbarHolder.ToolBarOptions ToolBarOptions;

        public ToolBarEditorForm(Toolbar toolbar, ToolbarHolder.ToolBarOptions toolBarOptions) : base(new FloatingControlOptions(), new ToolBarEditorControl(), false)
        {
            ToolBarOptions = toolBarOptions;
            ToolBarToEdit = toolbar;
            // Turns off the toolbar on the editor window itself, not on the toolbar being edited.
            DisplayOptions.ToolBarOptions.SuppressToolBar = true;
            this.Text = "ToolBar Editor";

            // If the edited toolbar is switched off or hidden, it is forced visible in one-row
            // mode, and its holder is told so it can apply the new settings.
            if (ToolBarToEdit.ToolbarHolder.Options.ToolbarSettings.Value == ToolbarHolder.ToolbarSettingsEnum.Off || !ToolBarToEdit.ToolbarHolder.Options.ShowToolBar.Value)
            {
                ToolBarOptions.ShowToolBar.Value = true;
                ToolBarToEdit.ToolbarHolder.Options.ToolbarSettings.Value = ToolbarHolder.ToolbarSettingsEnum.One_Row;
                ToolBarToEdit.ToolbarHolder.Options.ShowToolBar.Value = true;
                ToolBarToEdit.ToolbarHolder.OnToolbarSettingsChanged();
            }

            // Entries are matched to active items by menu text only. Two active items with the
            // same text share one entry, and existing entries that match no active item are kept.
            foreach (TALLALOR_ToolStripBinder item in toolbar.ActiveItems)
            {
                bool itemFound = false;
                foreach (ToolbarHolder.ToolBarOptions.ToolBarItemOptions itemOptions in toolBarOptions.ItemOptions)
                {
                    // The loop does not stop at a match, but the flag can only go from false to
                    // true, so the result is the same.
                    if (itemOptions.Text == item.ToolbarItem.MenuItem.Text)
                    {
                        itemFound = true;
                    }
                }
                if (itemFound == false)
                {
                    //AddItem
                    ToolbarHolder.ToolBarOptions.ToolBarItemOptions toolBarItemOptions = new ToolbarHolder.ToolBarOptions.ToolBarItemOptions();

                    toolBarItemOptions.ImageKey = item.ToolbarItem.MenuItem.ImageKey;
                    toolBarItemOptions.Text = item.ToolbarItem.MenuItem.Text;

                    toolBarOptions.ItemOptions.Add(toolBarItemOptions);
                }
            }
            // Rows are built for all entries, including entries whose items are not currently
            // active.
            foreach (ToolbarHolder.ToolBarOptions.ToolBarItemOptions item in toolBarOptions.ItemOptions)
            {
                //Create Item Editor
                this.bm.Controls.Add(new ToolBarEditorItem(item, toolbar));
            }

            // Each row is 20 pixels high, so 6 entries give bm a height of 120.
            int height = 0;
            foreach (ToolBarEditorItem control in this.bm.Controls)
            {
                height += control.Height;
            }

            bm.Height = height;
        }
    }

    /// <summary>
    /// Fixed 300 by 200 black panel used as the editor window's content.
    /// </summary>
    class ToolBarEditorControl : Panel
    {
        public ToolBarEditorControl() : base()
        {
            Height = 200;
            Width = 300;
            BackColor = Color.Black;
        }
    }

    /// <summary>
    /// One editor row: an icon drawn in the left padding, then a checkbox and a label showing the
    /// item's text.
    /// </summary>
    class ToolBarEditorItem : Panel
    {
        readonly ToolbarHolder.ToolBarOptions.ToolBarItemOptions ToolBarItemOptions;
        readonly Toolbar Toolbar;

        readonly CheckBox checkbox;
        public ToolBarEditorItem(ToolbarHolder.ToolBarOptions.ToolBarItemOptions toolBarItemOptions, Toolbar toolbar)
        {
            Toolbar = toolbar;

            ToolBarItemOptions = toolBarItemOptions;
            Height = 20;
            BackColor = Palette.Colour("Control Back Color");
            Dock = DockStyle.Bottom;
            Text = toolBarItemOptions.Text;
            // The 22-pixel left padding leaves room for the icon that OnPaint draws at (2, 2).
            Padding = new Padding(22, 2, 0, 0);
            Label menuItem = new Label();
            menuItem.AutoSize = false;
            menuItem.Width = 260;
            menuItem.Text = toolBarItemOptions.Text;
            menuItem.TextAlign =  ContentAlignment.MiddleLeft;
            menuItem.Dock = DockStyle.Left;
            Controls.Add(menuItem);
            checkbox = new CheckBox();
            checkbox.Width = 16;
            checkbox.Dock = DockStyle.Left;
            Controls.Add(checkbox);
            // Checked means shown. The first value is set before the handler is attached, so
            // building a row does not refresh the toolbar.
            checkbox.Checked = !toolBarItemOptions.Hide;
            checkbox.CheckedChanged += new System.EventHandler(checkbox_CheckedChanged);
        }

        private void checkbox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Writes straight into the options entry this row shares with the toolbar options,
            // then rebuilds the toolbar so the change shows at once.
            ToolBarItemOptions.Hide = !checkbox.Checked;
            Toolbar.RefreshToolBar();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Empty or null keys draw nothing. Any other key must be a numeric string in Int16
            // range; a key of "42" draws icon 42.
            if (ToolBarItemOptions.ImageKey != "" && ToolBarItemOptions.ImageKey != null)
                e.Graphics.DrawIcon(IconManager.GetIcon(Convert.ToInt16(ToolBarItemOptions.ImageKey)), 2, 2);
        }

    }
}
