/*
 * Displays one market in its own floating form: a header of market labels with an optional book
 * row, above a panel of selection rows, plus a context menu for market, sort and grid options.
 * SetMarket binds a market and rebuilds the menu and child panels only when the reference changes.
 * After that, price and bet events pass through OnDataUpdated into SetMarketPrices, while option
 * and palette changes go to DoFullRedraw, DoLayout or SetColours. The market field and the closed
 * flag are the shared state; OnCloseMarket clears both together, and most handlers return early
 * for another market or a closed control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using BetfairAPI;
using BetfairAPI.DataTypes;
using BetfairAPI.TaskBase;
using BetfairAPIImplementations;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using static FenleVio.Options.SelectionSortOptions;
using FenleVio.Forms.Floating_Controls;


namespace FenleVio.Controls
{
    /// <summary>
    /// User control for one market; the header strip is its context menu source, and the floating
    /// form created in the constructor hosts it.
    /// </summary>
    public class MarketControl : UserControl, IContextMenuStrip, IMarketSuscriber, IHelpFile
    {
        /// <summary>
        /// Raised after SetMarket swaps in a new context menu strip, so holders of ParentMenu can
        /// pick up the replacement.
        /// </summary>
        readonly public VoidEvent contextMenuChange = new VoidEvent();
        public Size MyFloatingSize = new Size(400, 400);
        public readonly FloatingMarketControlForm.FloatingMarketControlOptions DisplayOptions;
        public VoidEvent ContextMenuChange
        {
            get { return contextMenuChange; }
        }
        /// <summary>
        /// Chooses how grid prices are refreshed. Any GridPrices value up to and including LTP in
        /// enum order forces Updated. Higher values defer to the ladder's PriceDisplay option, so
        /// the grid and ladder then share one setting.
        /// </summary>
        public BetfairAPI.DataTypes.MarketPricesInfo.UpdateTypeEnum PriceUpdateType
        {
            get
            {
                if (ApplicationOptionsManager.ApplicationOptions.GridPrices.Value <= GridPriceEnum.LTP)
                {
                    return MarketPricesInfo.UpdateTypeEnum.Updated;
                }
                else
                {
                    return ApplicationOptionsManager.LadderOptions.PriceDisplay.Value;
                }
            }
        }
        /// <summary>
        /// Header height with the book row; this matches the designed header, where the 21-pixel
        /// book panel sits under the label row.
        /// </summary>
        const int HEADER_HEIGHT_FULL = 45;
        /// <summary>
        /// Header height that leaves only the label row of the header visible.
        /// </summary>
        const int HEADER_HEIGHT_NO_BOOK = 22;

        /// <summary>
        /// Bound market. It is null before the first SetMarket and after OnCloseMarket, and is
        /// compared by reference in every event handler.
        /// </summary>
        Market market;
        /// <summary>
        /// When true, SetMarket never shows the book row, whatever show_book asks.
        /// </summary>
        public bool SingleSelection;
        /// <summary>
        /// True until SetMarket sees a non-closed market, and set again by OnCloseMarket; it stops
        /// the clock tick and selection price updates.
        /// </summary>
        bool closed;
        public bool Closed
        {
            get { return closed; }
        }
    
        public Market Market
        {
            get { return market; }
        }

        /// <summary>
        /// Returns the header's current strip; SetMarket disposes and replaces it, so callers
        /// should not cache the result.
        /// </summary>
        public ContextMenuStrip ParentMenu
        {
            get { return pnl_Header.ContextMenuStrip; }
        }



        #region construction


        public readonly FloatingMarketControlForm FloatingForm;

        /// <summary>
        /// Builds the control in an unbound state (book hidden, closed true, no market) and wires
        /// it to market, palette, timer and option events.
        /// </summary>
        public MarketControl(FloatingMarketControlForm.FloatingMarketControlOptions options)
        {
            this.DoubleBuffered = true;

            DisplayOptions = options;
            // A new control always starts out floating, overriding whatever docked state the
            // passed options held.
            DisplayOptions.Docked.Value = false;

            InitializeComponent();
           HideBook();

            pnl_Header.ContextMenuStrip = new MarketContextMenu(this);

            
            
             // The floating form receives this control and the same options object, so changes to
             // either are seen by both.
             FloatingForm = new FloatingMarketControlForm(this, DisplayOptions);
            
            // Stays closed until SetMarket sees an open market, so clock ticks and selection
            // updates do nothing before binding.
            closed = true;
            this.TabStop = false;
            this.Visible = true;
           
            // These handlers get the market that raised the event and compare it by reference with
            // the bound one, so events from other markets are dropped.
            Market.PricesChanged.EventHandlers += OnDataUpdated;
            Market.BetsChanged.EventHandlers += OnDataUpdated;
            Market.MarketClosed.EventHandlers += OnCloseMarket;
            SelectionDisplayManager.DisplayChanged.EventHandlers += OnDisplayChange;

            BackColor = FloatingForm.BackColor;
            pnl_Selections.BackColor = System.Drawing.Color.Black;

            Palette.PaletteChanged.EventHandlers += SetColours;
            // Runs once now, while no market is bound, so SetHeaderInfoColor returns early and
            // only the book colours and default header colour are applied.
            SetColours();

            Market.Subscribe(this);

            // Shared clock timer; each tick refreshes the status label while the control is open.
            MarketStauusControl.ClockTimer.Tick += ClockTimer_Tick;

            FloatingForm.Header.RefreshClick.EventHandlers += RefreshData;
            FloatingForm.Header.ShowRefreshLabel = true;

            // HedgeMarket acts as a trigger; the context menu's "Hedge Entire Market" item fires
            // it, and HedgeAll carries out the hedge.
            DisplayOptions.HedgeMarket.OnChanged.EventHandlers += HedgeAll;

            

            // Changes to price source, staking, click mode or race timer alter row content or
            // height, so these use the full redraw.
            ApplicationOptionsManager.ApplicationOptions.GridPrices.OnChanged.EventHandlers += DoFullRedraw;
            ApplicationOptionsManager.LadderOptions.PriceDisplay.OnChanged.EventHandlers += DoFullRedraw;

            ApplicationOptionsManager.BetSubmissionOptions.UseInGridStaking.OnChanged.EventHandlers += DoFullRedraw;
            ApplicationOptionsManager.BetSubmissionOptions.LeftRightClick.OnChanged.EventHandlers += DoFullRedraw;
            ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.RaceTimerHeight.OnChanged.EventHandlers += DoFullRedraw;
            ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions.ShowRaceTimer.OnChanged.EventHandlers += DoFullRedraw;

            // Switching global tools only needs sizes recomputed, so it uses DoLayout without
            // hiding the control.
            ApplicationOptionsManager.BetToolsOptions.UseGlobalTools.OnChanged.EventHandlers += DoLayout;
            // Forces the window handle to exist now, before the control is first shown.
            this.CreateHandle();


       
        }



      

        /// <summary>
        /// Binds mkt, which must not be null because its status is read first. Book visibility and
        /// the country display are recomputed on every call. The menu, child panels, labels and
        /// title are rebuilt only when mkt is a different object from the current market.
        /// </summary>
        public void SetMarket(Market mkt, bool show_book)
        {
           
            this.Visible = true;
            closed = mkt.MarketStatus == MarketStatusEnum.CLOSED;

            this.SuspendLayout();


            // Both conditions must hold: for example, show_book true with SingleSelection true
            // still hides the book.
            if (show_book && !SingleSelection)
            {
                ShowBook();
            }
            else
            {
                HideBook();
            }

            if (!Object.ReferenceEquals(mkt, market))
            {
                FloatingForm.FloatingFormRaceTimer.Market = mkt;
                market = mkt;
                Market.SubscriberChanged();
                // The old strip is disposed before the new one is assigned, and ContextMenuChange
                // then tells listeners that ParentMenu now returns a new object.
                pnl_Header.ContextMenuStrip.Dispose();
                pnl_Header.ContextMenuStrip = new MarketContextMenu(this);
                this.ContextMenuChange.TriggerEvent();
                pnl_book.SetMarket(mkt, show_book, Market.selectionDisplayManager);
                pnl_Selections.SetSelections(Market.selectionDisplayManager);
                SetHeaderInfoColor();
                lbl_Market_Time.Update(mkt);
                lbl_Market_Status.Update(market);
                FloatingForm.Text = " " + Market.DisplayMarketName;
            }

            // Country display precedence: an icon wins, then a non-empty ISO3 code, and otherwise
            // both are hidden. A market with icon and code "GBR" shows only the flag.
            if(Market == null)
            {
                CountryCode.Visible = MarketFlag.Visible = false;

            }
            else if (Market.CountryIconKey != null)
            {

                MarketFlag.Image = Market.CountryIconKey.ToBitmap();
                MarketFlag.Visible = true;
                CountryCode.Visible = false;

            }
            else if (Market.CountryISO3 != "" && Market.CountryISO3 != null)
            {
                CountryCode.Text = Market.CountryISO3;
                MarketFlag.Visible = false;
                CountryCode.Visible = true;
            }
            else
            {
                CountryCode.Visible = MarketFlag.Visible = false;
            }

            this.ResumeLayout();
        }
        /// <summary>
        /// Same as SetMarket(mkt, true); the book row is shown unless SingleSelection is set.
        /// </summary>
        public void SetMarket(Market mkt)
        {
            SetMarket(mkt, true);
        }

        /// <summary>
        /// Refreshes every price-dependent part of the header and book from the bound market, then
        /// the selection rows unless the control is closed.
        /// </summary>
        void SetMarketPrices()
        {

            SetHeaderInfoColor();
            pnl_book.SetMarketPrices(market);


            lbl_book_profit_loss.Update(market);
            lbl_TotalMatched.Update(market);
            lbl_Market_Status.Update(market);

            // A market whose status has become CLOSED gets a full redraw on each update. The
            // closed flag is not changed here, so selection prices keep updating until
            // OnCloseMarket runs.
            if (market.MarketStatus == MarketStatusEnum.CLOSED)
            {
                DoFullRedraw();
            }

            if (!closed)
            {
                pnl_Selections.UpdateSelectionPrices();
            }

        }


        /// <summary>
        /// Only the status label is updated each tick; other labels change on data events.
        /// </summary>
        void ClockTimer_Tick(object sender, EventArgs e)
        {
            if (closed) return;
            lbl_Market_Status.Update(market);
        }
        #endregion


        #region layout

        void HideBook()
        {
            pnl_Header.Height =  HEADER_HEIGHT_NO_BOOK;
        }
        void ShowBook()
        {
            pnl_Header.Height = HEADER_HEIGHT_FULL;
        }

        /// <summary>
        /// Blanks the header labels and the book panel's labels, so a closed control shows no stale
        /// figures.
        /// </summary>
        public void ClearLabels()
        {
            lbl_Market_Time.Text = "";
            lbl_Market_Status.Text = "";
            lbl_TotalMatched.Text = "";
            lbl_book_profit_loss.Text = "";
            pnl_book.ClearLabels();
        }

        /// <summary>
        /// Colours the header by status: suspended, closed and in-play each take a palette
        /// background and text colour. Any other status uses the default back colour with black
        /// text. The status label's own colour is not changed here.
        /// </summary>
        public void SetHeaderInfoColor()
        {
            if (market == null) return;
            if (market.MarketStatus == MarketStatusEnum.SUSPENDED)
            {
                pnl_Header_Info.BackColor = Palette.Colour("Market Status - Suspended");
                lbl_Market_Time.ForeColor = Palette.Colour("Market Status - Suspended Text");
                lbl_TotalMatched.ForeColor = Palette.Colour("Market Status - Suspended Text");
                CountryCode.ForeColor = Palette.Colour("Market Status - Suspended Text");

            }
            else if (market.MarketStatus == MarketStatusEnum.CLOSED)
            {
                pnl_Header_Info.BackColor = Palette.Colour("Market Status - Closed");

                lbl_Market_Time.ForeColor = Palette.Colour("Market Status - Closed Text");
                lbl_TotalMatched.ForeColor = Palette.Colour("Market Status - Closed Text");
                CountryCode.ForeColor = Palette.Colour("Market Status - Closed Text");

            }
            else if (market.MarketStatus == MarketStatusEnum.INPLAY)
            {
                pnl_Header_Info.BackColor = Palette.Colour("Market Status - In Play");
                lbl_Market_Time.ForeColor = Palette.Colour("Market Status - In Play Text");
                lbl_TotalMatched.ForeColor = Palette.Colour("Market Status - In Play Text");
                CountryCode.ForeColor = Palette.Colour("Market Status - In Play Text");

            }
            else
            {
                pnl_Header_Info.BackColor = Palette.Colour("Control Back Color");
                lbl_Market_Time.ForeColor = Color.Black;
                lbl_TotalMatched.ForeColor = Color.Black;
                CountryCode.ForeColor = Color.Black;

            }
        }

       
        /// <summary>
        /// Re-lays out the selection rows, sizes the control height to the bottom of the selections
        /// panel, and sets the width from the first row's RequiredWidth. The selections panel must
        /// hold at least one SelectionControl, or the cast and index throw.
        /// </summary>
        public void DoLayout()
        {
            SuspendLayout();
            


            pnl_Selections.DoLayout();

            if (Market != null)
            {
                Market.SubscriberChanged();
            }

           
            
            this.Height = pnl_Selections.Top + pnl_Selections.Height;
            // Width is first set one pixel wider while layout is suspended and then set back after
            // resuming. The final assignment is therefore always a real size change, even if
            // RequiredWidth equals the old width.
            Width = ((SelectionControl)pnl_Selections.Controls[0]).RequiredWidth + 1;
            ResumeLayout();

            
            Width = ((SelectionControl)pnl_Selections.Controls[0]).RequiredWidth;



        }  
        /// <summary>
        /// Hides the control while the race timer and sizes are recomputed, then re-shows it and
        /// refreshes the rows. The tabbed and stacked grid containers are re-laid out afterwards so
        /// they account for this control's new size.
        /// </summary>
        public void DoFullRedraw()
        {
            Visible = false;
            FloatingForm.DoLayoutRaceTimer();
            DoLayout();
            Visible = true;
            pnl_Selections.DisplayChange();

            MainInfoPanel.Instance.TabbedGridForm.MyControl.DoLayout();
            MainInfoPanel.Instance.StackedGridForm.MyControl.DoLayout();


        }

        /// <summary>
        /// Reacts only to the display manager of the bound market; changes from other markets'
        /// managers are ignored.
        /// </summary>
        public void OnDisplayChange(SelectionDisplayManager mgr)
        {

            if (market != null && (ReferenceEquals(mgr, Market.selectionDisplayManager)))
            {
                pnl_book.DisplayChange(market);
                pnl_Selections.DisplayChange();
                DoLayout();
            }
        }
        /// <summary>
        /// Unbinds the control when its own market closes. It hides the form and itself, clears
        /// labels, and detaches every selection row. Setting closed together with market = null
        /// keeps later handlers and the menu's OnOpening from reading a null market.
        /// </summary>
        public void OnCloseMarket(Market mkt)
        {

            if ((ReferenceEquals(mkt, market)))
            {
                FloatingForm.Visible = false;
                closed = true;
                market = null;
                Visible = false;
                HideBook();

                ClearLabels();
                foreach (SelectionControl control in pnl_Selections.Controls)
                {
                    control.Visible = false;
                    control.Selection = null;
                }
                FloatingForm.FloatingFormRaceTimer.Market = null;
            }

        }

        /// <summary>
        /// Entry point for price and bet changes. It drops events for other markets and skips work
        /// once the control is being disposed, because SetMarketPrices touches child controls.
        /// </summary>
        public void OnDataUpdated(Market mkt)
        {

            if (!ReferenceEquals(Market, mkt))
                return;

            
            if (IsDisposed || Disposing) return;


            SetMarketPrices();

        }

        #endregion
        #region events

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

        }

        /// <summary>
        /// Applies palette colours: the back-side book labels take the back button colours and the
        /// lay-side labels take the lay colours. The header is then reset to default before
        /// SetHeaderInfoColor reapplies the status colour.
        /// </summary>
        void SetColours()
        {
            
            pnl_book.lbl_Selections.BackColor
                = pnl_book.lbl_Back.BackColor
                = pnl_book.lbl_Book_Back.BackColor
                = Palette.Colour("Back Button");
            
            pnl_book.lbl_Winners.BackColor
                = pnl_book.lbl_Lay.BackColor
                = pnl_book.lbl_Book_Lay.BackColor
                = Palette.Colour("Lay Button");

            pnl_book.lbl_Selections.ForeColor
                = pnl_book.lbl_Back.ForeColor
                = pnl_book.lbl_Book_Back.ForeColor
                = Palette.Colour("Back Button Text");

            pnl_book.lbl_Winners.ForeColor
                = pnl_book.lbl_Lay.ForeColor
                = pnl_book.lbl_Book_Lay.ForeColor
                = Palette.Colour("Lay Button Text");

            pnl_book.lbl_Centre.BackColor = Palette.Colour("Control Back Color");


            pnl_Header_Info.BackColor = Palette.Colour("Control Back Color");
            pnl_Selections.Refresh();
            SetHeaderInfoColor();
        }

        /// <summary>
        /// Runs from the floating header's refresh click; does nothing when no market is bound.
        /// </summary>
        void RefreshData()
        {
            if (Market != null)
            {
               Market.RefreshData();
            }

        }

        /// <summary>
        /// Clicking the book profit/loss figure hedges the whole bound market.
        /// </summary>
        private void lbl_book_profit_loss_Click(object sender, EventArgs e)
        {
            Ladder.HedgeMarket(Market, PlaceBetSource.MARKET_CONTROL_BOOK_PROFIT_LOSS_CLICK);
        }

        /// <summary>
        /// Shows a hand cursor only while the label has text, that is, while there is a figure to
        /// click.
        /// </summary>
        private void lbl_book_profit_loss_MouseMove(object sender, MouseEventArgs e)
        {
            if (lbl_book_profit_loss.Text == "")
            {
                Cursor = Cursors.Default;
            }
            else
            {
                Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// A rolled-up form hides this control; every Refresh re-reads the RolledUp option before
        /// repainting.
        /// </summary>
        public override void Refresh()
        {
            Visible = !DisplayOptions.RolledUp.Value;
            base.Refresh();
        }


        /// <summary>
        /// Runs when the HedgeMarket trigger changes and hedges the bound market with a hedge-all
        /// source tag.
        /// </summary>
        void HedgeAll()
        {
            Ladder.HedgeMarket(Market,
               PlaceBetSource.MARKET_CONTROL_HEDGE_ALL
               );
        }
        #endregion

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }

        /// <summary>
        /// Disposes designer components; the event subscriptions made in the constructor are not
        /// touched here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        public SelectionsPanel pnl_Selections;
        private System.Windows.Forms.Panel pnl_Header_Info;
        private MarketLabels.BookProfitLossLabel lbl_book_profit_loss;
        private MarketLabels.MarketStatusLabel lbl_Market_Status;
        private BookPanel pnl_book;
        private MarketLabels.MarketTimeLabel lbl_Market_Time;
        private MarketLabels.TotalMatchedLabel lbl_TotalMatched;
        private System.Windows.Forms.Panel pnl_Header;
        private System.Windows.Forms.Label CountryCode;
        private System.Windows.Forms.PictureBox MarketFlag;

        /// <summary>
        /// Builds the layout. The header panel docks to the top and holds an info panel that fills
        /// it, with the book panel docked at its bottom. The selections panel docks below the
        /// header and grows or shrinks with its rows. Sample texts such as the date and amount are
        /// overwritten once a market is bound.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnl_Header_Info = new System.Windows.Forms.Panel();
            this.lbl_Market_Time = new MarketLabels.MarketTimeLabel();
            this.MarketFlag = new System.Windows.Forms.PictureBox();
            this.CountryCode = new System.Windows.Forms.Label();
            this.pnl_book = new BookPanel();
            this.lbl_Market_Status = new MarketLabels.MarketStatusLabel();
            this.lbl_book_profit_loss = new MarketLabels.BookProfitLossLabel();
            this.lbl_TotalMatched = new MarketLabels.TotalMatchedLabel();
            this.pnl_Header = new System.Windows.Forms.Panel();
            this.pnl_Selections = new SelectionsPanel();
            this.pnl_Header_Info.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MarketFlag)).BeginInit();
            this.pnl_Header.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnl_Header_Info
            // 
            this.pnl_Header_Info.AutoSize = true;
            this.pnl_Header_Info.BackColor = System.Drawing.Color.PaleGoldenrod;
            this.pnl_Header_Info.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnl_Header_Info.Controls.Add(this.lbl_Market_Time);
            this.pnl_Header_Info.Controls.Add(this.MarketFlag);
            this.pnl_Header_Info.Controls.Add(this.CountryCode);
            this.pnl_Header_Info.Controls.Add(this.pnl_book);
            this.pnl_Header_Info.Controls.Add(this.lbl_Market_Status);
            this.pnl_Header_Info.Controls.Add(this.lbl_book_profit_loss);
            this.pnl_Header_Info.Controls.Add(this.lbl_TotalMatched);
            this.pnl_Header_Info.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_Header_Info.Location = new System.Drawing.Point(0, 0);
            this.pnl_Header_Info.Name = "pnl_Header_Info";
            this.pnl_Header_Info.Size = new System.Drawing.Size(463, 45);
            this.pnl_Header_Info.TabIndex = 0;
            // 
            // lbl_Market_Time
            // 
            this.lbl_Market_Time.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Market_Time.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lbl_Market_Time.Location = new System.Drawing.Point(2, 4);
            this.lbl_Market_Time.Name = "lbl_Market_Time";
            this.lbl_Market_Time.Size = new System.Drawing.Size(176, 16);
            this.lbl_Market_Time.TabIndex = 3;
            this.lbl_Market_Time.Text = "19th November 2008";
            this.lbl_Market_Time.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MarketFlag
            // 
            this.MarketFlag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MarketFlag.Location = new System.Drawing.Point(439, 2);
            this.MarketFlag.Name = "MarketFlag";
            this.MarketFlag.Size = new System.Drawing.Size(16, 16);
            this.MarketFlag.TabIndex = 15;
            this.MarketFlag.TabStop = false;
            // 
            // CountryCode
            // 
            this.CountryCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CountryCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CountryCode.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CountryCode.Location = new System.Drawing.Point(430, 4);
            this.CountryCode.Margin = new System.Windows.Forms.Padding(0);
            this.CountryCode.Name = "CountryCode";
            this.CountryCode.Size = new System.Drawing.Size(38, 16);
            this.CountryCode.TabIndex = 14;
            this.CountryCode.Text = "GBR";
            // 
            // pnl_book
            // 
            this.pnl_book.BackColor = System.Drawing.Color.Transparent;
            this.pnl_book.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnl_book.Location = new System.Drawing.Point(0, 22);
            this.pnl_book.Name = "pnl_book";
            this.pnl_book.Size = new System.Drawing.Size(461, 21);
            this.pnl_book.TabIndex = 13;
            // 
            // lbl_Market_Status
            // 
            this.lbl_Market_Status.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Market_Status.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Market_Status.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lbl_Market_Status.ForeColor = System.Drawing.Color.Red;
            this.lbl_Market_Status.Location = new System.Drawing.Point(172, 1);
            this.lbl_Market_Status.Name = "lbl_Market_Status";
            this.lbl_Market_Status.Size = new System.Drawing.Size(116, 21);
            this.lbl_Market_Status.TabIndex = 2;
            this.lbl_Market_Status.Text = "00:00:00:00";
            this.lbl_Market_Status.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_book_profit_loss
            // 
            this.lbl_book_profit_loss.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_book_profit_loss.BackColor = System.Drawing.Color.Transparent;
            this.lbl_book_profit_loss.Font = new System.Drawing.Font("Tahoma", 9.5F, System.Drawing.FontStyle.Bold);
            this.lbl_book_profit_loss.ForeColor = System.Drawing.Color.Green;
            this.lbl_book_profit_loss.Location = new System.Drawing.Point(278, 2);
            this.lbl_book_profit_loss.Name = "lbl_book_profit_loss";
            this.lbl_book_profit_loss.Size = new System.Drawing.Size(69, 16);
            this.lbl_book_profit_loss.TabIndex = 11;
            this.lbl_book_profit_loss.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_book_profit_loss.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbl_book_profit_loss_MouseMove);
            this.lbl_book_profit_loss.Click += new System.EventHandler(this.lbl_book_profit_loss_Click);
            // 
            // lbl_TotalMatched
            // 
            this.lbl_TotalMatched.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_TotalMatched.BackColor = System.Drawing.Color.Transparent;
            this.lbl_TotalMatched.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lbl_TotalMatched.Location = new System.Drawing.Point(339, 3);
            this.lbl_TotalMatched.Name = "lbl_TotalMatched";
            this.lbl_TotalMatched.Size = new System.Drawing.Size(91, 16);
            this.lbl_TotalMatched.TabIndex = 1;
            this.lbl_TotalMatched.Text = "£123,456,789";
            this.lbl_TotalMatched.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnl_Header
            // 
            this.pnl_Header.BackColor = System.Drawing.Color.Transparent;
            this.pnl_Header.Controls.Add(this.pnl_Header_Info);
            this.pnl_Header.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnl_Header.Location = new System.Drawing.Point(0, 0);
            this.pnl_Header.Name = "pnl_Header";
            this.pnl_Header.Size = new System.Drawing.Size(463, 45);
            this.pnl_Header.TabIndex = 4;
            // 
            // pnl_Selections
            // 
            this.pnl_Selections.AutoScroll = true;
            this.pnl_Selections.AutoSize = true;
            this.pnl_Selections.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnl_Selections.BackColor = System.Drawing.Color.Green;
            this.pnl_Selections.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnl_Selections.Location = new System.Drawing.Point(0, 45);
            this.pnl_Selections.Margin = new System.Windows.Forms.Padding(0);
            this.pnl_Selections.Name = "pnl_Selections";
            this.pnl_Selections.Size = new System.Drawing.Size(463, 0);
            this.pnl_Selections.TabIndex = 3;
            // 
            // MarketControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.pnl_Selections);
            this.Controls.Add(this.pnl_Header);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MarketControl";
            this.Size = new System.Drawing.Size(463, 45);
            this.pnl_Header_Info.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MarketFlag)).EndInit();
            this.pnl_Header.ResumeLayout(false);
            this.pnl_Header.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Menu



        /// <summary>
        /// Context menu for a market control. It holds market navigation items, next-race items
        /// unless the product is Betdaq, and the hedge, sort, selections and option menus.
        /// </summary>
        public class MarketContextMenu : FenleVioContextMenuStrip<MarketControl>
        {


            private readonly Selections_Menu SelectionsMenu;
            private readonly Selections_Sort_Menu SelectionsSortMenu;
            public MarketContextMenu(MarketControl MarketControl)
                : base(MarketControl)
            {


                Items.AddRange(new ToolStripItem[]{
                    new CloseMarketMenu(MarketControl),
                    new CloseAllMarketsMenu(MarketControl),
                    new OpenLadderMenu(MarketControl),
                    new ToolStripSeparator(),
                    new MyMarketsTreeView.AddMarketMenu(MarketControl),
                    new MyMarketsTreeView.MyMarketsMenu(MarketControl),
                    new RecentMarketsMenu(MarketControl),
                    new ThisEventMenu(MarketControl)


                });




                // The two next-races menus for horse and greyhound racing are added only when the
                // exchange product flag is not Betdaq.
                if (BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value != BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betdaq)
                {

                    Items.AddRange(new ToolStripItem[]{


                        new NextRacesMenu(MarketControl, HorseRacingTreeView.Instance),
                    new NextRacesMenu(MarketControl, GreyhoundRacingTreeView.Instance),
                    

                    });

                }

                // The sort and selections menus are stored in fields as they are created so
                // OnOpening can toggle them.
                Items.AddRange(new ToolStripItem[]{
                   
                    new ToolStripSeparator(),

               new TriggerMenuItem(MarketControl.DisplayOptions.HedgeMarket, TranslationManager.Translate("Market Control", "Hedge Entire Market"), "149"),
                    
                     SelectionsSortMenu = new Selections_Sort_Menu(null, TranslationManager.Translate(
                      "Market Control", "Sort"), MarketControl),

                    SelectionsMenu = new Selections_Menu(MarketControl),
                    new ToolStripSeparator(),
                new EnhancedTypeEnumSubMenu<FenleVio.Options.ApplicationOptions.MainInfoBarMarketSwitch>(ApplicationOptionsManager.ApplicationOptions.MainInfoGridSelect,TranslationManager.Translate("Ladder Menu", "Switch Primary Market on.."), "Ladder Menu", "211"),
                new FenleVio.Options.BetSubmissionOptions.GridAdvancedBettingMenu(ApplicationOptionsManager.BetSubmissionOptions, MarketControl),
                new ApplicationOptionsMenu(null, MarketControl),
                new HorseRacingOptions(MarketControl),
                    
                  new RacingTimerMenu(ApplicationOptionsManager.ApplicationOptions.RaceTimerOptions, MarketControl),
                new GridOperationModeMenu(MarketControl.DisplayOptions),

                });
            }



            /// <summary>
            /// Hides sort and selection menus for a closed control or closed market. Because
            /// &amp;&amp; stops at a closed control, the market's status is never read after
            /// OnCloseMarket has set it to null.
            /// </summary>
            protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
            {
              

                SelectionsSortMenu.Visible = SelectionsMenu.Visible = !MenuObject.Closed && !(MenuObject.market.MarketStatus == MarketStatusEnum.CLOSED);

                base.OnOpening(e);
            }
            /// <summary>
            /// Submenu offering one item for each grid mode: floating, stacked and tabbed.
            /// </summary>
            public class GridOperationModeMenu : FenleVioToolStripMenuItem<FloatingMarketControlForm.FloatingMarketControlOptions>
            {
                public GridOperationModeMenu(FloatingMarketControlForm.FloatingMarketControlOptions FloatingMarketControlOptions)
                    : base(FloatingMarketControlOptions, TranslationManager.Translate("Grid Menu", "Grid Mode"), null)
                {

                    DropDownItems.Add(new GridOperationModeMenuItem(FloatingMarketControlOptions, ApplicationOptions.GridOperationModeEnum.Floating));
                    DropDownItems.Add(new GridOperationModeMenuItem(FloatingMarketControlOptions, ApplicationOptions.GridOperationModeEnum.Stacked));
                    DropDownItems.Add(new GridOperationModeMenuItem(FloatingMarketControlOptions, ApplicationOptions.GridOperationModeEnum.Tabbed));
                    ImageKey = "126";
                }
                /// <summary>
                /// Sets this submenu hidden each time the menu is set up, before the base handling
                /// runs.
                /// </summary>
                public override void SetMenu()
                {
                    Visible = false;
                    base.SetMenu();
                }
                /// <summary>
                /// One grid mode choice; checked when the options' OperationMode equals its mode.
                /// </summary>
                private class GridOperationModeMenuItem : FenleVioToolStripMenuItem<FloatingMarketControlForm.FloatingMarketControlOptions>
                {
                    readonly ApplicationOptions.GridOperationModeEnum Mode;
                    public GridOperationModeMenuItem(FloatingMarketControlForm.FloatingMarketControlOptions FloatingMarketControlOptions, ApplicationOptions.GridOperationModeEnum mode)
                        : base(FloatingMarketControlOptions, "")
                    {
                        Mode = mode;
                    }
                    public override void SetMenu()
                    {
                        // The caption is the translated enum name, so renaming an enum member
                        // changes the translation key.
                        this.Text = TranslationManager.Translate("Grid Menu", Mode.ToString());
                        Checked = MenuObject.OperationMode.Value == Mode;
                        base.SetMenu();
                    }
                    protected override void OnClick(EventArgs e)
                    {
                        // Assigning OperationMode is the whole action; any change of grid mode
                        // follows from that option's own handlers.
                        MenuObject.OperationMode.Value = Mode;
                        base.OnClick(e);
                    }
                }
                
            }



        }
        #endregion
        /// <summary>
        /// Help topic key used when help is requested for this control.
        /// </summary>
        public string HelpFile
        {
            get { return "Grid Interface"; }
        }


        /// <summary>
        /// Returns the first selection of the bound market, or null when there is no market or it
        /// has no selections.
        /// </summary>
        public Selection FirstSelection
        {
            get { return Market != null && Market.Selections.Count > 0 ? Market.Selections[0] : null; }
        }



    }
}
