/*
 * Opens a portal page in an embedded WebView2 by posting the vendor client id and client token as
 * a form body once the browser core is ready. Both values are read from static
 * SportsGlobalTask<object> properties. Setting Source to about:blank in InitializeComponent starts
 * core creation, which later raises the initialization event handled here.
 */
using BetfairAPI.TaskBase;
using Microsoft.Web.WebView2.Core;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Security;
using System.Text;
using System.Windows.Forms;
namespace FenleVio.Controls.Cloud
{
    public class CloudForm : Form
    {
        public CloudForm()
        {
            this.InitializeComponent();

            // Must follow InitializeComponent, which creates webView21.
            this.webView21.CoreWebView2InitializationCompleted += WebView21_CoreWebView2InitializationCompleted;
        }

        private void WebView21_CoreWebView2InitializationCompleted( object sender, CoreWebView2InitializationCompletedEventArgs e )
        {
            try
            {
                var vendorId = SportsGlobalTask<object>.VendorClientId;
                var usedToken = SportsGlobalTask<object>.ClientToken;
                // Values are inserted as they are; id 7 and token abc give
                // vendorClientId=7&usedToken=abc.
                var redirectTo = $"vendorClientId={vendorId}&usedToken={usedToken}";

                var encoded = System.Text.Encoding.UTF8.GetBytes( redirectTo );

                var stringBuilder = new System.Text.StringBuilder();
                // Headers are passed as newline-separated lines, which AppendLine supplies.
                stringBuilder.AppendLine( "Content-Type: application/x-www-form-urlencoded" );

                System.IO.MemoryStream postDataStream = new System.IO.MemoryStream( encoded );

                var request = webView21.CoreWebView2.Environment.CreateWebResourceRequest(
                    "https://www.subscription-portal.example/Subscriptions/portal.php", "POST", postDataStream, stringBuilder.ToString() );

                webView21.CoreWebView2.NavigateWithWebResourceRequest( request );
            }
            catch ( Exception )
            {

            }
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// CreationProperties are set before Source because they only apply to a core not yet
        /// created.
        /// </summary>
        private void InitializeComponent()
        {
            this.webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            ( (System.ComponentModel.ISupportInitialize)( this.webView21 ) ).BeginInit();
            this.SuspendLayout();
            // 
            // webView21
            // 
            this.webView21.CreationProperties = new Microsoft.Web.WebView2.WinForms.CoreWebView2CreationProperties();
            this.webView21.CreationProperties.UserDataFolder = System.IO.Path.Combine( System.IO.Path.GetTempPath(), frmMain.USER_DATA_FOLDER );
            this.webView21.CreationProperties.ProfileName = frmMain.USER_DATA_PROFILE;
            this.webView21.BackColor = System.Drawing.Color.White;
            this.webView21.DefaultBackgroundColor = System.Drawing.Color.White;
            this.webView21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webView21.Location = new System.Drawing.Point( 0, 0 );
            this.webView21.Name = "webView21";
            this.webView21.Size = new System.Drawing.Size( 960, 777 );
            this.webView21.Source = new System.Uri( "about:blank", System.UriKind.Absolute );
            this.webView21.TabIndex = 0;
            this.webView21.ZoomFactor = 1D;
            // 
            // CloudForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size( 960, 777 );
            this.Controls.Add( this.webView21 );
            this.Name = "CloudForm";
            this.Text = "Cloud";
            ( (System.ComponentModel.ISupportInitialize)( this.webView21 ) ).EndInit();
            this.ResumeLayout( false );
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;
    }
}
