/*
 * Displays one past match as a 700 by 30 pixel row of white labels on a dark slate background:
 * date, tournament, opponent, surface, round and score. Each string property reads or writes one
 * label's Text directly, with no parsing or checks, so callers supply the final display text.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls.HeadToHead
{
    public class TennisTournamentInfoRow : UserControl
    {
        public string Date
        {
            get { return this.dateLabel.Text; }
            set { this.dateLabel.Text = value; }
        }

        public string TournamentName
        {
            get { return this.tournamentLabel.Text; }
            set { this.tournamentLabel.Text = value; }
        }

        public string Opponent
        {
            get { return this.opponentLabel.Text; }
            set { this.opponentLabel.Text = value; }
        }

        public string Surface
        {
            get { return this.surfaceLabel.Text; }
            set { this.surfaceLabel.Text = value; }
        }

        public string Round
        {
            get { return this.roundLabel.Text; }
            set { this.roundLabel.Text = value; }
        }

        public string Score
        {
            get { return this.scoreLabel.Text; }
            set { this.scoreLabel.Text = value; }
        }

        public TennisTournamentInfoRow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Releases the designer container when set; the base call disposes the panel and labels.
        /// </summary>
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
            tournamentOnePanel = new System.Windows.Forms.Panel();
            scoreLabel = new System.Windows.Forms.Label();
            roundLabel = new System.Windows.Forms.Label();
            surfaceLabel = new System.Windows.Forms.Label();
            opponentLabel = new System.Windows.Forms.Label();
            tournamentLabel = new System.Windows.Forms.Label();
            dateLabel = new System.Windows.Forms.Label();
            tournamentOnePanel.SuspendLayout();
            SuspendLayout();
            // 
            // tournamentOnePanel
            // 
            tournamentOnePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tournamentOnePanel.Controls.Add(scoreLabel);
            tournamentOnePanel.Controls.Add(roundLabel);
            tournamentOnePanel.Controls.Add(surfaceLabel);
            tournamentOnePanel.Controls.Add(opponentLabel);
            tournamentOnePanel.Controls.Add(tournamentLabel);
            tournamentOnePanel.Controls.Add(dateLabel);
            tournamentOnePanel.Dock = System.Windows.Forms.DockStyle.Top;
            tournamentOnePanel.Location = new System.Drawing.Point(0, 0);
            tournamentOnePanel.Name = "tournamentOnePanel";
            tournamentOnePanel.Size = new System.Drawing.Size(700, 30);
            tournamentOnePanel.TabIndex = 3;
            // 
            // scoreLabel
            // 
            scoreLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            scoreLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            scoreLabel.ForeColor = System.Drawing.Color.White;
            scoreLabel.Location = new System.Drawing.Point(519, 0);
            scoreLabel.Name = "scoreLabel";
            scoreLabel.Size = new System.Drawing.Size(179, 28);
            scoreLabel.TabIndex = 8;
            scoreLabel.Text = "0:2 > 6:7 | 3:6";
            scoreLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // roundLabel
            // 
            roundLabel.Dock = System.Windows.Forms.DockStyle.Left;
            roundLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            roundLabel.ForeColor = System.Drawing.Color.White;
            roundLabel.Location = new System.Drawing.Point(429, 0);
            roundLabel.Name = "roundLabel";
            roundLabel.Size = new System.Drawing.Size(90, 28);
            roundLabel.TabIndex = 7;
            roundLabel.Text = "Quarter-final";
            roundLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // surfaceLabel
            // 
            surfaceLabel.Dock = System.Windows.Forms.DockStyle.Left;
            surfaceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            surfaceLabel.ForeColor = System.Drawing.Color.White;
            surfaceLabel.Location = new System.Drawing.Point(375, 0);
            surfaceLabel.Name = "surfaceLabel";
            surfaceLabel.Size = new System.Drawing.Size(54, 28);
            surfaceLabel.TabIndex = 6;
            surfaceLabel.Text = "GRAS";
            surfaceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // opponentLabel
            // 
            opponentLabel.Dock = System.Windows.Forms.DockStyle.Left;
            opponentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            opponentLabel.ForeColor = System.Drawing.Color.White;
            opponentLabel.Location = new System.Drawing.Point(223, 0);
            opponentLabel.Name = "opponentLabel";
            opponentLabel.Size = new System.Drawing.Size(152, 28);
            opponentLabel.TabIndex = 5;
            opponentLabel.Text = "Elena Vesnina";
            opponentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tournamentLabel
            // 
            tournamentLabel.Dock = System.Windows.Forms.DockStyle.Left;
            tournamentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            tournamentLabel.ForeColor = System.Drawing.Color.White;
            tournamentLabel.Location = new System.Drawing.Point(79, 0);
            tournamentLabel.Name = "tournamentLabel";
            tournamentLabel.Size = new System.Drawing.Size(144, 28);
            tournamentLabel.TabIndex = 4;
            tournamentLabel.Text = "AEGON International";
            tournamentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dateLabel
            // 
            dateLabel.Dock = System.Windows.Forms.DockStyle.Left;
            dateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dateLabel.ForeColor = System.Drawing.Color.White;
            dateLabel.Location = new System.Drawing.Point(0, 0);
            dateLabel.Name = "dateLabel";
            dateLabel.Size = new System.Drawing.Size(79, 28);
            dateLabel.TabIndex = 3;
            dateLabel.Text = "2013-06-20";
            dateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TennisTournamentInfoRow
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(58)))), ((int)(((byte)(71)))));
            Controls.Add(tournamentOnePanel);
            Name = "TennisTournamentInfoRow";
            Size = new System.Drawing.Size(700, 30);
            tournamentOnePanel.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel tournamentOnePanel;
        /// <summary>
        /// Fills the width left after the left-docked labels: 79+144+152+54+90 = 519 pixels,
        /// leaving 700 minus 2 border pixels minus 519 = 179.
        /// </summary>
        private System.Windows.Forms.Label scoreLabel;
        private System.Windows.Forms.Label roundLabel;
        private System.Windows.Forms.Label surfaceLabel;
        private System.Windows.Forms.Label opponentLabel;
        private System.Windows.Forms.Label tournamentLabel;
        /// <summary>
        /// Added to the panel last, so it docks first and sits at the far left, which puts the
        /// labels in reverse order of adding.
        /// </summary>
        private System.Windows.Forms.Label dateLabel;
    }
}
