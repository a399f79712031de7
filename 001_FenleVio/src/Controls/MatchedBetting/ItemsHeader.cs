/*
 * Draws the column headings for a list of matched betting items. Ten white, centred labels sit
 * left to right at fixed pixel offsets on a dark strip 986 by 20 pixels: Date, Details, Bet, Type,
 * Rating, Bookmaker, Back, Exchange, Lay and Available.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FenleVio.Options;
using BetfairAPI;

namespace FenleVio.Controls.MatchedBetting
{
    public class ItemsHeader : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Public, unlike the other nine labels, so code outside the class can read or change the
        /// Details heading.
        /// </summary>
        public System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label availableLabel;
        private System.Windows.Forms.Label layLabel;
        private System.Windows.Forms.Label exchangeLabel;
        private System.Windows.Forms.Label backLabel;
        private System.Windows.Forms.Label bookmakerLabel;
        private System.Windows.Forms.Label ratingLabel;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.Label selectionLabel;
        private System.Windows.Forms.Label dateLabel;
     
        public ItemsHeader()
        {
            // All labels and their positions are set here; the control keeps no other state.
            InitializeComponent();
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
            this.availableLabel = new System.Windows.Forms.Label();
            this.layLabel = new System.Windows.Forms.Label();
            this.exchangeLabel = new System.Windows.Forms.Label();
            this.backLabel = new System.Windows.Forms.Label();
            this.bookmakerLabel = new System.Windows.Forms.Label();
            this.ratingLabel = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.selectionLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.dateLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // availableLabel
            // 
            this.availableLabel.ForeColor = System.Drawing.Color.White;
            this.availableLabel.Location = new System.Drawing.Point(898, 0);
            this.availableLabel.Name = "availableLabel";
            this.availableLabel.Size = new System.Drawing.Size(73, 20);
            this.availableLabel.TabIndex = 20;
            this.availableLabel.Text = "Available";
            this.availableLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // layLabel
            // 
            this.layLabel.ForeColor = System.Drawing.Color.White;
            this.layLabel.Location = new System.Drawing.Point(849, 0);
            this.layLabel.Name = "layLabel";
            this.layLabel.Size = new System.Drawing.Size(43, 20);
            this.layLabel.TabIndex = 19;
            this.layLabel.Text = "Lay";
            this.layLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // exchangeLabel
            // 
            this.exchangeLabel.ForeColor = System.Drawing.Color.White;
            this.exchangeLabel.Location = new System.Drawing.Point(750, 0);
            this.exchangeLabel.Name = "exchangeLabel";
            this.exchangeLabel.Size = new System.Drawing.Size(80, 20);
            this.exchangeLabel.TabIndex = 18;
            this.exchangeLabel.Text = "Exchange";
            this.exchangeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // backLabel
            // 
            this.backLabel.ForeColor = System.Drawing.Color.White;
            this.backLabel.Location = new System.Drawing.Point(681, 0);
            this.backLabel.Name = "backLabel";
            this.backLabel.Size = new System.Drawing.Size(43, 20);
            this.backLabel.TabIndex = 17;
            this.backLabel.Text = "Back";
            this.backLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bookmakerLabel
            // 
            this.bookmakerLabel.ForeColor = System.Drawing.Color.White;
            this.bookmakerLabel.Location = new System.Drawing.Point(562, 0);
            this.bookmakerLabel.Name = "bookmakerLabel";
            this.bookmakerLabel.Size = new System.Drawing.Size(113, 20);
            this.bookmakerLabel.TabIndex = 16;
            this.bookmakerLabel.Text = "Bookmaker";
            this.bookmakerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ratingLabel
            // 
            this.ratingLabel.ForeColor = System.Drawing.Color.White;
            this.ratingLabel.Location = new System.Drawing.Point(513, 0);
            this.ratingLabel.Name = "ratingLabel";
            this.ratingLabel.Size = new System.Drawing.Size(43, 20);
            this.ratingLabel.TabIndex = 15;
            this.ratingLabel.Text = "Rating";
            this.ratingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // typeLabel
            // 
            this.typeLabel.ForeColor = System.Drawing.Color.White;
            this.typeLabel.Location = new System.Drawing.Point(414, 0);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(93, 20);
            this.typeLabel.TabIndex = 14;
            this.typeLabel.Text = "Type";
            this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // selectionLabel
            // 
            this.selectionLabel.ForeColor = System.Drawing.Color.White;
            this.selectionLabel.Location = new System.Drawing.Point(295, 0);
            this.selectionLabel.Name = "selectionLabel";
            this.selectionLabel.Size = new System.Drawing.Size(113, 20);
            this.selectionLabel.TabIndex = 13;
            this.selectionLabel.Text = "Bet";
            this.selectionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // nameLabel
            // 
            this.nameLabel.ForeColor = System.Drawing.Color.White;
            this.nameLabel.Location = new System.Drawing.Point(96, 0);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(193, 20);
            this.nameLabel.TabIndex = 12;
            this.nameLabel.Text = "Details";
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dateLabel
            // 
            this.dateLabel.ForeColor = System.Drawing.Color.White;
            this.dateLabel.Location = new System.Drawing.Point(15, 0);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.Size = new System.Drawing.Size(75, 20);
            this.dateLabel.TabIndex = 11;
            this.dateLabel.Text = "Date";
            this.dateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ItemsHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.Controls.Add(this.availableLabel);
            this.Controls.Add(this.layLabel);
            this.Controls.Add(this.exchangeLabel);
            this.Controls.Add(this.backLabel);
            this.Controls.Add(this.bookmakerLabel);
            this.Controls.Add(this.ratingLabel);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.selectionLabel);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.dateLabel);
            this.Name = "ItemsHeader";
            this.Size = new System.Drawing.Size(986, 20);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
