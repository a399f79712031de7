/*
 * Shows an AllBetsControl in a floating window titled "My Betfair" with a white background and
 * JustHideOnClose turned off. Clicking the header's refresh label calls the control's RefreshData,
 * and the form also subscribes to the profile scheme-loaded event.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.Controls;
using FenleVio.CoreDataTypes;
using FenleVio.Forms.Floating_Controls;

namespace FenleVio.Forms
{
    public class TestForm : FloatingForm
    {
        private System.ComponentModel.IContainer components;

        public TestForm() : base(Options.ApplicationOptionsManager.AllBetsControlControlOptions, new AllBetsControl(), false)
		{
			InitializeComponent();
			// Replaces the "TestForm" caption that InitializeComponent sets, so it must run after
			// that call.
			this.Text = "My Betfair";
            Icon = IconManager.GetIcon(127);
            this.BackColor = Color.White;
			base.JustHideOnClose = false;
			Header.ShowRefreshLabel = true;

            // Creating the native handle now lets the form accept Invoke and BeginInvoke calls
            // before it is first shown.
            this.CreateHandle();

            this.Header.RefreshClick.EventHandlers+=new VoidEvent.VoidDelegate(((AllBetsControl)bm).RefreshData);
			Options.ProfileSchemeManager.SchemeLoaded1.EventHandlers += new VoidEvent.VoidDelegate(OnSchemeLoaded);

			// Runs after the base constructor and InitializeComponent have sized the form, so the
			// header matches the form's final outer width.
			Header.Width = Width;
        }

		private void OnSchemeLoaded(){
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(695, 569);
            this.Name = "TestForm";
            this.Text = "TestForm";
            this.ResumeLayout(false);

        }
		#endregion
    }
}
