/*
 * Shows one pending tick-offset bet as a bordered row of labels with a clickable cancel image, and
 * arranges those child controls for one of four layout types. The three-argument constructor
 * stores the layout manager, display options and bet, builds the children, then loads the cancel
 * image. DoLayout later sets the width, passes the control to a PendingTickOffsetCommands instance
 * through SetData, and positions everything for the chosen layout. Clicking the image goes to the
 * commands object, and CleanUp goes to the bet.
 */
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls.PendingBets.TickOffset
{
    public class PendingTickOffsetControl : UserControl, PendingTickOffsetView, BetControlView, IDoLayout
    {
        /// <summary>
        /// Readonly and set only by the three-argument constructor; the parameterless constructor
        /// leaves both null, and DoLayout reads both.
        /// </summary>
        protected readonly LayoutManager layoutManager;
        protected readonly PendingBetsControl.PendingBetsControlDisplayOptions displayOptions;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label selectionLabel;
        private System.Windows.Forms.Label conditionLabel;
        private System.Windows.Forms.Label oddsLabel;
        private System.Windows.Forms.Label stakeLabel;

        /// <summary>
        /// These four properties expose the label texts through the view interface, so other code
        /// can read or set them without reaching the private Label fields.
        /// </summary>
        public string SelectionLabel { get { return selectionLabel.Text; } set { selectionLabel.Text = value; } }

        public string OddsLabel { get { return oddsLabel.Text; } set { oddsLabel.Text = value; } }

        public string StakeLabel { get { return stakeLabel.Text; } set { stakeLabel.Text = value; } }

        public string ConditionLabel { get { return conditionLabel.Text; } set { conditionLabel.Text = value; } }

        public PendingTickOffsetBet Bet { get; set; }

        /// <summary>
        /// A control with no bet counts as cancelled, so a control built by the parameterless
        /// constructor reports true.
        /// </summary>
        public bool Cancelled => Bet == null || Bet.Cancelled;

        public PendingBetTypeEnum PendingBetType => Bet.PendingBetType;

        /// <summary>
        /// One commands instance per control; DoLayout and the cancel click both hand this control
        /// to it.
        /// </summary>
        private PendingTickOffsetCommands commands = new PendingTickOffsetCommands();

        /// <summary>
        /// Builds only the child controls; Bet, layoutManager and displayOptions stay unset, so
        /// DoLayout needs the other constructor.
        /// </summary>
        public PendingTickOffsetControl()
        {
            InitializeComponent();
        }

        public PendingTickOffsetControl(LayoutManager layoutManager, PendingBetsControl.PendingBetsControlDisplayOptions displayOptions, PendingTickOffsetBet Bet)
        {
            // The fields are assigned before InitializeComponent, which does not read them.
            this.Bet = Bet;
            this.layoutManager = layoutManager;
            this.displayOptions = displayOptions;

            InitializeComponent();

            // Backslashes in the built path are swapped for the platform separator, so the same
            // string resolves off Windows. The loaded image is copied into a new Bitmap and the
            // original is disposed, because an Image from Image.FromFile keeps its file locked
            // until disposed.
            var cancelBtnImg = Image.FromFile(($"{frmMain.ImageDir}Bet Control\\Cancel_X.bmp").Replace('\\', System.IO.Path.DirectorySeparatorChar));
            pictureBox1.Image = new System.Drawing.Bitmap(cancelBtnImg);
            cancelBtnImg.Dispose();
        }

        public void DoLayout()
        {
            SuspendLayout();

            try
            {
                // A layout type not matched by the switch keeps this width and the current height.
                // The four layout methods below each assign Size, which replaces this width with
                // their own fixed one.
                Width = layoutManager.ControlWidth(displayOptions.LayoutType);
                // Runs before the switch and inside the suspended layout, so whatever SetData
                // changes is applied in the same layout pass.
                commands.SetData(this);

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

            // Placed after the catch, so layout resumes even when a step above throws and is
            // logged.
            ResumeLayout();
        }

        /// <summary>
        /// Single 30-pixel row across 593 pixels: cancel image, selection, condition, then odds and
        /// stake at the right, with stake ending at 528+62=590. The 14-pixel image at y=8 leaves 8
        /// pixels above and below it in the row.
        /// </summary>
        private void LayoutList()
        {
            Size = new System.Drawing.Size(593, 30);

            pictureBox1.Location = new System.Drawing.Point(0, 8);

            selectionLabel.Location = new System.Drawing.Point(16, 3);
            selectionLabel.Size = new System.Drawing.Size(146, 24);

            conditionLabel.Location = new System.Drawing.Point(172, 3);
            conditionLabel.Size = new System.Drawing.Size(78, 24);

            oddsLabel.Location = new System.Drawing.Point(459, 3);
            oddsLabel.Size = new System.Drawing.Size(49, 21);

            stakeLabel.Location = new System.Drawing.Point(528, 3);
            stakeLabel.Size = new System.Drawing.Size(62, 21);
        }

        /// <summary>
        /// Same single row narrowed to 397 pixels: condition moves to x=162, where selection ends
        /// (16+146), and stake ends at 332+62=394.
        /// </summary>
        private void LayoutStandard()
        {
            Size = new System.Drawing.Size(397, 30);

            pictureBox1.Location = new System.Drawing.Point(0, 8);

            selectionLabel.Location = new System.Drawing.Point(16, 3);
            selectionLabel.Size = new System.Drawing.Size(146, 24);

            conditionLabel.Location = new System.Drawing.Point(162, 5);
            conditionLabel.Size = new System.Drawing.Size(78, 24);

            oddsLabel.Location = new System.Drawing.Point(280, 3);
            oddsLabel.Size = new System.Drawing.Size(49, 21);

            stakeLabel.Location = new System.Drawing.Point(332, 3);
            stakeLabel.Size = new System.Drawing.Size(62, 21);
        }

        /// <summary>
        /// Two rows in 47 pixels: selection, odds and stake on top, with the cancel image and
        /// condition label moved down to y=25 and y=22. Nothing sits left of the selection any
        /// more, so it starts at x=3.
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
            conditionLabel.Location = new System.Drawing.Point(20, 22);
            conditionLabel.Size = new System.Drawing.Size(146, 24);
        }

        /// <summary>
        /// Same two-row form as Slim at 224 pixels wide, with a narrower selection (107) and stake
        /// (53); stake ends at 167+53=220.
        /// </summary>
        private void LayoutUltraSlim()
        {
            Size = new System.Drawing.Size(224, 47);

            // row 1
            selectionLabel.Location = new System.Drawing.Point(3, 1);
            selectionLabel.Size = new System.Drawing.Size(107, 21);

            oddsLabel.Location = new System.Drawing.Point(116, 3);
            oddsLabel.Size = new System.Drawing.Size(54, 21);

            stakeLabel.Location = new System.Drawing.Point(167, 3);
            stakeLabel.Size = new System.Drawing.Size(53, 21);

            // row 2
            pictureBox1.Location = new System.Drawing.Point(0, 25);
            conditionLabel.Location = new System.Drawing.Point(20, 22);
            conditionLabel.Size = new System.Drawing.Size(146, 21);
        }

        /// <summary>
        /// The cancel image serves as the cancel button, and all handling is left to the commands
        /// object.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            commands.CancelButtonClicked(this);
        }

        /// <summary>
        /// Clears the bet's tool options rather than cancelling it, unlike the timed-bet control;
        /// Bet must be set.
        /// </summary>
        public void CleanUp()
        {
            Bet.ClearBetToolsOptions();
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
        /// The positions and label sizes set here are only starting values, since DoLayout
        /// overwrites them for all four layout types. Only pictureBox1 gets a Click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.selectionLabel = new System.Windows.Forms.Label();
            this.conditionLabel = new System.Windows.Forms.Label();
            this.oddsLabel = new System.Windows.Forms.Label();
            this.stakeLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 40);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(14, 14);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // selectionLabel
            // 
            this.selectionLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectionLabel.Location = new System.Drawing.Point(3, 3);
            this.selectionLabel.Name = "selectionLabel";
            this.selectionLabel.Size = new System.Drawing.Size(107, 24);
            this.selectionLabel.TabIndex = 1;
            this.selectionLabel.Text = "label1";
            this.selectionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // conditionLabel
            // 
            this.conditionLabel.Location = new System.Drawing.Point(20, 37);
            this.conditionLabel.Name = "conditionLabel";
            this.conditionLabel.Size = new System.Drawing.Size(146, 24);
            this.conditionLabel.TabIndex = 2;
            this.conditionLabel.Text = "label1";
            this.conditionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // oddsLabel
            // 
            this.oddsLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.oddsLabel.Location = new System.Drawing.Point(116, 5);
            this.oddsLabel.Name = "oddsLabel";
            this.oddsLabel.Size = new System.Drawing.Size(54, 24);
            this.oddsLabel.TabIndex = 3;
            this.oddsLabel.Text = "label1";
            this.oddsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // stakeLabel
            // 
            this.stakeLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stakeLabel.Location = new System.Drawing.Point(176, 5);
            this.stakeLabel.Name = "stakeLabel";
            this.stakeLabel.Size = new System.Drawing.Size(48, 24);
            this.stakeLabel.TabIndex = 4;
            this.stakeLabel.Text = "label1";
            this.stakeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PendingTickOffsetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.stakeLabel);
            this.Controls.Add(this.oddsLabel);
            this.Controls.Add(this.conditionLabel);
            this.Controls.Add(this.selectionLabel);
            this.Controls.Add(this.pictureBox1);
            this.Name = "PendingTickOffsetControl";
            this.Size = new System.Drawing.Size(224, 67);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// These explicit interface members forward to the control's own Width, Top and Height, so
        /// callers holding the view interfaces move and size the real control.
        /// </summary>
        int PendingTickOffsetView.Width
        {
            get
            {
                return Width;
            }

            set
            {
                Width = value;
            }
        }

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
