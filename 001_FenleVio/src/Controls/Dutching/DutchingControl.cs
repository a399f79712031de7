/*
 * Shows one selection as a row of a dutching or multi-bet panel. The row holds the runner name and
 * silk, the best back and lay prices, three checkboxes (back, lay, manual), a working price, a
 * stake, a profit and a matched-percentage indicator. The parent panel's staking-method control
 * sets the mode (MultiBetType) and the back/lay side, and DoLayout picks the matching layout from
 * them. marketDataUpdated reloads prices, takes the working price from whichever box is ticked,
 * derives a percentage and lays the row out again. The checkbox handlers untick sibling boxes and
 * ask the parent to recompute every row through OnMarketDataUpdated. In the stop-entry modes each
 * layout also recomputes profit from stake, or stake from profit, through MultiBetCalculator.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls.Dutching
{
	/// <summary>
	/// Almost every member reads parentPanel.DutchStakingMethodControl, so the panel passed to the
	/// constructor must be non-null and already expose that control.
	/// </summary>
	public class DutchingControl : UserControl
	{
		/// <summary>
		/// Fixed pixel width of a row, used as the control's width in InitializeComponent.
		/// </summary>
		public const int WIDTH = 770;

		/// <summary>
		/// Supplies the mode, the back/lay flag and default odds, stake and profit, and is told to
		/// recompute when a box changes.
		/// </summary>
		private DutchingPanel parentPanel;
		/// <summary>
		/// Price editor shown in manual mode. It is created after InitializeComponent, and its
		/// price rectangle sits inside the oddsBoxLabel column (x 550 to 604).
		/// </summary>
		protected readonly OddsControl OddsControl;
		/// <summary>
		/// Null means the row is inactive. Activated is then false, so the checkbox handlers,
		/// setters and calculations do nothing.
		/// </summary>
		private Selection thisSelection;

		/// <summary>
		/// Implied percentage, 100 / price, set in marketDataUpdated. For example, a price of 4.0
		/// gives 25.
		/// </summary>
		private double percentage;
		/// <summary>
		/// Working odds. marketDataUpdated takes them from the ticked box. In the stop-entry modes,
		/// ticking manual copies them from the parent's odds.
		/// </summary>
		private double price;
		/// <summary>
		/// Stored stake. The Stake getter ignores it in MULTI_STAKE and STOP_ENTRY and reads the
		/// stake editor instead.
		/// </summary>
		private double stake;
		/// <summary>
		/// Stored profit. The Profit getter ignores it in MULTI_LIABILITY and STOP_ENTRY_LIABILITY
		/// and reads the profit editor instead.
		/// </summary>
		private double profit;

		private System.ComponentModel.IContainer components;
		private Label profitLabel;
		private Label runnerLabel;
		private Label oddsLabel;
		private CheckBox backBox;
		private CheckBox layBox;
		private CheckBox manualBox;
		private Label layOddsLabel;
		private Label stakeBoxLabel;
		private Label oddsBoxLabel;
		private Label runnerSilkLabel;
		/// <summary>
		/// Editable stake box at the same position as stakeBoxLabel (x 640); each layout shows
		/// either the label or this editor.
		/// </summary>
		private StakeControl stakeControl;
		/// <summary>
		/// Editable profit box at the same position as profitLabel (x 707); each layout shows
		/// either the label or this editor.
		/// </summary>
		private StakeControl profitControl;
		/// <summary>
		/// Colour indicator of how much of the stake the chosen price level can fill: green for
		/// all, yellow with a percentage for part, red when no level matches.
		/// </summary>
		private Label matchedPercentageLabel;

		/// <summary>
		/// The field is assigned before resetAll runs. The CheckedChanged handlers fired by the
		/// untick therefore see Activated as false and do not call back into the parent. After
		/// either branch, DoLayout runs again for the current mode.
		/// </summary>
		public Selection Selection
		{
			get
			{
				return thisSelection;
			}
			set
			{
				thisSelection = value;
				if (thisSelection != null)
				{
					Visible = true;
					runnerLabel.Text = thisSelection.DisplayName;
					if (thisSelection.RacingSilks == null)
					{
						SilkImage = null;
					}
					else
					{
						SilkImage = thisSelection.RacingSilks.SilkImage;
					}
				}
				else
				{
					resetAll();
					Visible = false;
					runnerLabel.Text = "";
					oddsBoxLabel.Text = "";
					SilkImage = null;
				}
                this.DoLayout();
			}
		}

        public double Percentage
        {
            get { return percentage; }
        }

        public double Price
        {
            get { return price; }
        }

        /// <summary>
        /// In MULTI_STAKE and STOP_ENTRY the getter returns the user-typed editor value, otherwise
        /// the stored field. The setter writes only the field and label, never stakeControl. NaN or
        /// infinity is stored as 0 with a blank label. Zero or negative values are kept but shown
        /// blank, and 12.5 is shown through DecimalDisplay.
        /// </summary>
        public double Stake
        {
            get
            {
                DutchingPanel.MultiBetTypeEnum multiBetType = parentPanel.DutchStakingMethodControl.MultiBetType;

                if (multiBetType == DutchingPanel.MultiBetTypeEnum.MULTI_STAKE ||
                    multiBetType == DutchingPanel.MultiBetTypeEnum.STOP_ENTRY)
                {
                    return stakeControl.Stake;
                }

                return stake;
            }
            set
            {
                this.stake = value;

                if (double.IsInfinity(stake) || double.IsNaN(stake))
                {
                    this.stake = 0.0;
                    this.stakeBoxLabel.Text = "";
                }
                else
                {
                    if (stake > 0.0)
                    {
                        this.stakeBoxLabel.Text = TranslationManager.DecimalDisplay(stake, false);
                    }
                    else
                    {
                        this.stakeBoxLabel.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// In MULTI_LIABILITY and STOP_ENTRY_LIABILITY the getter returns profitControl's value,
        /// otherwise the stored field. The setter stores NaN or infinity as 0 and blanks the label.
        /// A positive value is shown green and a negative one red. Zero is blanked and leaves the
        /// previous colour in place.
        /// </summary>
        public double Profit
        {
            get
            {
                if (parentPanel.DutchStakingMethodControl.MultiBetType ==
                    DutchingPanel.MultiBetTypeEnum.MULTI_LIABILITY ||
                    parentPanel.DutchStakingMethodControl.MultiBetType ==
                    DutchingPanel.MultiBetTypeEnum.STOP_ENTRY_LIABILITY)
                {
                    return profitControl.Stake;
                }

                return profit;
            }
            set
            {
                this.profit = value;

                if (double.IsInfinity(this.profit) || double.IsNaN(this.profit))
                {
                    this.profit = 0.0;
                    this.profitLabel.Text = "";
                }
                else
                {
                    if (profit > 0.0)
                    {
                        this.profitLabel.ForeColor = Color.Green;
                        this.profitLabel.Text = TranslationManager.DecimalDisplay(profit, false);
                    }
                    else if (profit < 0.0)
                    {
                        this.profitLabel.ForeColor = Color.Red;
                        this.profitLabel.Text = TranslationManager.DecimalDisplay(profit, false);
                    }
                    else
                    {
                        this.profitLabel.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// True exactly when a selection is assigned.
        /// </summary>
        public bool Activated
        {
            get
            {
                if (thisSelection != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True when any of the three boxes is ticked; the code does not require only one to be
        /// ticked.
        /// </summary>
        public bool Selected
        {
            get
            {
                return (layBox.Checked || manualBox.Checked || backBox.Checked);
            }
        }

        /// <summary>
        /// Write-only. The previous image is disposed first, and the label stores a Clone of the
        /// new one, so the label owns its copy and disposes it on the next set. With a silk, the
        /// runner name moves to silk width + 4. Without one, it returns to x 3. Errors are logged,
        /// not thrown.
        /// </summary>
        public Image SilkImage
        {
            set
            {
                try
                {
                    if (runnerSilkLabel.Image != null)
                    {
                        runnerSilkLabel.Image.Dispose();
                        runnerSilkLabel.Image = null;
                    }
                    if (value == null)
                    {
                        runnerSilkLabel.Visible = false;
                        runnerLabel.Location = new Point(3, 5);
                    }
                    else
                    {
                        runnerSilkLabel.Image = (Image)value.Clone();
                        runnerSilkLabel.Visible = true;
                        runnerSilkLabel.Width = runnerSilkLabel.Image.Width;
                        runnerLabel.Location = new Point(runnerSilkLabel.Width + 4, 5);
                    }
                }
                catch (Exception e)
                {
                    ErrorManager.LogException("DutchingControl", "SilkImage", e);
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run first because the following lines configure the editors it
        /// creates. SetColours does nothing here, since no selection is assigned yet. OddsControl
        /// is assigned before DoLayout, because the dutching layout touches it.
        /// </summary>
        public DutchingControl(DutchingPanel panel, LayoutManager layoutManager)
        {
            this.parentPanel = panel;

            InitializeComponent();

            stakeControl.TextAlign = HorizontalAlignment.Center;
            stakeControl.Width = 50;
            stakeControl.BorderStyle = BorderStyle.Fixed3D;
            stakeControl.Cursor = Cursors.Hand;
            stakeControl.OnStakeChange.EventHandlers += stakeControlChanged;

            profitControl.TextAlign = HorizontalAlignment.Center;
            profitControl.Width = 50;
            profitControl.BorderStyle = BorderStyle.Fixed3D;
            profitControl.Cursor = Cursors.Hand;
            profitControl.OnStakeChange.EventHandlers += profitControlChanged;

            SetColours();

            OddsControl = new OddsControl(layoutManager, OddsControl.OddsControlType.PlaceBets);
            OddsControl.PriceRect = new Rectangle(558, 4, 40, 20);
            this.Controls.Add(OddsControl);

            DoLayout();
        }

        /// <summary>
        /// DUTCHING and DUTCHING_LIABILITY share one layout. STOP_ENTRY_LIABILITY, and any value
        /// not listed, falls to the stop-entry liability layout. An exception, such as a missing
        /// selection during a stop-entry calculation, is logged and the layout is left part-done.
        /// </summary>
        public void DoLayout()
        {
            try
            {
                switch (parentPanel.DutchStakingMethodControl.MultiBetType)
                {
                    case DutchingPanel.MultiBetTypeEnum.DUTCHING:
                        DoLayoutDutching();
                        break;
                    case DutchingPanel.MultiBetTypeEnum.DUTCHING_LIABILITY:
                        DoLayoutDutching();
                        break;
                    case DutchingPanel.MultiBetTypeEnum.MULTI_STAKE:
                        DoLayoutMultiBetStake();
                        break;
                    case DutchingPanel.MultiBetTypeEnum.MULTI_LIABILITY:
                        DoLayoutMultiBetLiability();
                        break;
	                case DutchingPanel.MultiBetTypeEnum.STOP_ENTRY:
                        DoLayoutStopEntryStake();
		                break;
	                default:
                        DoLayoutStopEntryLiability();
		                break;
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException("DutchingControl", "DoLayout", e);
            }
        }

        /// <summary>
        /// Computed stake and profit labels are shown and the editors hidden. In manual mode the
        /// odds editor replaces the odds label. Otherwise the odds label copies the back or lay
        /// price text, with back taking priority if both are ticked. The matched indicator is
        /// refreshed last.
        /// </summary>
        private void DoLayoutDutching()
        {
            backBox.Visible = true;
            layBox.Visible = true;

            stakeBoxLabel.Visible = true;
            profitLabel.Visible = true;
            stakeControl.Visible = false;
            profitControl.Visible = false;

            if (manualBox.Checked)
            {
                oddsBoxLabel.Visible = false;
                OddsControl.Visible = true;
            }
            else
            {
                oddsBoxLabel.Visible = true;
                if (backBox.Checked)
                {
                    oddsBoxLabel.Text = oddsLabel.Text;
                }
                else if (layBox.Checked)
                {
                    oddsBoxLabel.Text = layOddsLabel.Text;
                }
                else
                {
                    oddsBoxLabel.Text = "";
                }
                OddsControl.Visible = false;
            }

            MatchedPercentage();
        }

        /// <summary>
        /// In this mode the user types each row's stake and profit stays a label. Unticked rows
        /// hide the odds and stake editors but keep the profit label.
        /// </summary>
        private void DoLayoutMultiBetStake()
        {
            matchedPercentageLabel.Visible = false;
            backBox.Visible = false;
            layBox.Visible = false;
            oddsBoxLabel.Visible = false;

            if (Selected)
            {
                OddsControl.Visible = true;
                stakeBoxLabel.Visible = false;
                profitLabel.Visible = true;
                stakeControl.Visible = true;
                profitControl.Visible = false;
            }
            else
            {
                OddsControl.Visible = false;
                stakeControl.Visible = false;
                profitControl.Visible = false;
                profitLabel.Visible = true;
            }
        }

        /// <summary>
        /// Mirror of the multi-stake layout: the user types profit (liability) and the stake label
        /// shows the result.
        /// </summary>
        private void DoLayoutMultiBetLiability()
        {
            matchedPercentageLabel.Visible = false;
            backBox.Visible = false;
            layBox.Visible = false;
            oddsBoxLabel.Visible = false;

            if (Selected)
            {
                OddsControl.Visible = true;
                stakeBoxLabel.Visible = true;
                profitLabel.Visible = false;
                stakeControl.Visible = false;
                profitControl.Visible = true;
            }
            else
            {
                OddsControl.Visible = false;
                stakeControl.Visible = false;
                profitControl.Visible = false;
                profitLabel.Visible = true;
            }
        }

        /// <summary>
        /// Odds come from the fixed oddsBoxLabel rather than OddsControl. Each layout pass
        /// recomputes profit from the typed stake on the side chosen by BackType, so typing in
        /// stakeControl (see stakeControlChanged) refreshes the profit.
        /// </summary>
        private void DoLayoutStopEntryStake()
        {
            backBox.Visible = false;
            layBox.Visible = false;
            matchedPercentageLabel.Visible = false;
            profitControl.Visible = false;
            OddsControl.Visible = false;

            oddsBoxLabel.Visible = true;
            profitLabel.Visible = true;

            if (Selected)
            {
                stakeControl.Visible = true;
            }
            else
            {
                stakeControl.Visible = false;
            }

            if (parentPanel.DutchStakingMethodControl.BackType)
            {
                calculateStopEntry_Back();
            }
            else
            {
                calculateStopEntry_Lay();
            }
        }

        /// <summary>
        /// Reverse of the stop-entry stake layout: the typed profit in profitControl drives a
        /// recomputed stake on the side chosen by BackType.
        /// </summary>
        private void DoLayoutStopEntryLiability()
        {
            backBox.Visible = false;
            layBox.Visible = false;
            matchedPercentageLabel.Visible = false;
            stakeControl.Visible = false;
            OddsControl.Visible = false;

            oddsBoxLabel.Visible = true;
            stakeBoxLabel.Visible = true;
            profitLabel.Visible = false;

            if (Selected)
            {
                profitControl.Visible = true;
            }
            else
            {
                profitControl.Visible = false;
            }

            if (parentPanel.DutchStakingMethodControl.BackType)
            {
                calculateStopEntryLiability_Back();
            }
            else
            {
                calculateStopEntryLiability_Lay();
            }
        }

	    /// <summary>
	    /// Works only when the row is active. It evaluates only when the row is ticked and the
	    /// parent's Now option is set. Otherwise the border is removed, isMatch stays false and the
	    /// label is hidden. The stored stake field is compared with the available amount at the
	    /// ladder level whose odds equal the working price.
	    /// </summary>
	    private void MatchedPercentage()
        {
            if (this.Activated)
            {
                bool isMatch = false;

                if (this.Selected && parentPanel.DutchStakingMethodControl.NowRadioButton)
	            {
		            if(parentPanel.DutchStakingMethodControl.BackType)
		            {
		                // Requests as many levels as the selection's price list holds, so any
		                // level can match the working price.
		                foreach (var info in thisSelection.Prices.BestPricesToBack(thisSelection.Prices.Prices.Count, false))
		                {
		                    // Exact double comparison. Price comes from GetPrice, the odds editor
		                    // or the parent's odds, so only a value equal to a ladder entry
		                    // matches.
		                    if (info.Odds == price)
		                    {
		                        isMatch = true;

		                        if (stake <= info.BackAmountAvailable)
		                        {
		                            matchedPercentageLabel.Text = "";
		                            matchedPercentageLabel.BackColor = Color.Green;
		                            matchedPercentageLabel.BorderStyle = BorderStyle.FixedSingle;
		                        }
		                        else
		                        {
		                            // Part-fill case. For example, 30 available against a stake of
		                            // 120 gives 25%. The guard blanks the text if the division
		                            // yields NaN or infinity.
		                            double percentagePossibleMatch = (info.BackAmountAvailable / stake) * 100;

		                            if (double.IsInfinity(percentagePossibleMatch) || double.IsNaN(percentagePossibleMatch))
		                            {
		                                matchedPercentageLabel.Text = "";
		                            }
		                            else
		                            {
		                                matchedPercentageLabel.Text = TranslationManager.DecimalDisplay(percentagePossibleMatch, false) + "%";
		                            }
		                            matchedPercentageLabel.BackColor = Color.Yellow;
		                            matchedPercentageLabel.BorderStyle = BorderStyle.FixedSingle;
		                        }
		                        break;
					        }
				        }
                    }
                else
                {
                    // Same search as the back branch, run against lay levels and
                    // LayAmountAvailable.
                    foreach (var info in thisSelection.Prices.BestPricesToLay(thisSelection.Prices.Prices.Count, false))
                    {
                        if (info.Odds == price)
                        {
                                isMatch = true;

                                if (stake <= info.LayAmountAvailable)
                                {
                                    matchedPercentageLabel.Text = "";
                                    matchedPercentageLabel.BackColor = Color.Green;
                                    matchedPercentageLabel.BorderStyle = BorderStyle.FixedSingle;
                                }
                                else
                                {
                                    double percentagePossibleMatch = (info.LayAmountAvailable /stake) * 100;

                                    if (double.IsInfinity(percentagePossibleMatch) || double.IsNaN(percentagePossibleMatch))
                                    {
                                        matchedPercentageLabel.Text = "";
                                    }
                                    else
                                    {
                                        matchedPercentageLabel.Text = TranslationManager.DecimalDisplay(percentagePossibleMatch, false) + "%";
                                    }
                                    matchedPercentageLabel.BackColor = Color.Yellow;
                                    matchedPercentageLabel.BorderStyle = BorderStyle.FixedSingle;
                                }
                                break;
                        }
                    }
                }

                if (isMatch == false)
                {
                    // Set so that the label is still made visible below, now red for "no level at
                    // this price".
                    isMatch = true;
                    matchedPercentageLabel.BackColor = Color.Red;
                    matchedPercentageLabel.Text = "";
                }
                }
                else
                {
                    matchedPercentageLabel.BorderStyle = BorderStyle.None;
                }

                if (isMatch)
                    matchedPercentageLabel.Visible = true;
                else
                    matchedPercentageLabel.Visible = false;
            }
        }
		
        /// <summary>
        /// Reads level 0 back and lay prices into the two price labels. Back wins if several boxes
        /// are ticked. In manual mode the dutching and multi modes take the editor's odds, clamped
        /// to 0. The stop-entry modes leave price as the manual handler set it. A price of 2.5
        /// gives percentage 40. Exceptions are logged.
        /// </summary>
        public void marketDataUpdated(Market Market)
        {
            try
            {
                if (Activated)
                {
                    double backOdds = thisSelection.GetPrice(0, BetTypeEnum.B);
                    double layOdds = thisSelection.GetPrice(0, BetTypeEnum.L);
                    oddsLabel.Text = backOdds.ToString();
                    layOddsLabel.Text = layOdds.ToString();
				
                    if (backBox.Checked)
                    {
                        price = backOdds;
                    }
                    else if (layBox.Checked)
                    {
                        price = layOdds;
                    }
                    else if (manualBox.Checked)
                    {
                        var test = parentPanel.DutchStakingMethodControl.MultiBetType;

                        if (test == DutchingPanel.MultiBetTypeEnum.DUTCHING ||
                            test == DutchingPanel.MultiBetTypeEnum.DUTCHING_LIABILITY ||
                            test == DutchingPanel.MultiBetTypeEnum.MULTI_STAKE ||
                            test == DutchingPanel.MultiBetTypeEnum.MULTI_LIABILITY)
                        {
                            price = OddsControl.Odds > 0 ? OddsControl.Odds : 0;
                        }
                    }						
                    else
                    {
                        price = 0.0;
                    }

                    this.percentage = price > 0.0 ? 100.0 / price : 0.0;

                    DoLayout();
                }
            }
            catch (Exception e)
            {
                ErrorManager.LogException("DutchingControl", "marketDataUpdated()", e);
            }
        }

		/// <summary>
		/// Ticking shows the best back price, unticks lay and manual, then asks the parent to
		/// recompute all rows. The sibling handlers fired by those unticks call resetOddsBox, which
		/// does nothing because back is still ticked. Unticking goes through the control's Parent
		/// cast to DutchingPanel.
		/// </summary>
		private void backBox_CheckedChanged(object sender, EventArgs e)
		{
            if (Activated)
            {
                if (backBox.Checked)
                {
                    oddsBoxLabel.Text = thisSelection.DisplayPrice(0, BetTypeEnum.B);
                    resetLayBox();
                    resetManualBoxBox();
                    parentPanel.OnMarketDataUpdated(parentPanel.Market);
                }
                else
                {
                    resetOddsBox();

                    DutchingPanel panel = this.Parent as DutchingPanel;
                    panel.resetBackAllBox();
                }
            }
		}
		
		/// <summary>
		/// Same pattern as the back handler for the lay side. Unticking clears the row only when no
		/// box remains ticked, then calls the parent's resetLayAllBox.
		/// </summary>
		private void layBox_CheckedChanged(object sender, EventArgs e)
		{
            if (Activated)
            {
                if (layBox.Checked)
                {
                    oddsBoxLabel.Text = thisSelection.DisplayPrice(0, BetTypeEnum.L);
                    resetBackBox();
                    resetManualBoxBox();
                    parentPanel.OnMarketDataUpdated(parentPanel.Market);
                }
                else
                {
                    resetOddsBox();
                    parentPanel.resetLayAllBox();
                }
            }
		}
		
		/// <summary>
		/// Ticking seeds values from the current mode. The dutching modes start the odds editor at
		/// the best price on the BackType side and untick back and lay. The multi modes copy the
		/// parent's odds, stake and profit into the editors. The stop-entry modes copy stake and
		/// profit and fix price from the parent's odds. The parent then recomputes.
		/// </summary>
		private void manualBox_CheckedChanged(object sender, EventArgs e)
		{
            if (Activated)
            {
                DutchingPanel.MultiBetTypeEnum multiBetType = parentPanel.DutchStakingMethodControl.MultiBetType;
                bool backOnMultiBet = parentPanel.DutchStakingMethodControl.BackType;

                if (manualBox.Checked)
                {		
                    switch (parentPanel.DutchStakingMethodControl.MultiBetType)
                    {
                        case DutchingPanel.MultiBetTypeEnum.DUTCHING:
                        case DutchingPanel.MultiBetTypeEnum.DUTCHING_LIABILITY:
                            this.OddsControl.Odds = backOnMultiBet
                                ? thisSelection.GetPrice(0, BetTypeEnum.B)
                                : thisSelection.GetPrice(0, BetTypeEnum.L);
                            resetBackBox();
                            resetLayBox();
                            break;                            
                        case DutchingPanel.MultiBetTypeEnum.MULTI_STAKE:					
                        case DutchingPanel.MultiBetTypeEnum.MULTI_LIABILITY:
                            this.OddsControl.Odds = parentPanel.DutchStakingMethodControl.Odds;
                            this.stakeControl.Stake = parentPanel.DutchStakingMethodControl.Stake;
                            this.profitControl.Stake = parentPanel.DutchStakingMethodControl.Profit;
                            break;
                        case DutchingPanel.MultiBetTypeEnum.STOP_ENTRY:
                            this.stakeControl.Stake = parentPanel.DutchStakingMethodControl.Stake;
                            this.profitControl.Stake = parentPanel.DutchStakingMethodControl.Profit;
                            this.price = parentPanel.DutchStakingMethodControl.Odds;
                            this.oddsBoxLabel.Text = price.ToString();

                            break;
                        default:
                            this.stakeControl.Stake = parentPanel.DutchStakingMethodControl.Stake;
                            this.profitControl.Stake = parentPanel.DutchStakingMethodControl.Profit;
                            this.price = parentPanel.DutchStakingMethodControl.Odds;
                            this.oddsBoxLabel.Text = price.ToString();
                            break;
                    }
                    parentPanel.OnMarketDataUpdated(parentPanel.Market);
                }
                else
                {
                    resetOddsBox();

                    if (multiBetType == DutchingPanel.MultiBetTypeEnum.DUTCHING ||
                        multiBetType == DutchingPanel.MultiBetTypeEnum.DUTCHING_LIABILITY)
                    {
                        // Only the dutching modes clear the parent's manual-all box when a row's
                        // manual box is unticked.
                        parentPanel.resetManualAllBox();
                    }
                }
            }
		}
		
		/// <summary>
		/// Each untick fires its CheckedChanged handler, which calls back into the parent while the
		/// row is active.
		/// </summary>
		public void resetAll()
		{
			backBox.Checked = false;
			layBox.Checked = false;
			manualBox.Checked = false;
		}
		
		/// <summary>
		/// Ignored on inactive rows, so the parent can send to every row, including empty ones.
		/// </summary>
		public void setBackBoxChecked(bool isChecked)
		{
            if (Activated)
            {
                backBox.Checked = isChecked;
            }
		}
		
		public void setLayBoxChecked(bool isChecked)
		{
            if (Activated)
            {
                layBox.Checked = isChecked;
            }
		}
		
		public void setManualBoxChecked(bool isChecked)
		{
            if (Activated)
            {
                manualBox.Checked = isChecked;
            }
		}

        /// <summary>
        /// Does nothing until a selection is assigned; the call in the constructor therefore
        /// changes no colours.
        /// </summary>
        public void SetColours()
        {
            if (Activated)
            {
                this.BackColor = Palette.Colour("Control Back Color");
                oddsLabel.BackColor = Palette.Colour("Back Detail");
                layOddsLabel.BackColor = Palette.Colour("Lay Detail");

                this.matchedPercentageLabel.BackColor = Palette.Colour("Control Back Color");
            }
        }

        /// <summary>
        /// A typed stake triggers a relayout only in the stop-entry modes, whose layout recomputes
        /// profit or stake. Other modes do not recompute here.
        /// </summary>
        private void stakeControlChanged()
        {
            if (Activated)
            {
                var type = parentPanel.DutchStakingMethodControl.MultiBetType;

                if (type == DutchingPanel.MultiBetTypeEnum.STOP_ENTRY ||
                    type == DutchingPanel.MultiBetTypeEnum.STOP_ENTRY_LIABILITY)
                {
                    this.DoLayout();
                }
            }
        }

        /// <summary>
        /// Same rule as stakeControlChanged, for the typed profit.
        /// </summary>
        private void profitControlChanged()
        {
            if (Activated)
            {
                var type = parentPanel.DutchStakingMethodControl.MultiBetType;

                if (type == DutchingPanel.MultiBetTypeEnum.STOP_ENTRY ||
                    type == DutchingPanel.MultiBetTypeEnum.STOP_ENTRY_LIABILITY)
                {
                    this.DoLayout();
                }
            }
        }

        /// <summary>
        /// Acts only when all three boxes are clear, so switching from one box to another does not
        /// blank the row. When it acts, it blanks the odds and stake labels and asks the parent to
        /// recompute.
        /// </summary>
        private void resetOddsBox()
        {
            if ((layBox.Checked == false) && (manualBox.Checked == false) && (backBox.Checked == false))
            {
                this.oddsBoxLabel.Text = "";
                this.stakeBoxLabel.Text = "";
                parentPanel.OnMarketDataUpdated(parentPanel.Market);
            }
        }

        /// <summary>
        /// Unticking here fires backBox_CheckedChanged's unticked branch.
        /// </summary>
        public void resetBackBox()
        {
            if (backBox.Checked)
            {
                backBox.Checked = false;
            }
        }

        /// <summary>
        /// Unticking here fires layBox_CheckedChanged's unticked branch.
        /// </summary>
        public void resetLayBox()
        {
            if (layBox.Checked)
            {
                layBox.Checked = false;
            }
        }

        /// <summary>
        /// Unticking here fires manualBox_CheckedChanged's unticked branch.
        /// </summary>
        public void resetManualBoxBox()
        {
            if (manualBox.Checked)
            {
                manualBox.Checked = false;
            }
        }

        /// <summary>
        /// Profit comes from Price and the Stake getter, which in STOP_ENTRY reads the typed stake.
        /// An unticked row zeroes both values, and the setters blank the labels.
        /// </summary>
        private void calculateStopEntry_Back()
        {
            if (Activated)
            {
                if (Selected)
                {
                    this.Profit = MultiBetCalculator.calculateProfit_Back(Price, Stake, thisSelection.Market);
                }
                else
                {
                    this.Profit = 0;
                    this.Stake = 0;
                }
            }
        }

        /// <summary>
        /// Lay-side counterpart of calculateStopEntry_Back.
        /// </summary>
        private void calculateStopEntry_Lay()
        {
            if (Activated)
            {
                if (Selected)
                {
                    this.Profit = MultiBetCalculator.calculateProfit_Lay(Price, Stake, thisSelection.Market);
                }
                else
                {
                    this.Profit = 0;
                    this.Stake = 0;
                }
            }
        }

        /// <summary>
        /// Stake comes from Price and the Profit getter, which in STOP_ENTRY_LIABILITY reads the
        /// typed profit. An unticked row zeroes both values.
        /// </summary>
        private void calculateStopEntryLiability_Back()
        {
            if (Activated)
            {
                if (Selected)
                {
                    this.Stake = MultiBetCalculator.calculateStake_Back(Price, Profit, thisSelection.Market);
                }
                else
                {
                    this.Profit = 0;
                    this.Stake = 0;
                }
            }
        }

        /// <summary>
        /// Lay-side counterpart of calculateStopEntryLiability_Back; this calculator call takes no
        /// market argument.
        /// </summary>
        private void calculateStopEntryLiability_Lay()
        {
            if (Activated)
            {
                if (Selected)
                {
                    this.Stake = MultiBetCalculator.calculateStake_Lay(Price, Profit);
                }
                else
                {
                    this.Profit = 0;
                    this.Stake = 0;
                }
            }
        }

        /// <summary>
        /// Disposes the component container, then defers to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed column layout by x position: runner 3, back price 239, lay price 296, checkboxes
        /// 375, 424 and 473, matched indicator 494, odds 550, stake 640, profit 707. The stake and
        /// profit editors sit over their labels and start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.profitLabel = new System.Windows.Forms.Label();
            this.runnerLabel = new System.Windows.Forms.Label();
            this.oddsLabel = new System.Windows.Forms.Label();
            this.backBox = new System.Windows.Forms.CheckBox();
            this.layBox = new System.Windows.Forms.CheckBox();
            this.manualBox = new System.Windows.Forms.CheckBox();
            this.layOddsLabel = new System.Windows.Forms.Label();
            this.stakeBoxLabel = new System.Windows.Forms.Label();
            this.oddsBoxLabel = new System.Windows.Forms.Label();
            this.runnerSilkLabel = new System.Windows.Forms.Label();
            this.matchedPercentageLabel = new System.Windows.Forms.Label();
            this.profitControl = new FenleVio.Controls.Dutching.StakeControl();
            this.stakeControl = new FenleVio.Controls.Dutching.StakeControl();
            this.SuspendLayout();
            // profitLabel
            this.profitLabel.Location = new System.Drawing.Point(707, 4);
            this.profitLabel.Name = "profitLabel";
            this.profitLabel.Size = new System.Drawing.Size(54, 20);
            this.profitLabel.TabIndex = 9;
            this.profitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // runnerLabel
            this.runnerLabel.Location = new System.Drawing.Point(3, 4);
            this.runnerLabel.Name = "runnerLabel";
            this.runnerLabel.Size = new System.Drawing.Size(230, 20);
            this.runnerLabel.TabIndex = 10;
            this.runnerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // oddsLabel
            this.oddsLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.oddsLabel.Location = new System.Drawing.Point(239, 4);
            this.oddsLabel.Name = "oddsLabel";
            this.oddsLabel.Size = new System.Drawing.Size(54, 20);
            this.oddsLabel.TabIndex = 11;
            this.oddsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // backBox
            this.backBox.AutoSize = true;
            this.backBox.Location = new System.Drawing.Point(375, 7);
            this.backBox.Name = "backBox";
            this.backBox.Size = new System.Drawing.Size(15, 14);
            this.backBox.TabIndex = 15;
            this.backBox.UseVisualStyleBackColor = true;
            this.backBox.CheckedChanged += new System.EventHandler(this.backBox_CheckedChanged);
            // layBox
            this.layBox.AutoSize = true;
            this.layBox.Location = new System.Drawing.Point(424, 7);
            this.layBox.Name = "layBox";
            this.layBox.Size = new System.Drawing.Size(15, 14);
            this.layBox.TabIndex = 16;
            this.layBox.UseVisualStyleBackColor = true;
            this.layBox.CheckedChanged += new System.EventHandler(this.layBox_CheckedChanged);
            // manualBox
            this.manualBox.AutoSize = true;
            this.manualBox.Location = new System.Drawing.Point(473, 7);
            this.manualBox.Name = "manualBox";
            this.manualBox.Size = new System.Drawing.Size(15, 14);
            this.manualBox.TabIndex = 17;
            this.manualBox.UseVisualStyleBackColor = true;
            this.manualBox.CheckedChanged += new System.EventHandler(this.manualBox_CheckedChanged);
            // layOddsLabel
            this.layOddsLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.layOddsLabel.Location = new System.Drawing.Point(296, 4);
            this.layOddsLabel.Name = "layOddsLabel";
            this.layOddsLabel.Size = new System.Drawing.Size(54, 20);
            this.layOddsLabel.TabIndex = 18;
            this.layOddsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // stakeBoxLabel
            this.stakeBoxLabel.Location = new System.Drawing.Point(640, 4);
            this.stakeBoxLabel.Name = "stakeBoxLabel";
            this.stakeBoxLabel.Size = new System.Drawing.Size(54, 20);
            this.stakeBoxLabel.TabIndex = 19;
            this.stakeBoxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // oddsBoxLabel
            this.oddsBoxLabel.Location = new System.Drawing.Point(550, 4);
            this.oddsBoxLabel.Name = "oddsBoxLabel";
            this.oddsBoxLabel.Size = new System.Drawing.Size(54, 20);
            this.oddsBoxLabel.TabIndex = 20;
            this.oddsBoxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // runnerSilkLabel
            this.runnerSilkLabel.Location = new System.Drawing.Point(3, 4);
            this.runnerSilkLabel.Name = "runnerSilkLabel";
            this.runnerSilkLabel.Size = new System.Drawing.Size(24, 20);
            this.runnerSilkLabel.TabIndex = 21;
            this.runnerSilkLabel.Visible = false;
            // matchedPercentageLabel
            this.matchedPercentageLabel.Location = new System.Drawing.Point(494, 4);
            this.matchedPercentageLabel.Name = "matchedPercentageLabel";
            this.matchedPercentageLabel.Size = new System.Drawing.Size(54, 20);
            this.matchedPercentageLabel.TabIndex = 24;
            this.matchedPercentageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // profitControl
            this.profitControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.profitControl.HideSelection = false;
            this.profitControl.Location = new System.Drawing.Point(707, 4);
            this.profitControl.Name = "profitControl";
            this.profitControl.Size = new System.Drawing.Size(54, 20);
            this.profitControl.Stake = 0D;
            this.profitControl.TabIndex = 23;
            this.profitControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.profitControl.Visible = false;
            // stakeControl
            this.stakeControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.stakeControl.HideSelection = false;
            this.stakeControl.Location = new System.Drawing.Point(640, 4);
            this.stakeControl.Name = "stakeControl";
            this.stakeControl.Size = new System.Drawing.Size(54, 20);
            this.stakeControl.Stake = 0D;
            this.stakeControl.TabIndex = 22;
            this.stakeControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.stakeControl.Visible = false;
            // DutchingControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.matchedPercentageLabel);
            this.Controls.Add(this.profitControl);
            this.Controls.Add(this.stakeControl);
            this.Controls.Add(this.runnerSilkLabel);
            this.Controls.Add(this.oddsBoxLabel);
            this.Controls.Add(this.stakeBoxLabel);
            this.Controls.Add(this.layOddsLabel);
            this.Controls.Add(this.manualBox);
            this.Controls.Add(this.layBox);
            this.Controls.Add(this.backBox);
            this.Controls.Add(this.oddsLabel);
            this.Controls.Add(this.runnerLabel);
            this.Controls.Add(this.profitLabel);
            this.Name = "DutchingControl";
            this.Size = new System.Drawing.Size(DutchingControl.WIDTH, 30);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
