namespace FenleVio.Controls.MatchedBetting
{
    partial class MatchedOddsItem
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dateLabel = new System.Windows.Forms.Label();
            this.timeLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.selectionLabel = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.ratingLabel = new System.Windows.Forms.Label();
            this.bookmakerLabel = new System.Windows.Forms.Label();
            this.backLabel = new System.Windows.Forms.Label();
            this.exchangeLabel = new System.Windows.Forms.Label();
            this.layLabel = new System.Windows.Forms.Label();
            this.availableLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // dateLabel
            // 
            this.dateLabel.Font = new System.Drawing.Font("Palatino Linotype", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateLabel.Location = new System.Drawing.Point(7, 11);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.Size = new System.Drawing.Size(75, 20);
            this.dateLabel.TabIndex = 0;
            this.dateLabel.Text = "15/06/1970";
            // 
            // timeLabel
            // 
            this.timeLabel.Font = new System.Drawing.Font("Palatino Linotype", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.timeLabel.Location = new System.Drawing.Point(7, 31);
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Size = new System.Drawing.Size(75, 20);
            this.timeLabel.TabIndex = 1;
            this.timeLabel.Text = "18:15:00";
            // 
            // nameLabel
            // 
            this.nameLabel.Font = new System.Drawing.Font("Palatino Linotype", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nameLabel.Location = new System.Drawing.Point(88, 11);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(193, 40);
            this.nameLabel.TabIndex = 2;
            this.nameLabel.Text = "us v them";
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // selectionLabel
            // 
            this.selectionLabel.Font = new System.Drawing.Font("Palatino Linotype", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.selectionLabel.Location = new System.Drawing.Point(287, 11);
            this.selectionLabel.Name = "selectionLabel";
            this.selectionLabel.Size = new System.Drawing.Size(113, 40);
            this.selectionLabel.TabIndex = 3;
            this.selectionLabel.Text = "Draw";
            this.selectionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // typeLabel
            // 
            this.typeLabel.Font = new System.Drawing.Font("Palatino Linotype", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.typeLabel.Location = new System.Drawing.Point(406, 11);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(93, 40);
            this.typeLabel.TabIndex = 4;
            this.typeLabel.Text = "Match Odds";
            this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ratingLabel
            // 
            this.ratingLabel.Font = new System.Drawing.Font("Palatino Linotype", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ratingLabel.Location = new System.Drawing.Point(505, 11);
            this.ratingLabel.Name = "ratingLabel";
            this.ratingLabel.Size = new System.Drawing.Size(61, 40);
            this.ratingLabel.TabIndex = 5;
            this.ratingLabel.Text = "999.99%";
            this.ratingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bookmakerLabel
            // 
            this.bookmakerLabel.Location = new System.Drawing.Point(572, 11);
            this.bookmakerLabel.Name = "bookmakerLabel";
            this.bookmakerLabel.Size = new System.Drawing.Size(95, 40);
            this.bookmakerLabel.TabIndex = 6;
            this.bookmakerLabel.Text = "BetFred";
            this.bookmakerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // backLabel
            // 
            this.backLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.backLabel.Font = new System.Drawing.Font("Palatino Linotype", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.backLabel.Location = new System.Drawing.Point(673, 11);
            this.backLabel.Name = "backLabel";
            this.backLabel.Size = new System.Drawing.Size(43, 40);
            this.backLabel.TabIndex = 7;
            this.backLabel.Text = "3.38";
            this.backLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // exchangeLabel
            // 
            this.exchangeLabel.Location = new System.Drawing.Point(742, 21);
            this.exchangeLabel.Name = "exchangeLabel";
            this.exchangeLabel.Size = new System.Drawing.Size(80, 20);
            this.exchangeLabel.TabIndex = 8;
            this.exchangeLabel.Text = "Betfair";
            this.exchangeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // layLabel
            // 
            this.layLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.layLabel.Font = new System.Drawing.Font("Palatino Linotype", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.layLabel.Location = new System.Drawing.Point(841, 11);
            this.layLabel.Name = "layLabel";
            this.layLabel.Size = new System.Drawing.Size(43, 40);
            this.layLabel.TabIndex = 9;
            this.layLabel.Text = "3.3";
            this.layLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // availableLabel
            // 
            this.availableLabel.Font = new System.Drawing.Font("Palatino Linotype", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.availableLabel.Location = new System.Drawing.Point(890, 11);
            this.availableLabel.Name = "availableLabel";
            this.availableLabel.Size = new System.Drawing.Size(73, 40);
            this.availableLabel.TabIndex = 10;
            this.availableLabel.Text = "£4000";
            this.availableLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MatchedOddsItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.availableLabel);
            this.Controls.Add(this.layLabel);
            this.Controls.Add(this.exchangeLabel);
            this.Controls.Add(this.backLabel);
            this.Controls.Add(this.bookmakerLabel);
            this.Controls.Add(this.ratingLabel);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.selectionLabel);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.timeLabel);
            this.Controls.Add(this.dateLabel);
            this.Name = "MatchedOddsItem";
            this.Size = new System.Drawing.Size(984, 61);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label dateLabel;
        private System.Windows.Forms.Label timeLabel;
        public System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label selectionLabel;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.Label ratingLabel;
        private System.Windows.Forms.Label bookmakerLabel;
        private System.Windows.Forms.Label backLabel;
        private System.Windows.Forms.Label exchangeLabel;
        private System.Windows.Forms.Label layLabel;
        private System.Windows.Forms.Label availableLabel;
    }
}
