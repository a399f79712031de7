namespace FenleVio.Forms.Floating_Controls
{
    partial class FloatingFormRaceTimer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Drawing.Drawing2D.ColorBlend colorBlend3 = new System.Drawing.Drawing2D.ColorBlend();
            this.RaceTimerProgressBar = new FenleVio.Controls.RaceTimer.RaceTimerProgressBar();
            this.SuspendLayout();
            // 
            // RaceTimerProgressBar
            // 
            colorBlend3.Colors = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green,
        System.Drawing.Color.Yellow,
        System.Drawing.Color.Yellow,
        System.Drawing.Color.Red,
        System.Drawing.Color.Red};
            colorBlend3.Positions = new float[] {
        0F,
        0.2F,
        0.4F,
        0.6F,
        0.8F,
        1F};
            this.RaceTimerProgressBar.Blend = colorBlend3;
            this.RaceTimerProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RaceTimerProgressBar.Location = new System.Drawing.Point(3, 1);
            this.RaceTimerProgressBar.Percent = 0D;
            this.RaceTimerProgressBar.Name = "RaceTimerProgressBar";
            this.RaceTimerProgressBar.ProgressBarColor = System.Drawing.Color.Blue;
            this.RaceTimerProgressBar.Size = new System.Drawing.Size(613, 21);
            this.RaceTimerProgressBar.TabIndex = 0;
            // 
            // FloatingFormRaceTimer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.RaceTimerProgressBar);
            this.Name = "FloatingFormRaceTimer";
            this.Padding = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.Size = new System.Drawing.Size(619, 23);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FloatingFormRaceTimer_Paint);
            this.ResumeLayout(false);
        }
        #endregion

        public FenleVio.Controls.RaceTimer.RaceTimerProgressBar RaceTimerProgressBar;
    }
}
