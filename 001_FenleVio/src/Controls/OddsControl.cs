/*
 * Provides an editor for a betting price (odds): an inner text box, an image button whose top and
 * bottom halves step the price up or down, and a right-click menu of nearby prices. Every step,
 * range check and menu range goes through the market's OddsManager, reached via the LayoutManager
 * passed to the public constructor, and is further bounded by the public MinOdds and MaxOdds
 * fields. The control keeps the current value in odds and the baseline set through the Odds
 * property in originalOdds. ValidChange compares the two, and user edits raise OnOddsChange. Typed
 * text is parsed either on key up or on every text change, depending on whether
 * TabPressedEventHandler has subscribers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FenleVio.CoreDataTypes;
using System.Drawing.Text;
using System.Collections;

namespace FenleVio.Controls
{
    /// <summary>
    /// Summary description for OddsControl.
    /// </summary>
    public class OddsControl : Control
    {
        public enum OddsControlType { PlaceBets, UpdateBets };

        /// <summary>
        /// Only UpdateBets mode shows the changed-text colour when the text differs from the
        /// baseline.
        /// </summary>
        private OddsControlType ControlType;

        private LayoutManager LayoutManager;

        /// <summary>
        /// The static images are loaded once and shared by every instance. The normal image's size
        /// sets the button size, and its height splits the button into its up and down halves.
        /// </summary>
        private static Image Odds_Btn_Image = BetControl.LoadImage("Bet Control\\OddsBtn.bmp");

        private static Image Odds_Btn_Image_Min = BetControl.LoadImage("Bet Control\\OddsBtnMin.bmp");
        private static Image Odds_Btn_Image_Max = BetControl.LoadImage("Bet Control\\OddsBtnMax.bmp");


        /// <summary>
        /// Rebuilds its items each time it opens, so the list always centres on the control's
        /// current odds.
        /// </summary>
        protected class OddsControlMenu : ContextMenuStrip
        {
            protected OddsControl m_control;
            public OddsControlMenu(OddsControl control)
            {
                m_control = control;

                // Placeholder item so the strip is not empty before its first opening; OnOpened
                // clears it.
                Items.Add("");
            }

            protected override void OnOpened(EventArgs e)
            {
                Items.Clear();

                // Asks for 10 prices around the current odds, limited to MinOdds and MaxOdds, and
                // keeps only the keys of the returned collection.
                IList<double> selected_odds = m_control.LayoutManager.Market.OddsManager.GetOddsRange(m_control.odds, 10, m_control.MinOdds, m_control.MaxOdds).Keys;

                // If the list reaches neither the market's lowest price nor MinOdds, a shortcut to
                // the tighter of the two is added above a separator. Example: LowestOdds 1.01 and
                // MinOdds 0 give an item for 1.01.
                if (!selected_odds.Contains(m_control.LayoutManager.Market.OddsManager.LowestOdds) && !selected_odds.Contains(m_control.MinOdds))
                {
                    if (m_control.LayoutManager.Market.OddsManager.LowestOdds > m_control.MinOdds)
                        Items.Add(new OddsControlOddsMenuItem(m_control, m_control.LayoutManager.Market.OddsManager.LowestOdds));
                    else
                        Items.Add(new OddsControlOddsMenuItem(m_control, m_control.MinOdds));

                    Items.Add(new ToolStripSeparator());
                }

                foreach (double odds in selected_odds)
                {
                    Items.Add(new OddsControlOddsMenuItem(m_control, odds));
                }

                // Mirror of the lower shortcut: the smaller of the market's highest price and
                // MaxOdds goes below a separator when the list reaches neither.
                if (!selected_odds.Contains(m_control.LayoutManager.Market.OddsManager.HighestOdds) && !selected_odds.Contains(m_control.MaxOdds))
                {
                    Items.Add(new ToolStripSeparator());
                    if (m_control.LayoutManager.Market.OddsManager.HighestOdds < m_control.MaxOdds)
                        Items.Add(new OddsControlOddsMenuItem(m_control, m_control.LayoutManager.Market.OddsManager.HighestOdds));
                    else
                        Items.Add(new OddsControlOddsMenuItem(m_control, m_control.MaxOdds));
                }

                base.OnOpened(e);
            }
        }

        /// <summary>
        /// One price in the menu; a left click selects it, and a right click also applies it when
        /// the change is valid.
        /// </summary>
        protected class OddsControlOddsMenuItem : ToolStripMenuItem
        {
            protected OddsControl m_control;
            protected double m_odds;
            protected MouseButtons m_last_mouse_button;


            public OddsControlOddsMenuItem(OddsControl control, double odds)
            {
                m_control = control;

                m_odds = odds;

                Text = odds.ToString();

                DropDown.ImageList = IconManager.m_ImageList;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                // Click events carry no button, so the button pressed here is stored and read in
                // OnClick.
                m_last_mouse_button = e.Button;
                base.OnMouseDown(e);
            }

            protected override void OnClick(EventArgs e)
            {
                // Choosing a menu price counts as a user edit: the auto-changed flag is cleared
                // and the value is marked valid without parsing the text.
                m_control.odds = m_odds;
                m_control.SystemChanged = false;
                m_control.validOdds = true;
                m_control.OddsBox.Text = m_odds.ToString();
                m_control.OnOddsChange.TriggerEvent();

                // A right click also raises ApplyChanges, but only when the new price differs from
                // the baseline and lies within the market's range.
                if (m_last_mouse_button == MouseButtons.Right && m_control.ValidChange)
                    m_control.ApplyChanges.TriggerEvent();

                m_control.Parent.Refresh();

                base.OnClick(e);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // The check mark is refreshed on every paint by exact double comparison with the
                // control's current odds.
                Checked = m_control.odds == m_odds;

                base.OnPaint(e);
            }
        }

        public readonly VoidEvent ApplyChanges = new VoidEvent();

        private TextBox OddsBox = new TextBox();
        private Button MoveUpDownButton = new Button();

        private double odds;

        public readonly VoidEvent OnOddsChange = new VoidEvent();

        /// <summary>
        /// Baseline written only by the Odds setter. It is used by ValidChange, by Revert, and by
        /// the changed-text colour.
        /// </summary>
        private double originalOdds;

        public bool ValidChange
        {
            get
            {
                // True only when the price was edited away from the baseline and passes ValidOdds.
                return odds != originalOdds && ValidOdds;
            }
        }

        public bool ValidOdds
        {
            get
            {
                // With no layout manager, market or odds manager, no price counts as valid.
                if (LayoutManager == null ||
                    LayoutManager.Market == null ||
                    LayoutManager.Market.OddsManager == null)
                {
                    return false;
                }
                // The range check is inclusive. Example: with market bounds 1.01 to 1000, odds of
                // 1.005 fail even when the text parsed.
                return validOdds && odds >= LayoutManager.Market.OddsManager.LowestOdds && odds <= LayoutManager.Market.OddsManager.HighestOdds;
            }
        }

        public bool TextBoxVisible
        {
            get { return OddsBox.Visible; }
            set { OddsBox.Visible = value; }
        }

        public bool TextBoxFocused
        {
            get { return OddsBox.Focused; }
        }

        /// <summary>
        /// Set in KeyDown for any key that is not a digit or Backspace; KeyPress reads it to drop
        /// that character.
        /// </summary>
        private bool NonNumberEntered;
        private bool validOdds;

        /// <summary>
        /// Public bounds for stepping, for the menu range and for the min/max button image. MinOdds
        /// defaults to 0 and MaxOdds to 1,000,000.
        /// </summary>
        public double MinOdds;
        public double MaxOdds = 1000000;
        /// <summary>
        /// Chooses the auto-changed background. Every user edit path clears it, and only outside
        /// code can set it true.
        /// </summary>
        public bool SystemChanged;

        private Rectangle priceRect;

        public Rectangle PriceRect
        {
            get
            {
                return priceRect;
            }
            set
            {
                // The rectangle is in the parent's coordinates. Its top-left corner places this
                // control, and DoLayout uses only its size.
                priceRect = value;
                Location = new Point(priceRect.Left, priceRect.Top);
                DoLayout();
            }
        }
        public double Odds
        {
            get
            {
                return odds;
            }
            set
            {
                // Setting Odds also resets the baseline, so ValidChange is false right after it.
                originalOdds = value;
                // A zero price is shown as an empty box rather than "0".
                if (value == 0)
                    OddsBox.Text = "";
                else
                    OddsBox.Text = value.ToString();
                odds = value;
                // Validity comes from the displayed text, so this setter needs LayoutManager and
                // its Market to be set already.
                validOdds = LayoutManager.Market.OddsManager.ValidOdds(OddsBox.Text);
                SystemChanged = false;
                DoLayout();
            }
        }


        /// <summary>
        /// Builds the child controls only. Colours, layout and the LayoutManager come from the
        /// public constructor, which chains to this one.
        /// </summary>
        private OddsControl()
        {
            TabStop = false;
            DoubleBuffered = true;
            Visible = false;
            Padding = new Padding(0);
            Margin = new Padding(0);

            OddsBox.AutoSize = false;
            OddsBox.TextAlign = HorizontalAlignment.Center;
            OddsBox.BorderStyle = BorderStyle.None;
            OddsBox.TabStop = true;
            OddsBox.Location = new Point(2, 2);

            // The text box's key handlers are also attached to the button below, so shortcuts and
            // digit filtering work whichever child has focus.
            OddsBox.KeyPress += OnTextBoxKeyPress;
            OddsBox.KeyDown += OnTextBoxKeyDown;
            OddsBox.KeyUp += OnTextBoxKeyUp;
            OddsBox.TextChanged += OddsBox_TextChanged;
            OddsBox.PreviewKeyDown += OddsBox_PreviewKeyDown;
            OddsBox.GotFocus += OnGotFocus;

            OddsBox.ContextMenuStrip = new OddsControlMenu(this);
            // A second placeholder; OnOpened clears it together with the first.
            OddsBox.ContextMenuStrip.Items.Add(new ToolStripMenuItem("Dummy"));

            MoveUpDownButton.BackgroundImage = Odds_Btn_Image;
            // set size to the size of the odds image
            MoveUpDownButton.Size = Odds_Btn_Image.Size;
            MoveUpDownButton.FlatStyle = FlatStyle.Flat;
            MoveUpDownButton.FlatAppearance.BorderSize = 0;
            MoveUpDownButton.TabStop = false;
            MoveUpDownButton.Click += new EventHandler(OnButtonClick);
            MoveUpDownButton.KeyPress += OnTextBoxKeyPress;
            MoveUpDownButton.KeyDown += OnTextBoxKeyDown;
            MoveUpDownButton.KeyUp += OnTextBoxKeyUp;

            Controls.Add(OddsBox);
            Controls.Add(MoveUpDownButton);
        }

        public OddsControl(LayoutManager layout_manager, OddsControlType type)
            : this()
        {
            LayoutManager = layout_manager;
            OddsBox.BackColor = Options.Palette.Colour("Edit Bet Background");
            OddsBox.ForeColor = Options.Palette.Colour("Bet Detail Text");
            ControlType = type;
            // LayoutManager must be set before this call, because DoLayout reads its StandardFont.
            DoLayout();
        }

        public void DoLayout()
        {
            SuspendLayout();
            // The control is the price area plus the button to its right. Example: a 40x18 price
            // area and a 12-pixel-wide image give 52x18.
            Size = new Size(PriceRect.Width + Odds_Btn_Image.Width, PriceRect.Height);
            MoveUpDownButton.Location = new Point(PriceRect.Width, 0);
            // The box sits at (2,2) and is shrunk so it stays inside the drawn border of the price
            // area.
            OddsBox.Size = new Size(PriceRect.Width - 3, PriceRect.Height - 4);
            OddsBox.Font = LayoutManager.StandardFont;
            if (Enabled)
            {
                OddsBox.ForeColor = Options.Palette.Colour("Bet Detail Text");
                // In UpdateBets mode the text turns the changed colour whenever it differs from
                // the baseline's string form.
                if (ControlType == OddsControlType.UpdateBets && originalOdds.ToString() != OddsBox.Text)
                {
                    OddsBox.ForeColor = Options.Palette.Colour("Edit Bet Changed Text");
                }

                if (SystemChanged)
                {
                    OddsBox.BackColor = Options.Palette.Colour("Edit Bet Auto Changed Background");
                }
                else
                {
                    OddsBox.BackColor = Options.Palette.Colour("Edit Bet Background");
                }
            }
            else
            {
                OddsBox.BackColor = Options.Palette.Colour("Edit Bet Disabled Background");
                OddsBox.ForeColor = Options.Palette.Colour("Edit Bet Disabled Text");
            }

            if (LayoutManager == null)
                MoveUpDownButton.BackgroundImage = Odds_Btn_Image;
            else
                if (LayoutManager.Market != null)
                {
                    // The max image is tested first, so a price at both limits shows as max. It is
                    // chosen at or above the market's highest price or MaxOdds. If the market is
                    // null the image is left as it was.
                    if (LayoutManager.Market.OddsManager.IsHighestOdds(odds) || odds >= LayoutManager.Market.OddsManager.HighestOdds || odds >= MaxOdds)
                        MoveUpDownButton.BackgroundImage = Odds_Btn_Image_Max;
                    else
                        if (LayoutManager.Market.OddsManager.IsLowestOdds(odds) || odds <= LayoutManager.Market.OddsManager.LowestOdds || odds <= MinOdds)
                            MoveUpDownButton.BackgroundImage = Odds_Btn_Image_Min;
                        else
                            MoveUpDownButton.BackgroundImage = Odds_Btn_Image;
                }
            ResumeLayout();
        }

        /// <summary>
        /// Uses the same priority as DoLayout's background colours: disabled first, then
        /// auto-changed, then normal.
        /// </summary>
        private static SolidBrush BackgroundBrush(bool enabled, bool system_changed)
        {
            if (!enabled)
                return Options.Palette.Brush("Edit Bet Disabled Background");

            if (system_changed)
                return Options.Palette.Brush("Edit Bet Auto Changed Background");

            return Options.Palette.Brush("Edit Bet Background");
        }

        private void DrawBackground(Graphics g, Rectangle PriceRect)
        {
            // One pixel is taken off the height because DrawRectangle draws one pixel past the
            // rectangle's bottom edge. Without it the bottom border would fall outside the price
            // area.
            Rectangle r = new Rectangle(PriceRect.Left, PriceRect.Top, PriceRect.Width, PriceRect.Height - 1);
            g.FillRectangle(BackgroundBrush(Enabled, SystemChanged), r);
            g.DrawRectangle(Options.Palette.Pen("Edit Bet Border"), r);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Layout and colours are recomputed on every paint, so changes to Enabled or
            // SystemChanged appear without an explicit DoLayout call.
            DoLayout();
            DrawBackground(e.Graphics, new Rectangle(0, 0, PriceRect.Width, PriceRect.Height));
            base.OnPaint(e);
        }

        /// <summary>
        /// Paints the background and the button image on another surface at PriceRect, in parent
        /// coordinates. The min/max choice comes from the caller's parameters, not from the
        /// control's own state.
        /// </summary>
        public void PaintBackgroundBitmap(Graphics g, BetAmendmentControl.BetLayoutParameters param)
        {
            DrawBackground(g, PriceRect);
            if (param.highest_odds)
            {
                g.DrawImage(Odds_Btn_Image_Max, PriceRect.Right, PriceRect.Top);
            }
            else
                if (param.lowest_odds)
                    g.DrawImage(Odds_Btn_Image_Min, PriceRect.Right, PriceRect.Top);
                else
                    g.DrawImage(Odds_Btn_Image, PriceRect.Right, PriceRect.Top);
        }

        public void DrawOddsText(Graphics g)
        {
            // Draws the price text on the caller's surface only while the control is disabled or
            // hidden. The child text box is not shown then, so this keeps the value visible.
            if (Enabled == false || Visible == false)
            {
                Rectangle rect;
                // Text longer than two characters is shifted one pixel further left.
                if (OddsBox.Text.Length > 2)
                    rect = new Rectangle(Left + OddsBox.Left - 1, Top + OddsBox.Top - 1, OddsBox.Width, OddsBox.Height);
                else
                    rect = new Rectangle(Left + OddsBox.Left, Top + OddsBox.Top - 1, OddsBox.Width, OddsBox.Height);

                using (var brush = new SolidBrush(OddsBox.ForeColor))
                {
                    g.DrawString(OddsBox.Text, LayoutManager.StandardFont, brush, rect, LayoutManager.CenterAlignStringFormat);
                }

            }

        }



        public event EventHandler TabPressedEventHandler;
        protected void OnButtonClick(object sender, EventArgs e)
        {
            // Only a mouse click carries a position. A click raised another way changes nothing,
            // but it still reaches base.OnClick.
            if (e is MouseEventArgs)
            {
                // Example: with a 20-pixel-high image, Y 5 steps up and Y 10 steps down.
                if (((MouseEventArgs)e).Y < Odds_Btn_Image.Height / 2)
                    IncrementOdds();
                else
                    DecrementOdds();
                // Focus goes back to the parent after a mouse step, so the text box does not keep
                // it.
                Parent.Focus();
            }
            base.OnClick(e);
        }

        private void OddsBox_TextChanged(object sender, EventArgs e)
        {
            // In Tab-handler mode the text is parsed on every change. Without a subscriber,
            // OnTextBoxKeyUp does the parsing instead.
            if (TabPressedEventHandler != null)
            {
                validOdds = LayoutManager.Market.OddsManager.ValidOdds(OddsBox.Text);
                if (validOdds)
                {
                    // Parsing happens only after OddsManager accepted the text.
                    odds = Convert.ToDouble(OddsBox.Text);
                    SystemChanged = false;
                    OnOddsChange.TriggerEvent();
                }
            }

        }

        private void OddsBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (TabPressedEventHandler != null && e.KeyCode == Keys.Tab)
            {
                // Marking Tab as an input key stops it from moving focus, so OnTextBoxKeyUp can
                // raise TabPressedEventHandler.
                e.IsInputKey = true;
            }

        }

        public void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {

            // Cleared on every key so the filter in OnTextBoxKeyPress applies only to the latest
            // key.
            NonNumberEntered = false;

            // Revert restores the baseline and raises OnOddsChange. The three shortcut checks are
            // independent, so one key can match more than one.
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("OddsControl", "Revert", e) == true)
            {
                odds = originalOdds;
                SystemChanged = false;
                OddsBox.Text = originalOdds.ToString();
                e.Handled = true;
                OnOddsChange.TriggerEvent();
            }

            // Page Down (Keys.Next) and Page Up (Keys.Prior) always step, alongside the
            // configurable shortcuts.
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("OddsControl", "Decrease", e) ||  e.KeyCode == Keys.Next)
            {
                e.Handled = true;
                DecrementOdds();
            }
            if (FenleVio.Forms.Shortcuts.ShortCutManager.compareShortCuts("OddsControl", "Increase", e) || e.KeyCode == Keys.Prior)
            {
                e.Handled = true;
                IncrementOdds();
            }
            // Key values 48 to 57 are the top-row digits and 96 to 105 the keypad digits. Any
            // other key except Backspace is flagged for suppression.
            if (e.KeyValue < 48 || e.KeyValue > 57)
            {
                if (e.KeyValue < 96 || e.KeyValue > 105)
                    if (e.KeyCode != Keys.Back)
                    {
                        NonNumberEntered = true;
                    }
            }

        }

        protected void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (NonNumberEntered)
            {
                string key_char = e.KeyChar.ToString();
                // A flagged key's character is swallowed unless it is the current decimal
                // separator, so users can still type fractional prices.
                if (key_char != TranslationManager.DecimalSeparator)
                    e.Handled = true;
            }
        }

        protected void OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            // Without a Tab subscriber the text is parsed on key up, and Tab's own key up is
            // ignored. With a subscriber, parsing happens in TextChanged and only Tab is acted on
            // here.
            if (TabPressedEventHandler == null)
            {
                validOdds = LayoutManager.Market.OddsManager.ValidOdds(OddsBox.Text);

                if (validOdds && e.KeyCode != Keys.Tab)
                {
                    odds = Convert.ToDouble(OddsBox.Text);
                    SystemChanged = false;
                    OnOddsChange.TriggerEvent();
                }
            }
            else
            {
                if (e.KeyCode == Keys.Tab)
                {
                    TabPressedEventHandler(this, new EventArgs());
                }
            }
            Parent.Refresh();
            base.OnKeyUp(e);
        }

        protected void OnGotFocus(Object sender, EventArgs e)
        {
            // Re-raises this control's focus handling when the inner text box gains focus.
            base.OnGotFocus(e);
        }




        public void IncrementOdds()
        {
            validOdds = true;
            SystemChanged = false;
            // A price already at or above MaxOdds is not stepped, but it is still redisplayed and
            // reported.
            if (odds < MaxOdds)
                odds = LayoutManager.Market.OddsManager.NextIncrement(odds);
            // If the odds are zero after the step, the control starts from the market's lowest
            // price instead.
            if (odds == 0)
                odds = LayoutManager.Market.OddsManager.LowestOdds;
            OddsBox.Text = odds.ToString();
            OnOddsChange.TriggerEvent();
            Parent.Refresh();

        }


        public void DecrementOdds()
        {
            validOdds = true;
            SystemChanged = false;
            // Stepping stops at MinOdds. If the odds are zero afterwards, they are replaced by the
            // market's highest price.
            if (odds > MinOdds)
                odds = LayoutManager.Market.OddsManager.PreviousIncrement(odds);
            if (odds == 0)
                odds = LayoutManager.Market.OddsManager.HighestOdds;
            OddsBox.Text = odds.ToString();
            OnOddsChange.TriggerEvent();
            Parent.Refresh();

        }

        public void FocusOdds()
        {
            OddsBox.Focus();
        }
    }
}
