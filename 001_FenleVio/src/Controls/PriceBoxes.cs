/*
 * Builds a row of price cells, each a price label stacked above an available-stake label, with one
 * pair for each price position set by the GridPrices option. DoLayout rebuilds the children only
 * when that count changes, and reverses their order for back bets. Update and DrawMe pass the
 * selection and the drawing surface on to each child. HandleClick converts a click to local
 * coordinates and asks each child in turn whether it was hit. On the first hit it either submits a
 * one-click bet through the parent SelectionControl or raises the bet-toggle event, depending on
 * the price or stake click option.
 */
#nullable enable
using System.Windows.Forms;
using System.Drawing;
using BetfairAPI.Betfair.Sports.Exchange;
using FenleVio.Options;
using FenleVio.CoreDataTypes;

namespace FenleVio.Controls
{
    using System.ComponentModel;

    public class PriceBoxes : UserControl
    {
        /// <summary>
        /// Cells are placed with a one-pixel gap between them.
        /// </summary>
        public static readonly int PriceBoxWidth = 55;
        public static readonly int PriceBoxHeight = 17;
        /// <summary>
        /// Each label captures this side when DoLayout builds it; a rebuild happens only when the
        /// cell count changes, so setting it afterwards does not reach existing labels.
        /// </summary>
        public BetTypeEnum BetType;

        public PriceBoxes()
        {
            InitializeComponent();

            // Runs before any caller can set BetType, so the first labels get the field's default
            // value.
            DoLayout();
        }

        public void DoLayout()
        {
            // Each cell holds two children, so half the child count is the current cell count; for
            // example, 6 children with GridPrices 3 means no rebuild.
            if ((this.Controls.Count / 2) != ApplicationOptionsManager.ApplicationOptions.GridPrices.Value)
            {
                this.Controls.Clear();
                // For 3 cells: 56 * 3 - 1 = 167 pixels.
                this.Width = ((PriceBoxWidth + 1) * ApplicationOptionsManager.ApplicationOptions.GridPrices.Value) - 1;
                this.Height = 31;

                for (int i = 0; i < ApplicationOptionsManager.ApplicationOptions.GridPrices.Value; i++)
                {
                    SelectionLabels.PriceLabel buttonLabel = new SelectionLabels.PriceLabel(i, this.BetType);
                    buttonLabel.Location = new Point(i * (PriceBoxWidth + 1), 0);
                    buttonLabel.Size = new Size(PriceBoxWidth, 17);
                    buttonLabel.Visible = true;
                    this.Controls.Add(buttonLabel);

                    SelectionLabels.AvailableStakeLabel updown = new SelectionLabels.AvailableStakeLabel(i, this.BetType);
                    // The stake label starts at y 15 with height 16, overlapping the 17-pixel
                    // price label by two pixels and ending at the height of 31.
                    updown.Location = new Point(i * (PriceBoxWidth + 1), 15);
                    updown.Size = new Size(PriceBoxWidth, 16);
                    updown.Visible = true;
                    this.Controls.Add(updown);

                    // Back cells are mirrored so index 0 sits at the right edge: with 3 cells,
                    // index 0 moves to 167 - 55 - 0 = 112 and index 2 to 0. This needs Width to be
                    // set before the loop.
                    if (this.BetType == BetTypeEnum.B)
                    {
                        buttonLabel.Left = updown.Left = (this.Width - PriceBoxWidth) - buttonLabel.Left;
                    }
                }
            }

            // The size is set again on every call, even when no rebuild happens.
            this.Width = ((PriceBoxWidth + 1) * ApplicationOptionsManager.ApplicationOptions.GridPrices.Value) - 1;
            this.Height = 31;
        }

        public void Update(Selection Selection)
        {
            // Every child is cast to SelectionLabel, so only such labels may be added to Controls.
            foreach (Control c in this.Controls)
            {
                ((SelectionLabels.SelectionLabel)c).Update(Selection);
            }
        }

        public void DrawMe(Graphics graphics)
        {
            // Each label draws onto the given surface, offset by this control's location.
            foreach (Control c in this.Controls)
            {
                ((SelectionLabels.SelectionLabel)c).DrawMe(graphics, this.Location);
            }
        }

