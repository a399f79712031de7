/*
 * Generic base for menu items bound to a value and an optional control, held together in one
 * MenuData. SetMenu copies the control's visibility and enabled state, refreshes every child that
 * implements FenleVioMenu, and loads the icon for ImageKey. A click refreshes the control, raises
 * RightClicked when the last mouse-down used the right button, and refreshes all toolbars except
 * for ToolBarEnabledMenu items. Separators hide whenever their control does.
 */
using System;
using System.Windows.Forms;

namespace FenleVio.CoreDataTypes
{
    public abstract class FenleVioToolStripMenuItem<T> : FenleVioToolStripMenuItemBase,FenleVioMenu 
    {
		/// <summary>
		/// Static, so one event is shared by every item of the same T; handlers receive the clicked
		/// item's MenuData.
		/// </summary>
		public static readonly VoidEventWithParam<MenuData> RightClicked = new VoidEventWithParam<MenuData>();
        public class MenuData
        {
            public T Data;
            public Control Control;

            public MenuData(T obj, Control ctrl)
            {
                Data = obj;
                Control = ctrl;
            }
        }
		protected MenuData menuData;
        /// <summary>
        /// The setter replaces the object stored in menuData, so the item then holds the new value.
        /// </summary>
        protected T MenuObject { get => menuData.Data; set => menuData.Data = value; }
        protected Control MenuControl { get => menuData.Control; }
        public T Menu_Data { get => MenuObject; }

        /// <summary>
        /// Set in OnMouseDown and reset to Left by SetMenu, so only a right press since the last
        /// refresh raises RightClicked.
        /// </summary>
        public MouseButtons LastMouseButton;

		protected FenleVioToolStripMenuItem(T obj, string text, Control ctrl)
        {
            menuData = new MenuData(obj, ctrl);
            this.Text = text;
        }

		protected FenleVioToolStripMenuItem(T obj, string text)
			: this(obj, text, null)
		{

		}

		public override void SetMenu()
        {
            LastMouseButton = MouseButtons.Left;
            if (MenuControl != null)
            {
                Visible = MenuControl.Visible;
                this.Enabled = MenuControl.Enabled;
            }
            foreach (var o in DropDownItems)
            {
                if (o is FenleVioMenu) (o as FenleVioMenu).SetMenu();
            }
           
		    // The image is changed only when the key exists in the shared image list; otherwise
		    // the current Image stays.
		    if (IconManager.m_ImageList.Images.Keys.Contains(ImageKey))
                this.Image = IconManager.m_ImageList.Images[ImageKey];
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            LastMouseButton = e.Button;
            base.OnMouseDown(e);
        }
        protected override void OnClick(EventArgs e)
        {
            if (MenuControl != null)
                MenuControl.Refresh();
            base.OnClick(e);
			// Raised after base.OnClick, so ordinary Click handlers run first.
			if (LastMouseButton == MouseButtons.Right)
				RightClicked.TriggerEvent(menuData);
			if (!(this is Controls.ToolbarHolder.ToolbarMenu.ToolBarEnabledMenu))
				Controls.Toolbar.RefreshAllToolbars.TriggerEvent();
        }
        protected override void Dispose(bool disposing)
        {
            // Detaches the drop-down's image list before disposal.
            this.DropDown.ImageList = null;

            base.Dispose(disposing);
        }


    }
    public abstract class FenleVioToolStripSeparator<T> : ToolStripSeparator,FenleVioMenu
    {
        protected T MenuObject;
        public abstract void SetMenu();
        protected FenleVioToolStripSeparator(T obj)
        {
            MenuObject = obj;
        }
     
    }
    public class ControlToolStripSeparator : FenleVioToolStripSeparator<Control>
    {
        public ControlToolStripSeparator(Control ctrl) : base(ctrl)
        {

        }

        /// <summary>
        /// The separator is visible only while its control is.
        /// </summary>
        public override void SetMenu()
        {
            Visible = MenuObject.Visible;
        }
    }
    public class MainMenuToolStripSeparator : FenleVioToolStripSeparator<Control>
    {
        public MainMenuToolStripSeparator(Control ctrl) : base(ctrl)
        {

        }
        public override void SetMenu()
        {
            Visible = MenuObject.Visible;
		}
    }
	
}
