/*
 * Shows one pending bet that is held while its market is suspended, with its selection, price,
 * stake, a translated caption and a clickable cancel image. The host calls DoLayout, which sets
 * the width from the layout manager, fills the labels through SetData, and then places the child
 * controls for one of four layout types. Clicking the image runs CleanUp, which clears the bet and
 * drops the reference, and then raises the shared pending-bets-changed event. After that,
 * Cancelled reports true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls.PendingBets.SuspendedMarket
{
    public class SuspendedMarketBetControl : UserControl, BetControlView
    {
        protected readonly LayoutManager layoutManager;
        protected readonly PendingBetsControl.PendingBetsControlDisplayOptions displayOptions;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label oddsLabel;
        private System.Windows.Forms.Label stakeLabel;
        private System.Windows.Forms.Label selectionLabel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label conditionalLabel;

        public SuspendedMarketBet Bet { get; set; }

        public string SelectionLabel { get { return selectionLabel.Text; } set { selectionLabel.Text = value; } }
        public string OddsLabel { get { return oddsLabel.Text; } set { oddsLabel.Text = value; } }
        public string StakeLabel { get { return stakeLabel.Text; } set { stakeLabel.Text = value; } }
        /// <summary>
        /// This is true both when the bet itself is flagged cancelled and after CleanUp has set Bet
        /// to null, so a cleaned-up control also counts as cancelled.
        /// </summary>
        public bool Cancelled { get { return (Bet == null || Bet.Cancelled); } }
        public string ConditionalLabel { get { return conditionalLabel.Text; } set { conditionalLabel.Text = value; } }
        public PendingBetTypeEnum PendingBetType { get { return PendingBetTypeEnum.MARKET_SUSPEND; } }

        /// <summary>
        /// This constructor leaves Bet null, so DoLayout and SetData return at once, and the
        /// readonly layout fields stay null.
        /// </summary>
        public SuspendedMarketBetControl()
        {
            InitializeComponent();
        }

        public SuspendedMarketBetControl(LayoutManager layoutManager, PendingBetsControl.PendingBetsControlDisplayOptions displayOptions, SuspendedMarketBet bet)
        {
            this.Bet = bet;
            this.layoutManager = layoutManager;
            this.displayOptions = displayOptions;

            this.InitializeComponent();
            this.DoubleBuffered = true;

            // The path is written with backslashes and then converted to the platform separator,
            // so the same relative path resolves on either kind of file system.
            Image image = Image.FromFile((frmMain.ImageDir + "Bet Control\\Cancel_X.bmp").Replace('\\', System.IO.Path.DirectorySeparatorChar));
            // Image.FromFile keeps its file locked until it is disposed, so the picture box gets
            // an independent Bitmap copy and the loaded image is released straight away.
            pictureBox1.Image = new Bitmap(image);
            image.Dispose();
        }

        public void DoLayout()
        {
            // If the control is hidden or has no bet, layout is skipped entirely and no sizes or
            // label texts change.
            if (!Visible || Bet == null)
                return;

            // Layout is suspended while several sizes and positions change. ResumeLayout comes
            // after the catch block, so it still runs when an exception is logged.
            this.SuspendLayout();
            try
            {
                Width = layoutManager.ControlWidth(displayOptions.LayoutType);

                SetData();

                // If the layout type matches none of these cases, the child controls keep their
                // previous positions.
                switch (displayOptions.LayoutType)
                {
                    case LayoutManager.BetLayoutTypeEnum.List:
                        LayoutList();
                        break;
                    case LayoutManager.BetLayoutTypeEnum.Standard:
                        LayoutStandard();
                        break;
                    case LayoutManager.BetLayoutTypeEnum.Slim:
                        LayoutSlim();
                        break;
                    case LayoutManager.BetLayoutTypeEnum.Ultra_Slim:
                        LayoutUltraSlim();
                        break;
                }

            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "DoLayout()", ex);
            }

            this.ResumeLayout();
        }

        public void SetData()
        {
            if (Bet == null)
                return;

            try
            {
                // Lay bets (BetType L) use the "Lay Detail" palette colour, and every other bet
                // type uses "Back Detail".
                BackColor = (Bet.BetType == BetTypeEnum.L ? Options.Palette.Colour("Lay Detail") : Options.Palette.Colour("Back Detail"));
                SelectionLabel = Bet.SelectionLabel;
                OddsLabel = Bet.PriceLabel;
                StakeLabel = Bet.StakeLabel;
                ConditionalLabel = TranslationManager.Translate("Pending Bets", "Suspended Market");
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "SetData()", ex);
            }

        }

        /// <summary>
        /// This is a single 30-pixel row. The cancel image sits at the far left and the caption
        /// follows the selection, while odds and stake sit at the right edge; the stake ends at 528
        /// + 62 = 590, inside the 593 width.
        /// </summary>
        private void LayoutList()
        {
            this.Size = new Size(593, 30);

            pictureBox1.Location = new Point(0, 8);
            selectionLabel.Location = new Point(16, 3);
            selectionLabel.Size = new Size(146, 24);

            conditionalLabel.Location = new Point(172, 3);
            conditionalLabel.Size = new Size(78, 24);

            oddsLabel.Location = new Point(459, 3);
            oddsLabel.Size = new Size(49, 21);

            stakeLabel.Location = new Point(528, 3);
            stakeLabel.Size = new Size(62, 21);
        }

        private void LayoutStandard()
        {
            this.Size = new Size(397, 30);

            pictureBox1.Location = new Point(0, 8);
            selectionLabel.Location = new Point(16, 3);
            selectionLabel.Size = new Size(146, 24);

            conditionalLabel.Location = new Point(162, 5);
            conditionalLabel.Size = new Size(78, 24);

            oddsLabel.Location = new Point(280, 3);
            oddsLabel.Size = new Size(49, 21);

            stakeLabel.Location = new Point(332, 3);
            stakeLabel.Size = new Size(62, 21);
        }

        /// <summary>
        /// This is a two-row layout, 47 pixels tall. Selection, odds and stake share the top row,
        /// and the second row holds the cancel image at y 25 with the caption starting at x 20
        /// beside it.
        /// </summary>
        private void LayoutSlim()
        {
            this.Size = new Size(277, 47);

            selectionLabel.Location = new Point(3, 1);
            selectionLabel.Size = new Size(157, 21);

            oddsLabel.Location = new Point(169, 3);
            oddsLabel.Size = new Size(49, 21);

            stakeLabel.Location = new Point(214, 3);
            stakeLabel.Size = new Size(59, 21);

            pictureBox1.Location = new Point(0, 25);
            conditionalLabel.Location = new Point(20, 22);
            conditionalLabel.Size = new Size(146, 24);
        }

        /// <summary>
        /// This uses the same two-row shape as Slim but is narrower; the stake ends at 167 + 53 =
        /// 220, inside the 224 width.
        /// </summary>
        private void LayoutUltraSlim()
        {
            this.Size = new Size(224, 47);

            selectionLabel.Location = new Point(3, 1);
            selectionLabel.Size = new Size(107, 21);

            oddsLabel.Location = new Point(116, 3);
            oddsLabel.Size = new Size(54, 21);

            stakeLabel.Location = new Point(167, 3);
            stakeLabel.Size = new Size(53, 21);

            pictureBox1.Location = new Point(0, 25);
            conditionalLabel.Location = new Point(20, 22);
            conditionalLabel.Size = new Size(146, 21);
        }

        /// <summary>
        /// ClearBet runs before the reference is dropped. Once Bet is null, further calls do
        /// nothing and Cancelled reports true.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                if (Bet != null)
                {
                    Bet.ClearBet();
                    Bet = null;
                }
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "CleanUp()", ex);
            }
        }

        /// <summary>
        /// CleanUp runs before the event is raised, so any handler of PendingBetsChanged already
        /// sees this control as cancelled. Errors are logged under the name
        /// "CancelButtonClicked()".
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            try
            {
                CleanUp();
                PendingBetsControl.PendingBetsChanged.TriggerEvent();
            }
            catch (Exception ex)
            {
                ErrorManager.LogException(this, "CancelButtonClicked()", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The positions and sizes set here are only defaults; any matched layout method overwrites
        /// them during DoLayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.oddsLabel = new System.Windows.Forms.Label();
            this.stakeLabel = new System.Windows.Forms.Label();
            this.selectionLabel = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.conditionalLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // oddsLabel
            // 
            this.oddsLabel.Location = new System.Drawing.Point(116, 6);
            this.oddsLabel.Name = "oddsLabel";
            this.oddsLabel.Size = new System.Drawing.Size(54, 24);
            this.oddsLabel.TabIndex = 9;
            this.oddsLabel.Text = "label1";
            this.oddsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // stakeLabel
            // 
            this.stakeLabel.Location = new System.Drawing.Point(176, 6);
            this.stakeLabel.Name = "stakeLabel";
            this.stakeLabel.Size = new System.Drawing.Size(48, 24);
            this.stakeLabel.TabIndex = 8;
            this.stakeLabel.Text = "label1";
            this.stakeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // selectionLabel
            // 
            this.selectionLabel.Location = new System.Drawing.Point(3, 4);
            this.selectionLabel.Name = "selectionLabel";
            this.selectionLabel.Size = new System.Drawing.Size(107, 24);
            this.selectionLabel.TabIndex = 7;
            this.selectionLabel.Text = "label1";
            this.selectionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 41);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(14, 14);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // conditionalLabel
            // 
            this.conditionalLabel.Location = new System.Drawing.Point(20, 38);
            this.conditionalLabel.Name = "conditionalLabel";
            this.conditionalLabel.Size = new System.Drawing.Size(146, 24);
            this.conditionalLabel.TabIndex = 5;
            this.conditionalLabel.Text = "label1";
            this.conditionalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SuspendedMarketBetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.oddsLabel);
            this.Controls.Add(this.stakeLabel);
            this.Controls.Add(this.selectionLabel);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.conditionalLabel);
            this.Name = "SuspendedMarketBetControl";
            this.Size = new System.Drawing.Size(224, 67);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
