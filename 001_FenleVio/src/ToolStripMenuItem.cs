/*
 * Base classes for context menus and their items: they refresh item state each time a menu opens
 * and let the MenuSafety flag hold a menu open. The strip follows the flag only while it is open,
 * records its open and close times, and calls SetMenu on each FenleVioMenu item.
 */
using System;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;

namespace FenleVio
{
	public abstract class FenleVioContextMenuStripBase : ContextMenuStrip
	{
		public void SetMenu()
		{
			foreach (ToolStripItem item in Items)
				if (item is FenleVioMenu)
					(item as FenleVioMenu).SetMenu();
		}
	}

	public abstract class FenleVioContextMenuStrip<T> : FenleVioContextMenuStripBase
	{
		protected T MenuObject;

		protected FenleVioContextMenuStrip(T obj)
		{
			MenuObject = obj;
		}

		public bool PersistAfterSelection;

		private void OnIgnoreAppFocusChange()
		{
			// While the flag is set, the menu stays open even when focus leaves it.
			AutoClose = !MenuSafety.IgnoreAppFocusChange.Value;
		}

		protected override void OnOpened(EventArgs e)
		{
			// Added on open and removed in OnClosed, so only open menus follow the flag, and a
			// closed menu is not kept referenced by the static event.
			MenuSafety.IgnoreAppFocusChange.OnChanged.EventHandlers += OnIgnoreAppFocusChange;
			
			MenuSafety.LastMenuOpened = DateTime.Now;

			// Reset on every open, because an earlier flag change may have left it false.
			AutoClose = true;
			SetMenu();
		}

		protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
		{
			base.OnClosing(e);
			MenuSafety.LastMenuClosed = DateTime.Now;
		}

		protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
		{
			MenuSafety.IgnoreAppFocusChange.OnChanged.EventHandlers -= OnIgnoreAppFocusChange;
			
			base.OnClosed(e);
		}


		protected override void Dispose(bool disposing)
		{
			ImageList = null;
			base.Dispose(disposing);
		}
	}

	public abstract class FenleVioToolStripMenuItemBase : ToolStripMenuItem
	{
		public abstract void SetMenu();
		private string imageKey = "";
		public string ImageKey
		{
			get { return imageKey; }
			set { base.ImageKey = imageKey = value; }
		}

		private bool visible = true;
		/// <summary>
		/// Reports the value last assigned through Visible, whereas base.Visible reads false
		/// whenever the item is not on screen, such as while its menu is closed.
		/// </summary>
		public bool IsVisible { get { return visible; } }
		public new bool Visible
		{
			get { return base.Visible; }
			set { visible = base.Visible = value; }
		}

		/// <summary>
		/// Lets outside code run the item's click handling, since OnClick is protected.
		/// </summary>
		public void ClickMe(EventArgs e)
		{
			OnClick(e);
		}	
	}
}
