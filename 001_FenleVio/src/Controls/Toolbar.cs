using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;

namespace FenleVio.Controls
{
	/// <summary>
	/// A window's toolbar: one button for each top-level entry of the window's menu that is live,
	/// less those the toolbar options hide. Drawn by ToolbarRenderer with an optional bottom or side
	/// border line.
	/// </summary>
	public class Toolbar : ToolStrip
	{
		/// <summary>
		/// Asks every toolbar to rebuild, e.g. after a menu changed.
		/// </summary>
		public static readonly VoidEvent RefreshAllToolbars = new VoidEvent();

		public readonly TALLALOR_ToolStripBinderList ActiveItems = new TALLALOR_ToolStripBinderList();
		public ToolbarHolder ToolbarHolder;
		private FenleVioContextMenuStripBase menu;
		private bool drawBottomBorder;
		private bool drawSideBorder;
		/// <summary>
		/// While false the toolbar does not rebuild, so a window being set up does not rebuild
		/// repeatedly.
		/// </summary>
		public bool Active = true;

		public Toolbar(bool drawBottomBorder, bool drawSideBorder)
		{
			this.drawBottomBorder = drawBottomBorder;
			this.drawSideBorder = drawSideBorder;
			Renderer = new ToolbarRenderer();
			GripStyle = ToolStripGripStyle.Hidden;
			Dock = DockStyle.Fill;
			ImageList = IconManager.m_ImageList;
			CanOverflow = true;
			RefreshAllToolbars.EventHandlers += RefreshToolBar;
		}

		public bool DrawBottomBorder
		{
			get { return drawBottomBorder; }
			set { if (drawBottomBorder != value) { drawBottomBorder = value; Invalidate(); } }
		}

		public bool DrawSideBorder
		{
			get { return drawSideBorder; }
			set { if (drawSideBorder != value) { drawSideBorder = value; Invalidate(); } }
		}

		public FenleVioContextMenuStripBase Menu
		{
			get { return menu; }
			set
			{
				if (menu == value) return;
				menu = value;
				ActiveItems.Clear();
				RefreshToolBar();
			}
		}

		public void ClearToolBar()
		{
			Items.Clear();
			ActiveItems.Clear();
		}

		/// <summary>
		/// Binds each menu entry not yet bound, then shows the live ones the options do not hide.
		/// </summary>
		public void RefreshToolBar()
		{
			if (!Active || IsDisposed) return;
			if (InvokeRequired) { BeginInvoke(new VoidEvent.VoidDelegate(RefreshToolBar)); return; }
			try
			{
				SuspendLayout();
				Items.Clear();
				if (menu != null)
				{
					menu.SetMenu();
					foreach (ToolStripItem item in menu.Items)
					{
						FenleVioToolStripMenuItemBase menuItem = item as FenleVioToolStripMenuItemBase;
						if (menuItem != null && !ActiveItems.ContainsMenuItem(menuItem)) ActiveItems.Add(new TALLALOR_ToolStripBinder(menuItem));
					}
					foreach (TALLALOR_ToolStripBinder binder in ActiveItems)
					{
						binder.Hide = IsHidden(binder.ToolbarItem.MenuItem.Text);
						if (binder.IsLive && !binder.Hide && menu.Items.Contains(binder.ToolbarItem.MenuItem)) Items.Add((ToolStripItem)binder.ToolbarItem);
					}
				}
				ResumeLayout();
				if (ToolbarHolder != null) ToolbarHolder.DoLayout();
			}
			catch (Exception ex)
			{
				ErrorManager.LogException(this, "RefreshToolBar()", ex);
			}
		}

