// Stand-in for the Edge WebView2 control and its runtime, which do not exist off Windows.
// It draws nothing: AngleSharp loads the page and AngleSharp.Js runs scripts against its DOM.
using System;
using System.IO;
using System.Threading.Tasks;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Js;

namespace Microsoft.Web.WebView2.Core
{
    /// <summary>
    /// Carries only IsSuccess, unlike WebView2, whose arguments also give the web error status and
    /// the navigation id.
    /// </summary>
    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2NavigationCompletedEventArgs(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; }
    }

    public class CoreWebView2
    {
        readonly IBrowsingContext context = BrowsingContext.New(Configuration.Default.WithDefaultLoader().WithJs());
        IDocument document;

        internal CoreWebView2() { }

        /// <summary>
        /// Only NavigationCompleted is raised here, whereas WebView2 also raises
        /// NavigationStarting, ContentLoading and other events.
        /// </summary>
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        internal async Task OpenBlank()
        {
            document = await context.OpenNewAsync();
        }

        public void Navigate(string uri)
        {
            Load(new Uri(uri));
        }

        async void Load(Uri url)
        {
            bool success;
            try
            {
                document = url.IsFile
                    ? await context.OpenAsync(res => res.Content(File.ReadAllText(url.LocalPath)).Address(url.AbsoluteUri))
                    : await context.OpenAsync(url.AbsoluteUri);
                success = (int)document.StatusCode < 400;
            }
            catch (Exception)
            {
                success = false;
            }
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(success));
        }

        /// <summary>Returns the script's value JSON-encoded; "null" where it is undefined or throws.</summary>
        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            object json;
            try
            {
                json = document.ExecuteScript("JSON.stringify(" + javaScript + ")");
            }
            catch (Exception)
            {
                json = null;
            }
            return Task.FromResult(json as string ?? "null");
        }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : System.Windows.Forms.Control
    {
        public Core.CoreWebView2 CoreWebView2 { get; private set; }

        public async Task EnsureCoreWebView2Async()
        {
            if (CoreWebView2 != null)
                return;
            var core = new Core.CoreWebView2();
            await core.OpenBlank();
            CoreWebView2 = core;
        }
    }
}
