// Stand-in for Microsoft.Web.WebView2.WinForms (the WebView2 SDK), whose runtime is a browser this
// machine lacks. The control is a plain panel with a label showing the address it was asked to
// show. As with the real control, setting Source starts the core once the window handle exists,
// raises CoreWebView2InitializationCompleted, then "navigates" to Source unless a handler of that
// event navigated already (each navigation: NavigationStarting, then NavigationCompleted).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class CoreWebView2CreationProperties
    {
        public string UserDataFolder { get; set; }
        public string ProfileName { get; set; }
    }

    public class WebView2 : Control, ISupportInitialize
    {
        private readonly Label addressLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        private Uri source;
        private bool initializing;
        private bool starting;
        private int navigations;

        public WebView2()
        {
            Controls.Add(addressLabel);
        }

        public CoreWebView2CreationProperties CreationProperties { get; set; }

        /// <summary>Null until the core has started.</summary>
        [Browsable(false)]
        public CoreWebView2 CoreWebView2 { get; private set; }

        public Color DefaultBackgroundColor
        {
            get { return addressLabel.BackColor; }
            set { addressLabel.BackColor = value; }
        }

        public double ZoomFactor { get; set; } = 1D;

        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                if (CoreWebView2 != null) Navigate(value?.ToString());
                else Start();
            }
        }

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;
        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        /// <summary>No script engine: every script yields "null", as the real control does for no value.</summary>
        public Task<string> ExecuteScriptAsync(string script)
        {
            return Task.FromResult("null");
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            Start();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Start();
        }

        /// <summary>Starts the core after the current message, once a source is set and the handle exists.</summary>
        private void Start()
        {
            if (initializing || starting || CoreWebView2 != null || source == null || !IsHandleCreated) return;
            starting = true;
            BeginInvoke(new Action(() =>
            {
                CoreWebView2 = new CoreWebView2(Navigate);
                navigations = 0;
                CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs());
                // A page asked for by a handler of the event above is the one that stays shown.
                if (navigations == 0) Navigate(source?.ToString());
            }));
        }

        private void Navigate(string address)
        {
            navigations++;
            NavigationStarting?.Invoke(this, new CoreWebView2NavigationStartingEventArgs());
            addressLabel.Text = address == null || address == "about:blank" ? "" : address;
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(true));
        }
    }
}
