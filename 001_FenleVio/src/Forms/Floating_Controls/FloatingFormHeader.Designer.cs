namespace FenleVio.Forms.Floating_Controls
{
    partial class FloatingFormHeader
    {
        private System.ComponentModel.IContainer components = null;
        private HeaderButtonLabel RollUpDownLabel;
        public System.Windows.Forms.Label DescriptionLabel;
        public HeaderButtonLabel CloseLabel;
        public HeaderButtonLabel MinimizeLabel;
        public System.Windows.Forms.Label SubDescriptionLabel;
        public HeaderButtonLabel pinLabel;
        private HeaderButtonLabel RefreshLabel;
        private HeaderButtonLabel HelpLabel;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.MinimizeLabel = new FenleVio.Forms.Floating_Controls.FloatingFormHeader.HeaderButtonLabel();
            this.CloseLabel = new FenleVio.Forms.Floating_Controls.FloatingFormHeader.HeaderButtonLabel();
            this.RollUpDownLabel = new FenleVio.Forms.Floating_Controls.FloatingFormHeader.HeaderButtonLabel();
            this.SubDescriptionLabel = new System.Windows.Forms.Label();
            this.pinLabel = new FenleVio.Forms.Floating_Controls.FloatingFormHeader.HeaderButtonLabel();
            this.RefreshLabel = new FenleVio.Forms.Floating_Controls.FloatingFormHeader.HeaderButtonLabel();
            this.HelpLabel = new FenleVio.Forms.Floating_Controls.FloatingFormHeader.HeaderButtonLabel();
            this.SuspendLayout();
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DescriptionLabel.AutoSize = true;
            this.DescriptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.DescriptionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DescriptionLabel.Location = new System.Drawing.Point(36, 5);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(0, 13);
            this.DescriptionLabel.TabIndex = 1;
            // 
            // MinimizeLabel
            // 
            this.MinimizeLabel.BackColor = System.Drawing.Color.Red;
            this.MinimizeLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.MinimizeLabel.Image = null;
            this.MinimizeLabel.Location = new System.Drawing.Point(558, 5);
            this.MinimizeLabel.Name = "MinimizeLabel";
            this.MinimizeLabel.Size = new System.Drawing.Size(13, 13);
            this.MinimizeLabel.TabIndex = 3;
            // 
            // CloseLabel
            // 
            this.CloseLabel.BackColor = System.Drawing.Color.Black;
            this.CloseLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.CloseLabel.Image = null;
            this.CloseLabel.Location = new System.Drawing.Point(600, 5);
            this.CloseLabel.Name = "CloseLabel";
            this.CloseLabel.Size = new System.Drawing.Size(13, 13);
            this.CloseLabel.TabIndex = 2;
            // 
            // RollUpDownLabel
            // 
            this.RollUpDownLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.RollUpDownLabel.BackColor = System.Drawing.Color.Black;
            this.RollUpDownLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.RollUpDownLabel.Image = null;
            this.RollUpDownLabel.Location = new System.Drawing.Point(6, 5);
            this.RollUpDownLabel.Name = "RollUpDownLabel";
            this.RollUpDownLabel.Size = new System.Drawing.Size(13, 13);
            this.RollUpDownLabel.TabIndex = 0;
            // 
            // SubDescriptionLabel
            // 
            this.SubDescriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.SubDescriptionLabel.AutoSize = true;
            this.SubDescriptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.SubDescriptionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SubDescriptionLabel.Location = new System.Drawing.Point(535, 5);
            this.SubDescriptionLabel.Name = "SubDescriptionLabel";
            this.SubDescriptionLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.SubDescriptionLabel.Size = new System.Drawing.Size(0, 13);
            this.SubDescriptionLabel.TabIndex = 4;
            // 
            // pinLabel
            // 
            this.pinLabel.BackColor = System.Drawing.Color.Lime;
            this.pinLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pinLabel.Image = null;
            this.pinLabel.Location = new System.Drawing.Point(586, 5);
            this.pinLabel.Name = "pinLabel";
            this.pinLabel.Size = new System.Drawing.Size(13, 13);
            this.pinLabel.TabIndex = 5;
            // 
            // RefreshLabel
            // 
            this.RefreshLabel.BackColor = System.Drawing.Color.White;
            this.RefreshLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.RefreshLabel.Image = null;
            this.RefreshLabel.Location = new System.Drawing.Point(572, 5);
            this.RefreshLabel.Name = "RefreshLabel";
            this.RefreshLabel.Size = new System.Drawing.Size(13, 13);
            this.RefreshLabel.TabIndex = 6;
            this.RefreshLabel.Visible = false;
            // 
            // HelpLabel
            // 
            this.HelpLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.HelpLabel.BackColor = System.Drawing.Color.Red;
            this.HelpLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.HelpLabel.Image = null;
            this.HelpLabel.Location = new System.Drawing.Point(20, 5);
            this.HelpLabel.Name = "HelpLabel";
            this.HelpLabel.Size = new System.Drawing.Size(13, 13);
            this.HelpLabel.TabIndex = 7;
            this.HelpLabel.Click += new System.EventHandler(this.HelpLabel_Click);
            // 
            // FloatingFormHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.HelpLabel);
            this.Controls.Add(this.RefreshLabel);
            this.Controls.Add(this.pinLabel);
            this.Controls.Add(this.SubDescriptionLabel);
            this.Controls.Add(this.MinimizeLabel);
            this.Controls.Add(this.CloseLabel);
            this.Controls.Add(this.RollUpDownLabel);
            this.Controls.Add(this.DescriptionLabel);
            this.Name = "FloatingFormHeader";
            this.Size = new System.Drawing.Size(619, 23);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
