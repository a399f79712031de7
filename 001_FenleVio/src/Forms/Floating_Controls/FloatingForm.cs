/*
 * Hosts one control in a popup window and sizes the window to fit it. The window stacks a painted
 * header, an optional race timer strip and a toolbar above a scrolling panel. The protected
 * constructor moves the given control into ControlContainer, wires the header buttons and the
 * FloatingControlOptions events, then calls OnDisplayOptionsChange, which runs DoLayout. DoLayout
 * sizes the panel through FloatingFormPanel.DoLayout, then sets the form's minimum, maximum and
 * actual size and pulls the window back onto the screens. Moves and user resizes write the
 * location and height back into the options, and static events let every open form hide, restore
 * or save its options together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.Options;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;

namespace FenleVio.Forms.Floating_Controls
{
	/// <summary>
	/// The parameterless constructor alone leaves DisplayOptions, ToolbarHolder and bm unset, so
	/// DoLayout and most handlers depend on the three-argument constructor having run.
	/// </summary>
	public class FloatingForm : Form
	{
		/// <summary>
		/// Toggles DisplayOptions.ShowInTaskbar; OnControlContextMenuChanged adds it to the form's
		/// menu for every form except frmMain.
		/// </summary>
		private readonly EnhancedTypeBoolMenuItem ShowInTaskbarMenu;
		/// <summary>
		/// Appended to the control's menu ahead of ShowInTaskbarMenu, guarded by Contains so
		/// repeated menu changes never add it twice.
		/// </summary>
		public readonly MainMenuToolStripSeparator ControlSeparator;
		public readonly FloatingControlOptions DisplayOptions;
		protected FloatingFormHeader header;
		public FloatingFormHeader Header { get { return header; } }
		public readonly ToolbarHolder ToolbarHolder;
		public readonly Toolbar Toolbar;
		//the FloatingFormPanel holds the one control of this FloatingForm
		public FloatingFormPanel ControlContainer;
		/// <summary>
		/// The control passed to the protected constructor; it must stay a child of
		/// ControlContainer, and OnVisibleChanged takes it back if another parent has taken it.
		/// </summary>
		protected Control bm;
		/// <summary>
		/// While visible, its height pushes the toolbar offset and the panel down, through
		/// RaceTimerHeight.
		/// </summary>
		private FloatingFormRaceTimer floatingFormRaceTimer;
		public FloatingFormRaceTimer FloatingFormRaceTimer { get { return floatingFormRaceTimer; } }
		/// <summary>
		/// When true, OnCloseRequest hides the form and sets HideMe instead of closing it.
		/// </summary>
		protected bool JustHideOnClose;
		/// <summary>
		/// False until the form is shown and again after it is hidden; while false, DoLayout sizes
		/// the form to the header strip, as for a rolled-up form.
		/// </summary>
		protected bool StartUpComplete;
		/// <summary>
		/// True only between OnResizeBegin and OnResizeEnd, so only a user drag saves the height to
		/// FloatingMaxHeight, not the Height set by DoLayout.
		/// </summary>
		public bool IsResizing;
		/// <summary>
		/// Reentrancy guard for ctrl_SizeChanged, because DoLayout resizes the control and raises
		/// its SizeChanged again.
		/// </summary>
		public bool SizeChanging;
		/// <summary>
		/// Shared by all forms: true hides each visible form except frmMain, false restores the
		/// ones it hid.
		/// </summary>
		public static readonly VoidEventWithParam<bool> MinRestoreAll = new();
		/// <summary>
		/// When true the panel stretches the control to the form's size; when false the form's
		/// width is locked to the control's width.
		/// </summary>
		public readonly bool AdjustWidth;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// SetObject copies into the existing BOOL and EnhancedType instances instead of replacing
		/// them, so handlers attached to their OnChanged events stay attached.
		/// </summary>
		public class FloatingControlOptions : ObjectOptions<FloatingControlOptions>
		{
			public BOOL
				HideMe = new BOOL(false),
				Docked = new BOOL(false),
				TopMost = new BOOL(false),
				ShowInTaskbar = new BOOL(false),
				RolledUp = new BOOL(false);
			public EnhancedType<int> BorderSize = new(2);
			public Point FloatingLocation = new(300, 0);
			/// <summary>
			/// Upper bound on the form's height; OnResize replaces it with the height the user
			/// drags to.
			/// </summary>
			public int FloatingMaxHeight = 720;
			public ToolbarHolder.ToolBarOptions ToolBarOptions = new();
			public FloatingControlOptions() { }

			protected override FloatingControlOptions NewObjectOptions()
			{
				return new FloatingControlOptions();
			}

			protected override void SetObject(object obj)
			{
				FloatingControlOptions opt = obj as FloatingControlOptions;
				HideMe.Value = opt.HideMe.Value;
				Docked.Value = opt.Docked.Value;
				TopMost.Value = opt.TopMost.Value;
				ShowInTaskbar.Value = opt.ShowInTaskbar.Value;
				RolledUp.Value = opt.RolledUp.Value;
				BorderSize.Value = opt.BorderSize.Value;
				FloatingLocation = opt.FloatingLocation;
				FloatingMaxHeight = opt.FloatingMaxHeight;
				ToolBarOptions.SetObject(opt.ToolBarOptions);
			}
		}

		/// <summary>
		/// Builds the toolbar and designer controls and subscribes to the shared events; the race
		/// timer is added here, so it lies above the designer controls.
		/// </summary>
		public FloatingForm()
		{
			Toolbar = new Toolbar(true, false);
			DoubleBuffered = true;
			InitializeComponent();
			// Where the screen font is wider than the designer's (Mono: 7x14 against 6x13), the form's
			// scaling widens its client area past the header, and the header's anchors keep that gap as
			// its right margin: the header falls short of the window and its buttons cover the caption.
			header.Width = ClientSize.Width;
			ControlContainer.MyForm = this;
			AutoScroll = false;
			ControlContainer.AutoScroll = UseAutoScroll;

			// These events are static or global and would keep the form reachable, so Dispose
			// removes each handler added here.
			Palette.PaletteChanged.EventHandlers += Refresh;
			MinRestoreAll.EventHandlers += OnMinRestoreAll;

			floatingFormRaceTimer = new FloatingFormRaceTimer();
			floatingFormRaceTimer.AutoSize = true;
			floatingFormRaceTimer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			Controls.Add(floatingFormRaceTimer);
			// Showing or hiding the race timer changes RaceTimerHeight, which enters every offset
			// and height in the layout.
			floatingFormRaceTimer.InPlay.OnChanged.EventHandlers += DoLayoutRaceTimer;

			SaveCoreOptions.EventHandlers += OnSaveCoreOptions;
		}

		bool VisiblePreMinimize;
		/// <summary>
		/// On minimise, a visible form records that it was visible; non-main forms are set to
		/// Normal state and hidden. On restore, non-main forms take back the recorded visibility
		/// and the flag is cleared, so a form already hidden before the minimise stays hidden.
		/// </summary>
		void OnMinRestoreAll(bool min)
		{
			if (min && Visible)
			{
				VisiblePreMinimize = true;
				if (!(this is frmMain))
				{
					// Resetting the state before hiding means the later Visible = true brings the
					// form back at Normal size.
					if (WindowState != FormWindowState.Normal)
					{
						WindowState = FormWindowState.Normal;
					}
					Visible = false;
				}
			}

			if (!min)
			{
				if (!(this is frmMain))
				{
					Visible = VisiblePreMinimize;
				}
				VisiblePreMinimize = false;
			}
		}

		/// <summary>
		/// Height left for the panel under the height cap. Example: cap 720, header 23, hidden
		/// timer 0, border 2, toolbar 25 gives 670.
		/// </summary>
		private int MaxPanelHeight
		{
			get { return DisplayOptions.FloatingMaxHeight - Header.Height - RaceTimerHeight - DisplayOptions.BorderSize.Value - ToolbarHolder.Height; }
		}

		/// <summary>
		/// Height the form needs to show all of bm without scrolling; DoLayout caps it at
		/// FloatingMaxHeight.
		/// </summary>
		public int IdealHeight
		{
			get { return bm.Height + Header.Height + RaceTimerHeight + DisplayOptions.BorderSize.Value + ToolbarHolder.Height; }
		}

		/// <summary>
		/// Zero while the timer is hidden, so no space is reserved for it.
		/// </summary>
		protected int RaceTimerHeight
		{
			get
			{
				if (!FloatingFormRaceTimer.Visible) return 0;
				return FloatingFormRaceTimer.Height;
			}
		}

		protected FloatingForm(FloatingControlOptions displayOptions, Control ctrl, bool adjustWidth) : this()
		{
			bm = ctrl;
			bm.Resize += MyControl_Resize;
			AdjustWidth = adjustWidth;
			// Removes bm from any previous parent first, so it is never a child of two containers.
			if (bm.Parent != ControlContainer && bm.Parent != null)
			{
				bm.Parent.Controls.Remove(bm);
			}
			ControlContainer.Controls.Add(bm);
			ctrl.SizeChanged += ctrl_SizeChanged;
			// Manual start position makes Windows keep the Location read from the saved options.
			StartPosition = FormStartPosition.Manual;
			DisplayOptions = displayOptions;
			// These four options affect size, border, z-order or taskbar presence, so any change
			// reruns OnDisplayOptionsChange.
			DisplayOptions.RolledUp.OnChanged.EventHandlers += OnDisplayOptionsChange;
			DisplayOptions.ShowInTaskbar.OnChanged.EventHandlers += OnDisplayOptionsChange;
			DisplayOptions.TopMost.OnChanged.EventHandlers += OnDisplayOptionsChange;
			DisplayOptions.BorderSize.OnChanged.EventHandlers += OnDisplayOptionsChange;
			Location = DisplayOptions.FloatingLocation;
			Header.DisplayOptions = displayOptions;
			Header.CloseLabel.Click += CloseLabel_Click;
			Header.MinimizeLabel.Click += MinimizeLabel_Click;
			Header.Click += HeaderClick;
			// Both help events are static and reach every form, so the handlers compare the header
			// or control with this form's own before acting.
			SubControlHeader.OpenHelpFile.EventHandlers += OnHelpClicked;
			FloatingFormHeader.OpenHelpFile.EventHandlers += OnHelpClicked;

			ShowInTaskbarMenu = new EnhancedTypeBoolMenuItem(this, TranslationManager.Translate("Form Action", "Show In Taskbar"),
				DisplayOptions.ShowInTaskbar, "188", "189");
			ControlSeparator = new MainMenuToolStripSeparator(this);
			//
			//toolbar
			//
			ToolbarHolder = new ToolbarHolder(DisplayOptions.ToolBarOptions);
			ToolbarHolder.ToolBar = Toolbar;
			Controls.Add(ToolbarHolder);
			// The toolbar sits just under the header and the panel under the toolbar; DoLayout
			// later adds the race timer height and the border.
			ToolbarHolder.Top = header.Height;
			ControlContainer.Location = new Point(0, Header.Height + ToolbarHolder.Height);
			//end toolbar

			OnDisplayOptionsChange();
			// Keeps the toolbar's menu in step with whatever menu the header is given.
			header.ContextMenuStripChanged += header_ContextMenuStripChanged;
		}

		private void header_ContextMenuStripChanged(object sender, EventArgs e)
		{
			if (ToolbarHolder.ToolBar != null)
			{
				// The as cast gives a null Menu when the header's strip is not a
				// FenleVioContextMenuStripBase.
				ToolbarHolder.ToolBar.Menu = Header.ContextMenuStrip as FenleVioContextMenuStripBase;
			}
		}

		private void MyControl_Resize(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Unhooks the static handlers and saves the options, whether Dispose is called directly or
		/// from the finaliser; the designer container is disposed only on the disposing path.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Palette.PaletteChanged.EventHandlers -= Refresh;
			MinRestoreAll.EventHandlers -= OnMinRestoreAll;
			SaveCoreOptions.EventHandlers -= OnSaveCoreOptions;
			SubControlHeader.OpenHelpFile.EventHandlers -= OnHelpClicked;
			FloatingFormHeader.OpenHelpFile.EventHandlers -= OnHelpClicked;
			DisplayOptions.SaveCoreOptions();
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Virtual hook so subclasses can react to the race timer toggling differently from a plain
		/// relayout.
		/// </summary>
		public virtual void DoLayoutRaceTimer()
		{
			DoLayout();
		}

		public virtual void DoLayout()
		{
			// Docked forms are left untouched.
			if (DisplayOptions.Docked == true) return;
			if (!(bm is BetsControl) && !(this is frmMain) && !(bm is NavigatorControl) && !(bm is Ladders))
			{
				bm.Refresh();
			}
			// Scrolling is off while sizes change and is restored at the end, so scrollbars
			// appearing midway do not shrink the client area being measured.
			ControlContainer.AutoScroll = false;
			ControlContainer.DoLayout();
			if (DisplayOptions.RolledUp == true || !StartUpComplete)
			{
				// Locks min and max to the header strip. Example: AdjustWidth false, RolledUpWidth
				// 200, border 2 gives 204 wide by the header height, so the strip cannot be
				// resized.
				MinimumSize = new Size(AdjustWidth ? Width : Header.RolledUpWidth + DisplayOptions.BorderSize.Value*2, Header.Height);
				MaximumSize = MinimumSize;
			}
			else
			{
				// Example: IdealHeight 900 with a cap of 720 gives 720, and the panel scrolls the
				// rest; frmMain takes the full cap.
				int maxH = IdealHeight <= DisplayOptions.FloatingMaxHeight ? IdealHeight :
					DisplayOptions.FloatingMaxHeight;
				int maxW = ControlContainer.Width + DisplayOptions.BorderSize.Value * 2;
				if (this is frmMain) maxH = DisplayOptions.FloatingMaxHeight;

				if (ControlContainer.Controls.Count > 0)
				{
					if (ControlContainer.Controls[0] is TradedAndAvailableControl ||
						ControlContainer.Controls[0] is UnmatchedBetsControl ||
						ControlContainer.Controls[0] is MatchedBetControl)
					{
						MenuSafety.IgnoreAppFocusChange.Value = true;
					}
				}
				// A zero Size means no limit, so clearing both stops the constraints left by the
				// rolled-up branch from clamping the Height and Width set next.
				MinimumSize = new Size(0, 0);
				MaximumSize = new Size(0, 0);
				Height = maxH;
				Width = maxW;
				ToolbarHolder.Left = DisplayOptions.BorderSize.Value;
				ToolbarHolder.Width = Width - DisplayOptions.BorderSize.Value * 2;
				ToolbarHolder.Dock = DockStyle.None;
				if (!AdjustWidth)
				{
					// Width fixed to the panel; height free up to the virtual screen but at least
					// the header plus 5 pixels.
					MaximumSize = new Size(maxW, SystemInformation.VirtualScreen.Height);
					MinimumSize = new Size(maxW, Header.Height + 5);
				}
				else
				{
					MinimumSize = new Size(100, Header.Height + 5);
				}
			}
			ControlContainer.AutoScroll = UseAutoScroll;

			if (!(bm is BetsControl) && !(this is frmMain) && !(bm is NavigatorControl) && !(bm is Ladders))
			{
				bm.Refresh();
			}

			PerformLayout();

			//resolve skewed data
			Point minLocation = new(int.MaxValue, int.MaxValue);
			// Takes the smallest X and the smallest Y over all working areas separately. Example:
			// areas at (0,0) and (-1920,200) give (-1920,0).
			foreach (Screen screen in Screen.AllScreens)
			{
				if (screen.WorkingArea.X < minLocation.X)
				{
					minLocation.X = screen.WorkingArea.X;
				}
				if (screen.WorkingArea.Y < minLocation.Y)
				{
					minLocation.Y = screen.WorkingArea.Y;
				}
			}

			//on taskbar?
			TaskBarHelper taskbar = new();
			// When the form's top-left corner lies inside the taskbar bounds, a band of the
			// taskbar's height is kept free at both the top and the bottom.
			if (taskbar.Bounds.Contains(Location))
			{
				if (Left < minLocation.X)
				{
					Left = minLocation.X;
				}
				if (Top < minLocation.Y + taskbar.Size.Height)
				{
					Top = minLocation.Y + taskbar.Size.Height;
				}
				// Right clamp, with a scrollbar width of slack. Example: minimum X 0, virtual
				// width 1920, scrollbar 17, form 400 wide gives Left at most 1537.
				if (Left > (minLocation.X + SystemInformation.VirtualScreen.Width + SystemInformation.VerticalScrollBarWidth) - Width)
				{
					Left = (minLocation.X + SystemInformation.VirtualScreen.Width + SystemInformation.VerticalScrollBarWidth) - Width;
				}
				// Keeps at least the header above the taskbar band at the bottom of the virtual
				// screen.
				if (Top > (minLocation.Y + SystemInformation.VirtualScreen.Height - Header.Height) - taskbar.Size.Height)
				{
					Top = (minLocation.Y + SystemInformation.VirtualScreen.Height - Header.Height) - taskbar.Size.Height;
				}
				return;
			}

			//standard open
			if (Left < minLocation.X)
			{
				Left = minLocation.X;
			}
			if (Top < minLocation.Y)
			{
				Top = minLocation.Y;
			}
			if (Left > (minLocation.X + SystemInformation.VirtualScreen.Width + SystemInformation.VerticalScrollBarWidth) - Width)
			{
				Left = (minLocation.X + SystemInformation.VirtualScreen.Width + SystemInformation.VerticalScrollBarWidth) - Width;
			}
			// Without the taskbar case, only the header height is reserved, so the header strip
			// always stays on screen.
			if (Top > (minLocation.Y + SystemInformation.VirtualScreen.Height - Header.Height))
			{
				Top = (minLocation.Y + SystemInformation.VirtualScreen.Height - Header.Height);
			}
			return;
		}

		/// <summary>
		/// Paints the area below the header with the palette shade, behind the child controls; a
		/// rolled-up form shows the header only.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (DisplayOptions.RolledUp == false)
			{
				e.Graphics.FillRectangle(Palette.Brush("Header Dark Shade"), new Rectangle(0, Header.Height, Width, Height));
			}
			base.OnPaint(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// A single & in a label text marks a mnemonic, so doubling it shows the title's
			// ampersands literally.
			Header.DescriptionLabel.Text = Text.Replace("&", "&&");
			base.OnTextChanged(e);
		}

		/// <summary>
		/// StartUpComplete must be set before DoLayout, or the form stays at the header-strip size;
		/// the direct call sets the menus now rather than waiting for the first change event.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			StartUpComplete = true;
			DoLayout();
			ControlContainer.Select();
			if (bm is IContextMenuStrip) (bm as IContextMenuStrip).ContextMenuChange.EventHandlers += OnControlContextMenuChanged;
			OnControlContextMenuChanged();

			base.OnShown(e);
		}

		protected override void OnMove(EventArgs e)
		{
			// Saved on every move, so the next construction puts the form back here.
			DisplayOptions.FloatingLocation = Location;
			base.OnMove(e);
		}

		protected override void OnResize(EventArgs e)
		{
			// Only user drags of an unrolled form change the saved cap.
			if (IsResizing && !DisplayOptions.RolledUp.Value)
				DisplayOptions.FloatingMaxHeight = Height;
			base.OnResize(e);
			Header.Refresh();
		}

		protected override void OnResizeBegin(EventArgs e)
		{
			IsResizing = true;
			base.OnResizeBegin(e);
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			IsResizing = false;
			if (!(bm is BetsControl))
			{
				bm.Refresh();
			}
			// Layout is skipped while minimised.
			if (WindowState != FormWindowState.Minimized)
			{
				DoLayout();
				ControlContainer.Select();
			}
			base.OnResizeEnd(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Hiding clears StartUpComplete; showing forces the tool-window border, takes bm back from
		/// any other parent with its docking cleared, lays out, and only then makes bm visible
		/// again. RolledUp is reset on both show and hide.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			ShowInTaskbar = DisplayOptions.ShowInTaskbar.Value;
			base.OnVisibleChanged(e);
			if (!Visible)
			{
				StartUpComplete = false;
			}
			bool pleaseMakeVisible = false;
			if (Visible) FormBorderStyle = FormBorderStyle.SizableToolWindow;
			if (Visible && bm.Parent != ControlContainer && bm.Parent != null)
			{
				bm.Visible = false;
				bm.Parent.Controls.Remove(bm);
				bm.Dock = DockStyle.None;
			}
			if (Visible && bm.Parent != ControlContainer)
			{
				ControlContainer.Controls.Add(bm);
				pleaseMakeVisible = true;
			}
			if (Visible) StartUpComplete = true;
			if (Visible) DoLayout();
			if (pleaseMakeVisible) bm.Visible = true;

			DisplayOptions.RolledUp.Value = false;
			if (Visible)
			{
				Toolbar.Active = true;
			}
		}

		protected override void OnContextMenuStripChanged(EventArgs e)
		{
			base.OnContextMenuStripChanged(e);
		}

		private void MinimizeLabel_Click(object sender, EventArgs e)
		{
			WindowState = FormWindowState.Minimized;
			ControlContainer.Select();
		}

		protected void CloseLabel_Click(object sender, EventArgs e)
		{
			OnCloseRequest(true);
		}

		/// <summary>
		/// Returns false only when CheckCanClose is set and CanClose refuses; passing false skips
		/// that check. Both close paths then ask frmMain to refresh its toolbars.
		/// </summary>
		protected bool OnCloseRequest(bool CheckCanClose)
		{
			if (CheckCanClose && !CanClose) return false;
			if (JustHideOnClose)
			{
				OnClosing();
				DisplayOptions.HideMe.Value = true;
				Visible = false;
			}
			else
			{
				Close();
			}
			frmMain.RefreshGridLadderToolbars.TriggerEvent(); //Show/hide toolbars
			return true;
		}

		private void HeaderClick(object sender, EventArgs e)
		{
			ControlContainer.Select();
		}

		protected virtual bool UseAutoScroll
		{
			get { return true; }
		}

		protected virtual bool CanClose
		{
			get { return true; }
		}

		/// <summary>
		/// A null sender bypasses the guard, so a caller can force a layout even while hidden or
		/// docked. Switching the Panel to GrowAndShrink and back leaves its mode at GrowOnly.
		/// </summary>
		protected void ctrl_SizeChanged(object sender, EventArgs e)
		{
			if ((SizeChanging || !Visible || DisplayOptions.Docked == true) && sender != null) return;
			if (ControlContainer.Controls.Contains(bm))
			{
				SizeChanging = true;
				if (bm is Panel)
				{
					(bm as Panel).AutoSizeMode = AutoSizeMode.GrowAndShrink;
					(bm as Panel).AutoSizeMode = AutoSizeMode.GrowOnly;
				}
				DoLayout();
				SizeChanging = false;
			}
		}

		/// <summary>
		/// Replaces the base style instead of adding to it: a popup with clipped children and the
		/// minimise and maximise box bits, so any other style bits from the base are dropped.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				const uint WS_POPUP = 0x80000000;
				const uint WS_CLIPCHILDREN = 0x02000000;
				const uint WS_MINIMIZEBOX = 0x00020000;
				const uint WS_MAXIMIZEBOX = 0x00010000;
				CreateParams my = base.CreateParams;
				my.Style = unchecked((int)(WS_CLIPCHILDREN | WS_MINIMIZEBOX | WS_POPUP | WS_MAXIMIZEBOX));
				return my;
			}
		}

		/// <summary>
		/// Applies TopMost and ShowInTaskbar at once; DoLayout turns AutoScroll back on after
		/// sizing.
		/// </summary>
		protected virtual void OnDisplayOptionsChange()
		{
			TopMost = DisplayOptions.TopMost.Value;
			ShowInTaskbar = DisplayOptions.ShowInTaskbar.Value;
			ControlContainer.AutoScroll = false;
			DoLayout();
			Header.Refresh();
			ControlContainer.Select();
		}

		/// <summary>
		/// If the form's own menu is already the control's ParentMenu, the toolbar is built from it
		/// and the extra items are appended once. Otherwise the header gets the control's menu, or
		/// a plain options menu when the control has none, and the toolbar is rebuilt from the
		/// header's menu.
		/// </summary>
		protected virtual void OnControlContextMenuChanged()
		{
			if (bm is IContextMenuStrip && ContextMenuStrip == (bm as IContextMenuStrip).ParentMenu && ContextMenuStrip != null)
			{
				ToolbarHolder.UpdateToolbarMenu(ContextMenuStrip, this, DisplayOptions.ToolBarOptions, Toolbar);
				if (bm is IContextMenuStrip && ContextMenuStrip != null && !(this is frmMain) && !ContextMenuStrip.Items.Contains(ControlSeparator)) ContextMenuStrip.Items.Add(ControlSeparator);
				if (!(this is frmMain) && ContextMenuStrip != null && !ContextMenuStrip.Items.Contains(ShowInTaskbarMenu)) ContextMenuStrip.Items.Add(ShowInTaskbarMenu);
				return;
			}
			else if (bm is IContextMenuStrip)
			{
				Header.ContextMenuStrip = (bm as IContextMenuStrip).ParentMenu;
				if (Header.ContextMenuStrip != null && !(this is frmMain) && !Header.ContextMenuStrip.Items.Contains(ControlSeparator)) Header.ContextMenuStrip.Items.Add(ControlSeparator);
			}
			if (!(bm is IContextMenuStrip) || Header.ContextMenuStrip == null)
			{ Header.ContextMenuStrip = new FloatingFormContextMenuStrip(DisplayOptions); }
			if (!(this is frmMain) && !Header.ContextMenuStrip.Items.Contains(ShowInTaskbarMenu)) Header.ContextMenuStrip.Items.Add(ShowInTaskbarMenu);
			ToolbarHolder.UpdateToolbarMenu(Header.ContextMenuStrip, this, DisplayOptions.ToolBarOptions, ToolbarHolder.ToolBar);
		}

		/// <summary>
		/// Fallback menu over the form's options, used when bm supplies no menu.
		/// </summary>
		private class FloatingFormContextMenuStrip : FenleVioContextMenuStrip<FloatingControlOptions>
		{
			public FloatingFormContextMenuStrip(FloatingControlOptions options) : base(options) { }
		}

		private void OnSaveCoreOptions()
		{
			DisplayOptions.SaveCoreOptions();
		}

		/// <summary>
		/// Static, so one trigger makes every live form save its options.
		/// </summary>
		public static readonly VoidEvent SaveCoreOptions = new();

		/// <summary>
		/// Reacts only to this form's header, and only when bm supplies a help file.
		/// </summary>
		protected void OnHelpClicked(FloatingFormHeader header)
		{
			if (Header == header && bm is IHelpFile)
			{
				frmLogin.OpenHelpFile.TriggerEvent(new frmLogin.HelpLocater("Control Help", ((IHelpFile)bm).HelpFile));
			}
		}

		/// <summary>
		/// Same as the header overload, matched against bm itself.
		/// </summary>
		protected void OnHelpClicked(ISubControlHeader ctrl)
		{
			if (ctrl == bm && bm is IHelpFile)
			{
				frmLogin.OpenHelpFile.TriggerEvent(new frmLogin.HelpLocater("Control Help", ((IHelpFile)bm).HelpFile));
			}
		}

		/// <summary>
		/// Called only on the hide-on-close path, before HideMe is set.
		/// </summary>
		protected virtual void OnClosing()
		{

		}

		#region Designer Section
		/// <summary>
		/// Header is laid out 23 pixels high at the 6x13 font scale; the constructor corrects its
		/// width after scaling.
		/// </summary>
		private void InitializeComponent()
		{
			this.ControlContainer = new FloatingForm.FloatingFormPanel();
			this.header = new FloatingFormHeader();
			this.SuspendLayout();
			// 
			// ControlContainer
			// 
			this.ControlContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.ControlContainer.AutoScroll = true;
			this.ControlContainer.AutoSize = true;
			this.ControlContainer.BackColor = System.Drawing.Color.White;
			this.ControlContainer.Location = new System.Drawing.Point(0, 0);
			this.ControlContainer.Name = "ControlContainer";
			this.ControlContainer.Size = new System.Drawing.Size(759, 287);
			this.ControlContainer.TabIndex = 1;
			// 
			// Header
			// 
			this.header.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.header.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.header.ForeColor = System.Drawing.Color.White;
			this.header.Location = new System.Drawing.Point(0, 0);
			this.header.Name = "Header";
			this.header.Size = new System.Drawing.Size(763, 23);
			this.header.TabIndex = 0;
			// 
			// FloatingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(763, 312);
			this.Controls.Add(this.header);
			this.Controls.Add(this.ControlContainer);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "FloatingForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Sized around its single child and placed below the header, race timer and toolbar, inset
		/// by the border; MyForm must be set before any DoLayout call.
		/// </summary>
		public class FloatingFormPanel : Panel
		{
			protected FloatingForm myForm;
			public FloatingControlOptions DisplayOptions = new FloatingControlOptions();
			public FloatingForm MyForm { set { myForm = value; } }

			public FloatingFormPanel()
			{
				DoubleBuffered = true;
				AutoScroll = true;
			}

			/// <summary>
			/// Returns early unless there is exactly one child. The child is placed at
			/// AutoScrollPosition, which is negative when scrolled, so contents stay in line with
			/// the scroll offset. Example: child 400 by 900 with MaxPanelHeight 670 gives a panel
			/// 670 high and 417 wide, adding a 17-pixel scrollbar.
			/// </summary>
			public void DoLayout()
			{
				Location = new Point(myForm.DisplayOptions.BorderSize.Value, myForm.Header.Height + myForm.RaceTimerHeight + myForm.ToolbarHolder.Height);
				if (Controls.Count == 1 && myForm != null)
				{
					Controls[0].Location = AutoScrollPosition;
				}
				else
				{
					return;
				}
				if (myForm.AdjustWidth && myForm.DisplayOptions.RolledUp == false)
				{
					int adjustedheight = Controls[0].Height;
					Controls[0].Width = myForm.Width - (DisplayOptions.BorderSize.Value * 2);
					if (Controls[0].Width < 100) Controls[0].Width = 100;
					int newCalc = myForm.Height - myForm.Header.Height - DisplayOptions.BorderSize.Value - myForm.ToolbarHolder.Height;
					// When the form leaves 10 pixels or less, the child keeps its height; anything
					// else under 100 becomes 100.
					if (newCalc <= 10) newCalc = adjustedheight;
					if (newCalc < 100) newCalc = 100;
					Controls[0].Height = newCalc;
				}
				int height = myForm.MaxPanelHeight < Controls[0].Height ? myForm.MaxPanelHeight :
					Controls[0].Height;
				int width = Controls[0].Width +
					(height == Controls[0].Height || !myForm.UseAutoScroll ? 0 :
					SystemInformation.VerticalScrollBarWidth);
				// MaxPanelHeight goes negative when the cap is smaller than the header, toolbar
				// and border together.
				if (height < 0) height = 0;
				
				MinimumSize = new Size(width, 0);
				MaximumSize = new Size(width, height);
				Height = height;
				Width = width;
			}

			/// <summary>
			/// The caller gives the width: no scrollbar width is added and the child's width is
			/// left alone; only the height follows the form.
			/// </summary>
			public void DoLayoutMinWidth(int minwidth)
			{
				Location = new Point(myForm.DisplayOptions.BorderSize.Value, myForm.Header.Height + myForm.RaceTimerHeight + myForm.ToolbarHolder.Height);
				if (Controls.Count == 1 && myForm != null)
				{
					Controls[0].Location = AutoScrollPosition;
				}
				else
				{
					return;
				}
				if (myForm.AdjustWidth && myForm.DisplayOptions.RolledUp == false)
				{
					int adjustedheight = Controls[0].Height;
					int newCalc = myForm.Height - (myForm.Header.Height + myForm.RaceTimerHeight + myForm.ToolbarHolder.Height) - DisplayOptions.BorderSize.Value;
					if (newCalc <= 10) newCalc = adjustedheight;
					if (newCalc < 100) newCalc = 100;
					Controls[0].Height = newCalc;
				}
				int height = myForm.MaxPanelHeight < Controls[0].Height ? myForm.MaxPanelHeight :
					Controls[0].Height;
				if (height < 0) height = 0;
				MinimumSize = new Size(minwidth, 0);
				MaximumSize = new Size(minwidth, height);
				Height = height;
				Width = minwidth;
			}

			/// <summary>
			/// The panel is exactly minheight high; a scrollbar width is added only when the
			/// child's height differs and scrolling is on.
			/// </summary>
			public void DoLayoutMinHeight(int minheight)
			{
				Location = new Point(myForm.DisplayOptions.BorderSize.Value, myForm.Header.Height + myForm.RaceTimerHeight + myForm.ToolbarHolder.Height);
				if (Controls.Count == 1 && myForm is not null)
				{
					Controls[0].Location = AutoScrollPosition;
				}
				else
				{
					return;
				}
				if (myForm.AdjustWidth && myForm.DisplayOptions.RolledUp == false)
				{
					Controls[0].Width = myForm.Width - (DisplayOptions.BorderSize.Value * 2);
					if (Controls[0].Width < 100) Controls[0].Width = 100;
					Controls[0].Height = minheight;
				}
				int height = minheight;
				int width = Controls[0].Width + (height == Controls[0].Height || !myForm.UseAutoScroll ? 0 : SystemInformation.VerticalScrollBarWidth);
				MinimumSize = new Size(width, 0);
				MaximumSize = new Size(width, height);
				Height = height;
				Width = width;
			}

			protected override void OnSizeChanged(EventArgs e)
			{
				base.OnSizeChanged(e);
			}

			protected override void OnScroll(ScrollEventArgs se)
			{
				base.OnScroll(se);
			}

			protected override void OnLocationChanged(EventArgs e)
			{
				base.OnLocationChanged(e);
			}
		}
	}
}
