namespace FenleVio.Controls
{
    partial class InfoPanelControlOrdering
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoPanelControlOrdering));
            this.ButtonUp = new System.Windows.Forms.Button();
            this.ButtonDown = new System.Windows.Forms.Button();
            this.ControlList = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // ButtonUp
            // 
            this.ButtonUp.Image = ((System.Drawing.Image)(resources.GetObject("ButtonUp.Image")));
            this.ButtonUp.Location = new System.Drawing.Point(2, 2);
            this.ButtonUp.Name = "ButtonUp";
            this.ButtonUp.Size = new System.Drawing.Size(89, 23);
            this.ButtonUp.TabIndex = 0;
            this.ButtonUp.UseVisualStyleBackColor = true;
            this.ButtonUp.Click += new System.EventHandler(this.ButtonUp_Click);
            // 
            // ButtonDown
            // 
            this.ButtonDown.Image = ((System.Drawing.Image)(resources.GetObject("ButtonDown.Image")));
            this.ButtonDown.Location = new System.Drawing.Point(91, 2);
            this.ButtonDown.Name = "ButtonDown";
            this.ButtonDown.Size = new System.Drawing.Size(89, 23);
            this.ButtonDown.TabIndex = 1;
            this.ButtonDown.UseVisualStyleBackColor = true;
            this.ButtonDown.Click += new System.EventHandler(this.ButtonDown_Click);
            // 
            // ControlList
            // 
            this.ControlList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ControlList.FormattingEnabled = true;
            this.ControlList.Location = new System.Drawing.Point(2, 28);
            this.ControlList.Name = "ControlList";
            this.ControlList.Size = new System.Drawing.Size(180, 251);
            this.ControlList.TabIndex = 2;
            this.ControlList.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ControlList_DrawItem);
            this.ControlList.SelectedIndexChanged += new System.EventHandler(this.ControlList_SelectedIndexChanged);
            // 
            // InfoPanelControlOrdering
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(185, 282);
            this.Controls.Add(this.ControlList);
            this.Controls.Add(this.ButtonDown);
            this.Controls.Add(this.ButtonUp);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InfoPanelControlOrdering";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Text = "Set Display Order";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button ButtonUp;
        private System.Windows.Forms.Button ButtonDown;
        private System.Windows.Forms.ListBox ControlList;
    }
}
