namespace FenleVio.Controls
{
    partial class LinePsycoffControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            this.parallelMarketPanel = new System.Windows.Forms.Panel();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButtonK = new System.Windows.Forms.RadioButton();
            this.radioButton0 = new System.Windows.Forms.RadioButton();
            this.leftPickerPanel = new System.Windows.Forms.Panel();
            this.leftButtonDown = new System.Windows.Forms.Button();
            this.leftButtonUp = new System.Windows.Forms.Button();
            this.rightPickerPanel = new System.Windows.Forms.Panel();
            this.rightButtonDown = new System.Windows.Forms.Button();
            this.rightButtonUp = new System.Windows.Forms.Button();
            this.teamColourPanel = new System.Windows.Forms.Panel();
            this.teamColourContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.teamColourToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parallelMarketPanel.SuspendLayout();
            this.leftPickerPanel.SuspendLayout();
            this.rightPickerPanel.SuspendLayout();
            this.teamColourContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // parallelMarketPanel
            // 
            this.parallelMarketPanel.Controls.Add(this.radioButton2);
            this.parallelMarketPanel.Controls.Add(this.radioButton1);
            this.parallelMarketPanel.Controls.Add(this.radioButtonK);
            this.parallelMarketPanel.Controls.Add(this.radioButton0);
            this.parallelMarketPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.parallelMarketPanel.Location = new System.Drawing.Point(0, 0);
            this.parallelMarketPanel.Margin = new System.Windows.Forms.Padding(0);
            this.parallelMarketPanel.Name = "parallelMarketPanel";
            this.parallelMarketPanel.Size = new System.Drawing.Size(80, 20);
            this.parallelMarketPanel.TabIndex = 0;
            // 
            // radioButton2
            // 
            this.radioButton2.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton2.Dock = System.Windows.Forms.DockStyle.Left;
            this.radioButton2.Location = new System.Drawing.Point(60, 0);
            this.radioButton2.Margin = new System.Windows.Forms.Padding(0);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(20, 20);
            this.radioButton2.TabIndex = 3;
            this.radioButton2.Text = "2";
            this.radioButton2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton1.Dock = System.Windows.Forms.DockStyle.Left;
            this.radioButton1.Location = new System.Drawing.Point(40, 0);
            this.radioButton1.Margin = new System.Windows.Forms.Padding(0);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(20, 20);
            this.radioButton1.TabIndex = 2;
            this.radioButton1.Text = "1";
            this.radioButton1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButtonK
            // 
            this.radioButtonK.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonK.Dock = System.Windows.Forms.DockStyle.Left;
            this.radioButtonK.Location = new System.Drawing.Point(20, 0);
            this.radioButtonK.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonK.Name = "radioButtonK";
            this.radioButtonK.Size = new System.Drawing.Size(20, 20);
            this.radioButtonK.TabIndex = 1;
            this.radioButtonK.Text = "K";
            this.radioButtonK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonK.UseVisualStyleBackColor = true;
            this.radioButtonK.CheckedChanged += new System.EventHandler(this.radioButtonK_CheckedChanged);
            // 
            // radioButton0
            // 
            this.radioButton0.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButton0.Checked = true;
            this.radioButton0.Dock = System.Windows.Forms.DockStyle.Left;
            this.radioButton0.Location = new System.Drawing.Point(0, 0);
            this.radioButton0.Margin = new System.Windows.Forms.Padding(0);
            this.radioButton0.Name = "radioButton0";
            this.radioButton0.Size = new System.Drawing.Size(20, 20);
            this.radioButton0.TabIndex = 0;
            this.radioButton0.TabStop = true;
            this.radioButton0.Text = "0";
            this.radioButton0.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButton0.UseVisualStyleBackColor = true;
            this.radioButton0.CheckedChanged += new System.EventHandler(this.radioButton0_CheckedChanged);
            // 
            // leftPickerPanel
            // 
            this.leftPickerPanel.Controls.Add(this.leftButtonDown);
            this.leftPickerPanel.Controls.Add(this.leftButtonUp);
            this.leftPickerPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftPickerPanel.Location = new System.Drawing.Point(80, 0);
            this.leftPickerPanel.Name = "leftPickerPanel";
            this.leftPickerPanel.Size = new System.Drawing.Size(40, 20);
            this.leftPickerPanel.TabIndex = 1;
            this.leftPickerPanel.Visible = false;
            // 
            // leftButtonDown
            // 
            this.leftButtonDown.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftButtonDown.Location = new System.Drawing.Point(20, 0);
            this.leftButtonDown.Margin = new System.Windows.Forms.Padding(0);
            this.leftButtonDown.Name = "leftButtonDown";
            this.leftButtonDown.Size = new System.Drawing.Size(20, 20);
            this.leftButtonDown.TabIndex = 1;
            this.leftButtonDown.Text = "-";
            this.leftButtonDown.UseVisualStyleBackColor = true;
            this.leftButtonDown.Click += new System.EventHandler(this.leftButtonDown_Click);
            // 
            // leftButtonUp
            // 
            this.leftButtonUp.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftButtonUp.Location = new System.Drawing.Point(0, 0);
            this.leftButtonUp.Margin = new System.Windows.Forms.Padding(0);
            this.leftButtonUp.Name = "leftButtonUp";
            this.leftButtonUp.Size = new System.Drawing.Size(20, 20);
            this.leftButtonUp.TabIndex = 0;
            this.leftButtonUp.Text = "+";
            this.leftButtonUp.UseVisualStyleBackColor = true;
            this.leftButtonUp.Click += new System.EventHandler(this.leftButtonUp_Click);
            // 
            // rightPickerPanel
            // 
            this.rightPickerPanel.Controls.Add(this.rightButtonDown);
            this.rightPickerPanel.Controls.Add(this.rightButtonUp);
            this.rightPickerPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightPickerPanel.Location = new System.Drawing.Point(220, 0);
            this.rightPickerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.rightPickerPanel.Name = "rightPickerPanel";
            this.rightPickerPanel.Size = new System.Drawing.Size(40, 20);
            this.rightPickerPanel.TabIndex = 2;
            // 
            // rightButtonDown
            // 
            this.rightButtonDown.Dock = System.Windows.Forms.DockStyle.Left;
            this.rightButtonDown.Location = new System.Drawing.Point(20, 0);
            this.rightButtonDown.Margin = new System.Windows.Forms.Padding(0);
            this.rightButtonDown.Name = "rightButtonDown";
            this.rightButtonDown.Size = new System.Drawing.Size(20, 20);
            this.rightButtonDown.TabIndex = 2;
            this.rightButtonDown.Text = "-";
            this.rightButtonDown.UseVisualStyleBackColor = true;
            this.rightButtonDown.Click += new System.EventHandler(this.rightButtonDown_Click);
            // 
            // rightButtonUp
            // 
            this.rightButtonUp.Dock = System.Windows.Forms.DockStyle.Left;
            this.rightButtonUp.Location = new System.Drawing.Point(0, 0);
            this.rightButtonUp.Margin = new System.Windows.Forms.Padding(0);
            this.rightButtonUp.Name = "rightButtonUp";
            this.rightButtonUp.Size = new System.Drawing.Size(20, 20);
            this.rightButtonUp.TabIndex = 1;
            this.rightButtonUp.Text = "+";
            this.rightButtonUp.UseVisualStyleBackColor = true;
            this.rightButtonUp.Click += new System.EventHandler(this.rightButtonUp_Click);
            // 
            // teamColourPanel
            // 
            this.teamColourPanel.ContextMenuStrip = this.teamColourContextMenuStrip;
            this.teamColourPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teamColourPanel.Location = new System.Drawing.Point(120, 0);
            this.teamColourPanel.Margin = new System.Windows.Forms.Padding(0);
            this.teamColourPanel.Name = "teamColourPanel";
            this.teamColourPanel.Size = new System.Drawing.Size(100, 20);
            this.teamColourPanel.TabIndex = 3;
            // 
            // teamColourContextMenuStrip
            // 
            this.teamColourContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.teamColourToolStripMenuItem});
            this.teamColourContextMenuStrip.Name = "teamColourContextMenuStrip";
            this.teamColourContextMenuStrip.Size = new System.Drawing.Size(142, 26);
            this.teamColourContextMenuStrip.Click += new System.EventHandler(this.teamColourContextMenuStrip_Click);
            // 
            // teamColourToolStripMenuItem
            // 
            this.teamColourToolStripMenuItem.Name = "teamColourToolStripMenuItem";
            this.teamColourToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.teamColourToolStripMenuItem.Text = "Team Colour";
            // 
            // LinePsycoffControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.teamColourPanel);
            this.Controls.Add(this.rightPickerPanel);
            this.Controls.Add(this.leftPickerPanel);
            this.Controls.Add(this.parallelMarketPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "LinePsycoffControl";
            this.Size = new System.Drawing.Size(260, 20);
            this.parallelMarketPanel.ResumeLayout(false);
            this.leftPickerPanel.ResumeLayout(false);
            this.rightPickerPanel.ResumeLayout(false);
            this.teamColourContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel parallelMarketPanel;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButtonK;
        private System.Windows.Forms.RadioButton radioButton0;
        private System.Windows.Forms.Panel leftPickerPanel;
        private System.Windows.Forms.Button leftButtonDown;
        private System.Windows.Forms.Button leftButtonUp;
        private System.Windows.Forms.Panel rightPickerPanel;
        private System.Windows.Forms.Button rightButtonDown;
        private System.Windows.Forms.Button rightButtonUp;
        private System.Windows.Forms.Panel teamColourPanel;
        private System.Windows.Forms.ContextMenuStrip teamColourContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem teamColourToolStripMenuItem;
    }
}
