/*
 * Hosts the My Bets tree. It fetches matched and unmatched bets, collects the distinct markets
 * they belong to, and asks MarketHierarchy to load those markets. When DataLoaded reports that all
 * data is in, it builds a MyBets model and docks that model's control as its only child. Until
 * then, or after a failure, it is 25 pixels high and paints a status line. Its height follows the
 * child's through a Resize handler, and a font-size option rescales its width and lays the tree
 * out again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using DB_To_XML_Converter;
using System.Drawing.Drawing2D;
using FenleVio.Options;
using BetfairAPIImplementations;
using BetfairAPI;
using BetfairAPI.Betfair.Sports.Exchange;
using BetfairAPI.TaskBase;
using FenleVio.CoreDataTypes;
using BetfairAPI.Betfair.Sports.Global;

namespace FenleVio.Controls
{
	public class AllBetsControl : Control, IContextMenuStrip
	{
		#region Fields
        /// <summary>
        /// Set when building the tree throws; OnPaint then shows the error text instead of the
        /// loading text.
        /// </summary>
        private bool DataError;
        /// <summary>
        /// Bets from the last RefreshData, which may be null when the response had none;
        /// MarketDataLoaded later hands them to MyBets.
        /// </summary>
        private MUBet[] Bets;
		#endregion

		#region Properties
        public VoidEvent ContextMenuChange
        {
            get { return contextMenuChange; }
        }

        public readonly MarketHierarchy MarketHierarchy = new MarketHierarchy();
        /// <summary>
        /// Distinct market keys of the current bets, all on the UK exchange, in first-seen order;
        /// rebuilt by every RefreshData.
        /// </summary>
        public readonly List<BetfairAPI.DataTypes.MarketKey> UniqueMarkets = new List<BetfairAPI.DataTypes.MarketKey>();

        private readonly AllBetsMenu menu = new AllBetsMenu(ApplicationOptionsManager.AllBetsControlControlOptions);
        public readonly VoidEvent contextMenuChange = new VoidEvent();

		#endregion

		#region Constructor
        public AllBetsControl()
		{
            BackColor = Palette.Colour("Header Light Shade");
            // Subscribed before RefreshData runs, so the DataLoaded raised by the load it starts
            // is not missed.
            MarketHierarchy.DataLoaded.EventHandlers += MarketDataLoaded;
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();

            RefreshData();

            this.Height = 25;

            ApplicationOptionsManager.AllBetsControlControlOptions.FontSize.OnChanged.EventHandlers += OnFontSizeChanged;
		}
        #endregion

		#region Paint function
        protected override void OnPaint(PaintEventArgs e)
        {
            using (Font font = new Font("Tahoma", 13))
            {
                // Only seen while there is no child, since the docked tree covers this area once
                // SetData has run.
                e.Graphics.DrawString(DataError ? "Error Loading Data" : "Loading...", font, Palette.Brush("Header Text"), new Rectangle(0, 0, Width, Height), LayoutManager.CenterAlignStringFormat);
            }
            base.OnPaint(e);
        }
        #endregion

		#region Public methods
        /// <summary>
        /// Construct the interface to the all bets data
        /// </summary>
        /// <param name="MyBetfair"></param>
        public void SetData(MyBets MyBetfair)
        {
            // Detaching from the old child before Controls.Clear stops a discarded tree from still
            // resizing this control.
            if (Controls.Count > 0)
            {
                Controls[0].Resize -= OnSubControlResize;
            }
            Controls.Clear();

            Controls.Add(MyBetfair.MyControl);

            Controls[0].Resize += OnSubControlResize;
            this.Size = Controls[0].Size;
        }

        private void OnSubControlResize(object sender, EventArgs e)
        {
            // Raised when an expand or collapse changes the tree's height in its DoLayout, so this
            // control grows and shrinks with it.
            this.Height = Controls[0].Height;
        }

        public void RefreshData()
        {
            if (Controls.Count > 0)
            {
                Controls[0].Resize -= OnSubControlResize;
            }
            Controls.Clear();

            // Back to the placeholder height, so the status text shows while the data reloads.
            this.Height = 25;

            GetMatchedAndUnmatchedBets getAllBets = new GetMatchedAndUnmatchedBets(BettingExchangeType.UK, BetStatusEnum.MU, BetfairAPITask.APITaskPriorityEnum.High);
            // Response is read straight after ExecuteTask, so the code relies on the task having
            // finished when ExecuteTask returns.
            getAllBets.ExecuteTask();

            UniqueMarkets.Clear();
            // With no bets, UniqueMarkets stays empty and MyBets receives no event types, so only
            // an empty My Bets header is built.
            if (getAllBets.Response.bets != null)
            {
                foreach (MUBet bet in getAllBets.Response.bets)
                {
                    if (!UniqueMarkets.Contains(new BetfairAPI.DataTypes.MarketKey(BettingExchangeType.UK, bet.marketId)))
                    {
                        UniqueMarkets.Add(new BetfairAPI.DataTypes.MarketKey(BettingExchangeType.UK, bet.marketId));
                    }
                }
            }
            this.Bets = getAllBets.Response.bets;
            // Completion comes back through MarketHierarchy.DataLoaded, which MarketDataLoaded
            // handles.
            MarketHierarchy.LoadAllMarketsData();
        }

        private void MarketDataLoaded()
        {
            // The event may fire before every market is in; each partial call returns here, and
            // only the complete one builds the tree.
            if (!MarketHierarchy.HasAllData)
            {
                return;
            }

            try
            {
                // SortedList orders the markets by key, so the tree lists them in that order; Add
                // would throw on a repeated key, which the de-duplication in UniqueMarkets avoids.
                SortedList<BetfairAPI.DataTypes.MarketKey, MarketData> markets = new SortedList<BetfairAPI.DataTypes.MarketKey, MarketData>();
                foreach (BetfairAPI.DataTypes.MarketKey key in UniqueMarkets)
                {
                    markets.Add(key, MarketHierarchy.GetMarket(key));
                }

                // Event type ids in the order first met among the sorted markets; for example,
                // markets of types 2, 1, 2 give [2, 1].
                List<long> EventTypes = new List<long>();
                foreach (MarketData data in markets.Values)
                {
                    if (!EventTypes.Contains(data.EventType))
                    {
                        EventTypes.Add(data.EventType);
                    }
                }

                MyBets bfr = new MyBets(EventTypes, markets, this.Bets);
                SetData(bfr);

                DataError = false;
            }
            catch
            {
                // Any failure while building leaves the placeholder in place and repaints it with
                // the error text.
                DataError = true;
                Refresh();
            }
        }
        #endregion

		#region Events

		#region OnClick
        protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
		}
		#endregion

        #region IContextMenuStrip Members

        /// <summary>
        /// Menu with the font-size choices, offered to the host through IContextMenuStrip.
        /// </summary>
        public ContextMenuStrip ParentMenu
        {
            get { return menu; }
        }

        #endregion

        #region syncronize with coupon window
        private void OnFontSizeChanged()
        {
            // Width scales linearly with the option, so size 9.5 gives 380 pixels; the tree is
            // then laid out again so its rows take on the new font height.
            this.Width = (int)ApplicationOptionsManager.AllBetsControlControlOptions.FontSize.Value * 40;
            if (Controls.Count > 0)
            {
                (Controls[0] as MyBetsControl).DoLayout();
            }
        }
		#endregion // syncronize with coupon window

		#endregion

		#region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Private fields
		private System.ComponentModel.IContainer components;
		#endregion

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AllBetsControl
			// 
			this.Name = "AllBetsControl";
			this.Size = new System.Drawing.Size(431, 186);
			this.ResumeLayout(false);

		}
		#endregion

        #region private classes

        private class AllBetsMenu : FenleVioContextMenuStrip<Options.AllBetsControlControlOptions>
        {
            public AllBetsMenu(Options.AllBetsControlControlOptions options)
                : base(options)
            {
                // Choosing an entry writes options.FontSize, whose OnChanged event reaches
                // OnFontSizeChanged.
                Items.Add(new FontSizeMenu(options.FontSize));
            }
            public class FontSizeMenu : EnhancedTypeSubMenu<float>
            {
                /// <summary>
                /// Fixed choices from 5 to 15 points in half-point steps.
                /// </summary>
                public FontSizeMenu(EnhancedType<float> data)
                    : base(data, new float[] { 5.0f,5.5f,6.0f,6.5f,7.0f,7.5f, 8.0f, 8.5f, 9.0f, 9.5f, 10.0f, 10.5f, 11.0f, 11.5f, 12.0f, 12.5f, 13.0f,13.5f,14.0f,14.5f,15.0f }, CoreDataTypes.TranslationManager.Translate("Coupon Menus", "Font Size"))
                {
                    ImageKey = "157";
                }
            }
        }

        #endregion
    }
}
