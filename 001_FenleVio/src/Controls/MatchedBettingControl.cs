/*
 * Works out a matched-betting lay from a bookmaker stake, bookmaker odds, the two commissions and
 * the lay odds in the embedded OddsControl: the stake to lay, its liability, and the net result if
 * either the bookmaker bet or the exchange lay wins. Edits to any input box and changes of odds,
 * bet type or odds lock all lead to calculate, which stores the lay stake in a field and rewrites
 * four result labels. SetData copies the selection's best lay price into the odds only while odds
 * are locked. DoLayout enables the Bet button from the stored stake, and the button submits it as
 * a lay.
 */
#nullable enable
using System;

namespace FenleVio.Controls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using BetfairAPI.Betfair.Sports.Exchange;
    using BetfairAPIImplementations;
    using FenleVio.Options;


    public class MatchedBettingControl : UserControl
    {
        /// <summary>
        /// Source of the current market and selection; only the two-argument constructor assigns
        /// it.
        /// </summary>
        private LayoutManager layout_manager;
        private MatchedBettingInfoControl.MatchedBettingInfoControlDisplayOptions displayOptions;
        /// <summary>
        /// Holds the lay odds; while odds are locked it is disabled and SetData writes the price
        /// into it.
        /// </summary>
        protected readonly OddsControl oddsControl;
        /// <summary>
        /// Last price SetData wrote into the odds box, so a repeated call with the same best lay
        /// price does not recalculate.
        /// </summary>
        private double lastOdds;
        /// <summary>
        /// Result of the last calculate, already rounded to two places; ValidBet and the Bet button
        /// read it, and it is reset to zero when calculation fails.
        /// </summary>
        private decimal layStake;

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchedBettingControl"/> class.
        /// </summary>
        public MatchedBettingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchedBettingControl"/> class.
        /// </summary>
        /// <param name="layout_manager">The layout_manager.</param>
        /// <param name="displayOptions">The display options.</param>
        public MatchedBettingControl(LayoutManager layout_manager, MatchedBettingInfoControl.MatchedBettingInfoControlDisplayOptions displayOptions)
        {
            this.layout_manager = layout_manager;
            this.displayOptions = displayOptions;

            this.InitializeComponent();

            this.oddsControl = new OddsControl(layout_manager, OddsControl.OddsControlType.PlaceBets);
            this.oddsControl.PriceRect = new Rectangle(115, 125, 82, 20);
            this.oddsControl.Visible = true;
            this.oddsControl.Enabled = !displayOptions.lockOdds.Value;
            this.oddsControl.OnOddsChange.EventHandlers += new VoidEvent.VoidDelegate(changed);

            this.standardLay.Text = string.Empty;
            this.standardLiability.Text = string.Empty;
            this.standardBookieWin.Text = string.Empty;
            this.standardExchangeWin.Text = string.Empty;
            // Restores the commission that valueChanged stores in the shared display options; it
            // is set before the ValueChanged handlers are attached below, so it triggers no
            // calculation here.
            this.txtBookieComm.Value = displayOptions.defaultCommission;

            this.Controls.Add(this.oddsControl);

            // The lock handler also toggles whether the odds box is editable before it
            // recalculates.
            this.displayOptions.lockOdds.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(this.lockChanged);
            this.displayOptions.matchedBettingType.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(changed);

            //add events
            txtBookieStake.ValueChanged += valueChanged;
            txtBookieOdds.ValueChanged += valueChanged;
            txtBookieComm.ValueChanged += valueChanged;
            txtLayComm.ValueChanged += valueChanged;

            // The path is built with backslashes and converted to the platform separator so it
            // also resolves where the separator differs.
            pictureBox1.Image = Image.FromFile((frmMain.ImageDir + "MBetting\\Poweredby.png").Replace('\\', System.IO.Path.DirectorySeparatorChar));
        }

        private void valueChanged(object sender, EventArgs e)
        {
            // Each input change writes the bookmaker commission back to the display options, so
            // any control built with them later starts from it.
            this.displayOptions.defaultCommission = this.txtBookieComm.Value;
            this.calculate();
        }

        private void changed()
        {
            this.calculate();
        }

        protected bool ValidBet
        {
            get
            {
                // layStake is zero after a failed or zero-stake calculation, which keeps the Bet
                // button disabled through DoLayout.
                return this.oddsControl.ValidOdds && this.layStake > 0;
            }
        }

        private void betButton_Click(object sender, EventArgs e)
        {
            // Lays at the odds box price on the current selection, using the stake from the last
            // calculate converted to double.
            Ladder.SubmitBet(
                this.oddsControl.Odds,
                (double)Math.Round(layStake, 2),
                BetTypeEnum.L,
                false,
                false,
                false,
                this.layout_manager.Selection,
                PlaceBetSource.MATCHED_BETTING_CLICK);
        }

        private void lockChanged()
        {
            this.oddsControl.Enabled = !this.displayOptions.lockOdds.Value;
            this.calculate();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (layout_manager.Market == null)
                return;
            // Example: base rate 5 with a discount of 20 gives 5 * (100 - 20) / 100 = 4; a
            // discount of exactly 100, or a market that disallows discounts, keeps the base rate.
            decimal baseRate = (decimal)AccountFunds.UK_Funds.nextDiscount;
            decimal calcRate = (decimal)layout_manager.Market.MarketBaseRate;
            if (baseRate != 100m && layout_manager.Market.DiscountAllowed)
                calcRate = calcRate * (100m - baseRate) / 100m;
            // A changed value raises ValueChanged, which recalculates with the new commission.
            this.txtLayComm.Value = calcRate;
            if (this.oddsControl.Odds < 1.01)
                this.oddsControl.Odds = 1.01;
        }

        public void SetColors()
        {
            this.BackColor = Options.Palette.Colour("Control Back Color");
        }

        public void SetData()
        {
            // Market prices drive the odds only while they are locked and the control is shown.
            if (!this.displayOptions.lockOdds.Value)
            {
                return;
            }

            if (!this.Visible)
            {
                return;
            }

            try
            {
                if (this.layout_manager.Selection != null && this.lastOdds != this.layout_manager.Selection.BestLayPrice)
                {
                    // A lay price of zero or less falls back to the market's lowest odds.
                    this.lastOdds = this.layout_manager.Selection.BestLayPrice > 0 ? this.layout_manager.Selection.BestLayPrice : this.layout_manager.Market.OddsManager.LowestOdds;

                    this.oddsControl.Odds = this.lastOdds;
                    calculate();
                }
            }
            catch (Exception)
            {

            }
        }

        public void DoLayout()
        {
            this.betButton.Enabled = this.ValidBet;
        }

        private void calculate()
        {
            // While hidden, the labels and layStake keep their last computed values.
            if (!this.Visible) return;

            decimal liability = default(decimal);
            decimal bookieWins = default(decimal);
            decimal laygeWins = default(decimal);

            try
            {
                decimal liqStake = this.txtBookieStake.Value;
                decimal bookieOdds = this.txtBookieOdds.Value;
                decimal bookComm = this.txtBookieComm.Value;
                decimal layOdds = (decimal)this.oddsControl.Odds;
                decimal laycomm = this.txtLayComm.Value;

                // The stake returned with a winning back bet; for a free bet whose stake is not
                // returned it is zero.
                decimal minusStake = liqStake;

                if (this.displayOptions.matchedBettingType == MatchedBettingInfoControl.MatchedBettingType.FREE_BET_STAKE_NOT_RETURNED)
                    minusStake = default(decimal);

                // Bookmaker payout if the back bet wins, after commission. Example: stake 10 at
                // odds 3.0 with no commission gives 2 * 10 + 10 = 30.
                decimal part4 = (bookieOdds - 1) * liqStake * (1 - (bookComm / 100)) + minusStake;
                // Example: lay odds 3.1 and 5 percent commission give 30 / 3.05 = 9.836, rounded
                // to 9.84. A zero divisor throws, and the catch zeroes every result.
                this.layStake = Math.Round(part4 / (layOdds - (laycomm / 100)), 2);

                // Example: liability 9.84 * 2.1 = 20.66; bookmaker side 30 - 20.66 - 10 = -0.66;
                // exchange side 9.84 * 0.95 - 10 = -0.65, so both outcomes come out nearly equal.
                liability = this.layStake * (layOdds - 1);
                bookieWins = part4 - liability - liqStake;
                laygeWins = this.layStake * (1 - (laycomm / 100)) - liqStake;

                // For any type other than NORMAL the stake is added back to both results; with the
                // stake not returned the same inputs give part4 20, lay 6.56, and results of about
                // 6.22 and 6.23.
                if (this.displayOptions.matchedBettingType != MatchedBettingInfoControl.MatchedBettingType.NORMAL)
                {
                    bookieWins += liqStake;
                    laygeWins += liqStake;
                }
            }
            catch (Exception)
            {
                this.layStake = default(decimal);
                liability = default(decimal);
                bookieWins = default(decimal);
                laygeWins = default(decimal);
            }

            // Values are rounded again for display.
            this.standardLay.Text = $"You could lay {Math.Round(this.layStake, 2)}";
            this.standardLiability.Text = $"Liability will be {Math.Round(liability, 2)}";
            this.standardBookieWin.Text = $"Bookmaker bet wins {Math.Round(bookieWins, 2)}";
            this.standardExchangeWin.Text = $"Exchange lay wins {Math.Round(laygeWins, 2)}";
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.backOddsLabel = new System.Windows.Forms.Label();
            this.backStakeLabel = new System.Windows.Forms.Label();
            this.backCommissionLabel = new System.Windows.Forms.Label();
            this.layOddsLabel = new System.Windows.Forms.Label();
            this.standardExchangeWin = new System.Windows.Forms.Label();
            this.standardBookieWin = new System.Windows.Forms.Label();
            this.standardLiability = new System.Windows.Forms.Label();
            this.standardLay = new System.Windows.Forms.Label();
            this.betButton = new System.Windows.Forms.Button();
            this.txtBookieStake = new System.Windows.Forms.NumericUpDown();
            this.txtBookieOdds = new System.Windows.Forms.NumericUpDown();
            this.txtBookieComm = new System.Windows.Forms.NumericUpDown();
            this.txtLayComm = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.txtBookieStake)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBookieOdds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBookieComm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLayComm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // backOddsLabel
            // 
            this.backOddsLabel.AutoSize = true;
            this.backOddsLabel.Location = new System.Drawing.Point(14, 44);
            this.backOddsLabel.Name = "backOddsLabel";
            this.backOddsLabel.Size = new System.Drawing.Size(60, 13);
            this.backOddsLabel.TabIndex = 4;
            this.backOddsLabel.Text = "Back Odds";
            // 
            // backStakeLabel
            // 
            this.backStakeLabel.AutoSize = true;
            this.backStakeLabel.Location = new System.Drawing.Point(14, 16);
            this.backStakeLabel.Name = "backStakeLabel";
            this.backStakeLabel.Size = new System.Drawing.Size(63, 13);
            this.backStakeLabel.TabIndex = 3;
            this.backStakeLabel.Text = "Back Stake";
            // 
            // backCommissionLabel
            // 
            this.backCommissionLabel.AutoSize = true;
            this.backCommissionLabel.Location = new System.Drawing.Point(14, 73);
            this.backCommissionLabel.Name = "backCommissionLabel";
            this.backCommissionLabel.Size = new System.Drawing.Size(90, 13);
            this.backCommissionLabel.TabIndex = 5;
            this.backCommissionLabel.Text = "Back Commission";
            // 
            // layOddsLabel
            // 
            this.layOddsLabel.AutoSize = true;
            this.layOddsLabel.Location = new System.Drawing.Point(14, 128);
            this.layOddsLabel.Name = "layOddsLabel";
            this.layOddsLabel.Size = new System.Drawing.Size(52, 13);
            this.layOddsLabel.TabIndex = 9;
            this.layOddsLabel.Text = "Lay Odds";
            // 
            // standardExchangeWin
            // 
            this.standardExchangeWin.AutoSize = true;
            this.standardExchangeWin.Location = new System.Drawing.Point(14, 224);
            this.standardExchangeWin.Name = "standardExchangeWin";
            this.standardExchangeWin.Size = new System.Drawing.Size(121, 13);
            this.standardExchangeWin.TabIndex = 14;
            this.standardExchangeWin.Text = "Exchange lay wins xx.xx";
            // 
            // standardBookieWin
            // 
            this.standardBookieWin.AutoSize = true;
            this.standardBookieWin.Location = new System.Drawing.Point(14, 200);
            this.standardBookieWin.Name = "standardBookieWin";
            this.standardBookieWin.Size = new System.Drawing.Size(129, 13);
            this.standardBookieWin.TabIndex = 13;
            this.standardBookieWin.Text = "Bookmaker bet wins xx.xx";
            // 
            // standardLiability
            // 
            this.standardLiability.AutoSize = true;
            this.standardLiability.Location = new System.Drawing.Point(14, 176);
            this.standardLiability.Name = "standardLiability";
            this.standardLiability.Size = new System.Drawing.Size(99, 13);
            this.standardLiability.TabIndex = 12;
            this.standardLiability.Text = "Liability will be xx.xx";
            // 
            // standardLay
            // 
            this.standardLay.AutoSize = true;
            this.standardLay.Location = new System.Drawing.Point(12, 152);
            this.standardLay.Name = "standardLay";
            this.standardLay.Size = new System.Drawing.Size(97, 13);
            this.standardLay.TabIndex = 11;
            this.standardLay.Text = "You could lay xx.xx";
            // 
            // betButton
            // 
            this.betButton.Location = new System.Drawing.Point(10, 246);
            this.betButton.Name = "betButton";
            this.betButton.Size = new System.Drawing.Size(75, 23);
            this.betButton.TabIndex = 15;
            this.betButton.Text = "Bet";
            this.betButton.UseVisualStyleBackColor = true;
            this.betButton.Click += new System.EventHandler(this.betButton_Click);
            // 
            // txtBookieStake
            // 
            this.txtBookieStake.DecimalPlaces = 2;
            this.txtBookieStake.Location = new System.Drawing.Point(115, 14);
            this.txtBookieStake.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.txtBookieStake.Name = "txtBookieStake";
            this.txtBookieStake.Size = new System.Drawing.Size(98, 20);
            this.txtBookieStake.TabIndex = 16;
            // 
            // txtBookieOdds
            // 
            this.txtBookieOdds.DecimalPlaces = 2;
            this.txtBookieOdds.Location = new System.Drawing.Point(115, 42);
            this.txtBookieOdds.Name = "txtBookieOdds";
            this.txtBookieOdds.Size = new System.Drawing.Size(98, 20);
            this.txtBookieOdds.TabIndex = 17;
            // 
            // txtBookieComm
            // 
            this.txtBookieComm.DecimalPlaces = 2;
            this.txtBookieComm.Location = new System.Drawing.Point(115, 71);
            this.txtBookieComm.Name = "txtBookieComm";
            this.txtBookieComm.Size = new System.Drawing.Size(98, 20);
            this.txtBookieComm.TabIndex = 18;
            // 
            // txtLayComm
            // 
            this.txtLayComm.DecimalPlaces = 2;
            this.txtLayComm.Location = new System.Drawing.Point(115, 97);
            this.txtLayComm.Name = "txtLayComm";
            this.txtLayComm.Size = new System.Drawing.Size(98, 20);
            this.txtLayComm.TabIndex = 20;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 99);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Lay Commission";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(90, 246);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(150, 23);
            this.pictureBox1.TabIndex = 21;
            this.pictureBox1.TabStop = false;
            // 
            // MatchedBettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.txtLayComm);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtBookieComm);
            this.Controls.Add(this.txtBookieOdds);
            this.Controls.Add(this.txtBookieStake);
            this.Controls.Add(this.betButton);
            this.Controls.Add(this.standardExchangeWin);
            this.Controls.Add(this.standardBookieWin);
            this.Controls.Add(this.standardLiability);
            this.Controls.Add(this.standardLay);
            this.Controls.Add(this.layOddsLabel);
            this.Controls.Add(this.backCommissionLabel);
            this.Controls.Add(this.backOddsLabel);
            this.Controls.Add(this.backStakeLabel);
            this.Name = "MatchedBettingControl";
            this.Size = new System.Drawing.Size(264, 279);
            ((System.ComponentModel.ISupportInitialize)(this.txtBookieStake)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBookieOdds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBookieComm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLayComm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label backOddsLabel;
        private System.Windows.Forms.Label backStakeLabel;
        private System.Windows.Forms.Label backCommissionLabel;
        private System.Windows.Forms.Label layOddsLabel;
        private System.Windows.Forms.Label standardExchangeWin;
        private System.Windows.Forms.Label standardBookieWin;
        private System.Windows.Forms.Label standardLiability;
        private System.Windows.Forms.Label standardLay;
        private System.Windows.Forms.Button betButton;
        private System.Windows.Forms.NumericUpDown txtBookieStake;
        private System.Windows.Forms.NumericUpDown txtBookieOdds;
        private System.Windows.Forms.NumericUpDown txtBookieComm;
        private System.Windows.Forms.NumericUpDown txtLayComm;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
    }

    #endregion
}