        public void HandleClick(MouseEventArgs MouseEventArgs, Selection Selection)
        {
            // Subtracting this control's Left and Top turns a click in the parent's coordinates
            // into one relative to the labels.
            Point offsetPoint = MouseEventArgs.Location;
            offsetPoint.X -= this.Left;
            offsetPoint.Y -= this.Top;
            // Parent must be a SelectionControl once a label claims the click, since both paths
            // below call into it.
            SelectionControl ownerSelectionControl = this.Parent as SelectionControl;
            bool showPopupBets = false;

            foreach (SelectionLabels.SelectionLabel c in this.Controls)
            {
                // The first label that claims the click handles it and the loop returns, so later
                // labels are not asked.
                if (showPopupBets = c.HandleClick(offsetPoint, Selection))
                {
                    if (c is SelectionLabels.PriceLabel)
                    {
                        SelectionLabels.PriceLabel buttonLabel = c as SelectionLabels.PriceLabel;
                        // One_Click submits straight away with the label's side and position;
                        // Bet_Control instead raises the bet-toggle event with the price at that
                        // position and the bet type GetBetType returns for this mouse event; any
                        // other option value does nothing but still ends the loop.
                        if (ApplicationOptionsManager.BetSubmissionOptions.PriceClickExecution.Value == global::FenleVio.Options.BetSubmissionOptions.BetExecution.One_Click)
                        {
                            ownerSelectionControl.SubmitOneClickBet(MouseEventArgs, buttonLabel.m_betType, buttonLabel.m_position);
                        }

                        if (ApplicationOptionsManager.BetSubmissionOptions.PriceClickExecution.Value == global::FenleVio.Options.BetSubmissionOptions.BetExecution.Bet_Control)
                        {
                            MainInfoPanel.OnBetTogglex.TriggerEvent(new PlaceBetToggleEventInfo(
                                ownerSelectionControl.SelectionDisplayManager,
                                Selection,
                                ApplicationOptionsManager.BetSubmissionOptions.GetBetType(MouseEventArgs, buttonLabel.m_betType),
                                Selection.GetPrice(buttonLabel.m_position, buttonLabel.m_betType),
                                BetCategoryTypeEnum.E));
                            // With in-grid staking on, the parent's staking is also sent as the
                            // default stake.
                            if (ApplicationOptionsManager.BetSubmissionOptions.UseInGridStaking == true)
                            {
                                SelectionControl.SetDefautltStake.TriggerEvent(ownerSelectionControl.SelectionStaking);
                            }
                        }
                    }

                    // Stake cells follow the same two paths but are governed by the separate stake
                    // click option.
                    if (c is SelectionLabels.AvailableStakeLabel)
                    {
                        SelectionLabels.AvailableStakeLabel updownLabel = c as SelectionLabels.AvailableStakeLabel;
                        if (ApplicationOptionsManager.BetSubmissionOptions.StakeClickExecution.Value == global::FenleVio.Options.BetSubmissionOptions.BetExecution.One_Click)
                        {
                            ownerSelectionControl.SubmitOneClickBet(MouseEventArgs, updownLabel.m_betType, updownLabel.m_position);
                        }

                        if (ApplicationOptionsManager.BetSubmissionOptions.StakeClickExecution.Value == global::FenleVio.Options.BetSubmissionOptions.BetExecution.Bet_Control)
                        {
                            MainInfoPanel.OnBetTogglex.TriggerEvent(new PlaceBetToggleEventInfo(
                                ownerSelectionControl.SelectionDisplayManager,
                                Selection,
                                ApplicationOptionsManager.BetSubmissionOptions.GetBetType(MouseEventArgs,
                                updownLabel.m_betType),
                                Selection.GetPrice(updownLabel.m_position, updownLabel.m_betType),
                                BetCategoryTypeEnum.E));

                            if (ApplicationOptionsManager.BetSubmissionOptions.UseInGridStaking == true)
                            {
                                SelectionControl.SetDefautltStake.TriggerEvent(ownerSelectionControl.SelectionStaking);
                            }
                        }
                    }
                    if (showPopupBets) return;
                }
            }
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer? components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.SuspendLayout();
            // 
            // PriceBoxes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PriceBoxes";
            this.Size = new System.Drawing.Size(58, 42);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
