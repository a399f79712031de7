/*
 * Draws up to three tool buttons for one selection and turns clicks on them into changes to that
 * selection's tool settings. DoLayout stores the selection and sizes the bar for its kind: height
 * for a ladder, width for a grid. It runs again through RefreshUI whenever the bet tools options
 * change. Painting and hit testing both walk ShownTools in the same order and place each setting
 * in the slot ButtonRectangle gives for its position, so what is drawn and what a click finds
 * always match. A right click builds a throwaway context menu of numbers, plus an entry that
 * applies the tool to every selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;

namespace FenleVio.Controls
{
    /// <summary>
    /// The selection's own bet tools (fill or kill, tick offset, stop loss) as three buttons, shown
    /// while the tools are set per selection (global tools off): stacked at the right of a grid
    /// row, side by side along the top of a ladder. A left click turns a tool on or off, a right
    /// click picks its number, for this selection or all of the market's.
    /// </summary>
    public class LadderToolBar : Control
    {
        public enum LadderToolBarTypeEnum
        {
            Ladder,
            Grid
        }

        private const int GridWidth = 38;
        private const int LadderHeight = 16;

        private static readonly SelectionToolsSettings.SelectionToolEnum[] Tools =
        {
            SelectionToolsSettings.SelectionToolEnum.FillOrKill,
            SelectionToolsSettings.SelectionToolEnum.TickOffset,
            SelectionToolsSettings.SelectionToolEnum.StopLoss
        };

        private readonly LadderToolBarTypeEnum ToolBarType;
        private Selection Selection;

        /// <summary>
        /// The width a grid row keeps for the buttons; none while the tools are global.
        /// </summary>
        public static int RequiredWidth => ShowTools ? GridWidth : 0;

        private static bool ShowTools => !ApplicationOptionsManager.BetToolsOptions.UseGlobalTools.Value;

        public LadderToolBar() : this(LadderToolBarTypeEnum.Ladder)
        {
        }

        public LadderToolBar(LadderToolBarTypeEnum toolBarType)
        {
            ToolBarType = toolBarType;
            DoubleBuffered = true;
            Font = new Font("Tahoma", 7F, FontStyle.Bold);
            Height = LadderHeight;
            // A static event, unsubscribed in Dispose so the options stop calling a disposed bar.
            BetToolsOptions.RefreshUI.EventHandlers += OnRefreshUI;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) BetToolsOptions.RefreshUI.EventHandlers -= OnRefreshUI;
            base.Dispose(disposing);
        }

        private void OnRefreshUI()
        {
            // Queued onto the control's own thread with BeginInvoke, which needs a window handle,
            // hence the check; the layout reuses the stored selection.
            if (IsHandleCreated && !IsDisposed) BeginInvoke((MethodInvoker)delegate { DoLayout(Selection); });
        }

        public void DoLayout(Selection selection)
        {
            Selection = selection;
            // Also hidden when there is no selection, since painting and the menu read Selection.
            Visible = ShowTools && selection != null;
            // A hidden ladder bar collapses to zero height, and the grid bar's width follows
            // RequiredWidth.
            if (ToolBarType == LadderToolBarTypeEnum.Ladder)
                Height = ShowTools ? LadderHeight : 0;
            else
                Width = RequiredWidth;
            Invalidate();
        }

        private IEnumerable<SelectionToolsSettings.SelectionToolSetting> ShownTools()
        {
            foreach (SelectionToolsSettings.SelectionToolEnum tool in Tools)
            {
                SelectionToolsSettings.SelectionToolSetting setting = Selection.SelectionToolsSettings.GetSelectionToolSetting(tool);
                // Inactive tools are skipped unless the option shows them, so later buttons move
                // up into the free slots; with tick offset off and hidden, stop loss takes the
                // second slot.
                if (setting.Active.Value || ApplicationOptionsManager.BetToolsOptions.ShowInactiveTools.Value) yield return setting;
            }
        }

        private Rectangle ButtonRectangle(int index)
        {
            if (ToolBarType == LadderToolBarTypeEnum.Ladder)
            {
                // Slots are always a third of the bar, whatever the number shown: a 90-pixel bar
                // gives 30-pixel slots. Each slot is one pixel smaller so that DrawRectangle's
                // outline, which is a pixel wider than the size, stays inside it.
                int width = Width / Tools.Length;
                return new Rectangle(index * width, 0, width - 1, Height - 1);
            }
            // Grid slots stack vertically, a third of the height each.
            int height = Height / Tools.Length;
            return new Rectangle(0, index * height, Width - 1, height - 1);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(Palette.Colour("Control Back Color"));
            if (Selection == null) return;
            int index = 0;
            foreach (SelectionToolsSettings.SelectionToolSetting setting in ShownTools())
            {
                Rectangle rectangle = ButtonRectangle(index++);
                using (Brush back = new SolidBrush(setting.Active.Value ? Color.LimeGreen : Color.Gainsboro))
                    e.Graphics.FillRectangle(back, rectangle);
                e.Graphics.DrawRectangle(Pens.DimGray, rectangle);
                e.Graphics.DrawString(setting.ToolText, Font, Brushes.Black, rectangle, MainInfoPanel.InfoControl.StringFormat_Center_Center);
            }
        }

        private SelectionToolsSettings.SelectionToolSetting ToolAt(Point location)
        {
            // With no selection there are no buttons, since ShownTools reads Selection.
            if (Selection == null) return null;
            int index = 0;
            foreach (SelectionToolsSettings.SelectionToolSetting setting in ShownTools())
            {
                if (ButtonRectangle(index++).Contains(location)) return setting;
            }
            return null;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            SelectionToolsSettings.SelectionToolSetting setting = ToolAt(e.Location);
            if (setting == null) return;
            if (e.Button == MouseButtons.Left)
            {
                // A left click toggles the tool for this selection only and repaints its colour.
                setting.Active.Toggle();
                Invalidate();
            }
            else if (e.Button == MouseButtons.Right)
            {
                ToolMenu(setting).Show(this, e.Location);
            }
        }

        /// <summary>
        /// The numbers offered for the tool, and the tool's state and number for every selection
        /// of the market.
        /// </summary>
        private ContextMenuStrip ToolMenu(SelectionToolsSettings.SelectionToolSetting setting)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            // Copied so that the menu's handlers keep the selection the menu was opened for, even
            // if DoLayout stores another.
            Selection selection = Selection;
            foreach (int number in selection.SelectionToolsSettings.GetDropList(setting.SelectionTool))
            {
                // Each item's click handler captures its own copy of the number.
                int value = number;
                ToolStripMenuItem item = new ToolStripMenuItem(value.ToString()) { Checked = setting.Number.Value == value };
                item.Click += delegate { setting.Number.Value = value; Invalidate(); };
                menu.Items.Add(item);
            }
            menu.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem all = new ToolStripMenuItem(TranslationManager.Translate("Staking and Tools", "Apply To All Selections"));
            all.Click += delegate
            {
                // Every selection of the market first takes this setting's number, then its on or
                // off state.
                selection.Market.SetSelectionToolNumber(setting);
                selection.Market.SetSelectionToolState(setting.SelectionTool, setting.Active.Value);
                Invalidate();
            };
            menu.Items.Add(all);
            // Disposal is queued through BeginInvoke for a later message rather than done inside
            // the menu's own Closed event.
            menu.Closed += delegate { BeginInvoke((MethodInvoker)menu.Dispose); };
            return menu;
        }
    }
}
