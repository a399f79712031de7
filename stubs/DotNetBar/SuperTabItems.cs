// Stands in for the DevComponents.DotNetBar tab control's items, enums, event args and colour tables:
// a small working replacement on WinForms, written from this repository's callers (LadderTabs,
// GridTabs, Palette, LadderOptions). Called members only.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Tab strip look. Saved by name in the ladder options.</summary>
    public enum eSuperTabStyle { VisualStudio2008Document, VisualStudio2008Dock }

    /// <summary>Tab colour scheme. Saved by name in the ladder options.</summary>
    public enum eTabItemColor { Blue, Silver, Yellow, Green, Red, Purple, Orange, BlueMist, PurpleMist, Metro }

    public class BaseItem
    {
        public string Name { get; set; }
    }

    /// <summary>The tabs of a control (or the control box's items); tells its owner of adds and removes.</summary>
    public class SubItemsCollection : CollectionBase
    {
        internal Action<BaseItem> Added;
        internal Action<BaseItem, int> Removed;

        public BaseItem this[int index] => (BaseItem)List[index];
        public void AddRange(BaseItem[] items) { foreach (BaseItem item in items) List.Add(item); }
        public void Remove(BaseItem item) { if (List.Contains(item)) List.Remove(item); }
        internal int IndexOf(BaseItem item) => InnerList.IndexOf(item);
        internal void Move(BaseItem item, int index) { InnerList.Remove(item); InnerList.Insert(index, item); }

        protected override void OnInsertComplete(int index, object value) => Added?.Invoke((BaseItem)value);
        protected override void OnRemoveComplete(int index, object value) => Removed?.Invoke((BaseItem)value, index);
    }

    /// <summary>The menu and close boxes at the strip's end; the callers only name them.</summary>
    public class SuperTabControlBox : BaseItem
    {
        public BaseItem CloseBox { get; } = new BaseItem();
        public BaseItem MenuBox { get; } = new BaseItem();
        public SubItemsCollection SubItems { get; } = new SubItemsCollection();
    }

    public class SuperTabItem : BaseItem
    {
        internal SuperTabControl Owner;
        string text;
        Icon icon;
        eTabItemColor color;

        public Control AttachedControl { get; set; }
        public bool GlobalItem { get; set; }
        /// <summary>When true, MouseUp is raised for mouse releases that began on this tab.</summary>
        public bool MouseUpNotification { get; set; }
        public event MouseEventHandler MouseUp;

        public string Text { get => text; set { text = value; Owner?.TabStrip.Invalidate(); } }
        public Icon Icon { get => icon; set { icon = value; Owner?.TabStrip.Invalidate(); } }
        public eTabItemColor PredefinedColor { get => color; set { color = value; Owner?.TabStrip.Invalidate(); } }

        internal void RaiseMouseUp(MouseEventArgs e) { if (MouseUpNotification) MouseUp?.Invoke(this, e); }
    }

    public class SuperTabControlPanel : Panel
    {
        public SuperTabItem TabItem { get; set; }
    }

    public class SuperTabStripTabItemCloseEventArgs : CancelEventArgs
    {
        public SuperTabStripTabItemCloseEventArgs(BaseItem tab) { Tab = tab; }
        public BaseItem Tab { get; }
    }

    public class SuperTabStripSelectedTabChangedEventArgs : EventArgs { }
    public class SuperTabStripTabMovingEventArgs : EventArgs { }
    public class SuperTabStripTabMovedEventArgs : EventArgs { }
}

namespace DevComponents.DotNetBar.Rendering
{
    /// <summary>Strip background: one colour fills it, several make a top-to-bottom gradient.</summary>
    public class SuperTabLinearGradientColorTable
    {
        public Color[] Colors { get; set; } = new Color[0];
    }

    public class SuperTabColorTable
    {
        public SuperTabLinearGradientColorTable Background { get; set; } = new SuperTabLinearGradientColorTable();
    }
}
