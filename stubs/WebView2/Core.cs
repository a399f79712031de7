// Stand-in for Microsoft.Web.WebView2.Core (the WebView2 SDK), whose runtime is a browser this
// machine lacks. Only the members FenleVio calls; no page is loaded, no script is run.
using System;
using System.IO;
using System.Reflection;

[assembly: AssemblyVersion("1.0.0.0")]

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2Environment
    {
        internal CoreWebView2Environment() { }

        /// <summary>The stand-in's own version, so a caller's "is a runtime there" check sees one.</summary>
        public static string GetAvailableBrowserVersionString()
        {
            return typeof(CoreWebView2Environment).Assembly.GetName().Version.ToString();
        }

        /// <summary>Compares the numeric parts ("a.b.c.d", anything after a space ignored): -1, 0 or 1.</summary>
        public static int CompareBrowserVersions(string version1, string version2)
        {
            return Math.Sign(Parse(version1).CompareTo(Parse(version2)));
        }

        private static Version Parse(string version)
        {
            if (version == null) throw new ArgumentNullException(nameof(version));
            return new Version(version.Trim().Split(' ')[0]);
        }

        public CoreWebView2WebResourceRequest CreateWebResourceRequest(string uri, string Method, Stream postData, string Headers)
        {
            return new CoreWebView2WebResourceRequest(uri, Method);
        }
    }

    /// <summary>A request that is never sent: only its address and method are kept.</summary>
    public class CoreWebView2WebResourceRequest
    {
        internal CoreWebView2WebResourceRequest(string uri, string method)
        {
            Uri = uri;
            Method = method;
        }

        public string Uri { get; set; }
        public string Method { get; set; }
    }

    public class CoreWebView2Settings
    {
        public bool AreDefaultContextMenusEnabled { get; set; } = true;
    }

    public class CoreWebView2
    {
        private readonly Action<string> navigate;

        internal CoreWebView2(Action<string> navigate)
        {
            this.navigate = navigate;
        }

        public CoreWebView2Environment Environment { get; } = new CoreWebView2Environment();
        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();
        public CoreWebView2Profile Profile { get; } = new CoreWebView2Profile();

        /// <summary>Never raised: the stand-in opens no windows.</summary>
        public event EventHandler<CoreWebView2NewWindowRequestedEventArgs> NewWindowRequested { add { } remove { } }

        /// <summary>Shows the request's address; nothing is sent.</summary>
        public void NavigateWithWebResourceRequest(CoreWebView2WebResourceRequest Request)
        {
            navigate(Request.Uri);
        }
    }

    public class CoreWebView2Profile
    {
        /// <summary>The stand-in keeps no browsing data, so there is nothing to clear.</summary>
        public System.Threading.Tasks.Task ClearBrowsingDataAsync()
        {
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2InitializationCompletedEventArgs() { }
    }

    public class CoreWebView2NewWindowRequestedEventArgs : EventArgs
    {
        internal CoreWebView2NewWindowRequestedEventArgs() { }
        public bool Handled { get; set; }
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        internal CoreWebView2NavigationStartingEventArgs() { }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2NavigationCompletedEventArgs(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; }
    }
}
