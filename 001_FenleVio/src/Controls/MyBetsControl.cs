/*
 * Builds the collapsible My Bets tree. Plain model classes nest event type, market and selection,
 * and each is built from the bets and market data handed down from MyBets. Each model creates a
 * matching label control. These controls share MyBetsControlBase, which draws an icon and a header
 * row, toggles expansion on click, and sizes itself to its header plus its expanded children.
 * Every node holds the root MyBetsControl, because any expand or collapse calls Root.DoLayout to
 * recompute heights across the whole tree. Market rows reserve their right edge for two icons that
 * open the market in a grid or a ladder view.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.Options;
using BetfairAPI.DataTypes;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.CoreDataTypes;
using DB_To_XML_Converter;

namespace FenleVio.Controls
{
    public class MyBets
    {
        public readonly List<MyBetfairEventType> MyBetfairEventTypes = new List<MyBetfairEventType>();

        /// <summary>
        /// An event type is kept only if it appears in GetEventTypes.LastCall, in the order of
        /// EventTypes; an id missing there gets no node, and its markets are dropped with it.
        /// </summary>
        public MyBets(List<long> EventTypes, SortedList<MarketKey, MarketData> Markets, MUBet[] Bets)
        {
            //  pass all available event types
            foreach (long eventType in EventTypes)
            {
                foreach (BetfairAPI.Betfair.Sports.Global.EventType data in BetfairAPIImplementations.GetEventTypes.LastCall)
                {
                    if (eventType == data.id)
                    {
                        MyBetfairEventTypes.Add(new MyBetfairEventType(data, Markets, Bets));
                    }
                }
            }
        }

        public MyBetsControl MyControl
        {
            get
            {
                // Each read builds a new control tree over the same model.
                return new MyBetsControl(this);
            }
        }
    }

    public abstract class MyBetsControlBase : Label
    {
        /// <summary>
        /// Loaded once and shared by all nodes: the first is shown on collapsed rows, the second on
        /// expanded ones.
        /// </summary>
        protected static readonly Cursor ExpandCursor = new Cursor(frmMain.CursorsDir + @"Down.cur");
        protected static readonly Cursor CollapseCursor = new Cursor(frmMain.CursorsDir + @"Up.cur");

        protected Icon Icon;
        protected bool IsExpanded;

        /// <summary>
        /// Set by each subclass constructor; OnClick and OnDoubleClick call its DoLayout, so it
        /// must be set before any click arrives.
        /// </summary>
        protected MyBetsControl Root;

        protected abstract void SetColours();

        public MyBetsControlBase(Icon icon)
        {
            Icon = icon;
            TextAlign = ContentAlignment.TopLeft;
            // Children dock to the bottom, so they stack up from the lower edge and leave the top
            // MyHeight pixels for this node's own text and icon.
            this.Dock = DockStyle.Bottom;
            // Virtual call made before the subclass constructor body has run.
            SetColours();
        }

        protected virtual bool CanExpand
        {
            get
            {
                    return true;
            }
        }

        protected virtual int MyHeight
        {
            get
            {
                    // Header row height is twice the font size with a floor of 18. The cast
                    // happens before doubling, so 8pt gives 18, 9.5pt gives 9 × 2 = 18, and 10pt
                    // gives 20.
                    return this.Font.Size * 2 < 18 ? 18 : (int)this.Font.Size * 2;
            }
        }

        /// <summary>
        /// Arrow for rows that cannot expand; otherwise the expand cursor when collapsed and the
        /// collapse cursor when expanded.
        /// </summary>
        protected virtual Cursor GetCursor
        {
            get
            {
                if (!CanExpand)
                {
                    return Cursors.Arrow;
                }

                if (!IsExpanded)
                {
                    return ExpandCursor;
                }
                else
                {
                    return CollapseCursor;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Icon != null)
            {
                // Centres the icon vertically in the header row and uses the same offset from the
                // left edge; a 16-pixel icon in an 18-pixel row lands at (1, 1).
                e.Graphics.DrawIcon(Icon, (MyHeight - Icon.Height) / 2, (MyHeight - Icon.Height) / 2);
            }
        }

        public virtual void DoLayout()
        {
            this.SuspendLayout();
            // Font is taken from the shared option on every pass, and expanded rows are bold.
            this.Font = new Font("Tahoma", ApplicationOptionsManager.AllBetsControlControlOptions.FontSize.Value, IsExpanded ? FontStyle.Bold : FontStyle.Regular);

            SetColours();
            int MyHeight = this.MyHeight;
            
            foreach (Control fellow in this.Controls)
            {
                // Children are hidden when collapsed but still laid out, so their fonts and
                // heights are current when they are shown again.
                fellow.Visible = IsExpanded;
                if (fellow is MyBetsControlBase)
                {
                    (fellow as MyBetsControlBase).DoLayout();
                    if (IsExpanded)
                    {
                        // Height builds bottom-up: each child's DoLayout runs first, so its Height
                        // already includes its own expanded descendants.
                        MyHeight += fellow.Height;
                    }
                }
            }

            this.Height = MyHeight;
            this.BorderStyle = IsExpanded ? BorderStyle.None : BorderStyle.None;
            this.Cursor = GetCursor;

            // Left padding clears the icon: Icon.Width plus the gap left beside it, which for a
            // 16-pixel icon in an 18-pixel row is 16 + 18 - 16 = 18. Top padding is MyHeight / 14
            // + 1, which is 2 for an 18-pixel row.
            Padding = new Padding(Icon == null ? this.MyHeight / 14 + 1 : Icon.Width + this.MyHeight - Icon.Height, this.MyHeight / 14 + 1, 0, 0);

            this.ResumeLayout();
            this.Refresh();
        }

        protected override void OnClick(System.EventArgs e)
        {
            if (CanExpand && (e as MouseEventArgs).Button == MouseButtons.Left)
            {
                // Only this node flips; the whole tree is then laid out from the root, because a
                // height change moves every ancestor.
                IsExpanded = !IsExpanded;
                Root.DoLayout();
                this.Refresh();
            }
        }

        protected override void OnDoubleClick(System.EventArgs e)
        {
            if ((e as MouseEventArgs).Button == MouseButtons.Left && CanExpand)
            {
                // A double-click follows a Click that has already flipped IsExpanded, so the whole
                // subtree is set to that new state.
                SetAll(IsExpanded);
                Root.DoLayout();
            }

            base.OnDoubleClick(e);
        }

        /// <summary>
        /// Recurses into every descendant; nodes that cannot expand keep their state, but their
        /// children are still visited.
        /// </summary>
        private void SetAll(bool expanded)
        {
            if (CanExpand)
            {
                this.IsExpanded = expanded;
            }

            foreach (Control fellow in this.Controls)
            {
                if (fellow is MyBetsControlBase)
                {
                    (fellow as MyBetsControlBase).SetAll(expanded);
                }
            }
        }
    }

    public class MyBetsControl : MyBetsControlBase
    {
        public MyBets MyBetfair;
        
        public MyBetsControl(MyBets myBetfair)
            : base(IconManager.GetIcon(138))
        {
            // The root is its own Root. It starts expanded so the event type rows show, while
            // every lower level starts collapsed.
            this.Root = this;
            this.Text = "My Bets";
            this.MyBetfair = myBetfair;
            Dock = DockStyle.Top;

            // Replaced by the font from the option when DoLayout runs at the end of this
            // constructor.
            Font = new Font("Tahoma", 14, FontStyle.Bold);
            this.IsExpanded = true;

            // A palette change lays the tree out again so that SetColours picks up the new
            // colours; Dispose removes this handler.
            Palette.PaletteChanged.EventHandlers += DoLayout;

            foreach (MyBetfairEventType eventType in MyBetfair.MyBetfairEventTypes)
            {
                this.Controls.Add(eventType.MyControl(this));
            }
            DoLayout();
        }

        protected override void SetColours()
        {
            BackColor = Palette.Colour("Header Dark Shade");
            ForeColor = Palette.Colour("Header Text");
        }

        protected override void Dispose(bool disposing)
        {
            Palette.PaletteChanged.EventHandlers -= DoLayout;

            base.Dispose(disposing);
        }
    }

    public class MyBetfairEventType
    {
        public readonly BetfairAPI.Betfair.Sports.Global.EventType EventType;
        public readonly List<MyBetfairMarket> MyBetfairMarkets = new List<MyBetfairMarket>();
        
        public MyBetfairEventType(BetfairAPI.Betfair.Sports.Global.EventType eventType, SortedList<MarketKey, MarketData> Markets, MUBet[] Bets)
        {
            this.EventType = eventType;
            foreach (KeyValuePair<MarketKey, MarketData> Market in Markets)
            {
                // Keeps only the markets of this event type, in the sorted order of Markets.
                if (Market.Value.EventType == EventType.id)
                {
                    MyBetfairMarkets.Add(new MyBetfairMarket(Market.Key, Market.Value, Bets));
                }
            }
        }

        public MyBetfairEventTypeControl MyControl(MyBetsControl root)
        {
            return new MyBetfairEventTypeControl(this, root);
        }
    }

    public class MyBetfairEventTypeControl : MyBetsControlBase
    {
        private readonly MyBetfairEventType MyBetfairEventType;

        public MyBetfairEventTypeControl(MyBetfairEventType myBetfairEventType, MyBetsControl root)
            : base(IconManager.GetIconByEventId(myBetfairEventType.EventType.id))
        {
            this.Root = root;
            this.MyBetfairEventType = myBetfairEventType;
            this.BackColor = Color.FromArgb(160, 160, 160);
            Text = this.MyBetfairEventType.EventType.name;
            // This last assignment replaces the grey set above. SetColours is empty for this
            // class, so DoLayout keeps these colours.
            this.BackColor = Color.Black;
            this.ForeColor = Palette.Colour("Header{Sub} Text");

            foreach (MyBetfairMarket race in this.MyBetfairEventType.MyBetfairMarkets)
            {
                this.Controls.Add(race.MyControl(root));
            }
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            // The gradient covers only the header strip, MyHeight pixels high, not the area of
            // expanded children.
            Rectangle rect = new Rectangle(0, 0, this.Size.Width, MyHeight);
            using (System.Drawing.Drawing2D.LinearGradientBrush gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, Palette.Colour("Header{Sub} Dark Shade"), Palette.Colour("Header Light Shade"), 270f))
            {
                pevent.Graphics.FillRectangle(gradientBrush, rect);
            }
        }

        protected override void SetColours()
        {
        }
    }

    public class MyBetfairMarket
    {
        public readonly MarketKey MarketKey;
        public readonly MarketData MarketData;
        public readonly List<MyBetfairSelection> MyBetfairSelections = new List<MyBetfairSelection>();

        public MyBetfairMarket(MarketKey key, MarketData data, MUBet[] Bets)
        {
            this.MarketKey = key;
            this.MarketData = data;

            foreach (SelectionKey selkey in Selections(Bets))
            {
                MyBetfairSelections.Add(new MyBetfairSelection(selkey));
            }
        }

        /// <summary>
        /// Matches bets by market id alone and de-duplicates on selection id, Asian line id and
        /// handicap together, so the same runner at two handicaps gives two keys; order is first
        /// appearance.
        /// </summary>
        public List<SelectionKey> Selections(MUBet[] Bets)
        {
            List<SelectionKey> keys = new List<SelectionKey>();

            foreach (MUBet bet in Bets)
            {
                if (bet.marketId == this.MarketKey.MarketId)
                {
                    SelectionKey key = new SelectionKey(bet.selectionId, bet.asianLineId, bet.handicap);
                    if (!keys.Contains(key))
                    {
                        keys.Add(key);
                    }
                }
            }
            return keys;
        }

        public MyBetfairMarketControl MyControl(MyBetsControl root)
        {
            Icon icon = IconManager.GetIcon(16);
            // Keeps the icon at index 16 when no country row matches; the loop does not stop at a
            // match, so the last matching row wins.
            foreach (XMLROW entry in ((XMLTable)RacingCardNode.Countries).Rows)
            {
                CountryData row = (CountryData)entry;
                if (MarketData.ISO3CountryCode == row.CountryCode)
                {
                    icon = IconManager.GetIcon(row.Icon);
                }
            }
            return new MyBetfairMarketControl(this, root, icon);
        }
    }

    public class MyBetfairMarketControl : MyBetsControlBase
    {
        private readonly MyBetfairMarket MyBetfairMarket;

        public MyBetfairMarketControl(MyBetfairMarket myBetfairMarket, MyBetsControl root, Icon icon)
            : base(icon)
        {
            this.Root = root;
            this.MyBetfairMarket = myBetfairMarket;
            Text = (this.MyBetfairMarket.MarketData.SoccerFixtureName + " - " + (this.MyBetfairMarket.MarketData.EventType == 7 ? this.MyBetfairMarket.MarketData.startTime.ToShortTimeString() : "") + " " + this.MyBetfairMarket.MarketData.marketName).Substring(1);

            foreach (MyBetfairSelection runner in this.MyBetfairMarket.MyBetfairSelections)
            {
                this.Controls.Add(runner.MyControl(root));
            }
        }

        protected override void SetColours()
        {
            this.BackColor = Palette.Colour("Control Back Color");
            this.ForeColor = Color.Black;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Two icons sit at the right edge, one at Width - 40 and one at Width - 20, both
            // centred vertically using this row's own icon height.
            e.Graphics.DrawIcon(IconManager.GetIcon(172), this.Width - 16 - 16 - 8, (MyHeight - Icon.Height) / 2);
            e.Graphics.DrawIcon(IconManager.GetIcon(173), this.Width - 16 - 4, (MyHeight - Icon.Height) / 2);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Hand cursor over the icon area, the rightmost 40 pixels.
            this.Cursor = (e.X > this.Width - 16 - 16 - 8) ? Cursors.Hand : GetCursor;
            base.OnMouseMove(e);
        }

        protected override void OnClick(System.EventArgs e)
        {
            // Clicks left of the icons expand or collapse as usual. For a 300-pixel row, x up to
            // 260 toggles, 261 to 277 opens the grid view, and 278 or more opens the ladder view;
            // only the left button opens a view.
            if ((e as MouseEventArgs).X <= this.Width - 16 - 16 - 8)
            {
                base.OnClick(e);
                return;
            }

            if ((e as MouseEventArgs).Button == MouseButtons.Left)
            {
                if ((e as MouseEventArgs).X <= this.Width - 16 - 7)
                {
                    MarketManager.OpenMarket(new MarketManager.OpenMarketInfo(MyBetfairMarket.MarketKey, MarketManager.OpenMarketViewEnum.Grid, MarketManager.OpenMarketSourceEnum.Navigator));
                }
                else
                {
                    MarketManager.OpenMarket(new MarketManager.OpenMarketInfo(MyBetfairMarket.MarketKey, MarketManager.OpenMarketViewEnum.Ladder, MarketManager.OpenMarketSourceEnum.Navigator));
                }
            }
        }
    }

    public class MyBetfairSelection
    {
        public readonly SelectionKey SelectionKey;
        public readonly List<MyBetfairBet> MyBetfairBets = new List<MyBetfairBet>();

        public MyBetfairSelection (SelectionKey selectionKey)
        {
            this.SelectionKey = selectionKey;
        }

        public MyBetfairSelectionControl MyControl(MyBetsControl root)
        {
            return new MyBetfairSelectionControl(this, root, null);
        }
    }

    public class MyBetfairSelectionControl : MyBetsControlBase
    {
        private readonly MyBetfairSelection MyBetfairSelection;

        public MyBetfairSelectionControl(MyBetfairSelection myBetfairSelection, MyBetsControl root, Icon icon)
            : base(icon)
        {
            this.Root = root;
            this.MyBetfairSelection = myBetfairSelection;
            // The row text is the numeric selection id.
            this.Text = myBetfairSelection.SelectionKey.SelectionId.ToString();

            this.BackColor = Color.White;
        }

        /// <summary>
        /// Selections are leaves, so a click does not toggle them and the cursor stays an arrow.
        /// </summary>
        protected override bool CanExpand
        {
            get
            {
                return false;
            }
        }

        protected override void SetColours()
        {
            this.BackColor = Color.White;
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawIcon(IconManager.GetIcon(173), this.Width - 16 - 4, (MyHeight - IconManager.GetIcon(173).Height) / 2);
        }

        protected override void OnClick(System.EventArgs e)
        {
            // Only the rightmost 23 pixels, where the icon sits, act as its button; elsewhere the
            // base OnClick does nothing, because CanExpand is false.
            if ((e as MouseEventArgs).X <= this.Width - 16 - 7)
            {
                base.OnClick(e);
                return;
            }

            if ((e as MouseEventArgs).Button == System.Windows.Forms.MouseButtons.Left)
            {
                 MessageBox.Show("Open Ladder - TBI");
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            this.Cursor = (e.X > this.Width - 16 - 7) ? Cursors.Hand : GetCursor;
            base.OnMouseMove(e);
        }
    }

    public class MyBetfairBet
    {
        public MyBetfairBet ()
        { }
    }
}
