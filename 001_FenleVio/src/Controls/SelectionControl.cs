/*
 * A Windows Forms control that shows one runner as a header row of traded-money labels above back
 * prices, stake entry, lay prices and profit or loss labels, with a silk image, two chart buttons
 * and a ladder toolbar. SetSelection binds a Selection. DisplayPrices repaints only when
 * NeedRedraw sees the selection's CorePriceChange move, and Refresh pushes the selection into
 * every SelectionLabel and both PriceBoxes before repainting. The child labels and price boxes
 * start hidden, and OnPaint draws them onto this control's own surface. DoLayout positions the
 * children from the current options and rebuilds LadderPicker, which OnClick uses to turn header
 * clicks into ladder requests. Handlers added to static events in the constructor are removed
 * again in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using FenleVio;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair;
using FenleVio.Forms.Floating_Controls;
using FenleVio.Graphs;
using BetfairAPIImplementations;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.Betfair.Sports.Exchange;
using Labelling=FenleVio.Controls.SelectionLabels;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls
{
	/// <summary>
	/// The 3 rows that displays markets runners, 
	/// back prices, lay prices, and other stats.
	/// </summary>
	public class SelectionControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Ascending x boundaries rebuilt by DoLayout, where OnClick picks the first entry greater
        /// than the click X and sends its index plus one. With GridPrices of 3 it holds eight
        /// entries: three back box lefts, three lay box lefts, lbl_If_Win.Left and Width, so a
        /// click left of BackPriceBoxes.Left picks entry 0 and requests ladder 1.
        /// </summary>
        private readonly List<int> LadderPicker = new List<int>();
		public static readonly VoidEventWithParam<SelectionStaking> SetDefautltStake = new VoidEventWithParam<SelectionStaking>();
        /// <summary>
        /// Its RequiredWidth is subtracted from the right edge when placing the chart buttons and
        /// the total traded label.
        /// </summary>
        private readonly LadderToolBar LadderToolBar = new LadderToolBar(LadderToolBar.LadderToolBarTypeEnum.Grid);

		/// <summary>
		/// Writing this field directly skips the setter's ladder toolbar relayout.
		/// </summary>
		public Selection selection;
		/// <summary>
		/// CorePriceChange value seen at the last redraw, used by NeedRedraw together with the one
		/// before it; Reset zeroes both.
		/// </summary>
		private long m_last_selection_change;
		private long m_previous_selection_change;

		private Labelling.SpreadTicksLabel label_spread_ticks;
		private Labelling.SelectionTotalTradedLabel lbl_Total_Traded;
		private Labelling.WeightOfMoneyLabel lbl_Weight_Of_Money;
		private Labelling.DescriptionLabel lblRunner;
		private Labelling.LastTradedPriceLabel lbl_LastTradedPrice;
		private Labelling.RecentlyTradedAmountLabel lbl_Recently_Traded_Amount;
		private Labelling.IfWinLabel lbl_If_Win;
		private Labelling.IfLossLabel lbl_If_loss;
		private Labelling.HedgeStakeLabel label_hedge_stake;
		private Labelling.BookProfitLossLabel label_book_value;
		private SelectionDisplayManager m_selectionDisplayManager;

		/// <summary>
		/// Shared by every instance; OnPaint draws them in the header's top right and OnClick tests
		/// matching 15x15 rectangles, so both must move together.
		/// </summary>
		public static System.Drawing.Image Chart1 = System.Drawing.Image.FromFile((frmMain.ImageDir+@"Scroll Buttons\" +@"CHART1.bmp").Replace('\\', System.IO.Path.DirectorySeparatorChar));
		public static System.Drawing.Image Chart2 = System.Drawing.Image.FromFile((frmMain.ImageDir+@"Scroll Buttons\" +@"CHART2.bmp").Replace('\\', System.IO.Path.DirectorySeparatorChar));
		
		public Selection Selection
		{
			get
			{ 
				return this.selection;
			}
			// Runs on every assignment, including the null set by Reset, so the toolbar always
			// lays out for the current selection.
			set
			{
				this.selection = value;
                this.LadderToolBar.DoLayout(this.Selection);
			}
		}
		public SelectionDisplayManager SelectionDisplayManager
		{
			get
			{
				return this.m_selectionDisplayManager;
			}
		}
        
		#region .NET Generated Stuff
		private PriceBoxes BackPriceBoxes;
		private PriceBoxes LayPriceBoxes;
		public SelectionStaking SelectionStaking;
		#endregion

		public SelectionControl()
		{
            // All child content is painted in OnPaint, so double buffering keeps the whole row
            // from flickering on each refresh.
            this.DoubleBuffered = true;
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			this.TabStop = false;

			// Every handler added here to a static event is removed in Dispose; otherwise the
			// static event would keep a reference to this control.
			Palette.PaletteChanged.EventHandlers += new VoidEvent.VoidDelegate(this.Refresh);
			Market.SilksRetrieved.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(this.OnMarketDataChange);
            Market.BetsChanged.EventHandlers += new VoidEventWithParam<Market>.DataChangedDelegate<Market>(this.OnMarketDataChange);
  
			ApplicationOptionsManager.ApplicationOptions.ShowSilks.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.DoLayout);
			ApplicationOptionsManager.ApplicationOptions.ShowSaddleColth.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.DoLayout);
			ApplicationOptionsManager.ApplicationOptions.ShowStallDraw.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.DoLayout);

			// The designer creates both PriceBoxes alike; this turns the second one into the lay
			// side, clearing its child controls before DoLayout rebuilds it.
			LayPriceBoxes.BetType = BetTypeEnum.L;
			LayPriceBoxes.Controls.Clear();
			LayPriceBoxes.DoLayout();

			// Added after InitializeComponent, so the toolbar comes last in Controls.
			Controls.Add(this.LadderToolBar);
		}

		/// <summary>
        /// Loads the selection into the control[Active data]
		/// </summary>
		/// <param name="selection">The Selection to load</param>
		public void SetSelection(SelectionDisplayManager selectionDisplayManager, Selection selection)
		{
			// Passing the current selection again does nothing, so stakes are not reset. The
			// selection must not be null, because its Market is read after the assignment. The
			// staking control gets the selection before its default back and lay stakes are set.
			if (this.Selection != selection)
			{
                m_selectionDisplayManager = selectionDisplayManager;
				this.Selection = selection;
				this.SelectionStaking.Selection = selection;
				this.SelectionStaking.OnSetDefaultStakes(BetTypeEnum.B);
				this.SelectionStaking.OnSetDefaultStakes(BetTypeEnum.L);
				this.Selection.Market.OddsManager.AllOdds();
			}
		}

		/// <summary>
		/// Clear out all relevent data
		/// </summary>
		public void Reset()
		{
			// Zeroing both counters makes the next NeedRedraw return true: a nonzero
			// CorePriceChange cannot equal a previous value of 0.
			this.m_last_selection_change= this.m_previous_selection_change = 0;
			this.Selection = null;

			// clear labels, this wont affect the screen becasue m_selection == null
			foreach(System.Windows.Forms.Control cntrl in this.Controls)
			if(cntrl is Labelling.SelectionLabel)((Labelling.SelectionLabel)cntrl).Reset();
				
			// Hidden controls skip the repaint.
			if(this.Visible) this.Refresh();
		}

		/// <summary> 
        ///  Cleanup any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				Palette.PaletteChanged.EventHandlers -= new VoidEvent.VoidDelegate(this.Refresh);
				Market.SilksRetrieved.EventHandlers -= new VoidEventWithParam<Market>.DataChangedDelegate<Market>(this.OnMarketDataChange);
				Market.BetsChanged.EventHandlers -= new VoidEventWithParam<Market>.DataChangedDelegate<Market>(this.OnMarketDataChange);
				ApplicationOptionsManager.ApplicationOptions.ShowSilks.OnChanged.EventHandlers -= new VoidEvent.VoidDelegate(this.DoLayout);
				ApplicationOptionsManager.ApplicationOptions.ShowSaddleColth.OnChanged.EventHandlers -= new VoidEvent.VoidDelegate(this.DoLayout);
				ApplicationOptionsManager.ApplicationOptions.ShowStallDraw.OnChanged.EventHandlers -= new VoidEvent.VoidDelegate(this.DoLayout);
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer Generated
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.SelectionStaking = new FenleVio.Controls.SelectionStaking();
            this.LayPriceBoxes = new FenleVio.Controls.PriceBoxes();
            this.BackPriceBoxes = new FenleVio.Controls.PriceBoxes();
            this.lbl_Recently_Traded_Amount = new FenleVio.Controls.SelectionLabels.RecentlyTradedAmountLabel();
            this.lbl_LastTradedPrice = new FenleVio.Controls.SelectionLabels.LastTradedPriceLabel();
            this.lbl_Total_Traded = new FenleVio.Controls.SelectionLabels.SelectionTotalTradedLabel();
            this.label_hedge_stake = new FenleVio.Controls.SelectionLabels.HedgeStakeLabel();
            this.label_book_value = new FenleVio.Controls.SelectionLabels.BookProfitLossLabel();
            this.lbl_If_Win = new FenleVio.Controls.SelectionLabels.IfWinLabel();
            this.lbl_If_loss = new FenleVio.Controls.SelectionLabels.IfLossLabel();
            this.label_spread_ticks = new FenleVio.Controls.SelectionLabels.SpreadTicksLabel();
            this.lbl_Weight_Of_Money = new FenleVio.Controls.SelectionLabels.WeightOfMoneyLabel();
            this.lblRunner = new FenleVio.Controls.SelectionLabels.DescriptionLabel();
            this.SuspendLayout();
            // 
            // SelectionStaking
            // 
            this.SelectionStaking.BackColor = System.Drawing.Color.Black;
            this.SelectionStaking.Location = new System.Drawing.Point(228, 18);
            this.SelectionStaking.Name = "SelectionStaking";
            this.SelectionStaking.Size = new System.Drawing.Size(54, 32);
            this.SelectionStaking.TabIndex = 27;
            // 
            // LayPriceBoxes
            // 
            this.LayPriceBoxes.BackColor = System.Drawing.Color.Black;
            this.LayPriceBoxes.Location = new System.Drawing.Point(238, 18);
            this.LayPriceBoxes.Margin = new System.Windows.Forms.Padding(0);
            this.LayPriceBoxes.Name = "LayPriceBoxes";
            this.LayPriceBoxes.Size = new System.Drawing.Size(167, 31);
            this.LayPriceBoxes.TabIndex = 26;
            this.LayPriceBoxes.Visible = false;
            // 
            // BackPriceBoxes
            // 
            this.BackPriceBoxes.BackColor = System.Drawing.Color.Black;
            this.BackPriceBoxes.Location = new System.Drawing.Point(58, 18);
            this.BackPriceBoxes.Margin = new System.Windows.Forms.Padding(0);
            this.BackPriceBoxes.Name = "BackPriceBoxes";
            this.BackPriceBoxes.Size = new System.Drawing.Size(167, 31);
            this.BackPriceBoxes.TabIndex = 25;
            this.BackPriceBoxes.Visible = false;
            // 
            // lbl_Recently_Traded_Amount
            // 
            this.lbl_Recently_Traded_Amount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Recently_Traded_Amount.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Recently_Traded_Amount.Font = new System.Drawing.Font("Tahoma", 8.5F);
            this.lbl_Recently_Traded_Amount.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbl_Recently_Traded_Amount.Location = new System.Drawing.Point(320, 2);
            this.lbl_Recently_Traded_Amount.Name = "lbl_Recently_Traded_Amount";
            this.lbl_Recently_Traded_Amount.Size = new System.Drawing.Size(60, 13);
            this.lbl_Recently_Traded_Amount.TabIndex = 24;
            this.lbl_Recently_Traded_Amount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_Recently_Traded_Amount.Visible = false;
            // 
            // lbl_LastTradedPrice
            // 
            this.lbl_LastTradedPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_LastTradedPrice.BackColor = System.Drawing.Color.Transparent;
            this.lbl_LastTradedPrice.Font = new System.Drawing.Font("Tahoma", 8.5F, System.Drawing.FontStyle.Bold);
            this.lbl_LastTradedPrice.ForeColor = System.Drawing.Color.Red;
            this.lbl_LastTradedPrice.Location = new System.Drawing.Point(266, 2);
            this.lbl_LastTradedPrice.Name = "lbl_LastTradedPrice";
            this.lbl_LastTradedPrice.Size = new System.Drawing.Size(51, 13);
            this.lbl_LastTradedPrice.TabIndex = 23;
            this.lbl_LastTradedPrice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_LastTradedPrice.Visible = false;
            // 
            // lbl_Total_Traded
            // 
            this.lbl_Total_Traded.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Total_Traded.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Total_Traded.Font = new System.Drawing.Font("Tahoma", 8.5F);
            this.lbl_Total_Traded.Location = new System.Drawing.Point(347, 2);
            this.lbl_Total_Traded.Margin = new System.Windows.Forms.Padding(0);
            this.lbl_Total_Traded.Name = "lbl_Total_Traded";
            this.lbl_Total_Traded.Size = new System.Drawing.Size(82, 13);
            this.lbl_Total_Traded.TabIndex = 19;
            this.lbl_Total_Traded.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_Total_Traded.Visible = false;
            // 
            // label_hedge_stake
            // 
            this.label_hedge_stake.BackColor = System.Drawing.Color.Gray;
            this.label_hedge_stake.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.label_hedge_stake.ForeColor = System.Drawing.Color.Black;
            this.label_hedge_stake.Location = new System.Drawing.Point(1, 18);
            this.label_hedge_stake.Name = "label_hedge_stake";
            this.label_hedge_stake.Size = new System.Drawing.Size(56, 15);
            this.label_hedge_stake.TabIndex = 17;
            this.label_hedge_stake.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_hedge_stake.Visible = false;
            // 
            // label_book_value
            // 
            this.label_book_value.BackColor = System.Drawing.Color.LightGray;
            this.label_book_value.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.label_book_value.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_book_value.Location = new System.Drawing.Point(1, 34);
            this.label_book_value.Name = "label_book_value";
            this.label_book_value.Size = new System.Drawing.Size(56, 15);
            this.label_book_value.TabIndex = 18;
            this.label_book_value.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_book_value.Visible = false;
            // 
            // lbl_If_Win
            // 
            this.lbl_If_Win.BackColor = System.Drawing.Color.Gray;
            this.lbl_If_Win.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbl_If_Win.ForeColor = System.Drawing.Color.Black;
            this.lbl_If_Win.Location = new System.Drawing.Point(406, 18);
            this.lbl_If_Win.Name = "lbl_If_Win";
            this.lbl_If_Win.Size = new System.Drawing.Size(56, 15);
            this.lbl_If_Win.TabIndex = 2;
            this.lbl_If_Win.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_If_Win.Visible = false;
            // 
            // lbl_If_loss
            // 
            this.lbl_If_loss.BackColor = System.Drawing.Color.LightGray;
            this.lbl_If_loss.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbl_If_loss.ForeColor = System.Drawing.Color.Green;
            this.lbl_If_loss.Location = new System.Drawing.Point(406, 34);
            this.lbl_If_loss.Name = "lbl_If_loss";
            this.lbl_If_loss.Size = new System.Drawing.Size(56, 15);
            this.lbl_If_loss.TabIndex = 3;
            this.lbl_If_loss.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_If_loss.Visible = false;
            // 
            // label_spread_ticks
            // 
            this.label_spread_ticks.BackColor = System.Drawing.Color.LightGray;
            this.label_spread_ticks.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.label_spread_ticks.Location = new System.Drawing.Point(226, 18);
            this.label_spread_ticks.Name = "label_spread_ticks";
            this.label_spread_ticks.Size = new System.Drawing.Size(11, 31);
            this.label_spread_ticks.TabIndex = 10;
            this.label_spread_ticks.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_spread_ticks.Visible = false;
            // 
            // lbl_Weight_Of_Money
            // 
            this.lbl_Weight_Of_Money.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Weight_Of_Money.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Weight_Of_Money.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Weight_Of_Money.ForeColor = System.Drawing.Color.RoyalBlue;
            this.lbl_Weight_Of_Money.Location = new System.Drawing.Point(173, 2);
            this.lbl_Weight_Of_Money.Name = "lbl_Weight_Of_Money";
            this.lbl_Weight_Of_Money.Size = new System.Drawing.Size(93, 15);
            this.lbl_Weight_Of_Money.TabIndex = 22;
            this.lbl_Weight_Of_Money.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl_Weight_Of_Money.Visible = false;
            // 
            // lblRunner
            // 
            this.lblRunner.BackColor = System.Drawing.Color.Transparent;
            this.lblRunner.Font = new System.Drawing.Font("Tahoma", 8.5F, System.Drawing.FontStyle.Bold);
            this.lblRunner.Location = new System.Drawing.Point(2, -1);
            this.lblRunner.Name = "lblRunner";
            this.lblRunner.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblRunner.Size = new System.Drawing.Size(205, 19);
            this.lblRunner.TabIndex = 1;
            this.lblRunner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRunner.Visible = false;
            // 
            // SelectionControl
            // 
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.SelectionStaking);
            this.Controls.Add(this.LayPriceBoxes);
            this.Controls.Add(this.BackPriceBoxes);
            this.Controls.Add(this.lbl_Recently_Traded_Amount);
            this.Controls.Add(this.lbl_LastTradedPrice);
            this.Controls.Add(this.lbl_Total_Traded);
            this.Controls.Add(this.label_hedge_stake);
            this.Controls.Add(this.label_book_value);
            this.Controls.Add(this.lbl_If_Win);
            this.Controls.Add(this.lbl_If_loss);
            this.Controls.Add(this.label_spread_ticks);
            this.Controls.Add(this.lbl_Weight_Of_Money);
            this.Controls.Add(this.lblRunner);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "SelectionControl";
            this.Padding = new System.Windows.Forms.Padding(2, 0, 2, 2);
            this.Size = new System.Drawing.Size(463, 50);
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// Fast refresh, designed to refresh anytime there is new data
		/// </summary>
		public void DisplayPrices()
		{
			if((this.Selection != null) && this.NeedRedraw())
                this.Refresh();
		}

        /// <summary>
        /// Skips only when CorePriceChange is nonzero, equals the value from two redraws back and
        /// the recently traded label is empty. For values 5, 5, 5 with both fields at 0: the first
        /// call redraws (last 5), the second redraws (previous 5), and the third skips. A value of
        /// 0 always redraws.
        /// </summary>
        private bool NeedRedraw()
        {
            // dont draw if none of my data has changed
            // or... I want to show Recently Traded Amount and one of my prices have changed.
            if ((this.Selection.CorePriceChange != 0)
                && (this.Selection.CorePriceChange == m_previous_selection_change)
                && (this.lbl_Recently_Traded_Amount.Text == String.Empty))
                return false;

            this.m_previous_selection_change = this.m_last_selection_change;
            m_last_selection_change = this.Selection.CorePriceChange;
            return true;
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            try
            {
                // Fills only the 17-pixel header strip with a vertical gradient;
                // base.OnPaintBackground is not called, and drawing errors are logged instead of
                // thrown.
                Rectangle rectHeader = new Rectangle(1, 0, this.Width - 2, 17);
                using (LinearGradientBrush p_headingBrush = new LinearGradientBrush(rectHeader, Palette.Colour("Header{Sub} Dark Shade"), Palette.Colour("Header Light Shade"), 270.0F))
                    e.Graphics.FillRectangle(p_headingBrush, rectHeader);
            }
            catch(Exception exc)
            {
                ErrorManager.LogException(this, "OnPaintBackground()", exc);
            }
        }

        /// <summary>
        /// Paint the control
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            try
            {
                // Draw prices
                BackPriceBoxes.DrawMe(e.Graphics);
                LayPriceBoxes.DrawMe(e.Graphics);

                // draw labels
                foreach (Control ctrl in this.Controls)
                    if (ctrl is Labelling.SelectionLabel)
                        ((Labelling.SelectionLabel)ctrl).DrawMe(e.Graphics, new Point(0, 0));

                // Runs after the labels are drawn, so the white fill and the silk cover any label
                // in the 1,19 to 57,48 area.
                if (ApplicationOptionsManager.ApplicationOptions.ShowSilks.Value
                    && (this.Selection != null)
                    && (this.Selection.SilkImage != null))
                {
                    // fil the silk area to 'clear' any shading used for showing pending bets
                    using (SolidBrush p_sb = new SolidBrush(Color.White))
                        e.Graphics.FillRectangle(p_sb, new Rectangle(1, 19, 56, 29));

                    // draw silk
                    if(this.Selection.SilkImage != null) e.Graphics.DrawImage(this.Selection.SilkImage, new Point(14, 22));
                }

                // Chart buttons sit 32 and 17 pixels left of the toolbar's width from the right
                // edge; OnClick's hit rectangles use the same offsets.
                e.Graphics.DrawImageUnscaled(SelectionControl.Chart1, this.Width - 32 - LadderToolBar.RequiredWidth, 2);
                e.Graphics.DrawImageUnscaled(SelectionControl.Chart2, this.Width - 17 - LadderToolBar.RequiredWidth, 2);
            }
            catch (Exception exc)
            {
                ErrorManager.LogException(this, "OnPaint()", exc);
            }
            // Runs last, so Paint event subscribers draw on top of everything above.
            base.OnPaint(e);
        }

        protected override void OnClick(EventArgs e)
        {
            MouseEventArgs m = (MouseEventArgs)e;

            // Each chart button opens a floating graph of its own type for this selection's index
            // in the market's display manager.
            if ((this.Selection != null) && new Rectangle(this.Width - 32 - LadderToolBar.RequiredWidth, 2, 15, 15).Contains(m.Location))
                FloatingGraphForm.OpenFloatingGraphForm(Selection.Market.selectionDisplayManager.GetIndex(this.Selection), true, MultiGraphSplitContainer.ChartTypeEnum.Floating1);
            if ((this.Selection != null) && new Rectangle(this.Width - 17 - LadderToolBar.RequiredWidth, 2, 15, 15).Contains(m.Location))
                FloatingGraphForm.OpenFloatingGraphForm(Selection.Market.selectionDisplayManager.GetIndex(this.Selection), true, MultiGraphSplitContainer.ChartTypeEnum.Floating2);

            if(this.Selection != null)
            {
                // A left click above the price boxes counts as a header click. It either raises a
                // ladder request for the first LadderPicker boundary right of the click or is
                // swallowed, and in both cases the price boxes and labels never see it.
                if ((m.Button == System.Windows.Forms.MouseButtons.Left)
                    && (m.Y < this.BackPriceBoxes.Top))
                {
                    // find if they have clicked on any of our links
                    for(int i = 0; i < this.LadderPicker.Count; i++)
                        if (m.X < this.LadderPicker[i])
                        {
                            Ladders.SelectionLadderRequest.TriggerEvent(new Ladders.SelectionLadderChooser(this.Selection, i + 1));
                            return;
                        }
                    return;
                }

                // Both sides get every other click, along with the selection.
                this.BackPriceBoxes.HandleClick(m, this.Selection);
                this.LayPriceBoxes.HandleClick(m, this.Selection);

                foreach (Control ctrl in this.Controls)
                    if (ctrl is Labelling.SelectionLabel)
                    {
                        Labelling.SelectionLabel label = ctrl as Labelling.SelectionLabel;
                        // Only the book value and hedge stake labels turn a handled click into a
                        // hedge; the object casts make this a reference comparison.
                        if (label.HandleClick(m.Location, this.Selection))
                            if ((object)label == (object)this.label_book_value || (object)label == (object)this.label_hedge_stake)
                                Ladder.Hedge(this.Selection, false, PlaceBetSource.SELECTION_CONTROL_CLICK);
                    }
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            MouseEventArgs m = (MouseEventArgs)e;

            // check that Double click is enabled
            if (ApplicationOptionsManager.BetSubmissionOptions.PlaceBetDoubleClick.Value == BetSubmissionOptions.PlaceBetDoubleClickEnum.Submit_Second_Bet)
            {
                // Only with the Submit_Second_Bet option, and only when the pointer lies inside
                // either price box area, does OnClick run a second time for the double click. A
                // 1x1 rectangle makes the intersection test a point test.
                Rectangle r = new Rectangle(BackPriceBoxes.Location, BackPriceBoxes.Size);

                //  check back boxes
                if (r.IntersectsWith(new Rectangle(m.Location, new Size(1, 1))))
                    this.OnClick(e);
                else
                {
                    r = new Rectangle(LayPriceBoxes.Location, LayPriceBoxes.Size);
                    if (r.IntersectsWith(new Rectangle(m.Location, new Size(1, 1))))
                        this.OnClick(e);
                }

            }
            base.OnDoubleClick(e);

        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            // only use mouse over selection if it is ON or
            // or its set to AUTO and this is my market.
            if ((ApplicationOptions.MainInfoBarMarketSwitch.Mouse_Over_Selection == ApplicationOptionsManager.ApplicationOptions.MainInfoGridSelect)
                || ((this.Selection != null) && this.Selection.Market == MainInfoPanel.Instance.Market))
                MainInfoPanel.ShowSelection.TriggerEvent(this.Selection);

            base.OnMouseEnter(e);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // A hand cursor appears only when a quick hedge stake exists and the pointer is over
            // the two labels that OnClick turns into a hedge.
            if ((this.Selection != null) && (this.Selection.QuickHedgeStake != 0.0))
            {
                // check if over cover labels
                Rectangle r = new Rectangle(label_book_value.Location, label_book_value.Size);
                if (r.IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)))
                    this.Cursor = Cursors.Hand;
                else
                {
                    r = new Rectangle(this.label_hedge_stake.Location, this.label_hedge_stake.Size);
                    if (r.IntersectsWith(new Rectangle(e.X, e.Y, 1, 1)))
                        this.Cursor = Cursors.Hand;
                    else this.Cursor = Cursors.Default;
                }
            }
            else this.Cursor = Cursors.Default;
            base.OnMouseMove(e);
        }

        private void OnMarketDataChange(Market market)
        {
            // The static events fire for any market, so only changes to this selection's market
            // trigger a relayout and repaint.
            if ((this.Selection != null) && (this.Selection.Market == market))
            {
                this.DoLayout();
                this.Refresh();
            }
        }

		public override void Refresh()
		{
			// Children are fed the selection first, because base.Refresh repaints and OnPaint
			// draws whatever they hold. With no selection they keep their Reset state.
			if(this.Selection != null)
			{
				foreach(System.Windows.Forms.Control cntrl in this.Controls)
					if(cntrl is Labelling.SelectionLabel) ((Labelling.SelectionLabel)cntrl).Update(this.Selection);
									
				this.BackPriceBoxes.Update(Selection);
				this.LayPriceBoxes.Update(Selection);
			}
            base.Refresh();
		}

		private bool HasSilk
		{
			get
			{
				// Unlike OnPaint, this does not check SilkImage, so layout can reserve the silk
				// area before an image arrives.
				return (this.Selection != null) && (ApplicationOptionsManager.ApplicationOptions.ShowSilks.Value && this.Selection.Market.HasSilks);
			}
		}

		private bool PlaceMarket
		{
			get
			{
				// Multi-winner markets of type O keep the standard layout unchanged.
				return (this.Selection != null) && ( (this.Selection.Market.NumberOfWinners != 1) && (this.Selection.Market.MarketType == MarketTypeEnum.O) );
			}
		}

		public void DoLayout()
		{
			// Children lay out first, because DoStandardLabelLayout reads the price boxes' and
			// staking control's sizes.
			this.BackPriceBoxes.DoLayout();
			this.LayPriceBoxes.DoLayout();
			this.SelectionStaking.DoLayout();
			this.LadderToolBar.DoLayout(this.Selection);

			if(this.Selection != null)
			{
                // layout if price boxes are the full rows
                this.DoStandardLabelLayout();
				// If the hedge... I need to hide hedge label because there is no room
				// Use the silk image + hedge stake if available
				if(this.HasSilk && !this.PlaceMarket)
				{
					// The silk takes the left column, so the book value moves into the if-loss
					// slot. The if-loss label is parked outside the control, and the hedge stake
					// label is stretched over both rows.
					this.label_book_value.Location = this.lbl_If_loss.Location;
					this.label_book_value.Size = this.lbl_If_loss.Size;
					this.lbl_If_loss.Location = new Point(-100, -100);
					this.label_hedge_stake.Size = new Size(this.label_hedge_stake.Width, 31);
				}
				// fill the space I used to take with silks with the other labels
				if(!this.HasSilk && !this.PlaceMarket)
				{

					// With no silk, the if-loss label is parked off the control and the if-win
					// label is stretched to cover both rows.
					this.lbl_If_loss.Location = new Point(-100, -100);
					this.lbl_If_Win.Size = new Size(this.lbl_If_Win.Width, 31);
				}
			}
			this.Refresh();

            // Rebuilt after every position is final, since each boundary reads a current Left or
            // Width.
            this.LadderPicker.Clear();

            // find boundaries for ladder links
            for (int i = 0; i < ApplicationOptionsManager.ApplicationOptions.GridPrices.Value; i++)
                this.LadderPicker.Add(this.BackPriceBoxes.Left + i * (PriceBoxes.PriceBoxWidth + 1));
            for (int i = 0; i < ApplicationOptionsManager.ApplicationOptions.GridPrices.Value; i++)
                this.LadderPicker.Add(this.LayPriceBoxes.Left + i * (PriceBoxes.PriceBoxWidth + 1));
            this.LadderPicker.Add(this.lbl_If_Win.Left);
            this.LadderPicker.Add(this.Width);
		}


		/// <summary>
		/// Sets the left and width values of all the labels, ignoring the Left prices and the Right labels
		/// </summary>
		private void DoStandardLabelLayout()
		{
			// make sure these are set to dynamic layout
			this.label_book_value.Location = new Point(1, 34);
			// Restores the standard slots each time, undoing the moves DoLayout makes for silk
			// layouts.
			this.label_book_value.Size = new Size(56, 15);

			this.label_hedge_stake.Location = new Point(1, 18);
			this.label_hedge_stake.Size = new Size(56, 15);
			
			// With the designer sizes, back boxes at 58 and 167 wide put the spread label at 227,
			// the staking control on top of it, and the lay boxes at 227 + 54 + 2 = 283. Without
			// in-grid staking, the spread label goes to 226 and the lay boxes to 226 + 11 + 1 =
			// 238.
			if(ApplicationOptionsManager.BetSubmissionOptions.UseInGridStaking.Value)
			{
				this.label_spread_ticks.Left = this.BackPriceBoxes.Left + this.BackPriceBoxes.Width + 2;
				this.SelectionStaking.Left = this.label_spread_ticks.Left;
				this.SelectionStaking.Visible = true;
				this.LayPriceBoxes.Left = this.SelectionStaking.Left + this.SelectionStaking.Width + 2;
			}
			else
			{
				this.label_spread_ticks.Left = this.BackPriceBoxes.Left + this.BackPriceBoxes.Width + 1;
				this.SelectionStaking.Left = this.label_spread_ticks.Left;
				this.SelectionStaking.Visible = false;
				this.LayPriceBoxes.Left = this.label_spread_ticks.Left + this.label_spread_ticks.Width + 1;
			}

			// The right column follows the lay boxes: at 406 without in-grid staking and 451 with
			// it.
			this.lbl_If_Win.Location = new Point(this.LayPriceBoxes.Left + this.LayPriceBoxes.Width + 1, 18);
			this.lbl_If_Win.Size = new Size(56, 15);

			this.lbl_If_loss.Location = new  Point(this.LayPriceBoxes.Left + this.LayPriceBoxes.Width + 1, 34);
			this.lbl_If_loss.Size = new Size(56, 15);

			// Without in-grid staking this gives 56 + 406 + 1 = 463, matching the designer size.
			// With in-grid staking it gives 508.
			this.Width = this.lbl_If_loss.Width + this.lbl_If_loss.Left + 1;
            // The toolbar starts right after the if-win column and is one pixel shorter than the
            // control.
            this.LadderToolBar.Location = new Point(this.lbl_If_Win.Left + this.lbl_If_Win.Width, 1);
            this.LadderToolBar.Size = new Size(LadderToolBar.RequiredWidth, this.Height - 1);
			// Keeps the total traded label 116 pixels left of the toolbar's width from the right
			// edge.
			this.lbl_Total_Traded.Left = this.Width - 116 - LadderToolBar.RequiredWidth;
		}

        /// <summary>
        /// With the designer sizes and a toolbar width T, this is 56*2 + 2 + 167*2 + 2 + 11 + 2 + T
        /// = 463 + T without in-grid staking and 508 + T with it. These are the same widths
        /// DoStandardLabelLayout gives before the toolbar.
        /// </summary>
        public int RequiredWidth
        {
            get
            {
                if (ApplicationOptionsManager.BetSubmissionOptions.UseInGridStaking.Value)
                {
                    return (lbl_If_Win.Width * 2) + 2 + (BackPriceBoxes.Width * 2) + 2 + this.SelectionStaking.Width + 4 + LadderToolBar.RequiredWidth;
                }
                else
                {
                    return (lbl_If_Win.Width * 2) + 2 + (BackPriceBoxes.Width * 2) + 2 + this.label_spread_ticks.Width + 2 + LadderToolBar.RequiredWidth;
                }
            }
        }

        public void SubmitOneClickBet(MouseEventArgs m, BetTypeEnum initialBetType, int position)
        {
            // The options may change the clicked side's type based on the mouse event. The price
            // still comes from the position on the initially clicked side.
            BetTypeEnum betType = ApplicationOptionsManager.BetSubmissionOptions.GetBetType(m, initialBetType);

            BetTypeEnum oBetType = (betType == BetTypeEnum.B) ? BetTypeEnum.L : BetTypeEnum.B;
            double price = this.Selection.GetPrice(position, initialBetType);
            // The enhanced stake receives the opposite type, starting from the default stake and
            // stake type for the chosen bet type.
            double stake = StakeControl.GetEnhancedStake(oBetType, this.Selection.Market,
                price, ApplicationOptionsManager.DefaultStakingOptions.Stake(betType).Value, ApplicationOptionsManager.DefaultStakingOptions.StakeType(betType).Value);

            // if in grid staking enabled then use infogrid prices
            if (ApplicationOptionsManager.BetSubmissionOptions.UseInGridStaking.Value)
                stake = StakeControl.GetEnhancedStake(oBetType, this.Selection.Market,
                    price, this.SelectionStaking.GetStake(betType), this.SelectionStaking.GetStakeType(betType));
            // The in-grid staking values, when enabled, replace the default stake before the bet
            // is submitted with the one-click source tag.
            Ladder.SubmitBet(price, stake, betType,
                true, false, false,
                this.Selection, PlaceBetSource.SELECTION_CONTROL_ONE_CLICK);
        }
    }
}
