/*
 * Draws a thin gradient title bar for the matched betting filter, with a roll-up or restore
 * button. Clicking that button flips the RolledUp flag of the filter control passed in. OnPaint
 * computes the button rectangle that OnClick hit-tests, so clicks only register after the first
 * paint.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FenleVio.Options;
using FenleVio;
using FenleVio.Forms.Floating_Controls;
using System.Drawing.Drawing2D;
using FenleVio.Controls;

namespace FenleVio.Controls.MatchedBetting
{
	public class MatchedBettingFilterHeader : UserControl
	{
		private System.Drawing.Rectangle MinimizePlacement;
		private IMatchedBettingFilterControl matchedBettingFilterControl;
		private System.ComponentModel.IContainer components;
		public MatchedBettingFilterHeader(IMatchedBettingFilterControl MatchedBettingFilterControl)
		{
			InitializeComponent();

			this.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.Dock = DockStyle.Top;
			this.matchedBettingFilterControl = MatchedBettingFilterControl;
		}

		/// <summary>
		/// Chooses which button image is drawn and how far the dark edge lines reach. A click
		/// changes the filter control's flag, not this one.
		/// </summary>
		public bool RolledUp = true;

		protected override void OnClick(EventArgs e)
		{
			// Treats the click as a mouse click and tests a 1 by 1 rectangle at the click point
			// against the button rectangle.
			MouseEventArgs me = (MouseEventArgs)e;

			if (this.MinimizePlacement.IntersectsWith(new Rectangle(me.Location, new Size(1, 1))))
			{
				matchedBettingFilterControl.RolledUp = !matchedBettingFilterControl.RolledUp;
			}
			base.OnClick(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// The button is centred vertically: an image 11 pixels high in the 19-pixel bar starts
			// at y 4.
			MinimizePlacement = new Rectangle(this.Left + 4, (this.Height - FloatingFormHeader.RestoreButtonImage.Height) / 2, FloatingFormHeader.RestoreButtonImage.Width, FloatingFormHeader.RestoreButtonImage.Height);

			e.Graphics.DrawImage((RolledUp ? FloatingFormHeader.RestoreButtonImage : FloatingFormHeader.RollUpButtonImage), MinimizePlacement.Left, MinimizePlacement.Top);
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			Rectangle Rect = new Rectangle(this.Location.X, this.Location.Y, this.Size.Width, this.Size.Height);
			// Angle 270 runs the gradient vertically between the dark and light header shades. The
			// brush is disposed once the fill is done.
			LinearGradientBrush myBrush = new LinearGradientBrush(Rect, Palette.Colour("Header Dark Shade"), Palette.Colour("Header Light Shade"), 270);
			pevent.Graphics.FillRectangle(myBrush, Rect);
			myBrush.Dispose();
			Pen p = Palette.Pen("Main Info Bar Background");
			pevent.Graphics.DrawLine(p, new Point(0, 0), new Point(0, this.Height));
			pevent.Graphics.DrawLine(p, new Point(this.Width - 1, 0), new Point(this.Width - 1, this.Height));

			// Overdraws the edge columns from y 1 down. The top pixel keeps the first pen's
			// colour, and the bottom pixel does too when rolled up.
			Pen dp = Palette.Pen("Header Dark Shade");
			pevent.Graphics.DrawLine(dp, new Point(0, 1), new Point(0, this.Height - (RolledUp ? 2 : 1)));
			pevent.Graphics.DrawLine(dp, new Point(this.Width - 1, 1), new Point(this.Width - 1, this.Height - (RolledUp ? 2 : 1)));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MatchedBettingFilterHeader
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.Name = "MatchedBettingFilterHeader";
			this.Size = new System.Drawing.Size(986, 19);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