		private bool IsHidden(string text)
		{
			if (ToolbarHolder == null) return false;
			foreach (ToolbarHolder.ToolBarOptions.ToolBarItemOptions item in ToolbarHolder.Options.ItemOptions)
				if (item.Text == text) return item.Hide;
			return false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (Pen pen = new Pen(Palette.Colour("Header Dark Shade")))
			{
				if (drawBottomBorder) e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
				if (drawSideBorder)
				{
					e.Graphics.DrawLine(pen, 0, 0, 0, Height);
					e.Graphics.DrawLine(pen, Width - 1, 0, Width - 1, Height);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			RefreshAllToolbars.EventHandlers -= RefreshToolBar;
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The strip above a window's content that holds its toolbar; its height follows the toolbar
	/// settings (off, or one row).
	/// </summary>
	public class ToolbarHolder : Panel
	{
		public enum ToolbarSettingsEnum
		{
			Off,
			One_Row
		}

		public readonly ToolBarOptions Options;
		private Toolbar toolBar;

		public ToolbarHolder(ToolBarOptions options)
		{
			Options = options;
			DoubleBuffered = true;
			Dock = DockStyle.Top;
			Options.ToolbarSettings.OnChanged.EventHandlers += OnToolbarSettingsChanged;
			Options.ShowToolBar.OnChanged.EventHandlers += OnToolbarSettingsChanged;
			DoLayout();
		}

		public Toolbar ToolBar
		{
			get { return toolBar; }
			set
			{
				if (toolBar == value) return;
				if (toolBar != null && toolBar.Parent == this) Controls.Remove(toolBar);
				toolBar = value;
				if (toolBar != null)
				{
					if (toolBar.Parent != null) toolBar.Parent.Controls.Remove(toolBar);
					toolBar.ToolbarHolder = this;
					toolBar.Dock = DockStyle.Fill;
					Controls.Add(toolBar);
				}
				DoLayout();
			}
		}

		public void OnToolbarSettingsChanged()
		{
			DoLayout();
			if (toolBar != null) toolBar.RefreshToolBar();
			if (Parent != null) Parent.PerformLayout();
		}

		/// <summary>
		/// Shown only when the settings allow it and the toolbar has buttons.
		/// </summary>
		public void DoLayout()
		{
			bool show = !Options.SuppressToolBar && Options.ShowToolBar.Value && Options.ToolbarSettings.Value != ToolbarSettingsEnum.Off && toolBar != null && toolBar.Items.Count > 0;
			Height = show ? 25 : 0;
		}

		/// <summary>
		/// Gives the menu its toolbar entry (once) and makes the menu the toolbar's source.
		/// </summary>
		public static void UpdateToolbarMenu(ContextMenuStrip menu, Control control, ToolBarOptions options, Toolbar toolbar)
		{
			if (menu == null) return;
			bool found = false;
			foreach (ToolStripItem item in menu.Items) if (item is ToolbarMenu) found = true;
			if (!found && !options.SuppressToolBar) menu.Items.Add(new ToolbarMenu(options, control, toolbar));
			if (toolbar != null)
			{
				toolbar.Menu = menu as FenleVioContextMenuStripBase;
				toolbar.RefreshToolBar();
			}
		}

		public class ToolBarOptions
		{
			public List<ToolBarItemOptions> ItemOptions = new List<ToolBarItemOptions>();
			public EnhancedType<ToolbarSettingsEnum> ToolbarSettings = new EnhancedType<ToolbarSettingsEnum>(ToolbarSettingsEnum.One_Row);
			public BOOL ShowToolBar = new BOOL(true);
			/// <summary>
			/// Set by windows that never show a toolbar; not saved.
			/// </summary>
			[System.Xml.Serialization.XmlIgnore]
			public bool SuppressToolBar = false;

			public void SetObject(ToolBarOptions source)
			{
				ItemOptions.Clear();
				ItemOptions.AddRange(source.ItemOptions);
				ToolbarSettings.Value = source.ToolbarSettings.Value;
				ShowToolBar.Value = source.ShowToolBar.Value;
			}

			public class ToolBarItemOptions
			{
				public string Text = "";
				public string ImageKey = "";
				public bool Hide = false;
			}
		}

		/// <summary>
		/// The window menu's "Toolbar" entry: show or hide it, and edit which buttons it shows.
		/// </summary>
		public class ToolbarMenu : FenleVioToolStripMenuItem<ToolBarOptions>
		{
			public ToolbarMenu(ToolBarOptions options, Control control, Toolbar toolbar) : base(options, TranslationManager.Translate("Misc Controls", "Toolbar"), control)
			{
				ImageKey = "155";
				DropDownItems.Add(new ToolBarEnabledMenu(options.ShowToolBar));
				DropDownItems.Add(new ToolBarEditMenu(options, toolbar));
			}

			public class ToolBarEnabledMenu : EnhancedTypeBoolMenuItem
			{
				public ToolBarEnabledMenu(BOOL showToolBar) : base(showToolBar, TranslationManager.Translate("Misc Controls", "Show Toolbar")) { }
			}

			public class ToolBarEditMenu : FenleVioToolStripMenuItem<ToolBarOptions>
			{
				private readonly Toolbar toolbar;

				public ToolBarEditMenu(ToolBarOptions options, Toolbar toolbar) : base(options, TranslationManager.Translate("Misc Controls", "Edit Toolbar"))
				{
					this.toolbar = toolbar;
				}

				protected override void OnClick(EventArgs e)
				{
					base.OnClick(e);
					if (toolbar != null) new ToolBarEditorForm(toolbar, MenuObject).Show();
				}
			}
		}
	}
}
