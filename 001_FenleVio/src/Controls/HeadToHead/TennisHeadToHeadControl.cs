/*
 * Shows two tennis players' profiles side by side, with a column of field captions between them
 * and a photo at each outer edge. A caller sets HeadToHead and then calls doLayout, which copies
 * the first entry of HeadToHead.Form.PlayerStats into the left column and each later entry into
 * the right one, or blanks both columns when there is no data. Until doLayout runs, the value
 * labels show the sample text set in InitializeComponent.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FenleVio.Controls.HeadToHead.JsonObjects.Tennis;

namespace FenleVio.Controls.HeadToHead
{
    public class TennisHeadToHeadControl : UserControl
    {
        private IContainer components;

        private Label headToHeadLabel;

        private PictureBox homePictureBox;

        private PictureBox awayPictureBox;

        private Panel panel1;

        private Panel panel3;

        private Panel panel2;

        private Panel panel4;

        private Label infoLabel1;

        private Label infoLabel2;

        private Label infoLabel8;

        private Label infoLabel7;

        private Label infoLabel6;

        private Label infoLabel5;

        private Label infoLabel4;

        private Label infoLabel3;

        private Label homeHandLabel;

        private Label homeRankLabel;

        private Label homeHeightLabel;

        private Label homeCountryLabel;

        private Label homeBirthDateLabel;

        private Label homeNameLabel;

        private Label awayNameLabel;

        private Label homeTitlesLabel;

        private Label homeProDateLabel;

        private Label awayTitlesLabel;

        private Label awayProDateLabel;

        private Label awayHandLabel;

        private Label awayRankLabel;

        private Label awayHeightLabel;

        private Label awayCountryLabel;

        private Label awayBirthDateLabel;

        /// <summary>
        /// Only doLayout reads this, so assigning it does not refresh the display; call doLayout
        /// afterwards.
        /// </summary>
        public HeadToHead HeadToHead { get; set; }

        public TennisHeadToHeadControl()
        {
            InitializeComponent();
        }

        public void doLayout()
        {
            // A null HeadToHead or a null Form clears both columns instead of leaving stale values
            // behind.
            if (HeadToHead == null || HeadToHead.Form == null)
            {
                doLayoutNoData();
            }
            else
            {
                // The counter sends only the first enumerated entry to the home column, so which
                // player appears on the left follows PlayerStats' enumeration order and not its
                // keys.
                int i = 0;

                // With no entries neither column changes, and with one entry the away column keeps
                // whatever it showed before. Each entry after the first overwrites the away
                // column, so with three entries the third one shows.
                foreach (KeyValuePair<string, PlayerStats> p in HeadToHead.Form.PlayerStats)
                {
                    if (i == 0)
                    {
                        homeNameLabel.Text = p.Value.LastName;
                        homeBirthDateLabel.Text = p.Value.DateOfBirth;
                        homeCountryLabel.Text = p.Value.Nationality;
                        homeHeightLabel.Text = p.Value.HeightCm.ToString();
                        homeRankLabel.Text = p.Value.WorldRanking.ToString();
                        homeHandLabel.Text = p.Value.Hand;
                        homeProDateLabel.Text = p.Value.TurnedPro.ToString();
                        homeTitlesLabel.Text = p.Value.CareerTitles.ToString();
                        // PictureBox loads the image from this path or URL itself.
                        homePictureBox.ImageLocation = p.Value.ImageLocation;
                    }
                    else
                    {
                        awayNameLabel.Text = p.Value.LastName;
                        awayBirthDateLabel.Text = p.Value.DateOfBirth;
                        awayCountryLabel.Text = p.Value.Nationality;
                        awayHeightLabel.Text = p.Value.HeightCm.ToString();
                        awayRankLabel.Text = p.Value.WorldRanking.ToString();
                        awayHandLabel.Text = p.Value.Hand;
                        awayProDateLabel.Text = p.Value.TurnedPro.ToString();
                        awayTitlesLabel.Text = p.Value.CareerTitles.ToString();
                        awayPictureBox.ImageLocation = p.Value.ImageLocation;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Clears every value label and both pictures, but leaves the caption column alone.
        /// </summary>
        public void doLayoutNoData()
        {
            homeNameLabel.Text = "";
            homeBirthDateLabel.Text = "";
            homeCountryLabel.Text = "";
            homeHeightLabel.Text = "";
            homeRankLabel.Text = "";
            homeHandLabel.Text = "";
            homeProDateLabel.Text = "";
            homeTitlesLabel.Text = "";
            homePictureBox.ImageLocation = "";

            awayNameLabel.Text = "";
            awayBirthDateLabel.Text = "";
            awayCountryLabel.Text = "";
            awayHeightLabel.Text = "";
            awayRankLabel.Text = "";
            awayHandLabel.Text = "";
            awayProDateLabel.Text = "";
            awayTitlesLabel.Text = "";
            awayPictureBox.ImageLocation = "";
        }

        /// <summary>
        /// components is disposed only on an explicit Dispose. base.Dispose disposes the child
        /// controls through the Controls collection.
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
        /// Layout is suspended while the controls are built and resumed at the end. Within each
        /// panel, the Top-docked rows are added bottom row first, because the control added last
        /// docks first and so sits at the top. The home column is right-aligned and the away column
        /// left-aligned, so both face the captions.
        /// </summary>
        private void InitializeComponent()
        {
            this.headToHeadLabel = new System.Windows.Forms.Label();
            this.homePictureBox = new System.Windows.Forms.PictureBox();
            this.awayPictureBox = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.infoLabel8 = new System.Windows.Forms.Label();
            this.infoLabel7 = new System.Windows.Forms.Label();
            this.infoLabel6 = new System.Windows.Forms.Label();
            this.infoLabel5 = new System.Windows.Forms.Label();
            this.infoLabel4 = new System.Windows.Forms.Label();
            this.infoLabel3 = new System.Windows.Forms.Label();
            this.infoLabel2 = new System.Windows.Forms.Label();
            this.infoLabel1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.homeTitlesLabel = new System.Windows.Forms.Label();
            this.homeProDateLabel = new System.Windows.Forms.Label();
            this.homeHandLabel = new System.Windows.Forms.Label();
            this.homeRankLabel = new System.Windows.Forms.Label();
            this.homeHeightLabel = new System.Windows.Forms.Label();
            this.homeCountryLabel = new System.Windows.Forms.Label();
            this.homeBirthDateLabel = new System.Windows.Forms.Label();
            this.homeNameLabel = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.awayTitlesLabel = new System.Windows.Forms.Label();
            this.awayProDateLabel = new System.Windows.Forms.Label();
            this.awayHandLabel = new System.Windows.Forms.Label();
            this.awayRankLabel = new System.Windows.Forms.Label();
            this.awayHeightLabel = new System.Windows.Forms.Label();
            this.awayCountryLabel = new System.Windows.Forms.Label();
            this.awayBirthDateLabel = new System.Windows.Forms.Label();
            this.awayNameLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.homePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.awayPictureBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // headToHeadLabel
            // 
            this.headToHeadLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headToHeadLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headToHeadLabel.ForeColor = System.Drawing.Color.White;
            this.headToHeadLabel.Location = new System.Drawing.Point(0, 0);
            this.headToHeadLabel.Name = "headToHeadLabel";
            this.headToHeadLabel.Size = new System.Drawing.Size(700, 23);
            this.headToHeadLabel.TabIndex = 0;
            this.headToHeadLabel.Text = "Head to head";
            this.headToHeadLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // homePictureBox
            // 
            this.homePictureBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.homePictureBox.ImageLocation = "";
            this.homePictureBox.Location = new System.Drawing.Point(0, 23);
            this.homePictureBox.Name = "homePictureBox";
            this.homePictureBox.Size = new System.Drawing.Size(120, 247);
            this.homePictureBox.TabIndex = 1;
            this.homePictureBox.TabStop = false;
            // 
            // awayPictureBox
            // 
            this.awayPictureBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.awayPictureBox.ImageLocation = "";
            this.awayPictureBox.Location = new System.Drawing.Point(580, 23);
            this.awayPictureBox.Name = "awayPictureBox";
            this.awayPictureBox.Size = new System.Drawing.Size(120, 247);
            this.awayPictureBox.TabIndex = 2;
            this.awayPictureBox.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(120, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(460, 247);
            this.panel1.TabIndex = 3;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.infoLabel8);
            this.panel4.Controls.Add(this.infoLabel7);
            this.panel4.Controls.Add(this.infoLabel6);
            this.panel4.Controls.Add(this.infoLabel5);
            this.panel4.Controls.Add(this.infoLabel4);
            this.panel4.Controls.Add(this.infoLabel3);
            this.panel4.Controls.Add(this.infoLabel2);
            this.panel4.Controls.Add(this.infoLabel1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(159, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(142, 247);
            this.panel4.TabIndex = 2;
            // 
            // infoLabel8
            // 
            this.infoLabel8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel8.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel8.ForeColor = System.Drawing.Color.White;
            this.infoLabel8.Location = new System.Drawing.Point(0, 210);
            this.infoLabel8.Name = "infoLabel8";
            this.infoLabel8.Size = new System.Drawing.Size(142, 30);
            this.infoLabel8.TabIndex = 7;
            this.infoLabel8.Text = "Career titles";
            this.infoLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // infoLabel7
            // 
            this.infoLabel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel7.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel7.ForeColor = System.Drawing.Color.White;
            this.infoLabel7.Location = new System.Drawing.Point(0, 180);
            this.infoLabel7.Name = "infoLabel7";
            this.infoLabel7.Size = new System.Drawing.Size(142, 30);
            this.infoLabel7.TabIndex = 6;
            this.infoLabel7.Text = "Turned pro";
            this.infoLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // infoLabel6
            // 
            this.infoLabel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel6.ForeColor = System.Drawing.Color.White;
            this.infoLabel6.Location = new System.Drawing.Point(0, 150);
            this.infoLabel6.Name = "infoLabel6";
            this.infoLabel6.Size = new System.Drawing.Size(142, 30);
            this.infoLabel6.TabIndex = 5;
            this.infoLabel6.Text = "Hand";
            this.infoLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // infoLabel5
            // 
            this.infoLabel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel5.ForeColor = System.Drawing.Color.White;
            this.infoLabel5.Location = new System.Drawing.Point(0, 120);
            this.infoLabel5.Name = "infoLabel5";
            this.infoLabel5.Size = new System.Drawing.Size(142, 30);
            this.infoLabel5.TabIndex = 4;
            this.infoLabel5.Text = "ATP ranking";
            this.infoLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // infoLabel4
            // 
            this.infoLabel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel4.ForeColor = System.Drawing.Color.White;
            this.infoLabel4.Location = new System.Drawing.Point(0, 90);
            this.infoLabel4.Name = "infoLabel4";
            this.infoLabel4.Size = new System.Drawing.Size(142, 30);
            this.infoLabel4.TabIndex = 3;
            this.infoLabel4.Text = "Height (cm)";
            this.infoLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // infoLabel3
            // 
            this.infoLabel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel3.ForeColor = System.Drawing.Color.White;
            this.infoLabel3.Location = new System.Drawing.Point(0, 60);
            this.infoLabel3.Name = "infoLabel3";
            this.infoLabel3.Size = new System.Drawing.Size(142, 30);
            this.infoLabel3.TabIndex = 2;
            this.infoLabel3.Text = "Nationality";
            this.infoLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // infoLabel2
            // 
            this.infoLabel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel2.ForeColor = System.Drawing.Color.White;
            this.infoLabel2.Location = new System.Drawing.Point(0, 30);
            this.infoLabel2.Name = "infoLabel2";
            this.infoLabel2.Size = new System.Drawing.Size(142, 30);
            this.infoLabel2.TabIndex = 1;
            this.infoLabel2.Text = "Date of birth";
            this.infoLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // infoLabel1
            // 
            this.infoLabel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel1.ForeColor = System.Drawing.Color.White;
            this.infoLabel1.Location = new System.Drawing.Point(0, 0);
            this.infoLabel1.Name = "infoLabel1";
            this.infoLabel1.Size = new System.Drawing.Size(142, 30);
            this.infoLabel1.TabIndex = 0;
            this.infoLabel1.Text = "";
            this.infoLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.homeTitlesLabel);
            this.panel2.Controls.Add(this.homeProDateLabel);
            this.panel2.Controls.Add(this.homeHandLabel);
            this.panel2.Controls.Add(this.homeRankLabel);
            this.panel2.Controls.Add(this.homeHeightLabel);
            this.panel2.Controls.Add(this.homeCountryLabel);
            this.panel2.Controls.Add(this.homeBirthDateLabel);
            this.panel2.Controls.Add(this.homeNameLabel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(159, 247);
            this.panel2.TabIndex = 0;
            // 
            // homeTitlesLabel
            // 
            this.homeTitlesLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.homeTitlesLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.homeTitlesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.homeTitlesLabel.ForeColor = System.Drawing.Color.White;
            this.homeTitlesLabel.Location = new System.Drawing.Point(0, 210);
            this.homeTitlesLabel.Name = "homeTitlesLabel";
            this.homeTitlesLabel.Size = new System.Drawing.Size(159, 30);
            this.homeTitlesLabel.TabIndex = 8;
            this.homeTitlesLabel.Text = "0";
            this.homeTitlesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // homeProDateLabel
            // 
            this.homeProDateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.homeProDateLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.homeProDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.homeProDateLabel.ForeColor = System.Drawing.Color.White;
            this.homeProDateLabel.Location = new System.Drawing.Point(0, 180);
            this.homeProDateLabel.Name = "homeProDateLabel";
            this.homeProDateLabel.Size = new System.Drawing.Size(159, 30);
            this.homeProDateLabel.TabIndex = 7;
            this.homeProDateLabel.Text = "2005";
            this.homeProDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // homeHandLabel
            // 
            this.homeHandLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.homeHandLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.homeHandLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.homeHandLabel.ForeColor = System.Drawing.Color.White;
            this.homeHandLabel.Location = new System.Drawing.Point(0, 150);
            this.homeHandLabel.Name = "homeHandLabel";
            this.homeHandLabel.Size = new System.Drawing.Size(159, 30);
            this.homeHandLabel.TabIndex = 6;
            this.homeHandLabel.Text = "R";
            this.homeHandLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // homeRankLabel
            // 
            this.homeRankLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.homeRankLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.homeRankLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.homeRankLabel.ForeColor = System.Drawing.Color.White;
            this.homeRankLabel.Location = new System.Drawing.Point(0, 120);
            this.homeRankLabel.Name = "homeRankLabel";
            this.homeRankLabel.Size = new System.Drawing.Size(159, 30);
            this.homeRankLabel.TabIndex = 5;
            this.homeRankLabel.Text = "121";
            this.homeRankLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // homeHeightLabel
            // 
            this.homeHeightLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.homeHeightLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.homeHeightLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.homeHeightLabel.ForeColor = System.Drawing.Color.White;
            this.homeHeightLabel.Location = new System.Drawing.Point(0, 90);
            this.homeHeightLabel.Name = "homeHeightLabel";
            this.homeHeightLabel.Size = new System.Drawing.Size(159, 30);
            this.homeHeightLabel.TabIndex = 4;
            this.homeHeightLabel.Text = "188";
            this.homeHeightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // homeCountryLabel
            // 
            this.homeCountryLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.homeCountryLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.homeCountryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.homeCountryLabel.ForeColor = System.Drawing.Color.White;
            this.homeCountryLabel.Location = new System.Drawing.Point(0, 60);
            this.homeCountryLabel.Name = "homeCountryLabel";
            this.homeCountryLabel.Size = new System.Drawing.Size(159, 30);
            this.homeCountryLabel.TabIndex = 3;
            this.homeCountryLabel.Text = "GER";
            this.homeCountryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // homeBirthDateLabel
            // 
            this.homeBirthDateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.homeBirthDateLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.homeBirthDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.homeBirthDateLabel.ForeColor = System.Drawing.Color.White;
            this.homeBirthDateLabel.Location = new System.Drawing.Point(0, 30);
            this.homeBirthDateLabel.Name = "homeBirthDateLabel";
            this.homeBirthDateLabel.Size = new System.Drawing.Size(159, 30);
            this.homeBirthDateLabel.TabIndex = 2;
            this.homeBirthDateLabel.Text = "1986/04/02";
            this.homeBirthDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // homeNameLabel
            // 
            this.homeNameLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.homeNameLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.homeNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.homeNameLabel.ForeColor = System.Drawing.Color.White;
            this.homeNameLabel.Location = new System.Drawing.Point(0, 0);
            this.homeNameLabel.Name = "homeNameLabel";
            this.homeNameLabel.Size = new System.Drawing.Size(159, 30);
            this.homeNameLabel.TabIndex = 1;
            this.homeNameLabel.Text = "Reister";
            this.homeNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.awayTitlesLabel);
            this.panel3.Controls.Add(this.awayProDateLabel);
            this.panel3.Controls.Add(this.awayHandLabel);
            this.panel3.Controls.Add(this.awayRankLabel);
            this.panel3.Controls.Add(this.awayHeightLabel);
            this.panel3.Controls.Add(this.awayCountryLabel);
            this.panel3.Controls.Add(this.awayBirthDateLabel);
            this.panel3.Controls.Add(this.awayNameLabel);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(301, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(159, 247);
            this.panel3.TabIndex = 1;
            // 
            // awayTitlesLabel
            // 
            this.awayTitlesLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.awayTitlesLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.awayTitlesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.awayTitlesLabel.ForeColor = System.Drawing.Color.White;
            this.awayTitlesLabel.Location = new System.Drawing.Point(0, 210);
            this.awayTitlesLabel.Name = "awayTitlesLabel";
            this.awayTitlesLabel.Size = new System.Drawing.Size(159, 30);
            this.awayTitlesLabel.TabIndex = 9;
            this.awayTitlesLabel.Text = "1";
            this.awayTitlesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // awayProDateLabel
            // 
            this.awayProDateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.awayProDateLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.awayProDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.awayProDateLabel.ForeColor = System.Drawing.Color.White;
            this.awayProDateLabel.Location = new System.Drawing.Point(0, 180);
            this.awayProDateLabel.Name = "awayProDateLabel";
            this.awayProDateLabel.Size = new System.Drawing.Size(159, 30);
            this.awayProDateLabel.TabIndex = 8;
            this.awayProDateLabel.Text = "2004";
            this.awayProDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // awayHandLabel
            // 
            this.awayHandLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.awayHandLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.awayHandLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.awayHandLabel.ForeColor = System.Drawing.Color.White;
            this.awayHandLabel.Location = new System.Drawing.Point(0, 150);
            this.awayHandLabel.Name = "awayHandLabel";
            this.awayHandLabel.Size = new System.Drawing.Size(159, 30);
            this.awayHandLabel.TabIndex = 7;
            this.awayHandLabel.Text = "R";
            this.awayHandLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // awayRankLabel
            // 
            this.awayRankLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.awayRankLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.awayRankLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.awayRankLabel.ForeColor = System.Drawing.Color.White;
            this.awayRankLabel.Location = new System.Drawing.Point(0, 120);
            this.awayRankLabel.Name = "awayRankLabel";
            this.awayRankLabel.Size = new System.Drawing.Size(159, 30);
            this.awayRankLabel.TabIndex = 6;
            this.awayRankLabel.Text = "35";
            this.awayRankLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // awayHeightLabel
            // 
            this.awayHeightLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.awayHeightLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.awayHeightLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.awayHeightLabel.ForeColor = System.Drawing.Color.White;
            this.awayHeightLabel.Location = new System.Drawing.Point(0, 90);
            this.awayHeightLabel.Name = "awayHeightLabel";
            this.awayHeightLabel.Size = new System.Drawing.Size(159, 30);
            this.awayHeightLabel.TabIndex = 5;
            this.awayHeightLabel.Text = "196";
            this.awayHeightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // awayCountryLabel
            // 
            this.awayCountryLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.awayCountryLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.awayCountryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.awayCountryLabel.ForeColor = System.Drawing.Color.White;
            this.awayCountryLabel.Location = new System.Drawing.Point(0, 60);
            this.awayCountryLabel.Name = "awayCountryLabel";
            this.awayCountryLabel.Size = new System.Drawing.Size(159, 30);
            this.awayCountryLabel.TabIndex = 4;
            this.awayCountryLabel.Text = "CZE";
            this.awayCountryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // awayBirthDateLabel
            // 
            this.awayBirthDateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.awayBirthDateLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.awayBirthDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.awayBirthDateLabel.ForeColor = System.Drawing.Color.White;
            this.awayBirthDateLabel.Location = new System.Drawing.Point(0, 30);
            this.awayBirthDateLabel.Name = "awayBirthDateLabel";
            this.awayBirthDateLabel.Size = new System.Drawing.Size(159, 30);
            this.awayBirthDateLabel.TabIndex = 3;
            this.awayBirthDateLabel.Text = "1985/07/24";
            this.awayBirthDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // awayNameLabel
            // 
            this.awayNameLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.awayNameLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.awayNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.awayNameLabel.ForeColor = System.Drawing.Color.White;
            this.awayNameLabel.Location = new System.Drawing.Point(0, 0);
            this.awayNameLabel.Name = "awayNameLabel";
            this.awayNameLabel.Size = new System.Drawing.Size(159, 30);
            this.awayNameLabel.TabIndex = 2;
            this.awayNameLabel.Text = "Rosol";
            this.awayNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TennisHeadToHeadControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(58)))), ((int)(((byte)(71)))));
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.awayPictureBox);
            this.Controls.Add(this.homePictureBox);
            this.Controls.Add(this.headToHeadLabel);
            this.Name = "TennisHeadToHeadControl";
            this.Size = new System.Drawing.Size(700, 270);
            ((System.ComponentModel.ISupportInitialize)(this.homePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.awayPictureBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
