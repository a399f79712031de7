/*
 * A header strip docked on top of an ISubControlHeader panel. It paints a gradient with
 * roll-up/restore, help, close and optional refresh icons, and turns clicks on those icons into
 * panel state changes or events. A left press elsewhere, followed by enough mouse moves, starts a
 * drag that shows a snapshot of the parent in a shared DragDropForm following the cursor.
 * Releasing the left button outside the containing area undocks the panel as a floating window at
 * the cursor. The icon hit rectangles are only set in OnPaint, so until the first paint they are
 * empty and no click or press matches any icon.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FenleVio.Forms;
using FenleVio.Options;
using FenleVio.Forms.Floating_Controls;
using System.Drawing.Drawing2D;

namespace FenleVio.Controls
{
    public class SubControlHeader : System.Windows.Forms.UserControl
    {

        private System.ComponentModel.IContainer components;
        private Label lbl_Description;
        private Label lbl_display_type;
        /// <summary>
        /// Backs ItemCount. Zero hides the roll-up icon, selects the closed header image and drops
        /// the count suffix from MainText.
        /// </summary>
        private int betCount = 0;
        public int ItemCount { get { return betCount; } set { betCount = value; } }
        /// <summary>
        /// Icon hit rectangles in client coordinates, recomputed on every paint and read by
        /// OnClick, OnMouseDown and OnMouseMove.
        /// </summary>
        private Rectangle MinimizePlacement,ClosePlacement,RefreshPlacement,HelpPlacement;
        /// <summary>
        /// Raised by this header when a click lands in RefreshPlacement. OpenHelpFile is static, so
        /// one event serves every header and carries the clicked header's panel.
        /// </summary>
        public readonly VoidEvent RefreshClick = new VoidEvent();
        public readonly static VoidEventWithParam<ISubControlHeader> OpenHelpFile = new VoidEventWithParam<ISubControlHeader>();
        /// <summary>
        /// Gates drawing of the refresh icon and the hand cursor over it. OnClick tests
        /// RefreshPlacement without reading this flag.
        /// </summary>
        public bool ShowRefreshLabel=false;
        /// <summary>
        /// Owning panel, through which the header reads and writes RolledUp, HideMe, FormLocation
        /// and IsDocked. The parameterless constructor leaves it null.
        /// </summary>
        public readonly ISubControlHeader Panel;

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lbl_Description = new System.Windows.Forms.Label();
            this.lbl_display_type = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl_Description
            // 
            this.lbl_Description.AutoSize = true;
            this.lbl_Description.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Description.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Description.Location = new System.Drawing.Point(33, 2);
            this.lbl_Description.Name = "lbl_Description";
            this.lbl_Description.Size = new System.Drawing.Size(109, 13);
            this.lbl_Description.TabIndex = 0;
            this.lbl_Description.Text = "Current Odds bets";
            this.lbl_Description.DoubleClick += new System.EventHandler(this.lbl_DoubleClick);
            // 
            // lbl_display_type
            // 
            this.lbl_display_type.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_display_type.BackColor = System.Drawing.Color.Transparent;
            this.lbl_display_type.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbl_display_type.Location = new System.Drawing.Point(230, 2);
            this.lbl_display_type.Name = "lbl_display_type";
            this.lbl_display_type.Size = new System.Drawing.Size(135, 13);
            this.lbl_display_type.TabIndex = 1;
            this.lbl_display_type.Text = "Consolidated";
            this.lbl_display_type.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lbl_display_type.DoubleClick += new System.EventHandler(this.lbl_DoubleClick);
            // 
            // SubControlHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl_Description);
            this.Controls.Add(this.lbl_display_type);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SubControlHeader";
            this.Size = new System.Drawing.Size(399, 19);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Builds only the labels and a white background, with no mouse, palette or drag wiring.
        /// </summary>
        public SubControlHeader()
        {
            InitializeComponent();
            this.BackColor = Color.FromArgb(255,255,255);
        }

        public SubControlHeader(ISubControlHeader panel)
        {
            this.AllowDrop=true;
            this.TabStop=false;
            this.DoubleBuffered=true;
            this.Panel = panel;
            // The labels exist only after InitializeComponent, so colouring and text assignment
            // must follow it.
            InitializeComponent();
            SetLabelTextColors();
        
            lbl_display_type.Visible=false;
            lbl_Description.Text = panel.HeaderMainText;
            this.Dock = DockStyle.Top;
            // Re-applies label colours whenever the palette changes.
            Palette.PaletteChanged.EventHandlers += new VoidEvent.VoidDelegate(SetLabelTextColors);

            // The header and both labels share the same press, release and move handlers, so
            // pressing on the label text also arms a drag.
            this.MouseDown += new MouseEventHandler(OnMouseDown);
            this.lbl_Description.MouseDown += new MouseEventHandler(OnMouseDown);
            this.lbl_display_type.MouseDown += new MouseEventHandler(OnMouseDown);

            this.MouseUp += new MouseEventHandler(OnMouseUp);
            this.lbl_Description.MouseUp += new MouseEventHandler(OnMouseUp);
            this.lbl_display_type.MouseUp += new MouseEventHandler(OnMouseUp);

            this.MouseMove += new MouseEventHandler(OnMouseMove);
            this.lbl_Description.MouseMove += new MouseEventHandler(OnMouseMove);
            this.lbl_display_type.MouseMove += new MouseEventHandler(OnMouseMove);

            // Drops go to the panel's own handler, while OnDragEnter accepts only SubControlHeader
            // data.
            this.DragDrop += new DragEventHandler(panel.OnDragDrop);
            this.DragEnter += new DragEventHandler(this.OnDragEnter);
        }

        private void SetLabelTextColors()
        {
            this.lbl_Description.ForeColor =  this.lbl_display_type.ForeColor = Palette.Colour("Header Text");
        }

        /// <summary>
        /// With text "Bets", ItemCount 3 and the panel rolled up, the label shows "Bets (3)". When
        /// expanded the count is omitted.
        /// </summary>
        public string MainText { set{ lbl_Description.Text = value;
                                      if (ItemCount>0 && RolledUp)
                                          lbl_Description.Text+=" ("+ItemCount.ToString()+")";
                                      this.Refresh();}}
        /// <summary>
        /// An empty string hides the label and leaves its old text. Any other value, null included,
        /// is assigned and shown.
        /// </summary>
        public string SubText {set {
                if (value != ""){
                    lbl_display_type.Text = value;
                    lbl_display_type.Visible = true;}
                else{
                    lbl_display_type.Visible = false;}}
        }

        /// <summary>
        /// Delegates to the panel, so the header keeps no copy of the state.
        /// </summary>
        public bool RolledUp
        {
            get { return Panel.RolledUp;}
            set { Panel.RolledUp = value;}
        }

        /// <summary>
        /// Close sits 4 pixels in from Right, so Right 399 and a 16-pixel close image give x 379,
        /// and refresh goes 14 pixels left of it at 365. All icons are vertically centred using the
        /// restore image height. Minimize sits at x 4 and help one pixel to its right.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ClosePlacement = new Rectangle(Right-FenleVio.Forms.Floating_Controls.FloatingFormHeader.CloseButtonImage.Width-4,
                                           (Height-FenleVio.Forms.Floating_Controls.FloatingFormHeader.RestoreButtonImage.Height)/2,
                                                   FenleVio.Forms.Floating_Controls.FloatingFormHeader.CloseButtonImage.Width,
                                                   FenleVio.Forms.Floating_Controls.FloatingFormHeader.CloseButtonImage.Height);
            MinimizePlacement = new Rectangle(4,ClosePlacement.Top,FenleVio.Forms.Floating_Controls.FloatingFormHeader.RestoreButtonImage.Width,FenleVio.Forms.Floating_Controls.FloatingFormHeader.RestoreButtonImage.Height);
            RefreshPlacement = new Rectangle(ClosePlacement.Left-14,ClosePlacement.Top,FenleVio.Forms.Floating_Controls.FloatingFormHeader.RestoreButtonImage.Width,FenleVio.Forms.Floating_Controls.FloatingFormHeader.RestoreButtonImage.Height);
            HelpPlacement = new Rectangle(4+MinimizePlacement.Width+1,ClosePlacement.Top,FenleVio.Forms.Floating_Controls.FloatingFormHeader.RestoreButtonImage.Width,FenleVio.Forms.Floating_Controls.FloatingFormHeader.RestoreButtonImage.Height);
            
            #region SkinnedWindows Integration

            // The header images are used only when both palette shades equal these exact colours.
            // The image is drawn at the origin, then its last 20 pixel columns are redrawn at the
            // right edge, so the right end matches at any width.
            if (Palette.Colour("Header Dark Shade")==Color.FromArgb(0,97,181) && Palette.Colour("Header Light Shade")==Color.FromArgb(156,203,239))
            {
                e.Graphics.DrawImage((RolledUp || ItemCount==0)?FloatingFormHeader.ClosedHeaderImage:FloatingFormHeader.OpenHeaderImage,0,0);
                e.Graphics.DrawImage((RolledUp || ItemCount==0)?FloatingFormHeader.ClosedHeaderImage:FloatingFormHeader.OpenHeaderImage,new Rectangle(this.Width-20,0,20,this.Height),new Rectangle(FloatingFormHeader.ClosedHeaderImage.Width-20,0,20,this.Height),GraphicsUnit.Pixel);
            }
            #endregion
            // The roll-up icon appears only when there are items, and shows as restore while
            // rolled up.
            if (ItemCount!=0) e.Graphics.DrawImage((RolledUp)?FloatingFormHeader.RestoreButtonImage:FloatingFormHeader.RollUpButtonImage,MinimizePlacement.Left,MinimizePlacement.Top);
            e.Graphics.DrawImage(FloatingFormHeader.HelpImage,HelpPlacement.Left,HelpPlacement.Top);
            e.Graphics.DrawImage(FloatingFormHeader.CloseButtonImage,ClosePlacement.Left,ClosePlacement.Top);
            if (ShowRefreshLabel) e.Graphics.DrawImage(FloatingFormHeader.RefreshImage,RefreshPlacement.Left,RefreshPlacement.Top);
        }

        /// <summary>
        /// The gradient rectangle is built from Location rather than the client origin.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            Rectangle rect = new Rectangle(this.Location.X,this.Location.Y,this.Size.Width,this.Size.Height);
            using (Brush brush = new LinearGradientBrush(rect,Palette.Colour("Header Dark Shade"),Palette.Colour("Header Light Shade"),270))
                pevent.Graphics.FillRectangle(brush,rect);
            // Both outer columns are drawn in the info-bar colour first. The dark-shade lines then
            // overdraw them from y 1 down to Height-2 when rolled up, or Height-1 otherwise.
            pevent.Graphics.DrawLine(Palette.Pen("Main Info Bar Background"),new Point(0,0),new Point(0,this.Height));
            pevent.Graphics.DrawLine(Palette.Pen("Main Info Bar Background"),new Point(this.Width-1,0),new Point(this.Width-1,this.Height));
            pevent.Graphics.DrawLine(Palette.Pen("Header Dark Shade"),new Point(0,1),new Point(0,this.Height-((RolledUp)?2:1)));
            pevent.Graphics.DrawLine(Palette.Pen("Header Dark Shade"),new Point(this.Width-1,1),new Point(this.Width-1,this.Height-((RolledUp)?2:1)));
        }

        /// <summary>
        /// Assumes the click arrives as MouseEventArgs. Each icon is tested on its own with a 1x1
        /// rectangle at the point. The minimize icon goes through OnDoubleClick so a single click
        /// toggles roll-up. Close sets HideMe and refreshes the parent when there is one.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            MouseEventArgs ee = (MouseEventArgs)e;
            if (MinimizePlacement.IntersectsWith(new Rectangle(ee.Location,new Size(1,1))))
                OnDoubleClick(e);
            if (ClosePlacement.IntersectsWith(new Rectangle(ee.Location,new Size(1,1)))){
                Panel.HideMe=true;
                if (this.Parent!=null) this.Parent.Refresh();}
            if (RefreshPlacement.IntersectsWith(new Rectangle(ee.Location,new Size(1,1))))
                RefreshClick.TriggerEvent();
            if (HelpPlacement.IntersectsWith(new Rectangle(ee.Location,new Size(1,1))))
                  OpenHelpFile.TriggerEvent((ISubControlHeader)this.Panel);
            base.OnClick(e);
        }

        /// <summary>
        /// Flips roll-up state through the panel. Parent.Refresh requires a parent.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            RolledUp = !RolledUp;
            this.Parent.Refresh();
            base.OnDoubleClick(e);
        }
     
        /// <summary>
        /// Forwards label double-clicks so double-clicking the text toggles roll-up too.
        /// </summary>
        private void lbl_DoubleClick(object sender, EventArgs e)
        {
            this.OnDoubleClick(e);
        }

        #region Dragging and Dropping
        #region Local Drag and Drop
        /// <summary>
        /// One drag ghost form shared by every header.
        /// </summary>
        public static readonly DragDropForm DragDropForm = new DragDropForm();
        private enum DragDropStateEnum{Off,MouseDown}
        private DragDropStateEnum DragDropState = DragDropStateEnum.Off;
        private int mouse_move_count = 0;
        /// <summary>
        /// Horizontal distance from the cursor to the header's left edge at the press. It keeps the
        /// ghost and the floating form at the same grab point.
        /// </summary>
        private int mouse_move_offset = 0;

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // The offset is taken on every press, before the icon checks.
            this.mouse_move_offset = Control.MousePosition.X-this.RectangleToScreen(this.Bounds).Left;
            // A press on any icon rectangle does not arm dragging, so the click can proceed.
            if (MinimizePlacement.IntersectsWith(new Rectangle(e.Location,new Size(1,1)))) return;
            if (ClosePlacement.IntersectsWith(new Rectangle(e.Location,new Size(1,1)))) return;
            if (RefreshPlacement.IntersectsWith(new Rectangle(e.Location,new Size(1,1)))) return;
            if (HelpPlacement.IntersectsWith(new Rectangle(e.Location,new Size(1,1)))) return;

            if (e.Button==MouseButtons.Left)
            {
                DragDropState=DragDropStateEnum.MouseDown;
                mouse_move_count=0;
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Any release disarms the drag and resets the move count.
            DragDropState=DragDropStateEnum.Off;
            mouse_move_count=0;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // While not armed, movement only switches the cursor to a hand over visible icons.
            if (DragDropState==DragDropStateEnum.Off)
            {
                MouseEventArgs ee = (MouseEventArgs)e;
                if (MinimizePlacement.IntersectsWith(new Rectangle(ee.Location,new Size(1,1))) || ClosePlacement.IntersectsWith(new Rectangle(ee.Location,new Size(1,1))) ||
                    (RefreshPlacement.IntersectsWith(new Rectangle(ee.Location,new Size(1,1))) && ShowRefreshLabel) ||
                     HelpPlacement.IntersectsWith(new Rectangle(ee.Location,new Size(1,1))))
                    this.Cursor = Cursors.Hand;
                else this.Cursor = Cursors.Default;
            }
            else if (mouse_move_count++ > 5 && DragDropState==DragDropStateEnum.MouseDown)
            {
                Bitmap CopyImage = new Bitmap(this.Parent.Width,this.Parent.Height);
                // Disarming before DoDragDrop keeps moves during the drag from starting another
                // drag.
                this.DragDropState=DragDropStateEnum.Off;
                // Snapshots the whole parent to serve as the ghost's background.
                this.Parent.DrawToBitmap(CopyImage,new Rectangle(0,0,CopyImage.Width,CopyImage.Height));
                DragDropForm.Size=this.Parent.Size;
                DragDropForm.BackgroundImage=CopyImage;
                DragDropForm.Left = Control.MousePosition.X-mouse_move_offset;
                DragDropForm.Top = Control.MousePosition.Y+2;
                DragDropForm.Show();
                // InfoControl panels announce the drag start. The false notification comes from a
                // release outside the area.
                if (Panel is MainInfoPanel.InfoControl) MainInfoPanel.InfoControl.DragDropChange.TriggerEvent(true);
                // DoDragDrop blocks until the drag ends. The lines after it then hide the ghost,
                // clear its image and only then dispose the bitmap.
                this.DoDragDrop(this,DragDropEffects.Move|DragDropEffects.Copy);
                mouse_move_count=0;
                DragDropForm.Hide();
                DragDropForm.BackgroundImage=null;
                CopyImage.Dispose();
            }
        }

        /// <summary>
        /// Runs repeatedly during the drag. It moves the ghost, shows a hand inside the area and an
        /// arrow outside.
        /// </summary>
        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
        {
            Rectangle bounds = new Rectangle(0,0,this.Parent.Parent.Width,this.Parent.Parent.Parent.Height);
            // A grid stack item is measured against the control three levels up, and any other
            // panel against the one two levels up, as tall as the container around it, so a release
            // below the last panel is still a drop inside.
            Rectangle screenBounds =  Panel is GridStackItem ? 
                this.Parent.Parent.Parent.RectangleToScreen(this.Parent.Parent.Parent.ClientRectangle) :
                this.Parent.Parent.RectangleToScreen(bounds);  
            Cursor.Current = Cursors.Hand;
            DragDropForm.Left = Control.MousePosition.X-mouse_move_offset;
            DragDropForm.Top = Control.MousePosition.Y+2;
            if (Control.MousePosition.X < screenBounds.Left   || Control.MousePosition.X > screenBounds.Right  ||
                Control.MousePosition.Y < screenBounds.Top    || Control.MousePosition.Y > screenBounds.Bottom    )
            {
                Cursor.Current = Cursors.Arrow;
                // Outside the area with the left button released, the panel is undocked and placed
                // at the cursor minus the grab offset. Any panel that is not an InfoControl is
                // handled as a GridStackItem, and its floating options are switched to Floating.
                if (Control.MouseButtons!=MouseButtons.Left)
                {
                    DragDropForm.Hide();
                    if (Panel is MainInfoPanel.InfoControl) 
                        MainInfoPanel.InfoControl.DragDropChange.TriggerEvent(false);
                    else ((Panel as GridStackItem).MarketControl.FloatingForm.DisplayOptions as FloatingMarketControlForm.FloatingMarketControlOptions).OperationMode.Value = ApplicationOptions.GridOperationModeEnum.Floating;   
                    Panel.FormLocation = new Point(Control.MousePosition.X - this.mouse_move_offset,Control.MousePosition.Y);
                    Panel.IsDocked=false;
                    Panel.Refresh();
                }
            }
        }
     
        /// <summary>
        /// Turning off default cursors keeps the cursor set in OnQueryContinueDrag, and the ghost
        /// keeps following the pointer.
        /// </summary>
        protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
        {
             gfbevent.UseDefaultCursors = false;
             DragDropForm.Left = Control.MousePosition.X-mouse_move_offset;
             DragDropForm.Top = Control.MousePosition.Y+2; 
        }
        
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
 	        base.OnDragDrop(drgevent);
        }
        
        /// <summary>
        /// Only header drags get the Move effect. Anything else is refused.
        /// </summary>
        public void OnDragEnter(object sender, DragEventArgs drgevent)
        {
            if(drgevent.Data.GetDataPresent(typeof(SubControlHeader)))
                drgevent.Effect=DragDropEffects.Move;
            else drgevent.Effect=DragDropEffects.None;
        }
        #endregion
        #endregion
    }
}
