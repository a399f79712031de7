/*
 * Lays out one column of bet rows under a header and tracks which rows show their inline controls.
 * A subclass supplies the header and the row type. The constructor adds the header and colours the
 * panel by header type. AddBetControls grows a pool of hidden, disabled rows, each wired to
 * BetMouseMove and BetGotFocus. Focusing a row shows the controls on it and on its visible
 * neighbours on either side, wrapping around, and leaving the panel hides them; four fields shared
 * by these handlers hold the focused trio and the last row under the mouse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls
{
	public abstract class BetsSubPanel : Panel
    {
        #region Designer

		protected readonly BetsControl.BetDisplayOptions DisplayOptions;

		#endregion

		#region Custom Controls

		protected readonly LayoutManager LayoutManager;

		#endregion

        #region Constructor

		protected BetsSubPanel(LayoutManager layout_manager, BetsControl.BetDisplayOptions Options, BetTypeEnum type)
		{
			LayoutManager = layout_manager;
			DisplayOptions = Options;
			// The header is the first child added; AddBetControls later moves it back to index 0
			// with BringToFront, which is why the neighbour searches never look at index 0.
			Header = NewHeader(type);
			Controls.Add(Header);

			DoubleBuffered = true;
			this.AutoSize = false;
			this.Visible = false;
			this.Dock = DockStyle.Top;
            // Any header type other than Lay gets the back colour.
            if (Header.HeaderType == BetHeaderTypeEnum.Lay)
            {
                this.BackColor = FenleVio.Options.Palette.Colour("Lay Detail");
            }
            else
            {
                this.BackColor = FenleVio.Options.Palette.Colour("Back Detail");
            }
		}

		#endregion

        #region Methods

		#region public

		/// <summary>
		/// At this level total_required is not used; only the header is told that the layout
		/// changed.
		/// </summary>
		public virtual void DoLayout (int total_required)
		{
            Header.OnLayoutChanged();
		}

		#endregion

		#region protected

		protected override void OnVisibleChanged(EventArgs e)
		{
			// Re-applies the ShowHeaders option whenever the panel is shown or hidden, so a
			// changed option takes effect on the next visibility change.
			Header.Visible = DisplayOptions.ShowHeaders.Value;
			base.OnVisibleChanged (e);
		}

		/// <summary>
		/// A row held in any of these fields keeps its controls shown while the other handlers run.
		/// </summary>
		BetControl LastMouseOverControl;
		BetControl FocusedControl;
		BetControl FocusedPreviousControl;
		BetControl FocusedNextControl;

		/// <summary>
		/// Hides all four tracked rows; the focus trio is cleared, but the mouse-over reference is
		/// kept.
		/// </summary>
		protected override void OnLeave (EventArgs e)
		{
			if (FocusedControl != null)
			{
				FocusedControl.ShowControls = false;
				FocusedControl = null;
			}
			if (FocusedPreviousControl != null)
			{
				FocusedPreviousControl.ShowControls = false;
				FocusedPreviousControl = null;
			}
			if (FocusedNextControl != null)
			{
				FocusedNextControl.ShowControls = false;
				FocusedNextControl = null;
			}
			if (LastMouseOverControl != null)
			{
				LastMouseOverControl.ShowControls = false;
			}
			base.OnLeave (e);
		}

		#endregion

		#region Private

		public void BetGotFocus(object sender, EventArgs e)
		{
			BetControl controlFocus = null, controlFocusPre = null, controlFocusNext = null;

			controlFocus = (BetControl) sender;
			controlFocus.ShowControls = true;

			// index is -1 when the sender is not a child of this panel, and then no previous row
			// is looked up.
			int index = this.Controls.IndexOf(controlFocus);
			if (index >= 0)
			{
				controlFocusPre = GetPreviousDisplayedControl(index);
				controlFocusPre.ShowControls = true;
			}

			controlFocusNext = GetNextDisplayedControl(index);
			controlFocusNext.ShowControls = true;

			// A row from the old trio is hidden only if it is neither in the new trio nor the
			// mouse-over row, so rows shared by both trios stay shown.
			if (FocusedControl != controlFocus && FocusedControl != controlFocusPre && FocusedControl != controlFocusNext && FocusedControl != LastMouseOverControl && FocusedControl != null)
				FocusedControl.ShowControls = false;

			if (FocusedPreviousControl != controlFocus && FocusedPreviousControl != controlFocusPre && FocusedPreviousControl != controlFocusNext && FocusedPreviousControl != LastMouseOverControl && FocusedPreviousControl != null)
				FocusedPreviousControl.ShowControls = false;

			if (FocusedNextControl != controlFocus && FocusedNextControl != controlFocusPre && FocusedNextControl != controlFocusNext && FocusedNextControl != LastMouseOverControl && FocusedNextControl != null)
				FocusedNextControl.ShowControls = false;

			FocusedControl = controlFocus;
			FocusedPreviousControl = controlFocusPre;
			FocusedNextControl = controlFocusNext;
		}

		public void BetMouseMove(object sender, MouseEventArgs e)
		{
			BetControl ctrl = (BetControl) sender;
			if (ctrl != LastMouseOverControl)
			{
				if (LastMouseOverControl != FocusedControl && LastMouseOverControl != FocusedPreviousControl && LastMouseOverControl != FocusedNextControl && LastMouseOverControl != null)
					LastMouseOverControl.ShowControls = false;

				LastMouseOverControl = ctrl;
			}
		}

		/// <summary>
		/// Scans forward for a visible BetControl, then wraps from index 1 back up to the row, and
		/// falls back to the row itself. With children [header, A, B hidden, C], index 3 gives A.
		/// </summary>
		private BetControl GetNextDisplayedControl(int index)
		{
			for (int t = index + 1; t < this.Controls.Count; t++)
				if (this.Controls[t] is BetControl && this.Controls[t].Visible)
					return (BetControl) this.Controls[t];

			for (int t = 1; t < index; t++)
				if (this.Controls[t] is BetControl && this.Controls[t].Visible)
					return (BetControl) this.Controls[t];

			return (BetControl) this.Controls[index];
		}

		/// <summary>
		/// Mirror of the forward search: it scans back to index 1, then wraps down from the end.
		/// With [header, A, B hidden, C], index 1 gives C.
		/// </summary>
		private BetControl GetPreviousDisplayedControl(int index)
		{
			for (int t = index - 1; t > 0; t--)
				if (this.Controls[t] is BetControl && this.Controls[t].Visible)
					return (BetControl) this.Controls[t];

			for (int t = this.Controls.Count - 1; t > index; t--)
				if (this.Controls[t] is BetControl && this.Controls[t].Visible)
					return (BetControl) this.Controls[t];

			return (BetControl) this.Controls[index];
		}


		protected void AddBetControls(int total_required)
		{
			// The +1 counts the header among the children. With a header plus 2 rows (Count 3),
			// total_required 5 gives 5 - 3 + 1 = 3 new rows; rows are never removed.
			int new_controls_reqd = total_required - this.Controls.Count + 1;
			if (new_controls_reqd > 0)
			{
				BetControl[] controls = new BetControl[new_controls_reqd];
				for (int t = 0; t < new_controls_reqd; t++)
				{
					controls[t] = NewControl;
					controls[t].Visible = false;
					controls[t].Enabled = false;
					controls[t].MouseMove += new MouseEventHandler(BetMouseMove);
					controls[t].GotFocus += new EventHandler(BetGotFocus);
				}
				this.Controls.AddRange(controls);
			}
			Header.BringToFront();
		}

		#endregion

		#region Abstract Methods

		/// <summary>
		/// Read once per new row in AddBetControls, so every get must return a fresh instance.
		/// </summary>
		abstract protected BetControl NewControl {get;}
		abstract protected BetSubPanelHeader NewHeader(BetTypeEnum type);

        #endregion

		#endregion

		#region AccessMethods

		protected readonly BetSubPanelHeader Header;

		/// <summary>
		/// This class only sets it to 0; because it is protected, subclasses can keep it current.
		/// </summary>
		public int BetCount {get {return betCount;}}
		protected int betCount = 0;
        #endregion
    }
}
