/*
 * Draws and lays out the title strip of a floating form and turns clicks on its small buttons into
 * changes to the shared DisplayOptions. Button images are loaded once in the static constructor.
 * Refresh runs at construction and on every palette change: it picks images from the current
 * options, sizes every button to 13 by 13 and places them, then OnPaint fills the gradient behind
 * them. Mouse events on the description label are passed to the control's own handlers, so
 * pressing and moving on it hands the drag to the parent window, and a double-click rolls the form
 * up or down. Dispose removes the palette subscription.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using FenleVio.Controls;
using FenleVio.Options;
using FenleVio.Forms.Floating_Controls;
using FenleVio.CoreDataTypes;

namespace FenleVio.Forms.Floating_Controls
{
    /// <summary>
    /// Displays the header button between the floating-forms headers contents and the use for
    /// the RollUpLabel, Close label and MinimizeLabel
    /// </summary>
    public partial class FloatingFormHeader : UserControl
    {
        //----------------------- Public Fields ---------------------------
        public FloatingForm.FloatingControlOptions DisplayOptions = new FloatingForm.FloatingControlOptions();
        /// <summary>
        /// Raised by the refresh button; subscribers decide what refreshing does.
        /// </summary>
        public readonly VoidEvent RefreshClick = new VoidEvent();
        //----------------------- Private Fields --------------------------

        private bool MouseIsDown = false;
        /// <summary>
        /// Set together with MouseIsDown on a press and reset on release or once a drag has been
        /// handed to the parent.
        /// </summary>
        private int mouse_move_count = 0;

        //----------------------- Public Properties  ---------------------------

        public bool ShowRefreshLabel
        {
            // Refresh reads this visibility when placing the minimize button and RolledUpWidth
            // adds the refresh width, so the layout only follows a change on the next Refresh.
            get { return this.RefreshLabel.Visible; }
            set { this.RefreshLabel.Visible = value; }
        }

        //----------------------- Static Properties -----------------------

        public static string Path
        {
            // Relative folder prefix for every header image loaded in the static constructor.
            get { return "Control\\"; }
        }

        /// <summary>
        /// Runs once for the type, so every header shares these same Image objects, including the
        /// corner pixels HeaderButtonLabel draws onto them.
        /// </summary>
        static FloatingFormHeader()
        {
            RollUpButtonImage = BetControl.LoadImage(Path + "MinmizeUp.bmp");
            RestoreButtonImage = BetControl.LoadImage(Path + "Restore.bmp");
            CloseButtonImage = BetControl.LoadImage(Path + "Close.bmp");
            MinimizeButtonImage = BetControl.LoadImage(Path + "MinmizeDown.bmp");
            OpenHeaderImage = BetControl.LoadImage(Path + "HeaderOpen.bmp");
            ClosedFormHeaderImage = BetControl.LoadImage(Path + "FormHeaderClosed.bmp");
            ClosedHeaderImage = BetControl.LoadImage(Path + "HeaderClosed.bmp");
            Pin1Image = BetControl.LoadImage(Path + "Pin1.bmp");
            Pin2Image = BetControl.LoadImage(Path + "Pin2.bmp");
            RefreshImage = BetControl.LoadImage(Path + "Refresh.bmp");
            HelpImage = BetControl.LoadImage(Path + "Help.bmp");
        }

        public FloatingFormHeader()
        {
            this.DoubleBuffered = true;
            this.InitializeComponent();

            this.RollUpDownLabel.Click += new EventHandler(RollUpDownLabel_Click);
            
            this.DescriptionLabel.MouseDown += new MouseEventHandler(DescriptionLabel_MouseDown);
            this.DescriptionLabel.MouseUp += new MouseEventHandler(DescriptionLabel_MouseUp);
            this.DescriptionLabel.MouseMove += new MouseEventHandler(DescriptionLabel_MouseMove);
            this.DescriptionLabel.DoubleClick += new EventHandler(DescriptionLabel_DoubleClick);
            this.DescriptionLabel.Click += new EventHandler(DescriptionLabel_Click);

            this.pinLabel.Click += new EventHandler(pinLabel_Click);
            // Palette changes re-run Refresh, which repaints through base.Refresh; Dispose removes
            // this subscription.
            Palette.PaletteChanged.EventHandlers += new VoidEvent.VoidDelegate(this.Refresh);
            this.RefreshLabel.Click += new EventHandler(RefreshLabel_Click);
            // Applies images and layout for the initial DisplayOptions.
            this.Refresh();
        }

        /// <summary>
        /// Left empty because OnPaint fills the whole client area with the gradient, so a default
        /// background fill would only be painted over.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Right-aligns the sub-description against the left edge of the minimize button, or of
            // the pin button when minimize is hidden; minimize at x 561 and a 40-pixel label give
            // Left 521.
            this.SubDescriptionLabel.Left = (this.MinimizeLabel.Visible ? this.MinimizeLabel.Left : this.pinLabel.Left) - this.SubDescriptionLabel.Width;
            this.SubDescriptionLabel.ForeColor = this.DescriptionLabel.ForeColor;
            this.SubDescriptionLabel.Visible = !this.DisplayOptions.RolledUp;
            
            // An angle of 270 runs the gradient upward, from the dark shade at the bottom edge to
            // the light shade at the top.
            using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, this.Width, this.Height), Palette.Colour("Header Dark Shade"), Palette.Colour("Header Light Shade"), 270.0f))
                e.Graphics.FillRectangle(brush, 0, 0, this.Width, this.Height);

            // Only for this exact pair of header shades are bitmap caps drawn over the gradient;
            // any other palette keeps the plain gradient.
            if (Palette.Colour("Header Dark Shade") == Color.FromArgb(0, 97, 181) && Palette.Colour("Header Light Shade") == Color.FromArgb(156, 203, 239))
            {
                e.Graphics.DrawImage(this.DisplayOptions.RolledUp ? ClosedFormHeaderImage : OpenHeaderImage, 0, 0);
                // The right cap is the last 20 pixel columns of the bitmap drawn at the header's
                // right edge at full height, so it fits any header width.
                e.Graphics.DrawImage(this.DisplayOptions.RolledUp ? ClosedFormHeaderImage : OpenHeaderImage, new Rectangle(this.Width - 20, 0, 20, this.Height), new Rectangle(ClosedFormHeaderImage.Width - 20, 0, 20, this.Height), GraphicsUnit.Pixel);
            }

            e.Graphics.DrawLine(Palette.Pen("Header Dark Shade"), new Point(0, 0), new Point(0, this.Height));
            e.Graphics.DrawLine(Palette.Pen("Header Dark Shade"), new Point(this.Width - 1, 0), new Point(this.Width - 1, this.Height));

            // Raises the Paint event after the custom drawing.
            base.OnPaint(e);
        }

        public override void Refresh()
        {
            this.DescriptionLabel.ForeColor = Palette.Colour("Header Text");

            this.RollUpDownLabel.Image = this.DisplayOptions.RolledUp ? RollUpButtonImage : RestoreButtonImage;
            this.RollUpDownLabel.Image = this.DisplayOptions.RolledUp ? RestoreButtonImage : RollUpButtonImage;
            this.CloseLabel.Image = CloseButtonImage;
            this.MinimizeLabel.Image = MinimizeButtonImage;
            // Minimize is shown only when the form appears in the taskbar.
            this.MinimizeLabel.Visible = this.DisplayOptions.ShowInTaskbar.Value;
            this.pinLabel.Image = this.DisplayOptions.TopMost.Value ? Pin1Image : Pin2Image;
            this.RefreshLabel.Image = RefreshImage;
            this.MinimizeLabel.Left = this.RefreshLabel.Left - (this.RefreshLabel.Visible ? 14 : 0);
            this.HelpLabel.Image = HelpImage;

            int gap = 1;
            // Centres 13-pixel buttons vertically; the default height of 23 gives (23 - 13) / 2 =
            // 5.
            int margin = (this.Height - 13) / 2;
            Size buttonSize = new Size(13, 13);

            this.CloseLabel.Size = buttonSize;
            this.pinLabel.Size = buttonSize;
            this.RefreshLabel.Size = buttonSize;
            this.MinimizeLabel.Size = buttonSize;
            this.HelpLabel.Size = buttonSize;
            this.RollUpDownLabel.Size = buttonSize;

            // Left group: roll-up at x 6, help right after it at 13 + 7 = 20.
            this.RollUpDownLabel.Location = new Point(6, margin);
            this.HelpLabel.Location = new Point(this.RollUpDownLabel.Width + 7, margin);
            // Right group is placed from the right edge inward, one pixel apart; with width 619
            // and margin 5, close lands at 601, pin at 587 and refresh at 573.
            this.CloseLabel.Location = new Point(this.Width - this.CloseLabel.Width - margin, margin);
            this.pinLabel.Location = new Point(this.Width - this.pinLabel.Width - gap - this.CloseLabel.Width - margin, margin);
            this.RefreshLabel.Location = new Point(this.Width - this.RefreshLabel.Width - gap - this.pinLabel.Width - gap - this.CloseLabel.Width - margin, margin);

            // With refresh visible this is 12, so minimize lands at 561 and ends exactly where
            // refresh starts; with refresh hidden it takes the refresh slot at 573.
            int refreshSpace = this.RefreshLabel.Visible ? this.RefreshLabel.Width - gap : 0;
            this.MinimizeLabel.Location = new Point(this.Width - this.MinimizeLabel.Width - gap - refreshSpace - this.pinLabel.Width - gap - this.CloseLabel.Width - margin, margin);

            // Invalidates and repaints, so OnPaint draws with the new images and positions.
            base.Refresh();
        }

        #region Other events

        /// <summary>
        /// Forwarded so a double-click on the label text toggles RolledUp through the OnDoubleClick
        /// override, as on the rest of the header.
        /// </summary>
        private void DescriptionLabel_DoubleClick(Object sender, EventArgs e)
        {
            this.OnDoubleClick(e);
        }

        /// <summary>
        /// Forwarded so pressing on the label starts a drag; the coordinates stay label-relative,
        /// but only the press state is used here.
        /// </summary>
        void DescriptionLabel_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        void DescriptionLabel_MouseUp(object sender, MouseEventArgs e)
        {
            this.OnMouseUp(e);
        }

        void DescriptionLabel_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }


        #endregion

        #region Event Handlers
        /// <summary>
        /// Flips the option only; images and layout here change when Refresh next runs.
        /// </summary>
        private void RollUpDownLabel_Click(object sender, EventArgs e)
        {
            this.DisplayOptions.RolledUp.Toggle();
        }

        private void DescriptionLabel_Click(object sender, EventArgs e)
        {
            this.OnClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.MouseIsDown = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.MouseIsDown = false;
            this.mouse_move_count = 0;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// On the first move while pressed, capture is released and the parent gets
        /// WM_NCLBUTTONDOWN with hit-test 2, the Win32 caption code, so Windows moves the parent as
        /// if its own title bar were dragged; the press state is cleared because this control no
        /// longer tracks the drag.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.MouseIsDown && this.mouse_move_count++ >= 0)
            {
                DLL_Import.User32.ReleaseCapture();
                DLL_Import.User32.SendMessage(this.Parent.Handle, DLL_Import.User32.WM_NCLBUTTONDOWN, new IntPtr(2), new IntPtr(0));
                this.mouse_move_count = 0;
                this.MouseIsDown = false;
                return;
            }

            base.OnMouseMove(e);
        }


    /// <summary>
    /// A double-click anywhere on the header toggles roll-up, then raises DoubleClick.
    /// </summary>
    protected override void OnDoubleClick(EventArgs e)
        {
            this.DisplayOptions.RolledUp.Toggle();
            base.OnDoubleClick(e);
        }

        /// <summary>
        /// The pin image follows TopMost on the next Refresh.
        /// </summary>
        private void pinLabel_Click(object sender, EventArgs e)
        {
            this.DisplayOptions.TopMost.Toggle();
        }

        private void RefreshLabel_Click(object sender, EventArgs e)
        {
            this.RefreshClick.TriggerEvent();
        }

        private void HelpLabel_Click(object sender, EventArgs e)
        {
            // One static event serves all headers, so the header passes itself for handlers to
            // tell which one was clicked.
            OpenHelpFile.TriggerEvent(this);
        }

        #endregion

        #region Image Properties

        /// <summary>
        /// Shared by every instance and assigned once in the static constructor.
        /// </summary>
        public static readonly Image RollUpButtonImage;
        public static readonly Image RestoreButtonImage;
        public static readonly Image CloseButtonImage;
        public static readonly Image MinimizeButtonImage;
        public static readonly Image OpenHeaderImage;
        public static readonly Image ClosedHeaderImage;
        public static readonly Image ClosedFormHeaderImage;
        public static readonly Image Pin1Image;
        public static readonly Image Pin2Image;
        public static readonly Image RefreshImage;
        public static readonly Image HelpImage;
        public static readonly VoidEventWithParam<FloatingFormHeader> OpenHelpFile = new VoidEventWithParam<FloatingFormHeader>();

        #endregion

        /// <summary>
        /// Width the header needs when rolled up: buttons, description and 15 pixels of padding;
        /// five 13-pixel buttons with minimize shown, refresh hidden and an 80-pixel description
        /// give 65 + 80 + 15 = 160.
        /// </summary>
        public int RolledUpWidth
        {
            get { return this.HelpLabel.Width + this.pinLabel.Width + this.RollUpDownLabel.Width + this.DescriptionLabel.Width + this.CloseLabel.Width + this.MinimizeLabelWidth + 15 + (this.RefreshLabel.Visible ? this.RefreshLabel.Width : 0); }
        }

        private int MinimizeLabelWidth
        {
            get { return (this.DisplayOptions.ShowInTaskbar ? this.MinimizeLabel.Width : 0); }
        }

        /// <summary>
        /// Label whose Image setter marks the image's corners before showing it.
        /// </summary>
        public class HeaderButtonLabel : System.Windows.Forms.Label
        {
            public new Image Image
            {
                get { return base.Image; }
                // Hides rather than overrides the base property, so only assignments made through
                // a HeaderButtonLabel reference get the corners.
                set { base.Image = SetImageCorners(value); }
            }

            /// <summary>
            /// Draws onto the given image in place and returns that same object, so a shared static
            /// image is marked for every header that uses it; null comes back unchanged.
            /// </summary>
            public static Image SetImageCorners(Image Image)
            {
                if (Image == null)
                    return Image;

                using (Graphics g = Graphics.FromImage(Image))
                {
                    // Top corners take the light shade and bottom corners the dark shade, matching
                    // the header gradient, each line touching only the corner pixel.
                    g.DrawLine(Palette.Pen("Header Light Shade"), new Point(-1, 0), new Point(0, 0));
                    g.DrawLine(Palette.Pen("Header Light Shade"), new Point(Image.Width - 1, 0), new Point(Image.Width, -1));

                    g.DrawLine(Palette.Pen("Header Dark Shade"), new Point(0, Image.Height - 1), new Point(0, Image.Height));
                    g.DrawLine(Palette.Pen("Header Dark Shade"), new Point(Image.Width - 1, Image.Height - 1), new Point(Image.Width, Image.Height - 1));
                }

                return Image;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // constructor's palette subscription.
            if (disposing)
                Palette.PaletteChanged.EventHandlers -= new VoidEvent.VoidDelegate(this.Refresh);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
       
    }
}
