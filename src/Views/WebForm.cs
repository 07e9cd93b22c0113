using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace CyriRio.Views
{
    /// <summary>
    /// The catalog window: one WebView2 that fills it. A cart or order confirmation that it loads
    /// is read and handed to the transfer object given to StartTELNETIA.
    /// </summary>
    public class WebForm : Form
    {
        Microsoft.Web.WebView2.WinForms.WebView2 webView = new Microsoft.Web.WebView2.WinForms.WebView2();
        Models.TELNETIADataTransfer oDataTransfer;

        public WebForm()
        {
            webView.Dock = DockStyle.Fill;
            Controls.Add(webView);
        }

        /// <summary>
        /// An empty logInUrl leaves the window on a blank page.
        /// </summary>
        public async void StartTELNETIA(string logInUrl, Models.TELNETIADataTransfer oDataTransfer)
        {
            this.oDataTransfer = oDataTransfer;
            await webView.EnsureCoreWebView2Async();
            webView.CoreWebView2.NavigationCompleted += webView_NavigationCompleted;
            if (logInUrl != "")
                webView.CoreWebView2.Navigate(logInUrl);
        }

        async void webView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
                return;
            if (await webView.CoreWebView2.ExecuteScriptAsync("document.getElementsByName('frmheader').length") != "0")
            {
                Models.TELNETIAExportAndCartModel cart = new Models.TELNETIAExportAndCartModel(webView);
                await cart.CreateExportFrom();
                oDataTransfer.Transfer(cart);
            }
            else if (await webView.CoreWebView2.ExecuteScriptAsync("document.getElementsByName('frmorhdr_1').length") != "0")
            {
                Models.TELNETIAExportAndCartModelOrderConf orderConf = new Models.TELNETIAExportAndCartModelOrderConf(webView);
                await orderConf.CreateExportFrom();
                oDataTransfer.Transfer(orderConf.GetTELNETIAExportAndCartModel());
            }
        }
    }
}
