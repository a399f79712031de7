/*
 * Lets the user pick filters for matched betting items, runs the query and pages the results ten
 * at a time. The constructor loads the saved options into the inputs and fills the lists from the
 * API's filter data, checking every entry whose Id is in the options. Each input's change handler
 * writes straight back into the shared options object, so choices are kept without pressing Apply.
 * Apply builds a FilterData, calls Api.execute and then reads Api.Snap.MatchedItems. Both Apply
 * and the pager pass a slice of that list to MatchedBettingPanel.MatchedItemsChanged.
 */
using FenleVio.Forms;
using FenleVio.Options;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls.MatchedBetting
{
    public class MatchedBettingFilterControl : UserControl
    {
        /// <summary>
        /// Shared by Apply and the pager handler: the pager slices whatever Api.Snap.MatchedItems
        /// the last execute left behind.
        /// </summary>
        private OddsMatcherApi Api;

        /// <summary>
        /// The caller's options object, changed in place by every change handler.
        /// </summary>
        private MatchedBettingForm.MatchedBettingFormOptions Options;
        private System.ComponentModel.IContainer components;
        private CheckedListBoxEx eventTypeListBox;
        private CheckedListBox marketTypeListBox;
        private CheckedListBox exchangesListBox;
        private Button applyButton;
        private Panel panel1;
        private BookieComboBox boolieComboBox;
        private static Dictionary<string, Image> imageFactory = new Dictionary<string, Image>();
        private BBAPager bbaPager1;
        private Label liquidityLabel;
        private Label oddsLabel;
        private Label ratingLabel;
        private NumericUpDown matchRatingFrom;
        private NumericUpDown matchRatingTo;
        private NumericUpDown backTo;
        private NumericUpDown backFrom;
        private NumericUpDown liquidity;
        private NumericUpDown commission;
        private Label commissionLabel;

        public MatchedBettingFilterControl(MatchedBettingForm.MatchedBettingFormOptions options,OddsMatcherApi api)
        {
            Api = api;
            this.Options = options;
            InitializeComponent();
            // These run after InitializeComponent so the spinners exist. NumericUpDown throws
            // ArgumentOutOfRangeException if a saved value is outside its Minimum and Maximum, for
            // example a commission above 10 or back odds below 1.01.
            matchRatingFrom.Value = options.MatchRatingFrom.Value;
            matchRatingTo.Value = options.MatchRatingTo.Value;
            backFrom.Value = options.BackOddsFrom.Value;
            backTo.Value = options.BackOddsTo.Value;
            liquidity.Value = options.MinLiquidity.Value;
            commission.Value = options.Commission.Value;
            this.BackColor = Palette.Colour("Control Back Color");
            FilterData data = api.getFilterData();
            foreach (var eventType in data.EventTypes)
            {
                eventTypeListBox.Items.Add(eventType, options.EventTypes.Contains(eventType.Id));
            }

            foreach (var marketType in data.MarketTypes)
            {
                marketTypeListBox.Items.Add(marketType, options.MarketTypes.Contains(marketType.Id));
            }

            foreach (var exchange in data.Exchanges)
            {
                exchangesListBox.Items.Add(exchange, options.ExchangeTypes.Contains(exchange.Id));
            }

            // Each bookmaker goes to the combo box with a flag saying whether its Id is among the
            // saved bookmakers.
            foreach (var bookmaker in data.Bookmakers)
            {
                boolieComboBox.setData(bookmaker,options.BookieTypes.Contains(bookmaker.Id));
            }
            // Stays hidden until an Apply yields more than one page.
            bbaPager1.Visible = false;
            bbaPager1.PageClicked += bbaPager1_PageClicked;
        }
        /// <summary>
        /// Pages are numbered from 1 and hold ten items each. For example, with 23 items page 3
        /// gives offset 20 and amount 3, so items 20 to 22 are sent; pages 1 and 2 send ten each.
        /// </summary>
        private void bbaPager1_PageClicked(object sender, PageClickEventHandler e)
        {
            var total = Api.Snap.MatchedItems.Count;
            var offset = (e.SelectedPage - 1) * 10;
            var amount = (total - offset) >= 10 ? 10 : (total - offset);
            MatchedBettingPanel.MatchedItemsChanged.TriggerEvent(Api.Snap.MatchedItems.GetRange(offset, amount));
        }

        private void applyButton_Click(object sender, EventArgs e)
        {
            // The pager is cleared first, so even the early return below leaves it hidden and
            // reset.
            bbaPager1.Visible = false;
            bbaPager1.MaximumNumberofLinks = 0;
            bbaPager1.reset();
            FilterData  filterData = new FilterData();
            Image item;
            foreach (FilterDataItem eventType in eventTypeListBox.CheckedItems)
            {
                filterData.EventTypes.Add(eventType);
            }

            // Combo box items are Images whose Tag holds the FilterDataItem. With no bookmaker
            // selected the method stops here and no query runs.
            item = (Image) boolieComboBox.SelectedItem;
            if (item == null)
            {
                return;
            }
            filterData.Bookmakers.Add((FilterDataItem)item.Tag);
            foreach (FilterDataItem exchange in exchangesListBox.CheckedItems)
            {
                filterData.Exchanges.Add(exchange);
            }
            foreach (FilterDataItem marketType in marketTypeListBox.CheckedItems)
            {
                filterData.MarketTypes.Add(marketType);
            }

            filterData.MatchRatingFrom = matchRatingFrom.Value;
            filterData.MatchRatingTo = matchRatingTo.Value;
            filterData.BackOddsFrom = backFrom.Value;
            filterData.BackOddsTo = backTo.Value;
            filterData.MinLiquidity = liquidity.Value;
            // The spinner holds a percentage from 0 to 10 and the filter gets a fraction, so 5
            // becomes 0.05.
            filterData.Commission = commission.Value / 100;
            Api.execute(filterData);
            // A null or empty result still raises the event, passing that list as it is.
            if (Api.Snap.MatchedItems == null || Api.Snap.MatchedItems.Count == 0)
            {
                bbaPager1.Visible = false;
                MatchedBettingPanel.MatchedItemsChanged.TriggerEvent(Api.Snap.MatchedItems);
            }
            else
            {
                var totalMatchedItems = Api.Snap.MatchedItems.Count;
                // The page count is the total divided by ten, rounded up: 23 items give 2 full
                // pages plus a remainder of 3, so 3 pages.
                var remainder = totalMatchedItems%10;
                var numPages = totalMatchedItems/10;
                if (remainder > 0)
                {
                    numPages++;
                }
                // A single page shows no pager. Links are capped at three, so 7 pages show 3
                // links.
                if (numPages > 1)
                {
                    bbaPager1.RecordCount = numPages;
                    bbaPager1.MaximumNumberofLinks = numPages < 3 ? numPages : 3;
                    bbaPager1.Visible = true;
                }
                // The first page is sent at once: up to the first ten items.
                MatchedBettingPanel.MatchedItemsChanged.TriggerEvent(Api.Snap.MatchedItems.GetRange(0, totalMatchedItems > 10 ? 10 : totalMatchedItems));
            }
        }

        /// <summary>
        /// Each spinner handler copies its value into the matching option as soon as the value
        /// changes.
        /// </summary>
        private void matchRatingFrom_ValueChanged(object sender, EventArgs e)
        {
            this.Options.MatchRatingFrom.Value = matchRatingFrom.Value;
        }

        private void matchRatingTo_ValueChanged(object sender, EventArgs e)
        {
            this.Options.MatchRatingTo.Value = matchRatingTo.Value;
        }

        private void backFrom_ValueChanged(object sender, EventArgs e)
        {
            this.Options.BackOddsFrom.Value = backFrom.Value;
        }

        private void backTo_ValueChanged(object sender, EventArgs e)
        {
            this.Options.BackOddsTo.Value = backTo.Value;
        }

        private void liquidity_ValueChanged(object sender, EventArgs e)
        {
            this.Options.MinLiquidity.Value = liquidity.Value;
        }

        /// <summary>
        /// Rebuilt from scratch from the checked items, so the options list holds exactly their
        /// Ids.
        /// </summary>
        private void eventTypeListBox_SelectedValueChanged(object sender, EventArgs e)
        {
            this.Options.EventTypes.Clear();
            foreach (FilterDataItem eventType in eventTypeListBox.CheckedItems)
            {
                this.Options.EventTypes.Add(eventType.Id);
            }
        }

        private void marketTypeListBox_SelectedValueChanged(object sender, EventArgs e)
        {
            this.Options.MarketTypes.Clear();
            foreach (FilterDataItem marketType in marketTypeListBox.CheckedItems)
            {
                this.Options.MarketTypes.Add(marketType.Id);
            }
        }

        private void exchangesListBox_SelectedValueChanged(object sender, EventArgs e)
        {
            this.Options.ExchangeTypes.Clear();
            foreach (FilterDataItem exchange in exchangesListBox.CheckedItems)
            {
                this.Options.ExchangeTypes.Add(exchange.Id);
            }
        }

        /// <summary>
        /// Only one bookmaker is kept in the options: the list is cleared and the selected item's
        /// Id is added.
        /// </summary>
        private void boolieComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            Image image = (Image)boolieComboBox.SelectedItem;
            var data = (FilterDataItem)image.Tag;
            this.Options.BookieTypes.Clear();
            this.Options.BookieTypes.Add(data.Id);
        }

        private void commission_ValueChanged(object sender, EventArgs e)
        {
            this.Options.Commission.Value = commission.Value;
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
            this.eventTypeListBox = new CheckedListBoxEx();
            this.marketTypeListBox = new System.Windows.Forms.CheckedListBox();
            this.exchangesListBox = new System.Windows.Forms.CheckedListBox();
            this.applyButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.commission = new System.Windows.Forms.NumericUpDown();
            this.commissionLabel = new System.Windows.Forms.Label();
            this.liquidity = new System.Windows.Forms.NumericUpDown();
            this.backTo = new System.Windows.Forms.NumericUpDown();
            this.backFrom = new System.Windows.Forms.NumericUpDown();
            this.matchRatingTo = new System.Windows.Forms.NumericUpDown();
            this.matchRatingFrom = new System.Windows.Forms.NumericUpDown();
            this.liquidityLabel = new System.Windows.Forms.Label();
            this.oddsLabel = new System.Windows.Forms.Label();
            this.ratingLabel = new System.Windows.Forms.Label();
            this.bbaPager1 = new BBAPager();
            this.boolieComboBox = new BookieComboBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commission)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.liquidity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.matchRatingTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.matchRatingFrom)).BeginInit();
            this.SuspendLayout();
            // 
            // eventTypeListBox
            // 
            this.eventTypeListBox.CheckOnClick = true;
            this.eventTypeListBox.FormattingEnabled = true;
            this.eventTypeListBox.Location = new System.Drawing.Point(31, 28);
            this.eventTypeListBox.Name = "eventTypeListBox";
            this.eventTypeListBox.Size = new System.Drawing.Size(162, 169);
            this.eventTypeListBox.TabIndex = 0;
            this.eventTypeListBox.SelectedValueChanged += new System.EventHandler(this.eventTypeListBox_SelectedValueChanged);
            // 
            // marketTypeListBox
            // 
            this.marketTypeListBox.CheckOnClick = true;
            this.marketTypeListBox.FormattingEnabled = true;
            this.marketTypeListBox.Location = new System.Drawing.Point(199, 28);
            this.marketTypeListBox.Name = "marketTypeListBox";
            this.marketTypeListBox.Size = new System.Drawing.Size(160, 169);
            this.marketTypeListBox.TabIndex = 1;
            this.marketTypeListBox.SelectedValueChanged += new System.EventHandler(this.marketTypeListBox_SelectedValueChanged);
            // 
            // exchangesListBox
            // 
            this.exchangesListBox.CheckOnClick = true;
            this.exchangesListBox.FormattingEnabled = true;
            this.exchangesListBox.Location = new System.Drawing.Point(365, 73);
            this.exchangesListBox.Name = "exchangesListBox";
            this.exchangesListBox.Size = new System.Drawing.Size(107, 124);
            this.exchangesListBox.TabIndex = 3;
            this.exchangesListBox.SelectedValueChanged += new System.EventHandler(this.exchangesListBox_SelectedValueChanged);
            // 
            // applyButton
            // 
            this.applyButton.Location = new System.Drawing.Point(877, 28);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(75, 23);
            this.applyButton.TabIndex = 4;
            this.applyButton.Text = "Apply";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.commission);
            this.panel1.Controls.Add(this.commissionLabel);
            this.panel1.Controls.Add(this.liquidity);
            this.panel1.Controls.Add(this.backTo);
            this.panel1.Controls.Add(this.backFrom);
            this.panel1.Controls.Add(this.matchRatingTo);
            this.panel1.Controls.Add(this.matchRatingFrom);
            this.panel1.Controls.Add(this.liquidityLabel);
            this.panel1.Controls.Add(this.oddsLabel);
            this.panel1.Controls.Add(this.ratingLabel);
            this.panel1.Controls.Add(this.bbaPager1);
            this.panel1.Controls.Add(this.boolieComboBox);
            this.panel1.Controls.Add(this.applyButton);
            this.panel1.Controls.Add(this.exchangesListBox);
            this.panel1.Controls.Add(this.marketTypeListBox);
            this.panel1.Controls.Add(this.eventTypeListBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(986, 212);
            this.panel1.TabIndex = 5;
            // 
            // commission
            // 
            this.commission.Location = new System.Drawing.Point(622, 118);
            this.commission.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.commission.Name = "commission";
            this.commission.Size = new System.Drawing.Size(100, 20);
            this.commission.TabIndex = 21;
            this.commission.ValueChanged += new System.EventHandler(this.commission_ValueChanged);
            // 
            // commissionLabel
            // 
            this.commissionLabel.AutoSize = true;
            this.commissionLabel.Location = new System.Drawing.Point(515, 120);
            this.commissionLabel.Name = "commissionLabel";
            this.commissionLabel.Size = new System.Drawing.Size(62, 13);
            this.commissionLabel.TabIndex = 20;
            this.commissionLabel.Text = "Commission";
            // 
            // liquidity
            // 
            this.liquidity.Location = new System.Drawing.Point(622, 86);
            this.liquidity.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.liquidity.Name = "liquidity";
            this.liquidity.Size = new System.Drawing.Size(100, 20);
            this.liquidity.TabIndex = 19;
            this.liquidity.ValueChanged += new System.EventHandler(this.liquidity_ValueChanged);
            // 
            // backTo
            // 
            this.backTo.DecimalPlaces = 2;
            this.backTo.Location = new System.Drawing.Point(741, 56);
            this.backTo.Minimum = new decimal(new int[] { 101, 0, 0, 131072 });
            this.backTo.Name = "backTo";
            this.backTo.Size = new System.Drawing.Size(100, 20);
            this.backTo.TabIndex = 18;
            this.backTo.Value = new decimal(new int[] { 101, 0, 0, 131072 });
            this.backTo.ValueChanged += new System.EventHandler(this.backTo_ValueChanged);
            // 
            // backFrom
            // 
            this.backFrom.DecimalPlaces = 2;
            this.backFrom.Location = new System.Drawing.Point(622, 55);
            this.backFrom.Minimum = new decimal(new int[] { 101, 0, 0, 131072 });
            this.backFrom.Name = "backFrom";
            this.backFrom.Size = new System.Drawing.Size(100, 20);
            this.backFrom.TabIndex = 17;
            this.backFrom.Value = new decimal(new int[] { 101, 0, 0, 131072 });
            this.backFrom.ValueChanged += new System.EventHandler(this.backFrom_ValueChanged);
            // 
            // matchRatingTo
            // 
            this.matchRatingTo.Location = new System.Drawing.Point(741, 26);
            this.matchRatingTo.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
            this.matchRatingTo.Name = "matchRatingTo";
            this.matchRatingTo.Size = new System.Drawing.Size(100, 20);
            this.matchRatingTo.TabIndex = 16;
            this.matchRatingTo.ValueChanged += new System.EventHandler(this.matchRatingTo_ValueChanged);
            // 
            // matchRatingFrom
            // 
            this.matchRatingFrom.Location = new System.Drawing.Point(622, 26);
            this.matchRatingFrom.Name = "matchRatingFrom";
            this.matchRatingFrom.Size = new System.Drawing.Size(100, 20);
            this.matchRatingFrom.TabIndex = 15;
            this.matchRatingFrom.ValueChanged += new System.EventHandler(this.matchRatingFrom_ValueChanged);
            // 
            // liquidityLabel
            // 
            this.liquidityLabel.AutoSize = true;
            this.liquidityLabel.Location = new System.Drawing.Point(515, 88);
            this.liquidityLabel.Name = "liquidityLabel";
            this.liquidityLabel.Size = new System.Drawing.Size(68, 13);
            this.liquidityLabel.TabIndex = 9;
            this.liquidityLabel.Text = "Min. Liquidity";
            // 
            // oddsLabel
            // 
            this.oddsLabel.AutoSize = true;
            this.oddsLabel.Location = new System.Drawing.Point(515, 58);
            this.oddsLabel.Name = "oddsLabel";
            this.oddsLabel.Size = new System.Drawing.Size(60, 13);
            this.oddsLabel.TabIndex = 8;
            this.oddsLabel.Text = "Back Odds";
            // 
            // ratingLabel
            // 
            this.ratingLabel.AutoSize = true;
            this.ratingLabel.Location = new System.Drawing.Point(515, 28);
            this.ratingLabel.Name = "ratingLabel";
            this.ratingLabel.Size = new System.Drawing.Size(71, 13);
            this.ratingLabel.TabIndex = 7;
            this.ratingLabel.Text = "Match Rating";
            // 
            // bbaPager1
            // 
            this.bbaPager1.AutoScroll = true;
            this.bbaPager1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.bbaPager1.Location = new System.Drawing.Point(791, 172);
            this.bbaPager1.MaximumNumberofLinks = 0;
            this.bbaPager1.Name = "bbaPager1";
            this.bbaPager1.RecordCount = 0;
            this.bbaPager1.Size = new System.Drawing.Size(131, 19);
            this.bbaPager1.TabIndex = 6;
            // 
            // boolieComboBox
            // 
            this.boolieComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.boolieComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.boolieComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.boolieComboBox.FormattingEnabled = true;
            this.boolieComboBox.Location = new System.Drawing.Point(365, 28);
            this.boolieComboBox.Name = "boolieComboBox";
            this.boolieComboBox.Size = new System.Drawing.Size(107, 32);
            this.boolieComboBox.TabIndex = 5;
            this.boolieComboBox.SelectedValueChanged += new System.EventHandler(this.boolieComboBox_SelectedValueChanged);
            // 
            // MatchedBettingFilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "MatchedBettingFilterControl";
            this.Size = new System.Drawing.Size(986, 212);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commission)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.liquidity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.matchRatingTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.matchRatingFrom)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
