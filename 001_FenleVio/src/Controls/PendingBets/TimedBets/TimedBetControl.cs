/*
 * Shows one timed pending bet as a bordered row with selection, type, time, odds and stake labels
 * plus a clickable cancel image, and arranges them for one of four layout types. The
 * three-argument constructor stores the layout manager, display options and bet, builds the
 * children, turns on double buffering and loads the cancel image. DoLayout sets the width, passes
 * the control to a TimedBetCommands instance through SetData, then positions the children. The
 * cancel click and PostOffTimeEstimated go to that commands instance, while CleanUp cancels the
 * bet itself.
 */
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls.PendingBets.TimedBets
{
    public class TimedBetControl : UserControl, TimedBetView, BetControlView
    {
        /// <summary>
        /// Readonly and assigned only by the three-argument constructor; the parameterless
        /// constructor leaves both null, and DoLayout reads both.
        /// </summary>
        protected readonly LayoutManager layoutManager;
        protected readonly PendingBetsControl.PendingBetsControlDisplayOptions displayOptions;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.Label timeLabel;
        private System.Windows.Forms.Label oddsLabel;
        private System.Windows.Forms.Label stakeLabel;
        private System.Windows.Forms.Label selectionLabel;

        public TimedBet Bet { get; set; }

        /// <summary>
        /// The label-text properties let other code read and set the texts through TimedBetView
        /// without touching the private Label fields.
        /// </summary>
        public string SelectionLabel { get { return selectionLabel.Text; } set { selectionLabel.Text = value; } }

        public string OddsLabel { get { return oddsLabel.Text; } set { oddsLabel.Text = value; } }

        public string StakeLabel { get { return stakeLabel.Text; } set { stakeLabel.Text = value; } }

        public string TypeLabel { get { return typeLabel.Text; } set { typeLabel.Text = value; } }

        public string TimeLabel { get { return timeLabel.Text; } set { timeLabel.Text = value; } }

        /// <summary>
        /// No bet counts as cancelled, so a control made by the parameterless constructor reports
        /// true.
        /// </summary>
        public bool Cancelled => Bet == null || Bet.Cancelled;

        public PendingBetTypeEnum PendingBetType => Bet.PendingBetType;

        /// <summary>
        /// One commands instance per control, shared by DoLayout, the cancel click and
        /// PostOffTimeEstimated.
        /// </summary>
        private TimedBetCommands timedBetCommands = new TimedBetCommands();

        /// <summary>
        /// Builds only the child controls, leaving Bet and both layout fields unset, so DoLayout
        /// needs the other constructor.
        /// </summary>
        public TimedBetControl()
        {
            InitializeComponent();
        }

        public TimedBetControl(LayoutManager layoutManager, PendingBetsControl.PendingBetsControlDisplayOptions displayOptions, TimedBet timedBet)
        {
            Bet = timedBet;
            this.layoutManager = layoutManager;
            this.displayOptions = displayOptions;

            InitializeComponent();

            // Set after the children exist; double buffering paints the control off-screen first,
            // which cuts flicker when the labels are redrawn.
            DoubleBuffered = true;

            // The path's backslashes become the platform separator. The loaded image is copied
            // into a new Bitmap and the original disposed, since Image.FromFile keeps the file
            // locked until the image is disposed.
            var cancelBtnImg = Image.FromFile(($"{frmMain.ImageDir}Bet Control\\Cancel_X.bmp").Replace('\\', System.IO.Path.DirectorySeparatorChar));
            pictureBox1.Image = new System.Drawing.Bitmap(cancelBtnImg);
            cancelBtnImg.Dispose();
        }

        /// <summary>
        /// Follows the same flow as the tick-offset control, but errors are logged under the fixed
        /// name "TimedBetControl" instead of the control instance.
        /// </summary>
        public void DoLayout()
        {
            SuspendLayout();

            try
            {
                // Stands only for a layout type outside the four cases, because each layout method
                // below assigns its own Size, replacing this width.
                Width = layoutManager.ControlWidth(displayOptions.LayoutType);
                timedBetCommands.SetData(this);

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
                ErrorManager.LogException("TimedBetControl", "DoLayout()", ex);
            }

            // Sits after the catch, so layout is resumed whether or not a step above threw.
            ResumeLayout();
        }

        /// <summary>
        /// Single 30-pixel row across 593 pixels. Type ends at 172+126=298, exactly where time
        /// starts, and stake ends at 528+62=590.
        /// </summary>
        private void LayoutList()
        {
            Size = new System.Drawing.Size(593, 30);

            pictureBox1.Location = new System.Drawing.Point(0, 8);

            selectionLabel.Location = new System.Drawing.Point(16, 3);
            selectionLabel.Size = new System.Drawing.Size(146, 24);

            typeLabel.Location = new System.Drawing.Point(172, 3);
            typeLabel.Size = new System.Drawing.Size(126, 24);

            timeLabel.Location = new System.Drawing.Point(298, 5);
            timeLabel.Size = new System.Drawing.Size(81, 20);

            oddsLabel.Location = new System.Drawing.Point(459, 3);
            oddsLabel.Size = new System.Drawing.Size(49, 21);

            stakeLabel.Location = new System.Drawing.Point(528, 3);
            stakeLabel.Size = new System.Drawing.Size(62, 21);
        }

        /// <summary>
        /// 397-pixel single row: type and time shrink to 60 pixels each and sit at 162 and 222,
        /// starting where selection ends at 16+146=162.
        /// </summary>
        private void LayoutStandard()
        {
            Size = new System.Drawing.Size(397, 30);

            pictureBox1.Location = new System.Drawing.Point(0, 8);

            selectionLabel.Location = new System.Drawing.Point(16, 3);
            selectionLabel.Size = new System.Drawing.Size(146, 24);

            typeLabel.Location = new System.Drawing.Point(162, 5);
            typeLabel.Size = new System.Drawing.Size(60, 21);

            timeLabel.Location = new System.Drawing.Point(222, 5);
            timeLabel.Size = new System.Drawing.Size(60, 20);

            oddsLabel.Location = new System.Drawing.Point(280, 3);
            oddsLabel.Size = new System.Drawing.Size(49, 21);

            stakeLabel.Location = new System.Drawing.Point(332, 3);
            stakeLabel.Size = new System.Drawing.Size(62, 21);
        }

        /// <summary>
        /// Two rows in 47 pixels: selection, odds and stake on top, and the cancel image, type and
        /// time on the second row. Time spans 105 to 267, inside the 277 width.
        /// </summary>
        private void LayoutSlim()
        {
            Size = new System.Drawing.Size(277, 47);

            // row 1
            selectionLabel.Location = new System.Drawing.Point(3, 1);
            selectionLabel.Size = new System.Drawing.Size(157, 21);

            oddsLabel.Location = new System.Drawing.Point(169, 3);
            oddsLabel.Size = new System.Drawing.Size(49, 21);

            stakeLabel.Location = new System.Drawing.Point(214, 3);
            stakeLabel.Size = new System.Drawing.Size(59, 21);

            // row 2
            pictureBox1.Location = new System.Drawing.Point(0, 25);
            typeLabel.Location = new System.Drawing.Point(16, 22);
            typeLabel.Size = new System.Drawing.Size(83, 21);

            timeLabel.Location = new System.Drawing.Point(105, 22);
            timeLabel.Size = new System.Drawing.Size(162, 20);
        }

        /// <summary>
        /// 224-pixel two-row form: selection widens to 120 and odds narrows to 36 (129 to 165), so
        /// stake fits from 167 to 220. On row 2, type runs from 16 to 134 and time from 140 to 221.
        /// </summary>
        private void LayoutUltraSlim()
        {
            Size = new System.Drawing.Size(224, 47);

            // row 1
            selectionLabel.Location = new System.Drawing.Point(3, 1);
            selectionLabel.Size = new System.Drawing.Size(120, 21);

            oddsLabel.Location = new System.Drawing.Point(129, 3);
            oddsLabel.Size = new System.Drawing.Size(36, 21);

            stakeLabel.Location = new System.Drawing.Point(167, 3);
            stakeLabel.Size = new System.Drawing.Size(53, 21);

            // row 2
            pictureBox1.Location = new System.Drawing.Point(0, 25);
            typeLabel.Location = new System.Drawing.Point(16, 22);
            typeLabel.Size = new System.Drawing.Size(118, 21);

            timeLabel.Location = new System.Drawing.Point(140, 22);
            timeLabel.Size = new System.Drawing.Size(81, 20);
        }

        /// <summary>
        /// The cancel image acts as the cancel button; the commands object does all the handling.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            timedBetCommands.CancelButtonClicked(this);
        }

        /// <summary>
        /// Cancels the bet outright, whereas the tick-offset control only clears tool options; Bet
        /// must be set.
        /// </summary>
        public void CleanUp()
        {
            Bet.CancelBet();
        }

        /// <summary>
        /// Forwards to the commands object with this control, so that object decides what changes
        /// when an off time is estimated.
        /// </summary>
        public void PostOffTimeEstimated()
        {
            timedBetCommands.PostOffTimeEstimated(this);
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
        /// The positions and label sizes set here are starting values only; DoLayout replaces them
        /// for every handled layout type.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.typeLabel = new System.Windows.Forms.Label();
            this.timeLabel = new System.Windows.Forms.Label();
            this.oddsLabel = new System.Windows.Forms.Label();
            this.stakeLabel = new System.Windows.Forms.Label();
            this.selectionLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(14, 14);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // typeLabel
            // 
            this.typeLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.typeLabel.Location = new System.Drawing.Point(16, 5);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(78, 21);
            this.typeLabel.TabIndex = 1;
            this.typeLabel.Text = "label1";
            this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timeLabel
            // 
            this.timeLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.timeLabel.Location = new System.Drawing.Point(100, 5);
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Size = new System.Drawing.Size(60, 20);
            this.timeLabel.TabIndex = 2;
            this.timeLabel.Text = "label1";
            this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // oddsLabel
            // 
            this.oddsLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.oddsLabel.Location = new System.Drawing.Point(278, 5);
            this.oddsLabel.Name = "oddsLabel";
            this.oddsLabel.Size = new System.Drawing.Size(36, 21);
            this.oddsLabel.TabIndex = 3;
            this.oddsLabel.Text = "label1";
            this.oddsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // stakeLabel
            // 
            this.stakeLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stakeLabel.Location = new System.Drawing.Point(320, 5);
            this.stakeLabel.Name = "stakeLabel";
            this.stakeLabel.Size = new System.Drawing.Size(74, 21);
            this.stakeLabel.TabIndex = 4;
            this.stakeLabel.Text = "label1";
            this.stakeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // selectionLabel
            // 
            this.selectionLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectionLabel.Location = new System.Drawing.Point(166, 3);
            this.selectionLabel.Name = "selectionLabel";
            this.selectionLabel.Size = new System.Drawing.Size(106, 24);
            this.selectionLabel.TabIndex = 5;
            this.selectionLabel.Text = "label1";
            this.selectionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TimedBetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.selectionLabel);
            this.Controls.Add(this.stakeLabel);
            this.Controls.Add(this.oddsLabel);
            this.Controls.Add(this.timeLabel);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.pictureBox1);
            this.Name = "TimedBetControl";
            this.Size = new System.Drawing.Size(393, 26);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Top and Height forward to the control's own properties for callers holding
        /// BetControlView; unlike the tick-offset control, Width has no explicit implementation
        /// here.
        /// </summary>
        int BetControlView.Top 
        { 
            get 
            { 
                return Top; 
            }
                
            set 
            { 
                Top = value; 
            }
        }

        int BetControlView.Height 
        { 
            get 
            { 
                return Height; 
            }

            set 
            { 
                Height = value;
            }
        }
    }
}
