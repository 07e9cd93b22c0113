/*
 * Reads a shopping cart from a page in a WebView2 control by running JavaScript that pulls values
 * out of named HTML forms. The interface and abstract base hold the collected state: the source
 * page, the form count, a total, an identifier and a list of CartForm objects. One subclass reads
 * an order review layout (frmheader, frmcarthd_, frmcartdet_) and the other reads an order
 * confirmation layout (frmorhdr_, frmordet_). CreateExportFrom is the entry point: it sets the
 * header fields, then calls GetCartForm for each numbered form, which reads that form's header and
 * then its detail.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyriRio.Models
{
    public interface IWHIExportAndCartModelBase
    {
        NextPart_ExportFrom ExportFrom { get; set; }
        List<CartForm> CartForms { get; set; }
        int tot_forms { get; set; }
        string tot_all { get; set; }
        string identifier { get; set; }

        Task CreateExportFrom();

        Task<CartForm> GetCartForm(int cartEnum);
        Task<CartHeaderForm> GetCartHeaderForm(int cartEnum);
        Task<CartDetailForm> GetCartDetailFormForm(int cartEnum);
    }

    /// <summary>
    /// None stays in place until CreateExportFrom records which page layout was read.
    /// </summary>
    public enum NextPart_ExportFrom
    {
        None,
        OrderReview,
        OrderConfirmation
    }

    public abstract class TELNETIAExportAndCartModelBase : IWHIExportAndCartModelBase
    {
        /// <summary>
        /// CoreWebView2 must already be initialized and the target page loaded before any Create or
        /// Get method runs, because every read goes through ExecuteScriptAsync.
        /// </summary>
        protected Microsoft.Web.WebView2.WinForms.WebView2 webView;
        public NextPart_ExportFrom ExportFrom { get; set; } = NextPart_ExportFrom.None;
        public int tot_forms { get; set; } = 0;
        /// <summary>
        /// Held as text; the confirmation reader sets it to an empty string rather than a number.
        /// </summary>
        public string tot_all { get; set; } = "0";
        public string identifier { get; set; } = "";
        /// <summary>
        /// Nothing here clears this list, so each CreateExportFrom call appends to it, and a second
        /// call on one instance adds the same forms again.
        /// </summary>
        public List<CartForm> CartForms { get; set; } = new List<CartForm>();



        public abstract Task CreateExportFrom();
        public abstract Task<CartForm> GetCartForm(int cartEnum);
        public abstract Task<CartHeaderForm> GetCartHeaderForm(int cartEnum);
        public abstract Task<CartDetailForm> GetCartDetailFormForm(int cartEnum);
    }


    public class TELNETIAExportAndCartModelOrderConf : TELNETIAExportAndCartModelBase
    {
        public TELNETIAExportAndCartModelOrderConf(Microsoft.Web.WebView2.WinForms.WebView2 _webView)
        {
            webView = _webView;
        }

        /// <summary>
        /// Copies the collected values into a plain TELNETIAExportAndCartModel so that both pages
        /// reach the host as one type. The list is shared, not cloned.
        /// </summary>
        public TELNETIAExportAndCartModel GetTELNETIAExportAndCartModel()
        {
            TELNETIAExportAndCartModel telnetiaRetern = new TELNETIAExportAndCartModel(webView);
            telnetiaRetern.CartForms = this.CartForms;
            telnetiaRetern.ExportFrom = this.ExportFrom;
            telnetiaRetern.identifier = this.identifier;
            telnetiaRetern.tot_all = this.tot_all;
            telnetiaRetern.tot_forms = this.tot_forms;
            return telnetiaRetern;
        }

        public async override Task CreateExportFrom()
        {
            ExportFrom = NextPart_ExportFrom.OrderConfirmation;
            // The confirmation page is treated as having one order form, so the loop below reads
            // only frmorhdr_1 and frmordet_1.
            this.tot_forms = 1;
            this.tot_all = "";

            // ExecuteScriptAsync returns its result as JSON, so a string value arrives wrapped in
            // double quotes; Replace strips them, turning "ABC" (with quotes) into ABC.
            this.identifier = (await webView.CoreWebView2.ExecuteScriptAsync("document.getElementsByName('frmorhdr_1')[0].identifier.value")).Replace("\"", "");

            for (int i = 1; i <= tot_forms; i++)
            {
                CartForms.Add(await GetCartForm(i));
            }
        }

        public async override Task<CartDetailForm> GetCartDetailFormForm(int cartEnum)
        {
            CartDetailForm cartDetFrom = new CartDetailForm();
            string detStr = string.Empty;
           
            // A form's length is its count of controls, taken here as the number of orddet_
            // fields; for a length of 3 the loop reads orddet_1, orddet_2 and orddet_3. int.Parse
            // throws if the script result is not an integer.
            int nuberOfItems = int.Parse((await webView.CoreWebView2.ExecuteScriptAsync($"document.getElementsByName('frmordet_{cartEnum}')[0].length")).Replace("\"", ""));

            for (int i = 1; i <= nuberOfItems; i++)
            {
               
                detStr = (await webView.CoreWebView2.ExecuteScriptAsync($"document.getElementsByName('frmordet_{cartEnum}')[0].orddet_{i}.value")).Replace("\"", "");
                cartDetFrom.Values.Add(detStr);
            }
            return cartDetFrom;
        }

        public async override Task<CartForm> GetCartForm(int cartEnum)
        {
            // Object initializers run in order, so the header read finishes before the detail read
            // starts, and the two never overlap on the WebView.
            CartForm cartForm = new CartForm()
            {
                CartHeader = await GetCartHeaderForm(cartEnum),
                CartDetail = await GetCartDetailFormForm(cartEnum),
            };
            return cartForm;
        }

        public async override Task<CartHeaderForm> GetCartHeaderForm(int cartEnum)
        {
            CartHeaderForm cartHeaderForm = new CartHeaderForm();
            
            // Two header values are stored in this order: ordhdr at index 0, then ordhdr_c at
            // index 1.
            string headerValue = (await webView.CoreWebView2.ExecuteScriptAsync($"document.getElementsByName('frmorhdr_{cartEnum}')[0].ordhdr.value")).Replace("\"", "");
            cartHeaderForm.Values.Add(headerValue);

            string header_c = (await webView.CoreWebView2.ExecuteScriptAsync($"document.getElementsByName('frmorhdr_{cartEnum}')[0].ordhdr_c.value")).Replace("\"", "");
            cartHeaderForm.Values.Add(header_c);
            return cartHeaderForm;
        }

    }

    public class TELNETIAExportAndCartModel : TELNETIAExportAndCartModelBase
    {
        public TELNETIAExportAndCartModel(Microsoft.Web.WebView2.WinForms.WebView2 _webView)
        {
            webView = _webView;
        }

        public async override Task CreateExportFrom()
        {
            // All three values are read before any property is assigned, so if int.Parse fails,
            // tot_forms, tot_all and identifier keep their earlier values, though ExportFrom has
            // already been set.
            string _tot_forms = await webView.CoreWebView2.ExecuteScriptAsync("document.getElementsByName('frmheader')[0].tot_forms.value");
            string _tot_all = await webView.CoreWebView2.ExecuteScriptAsync("document.getElementsByName('frmheader')[0].tot_all.value");
            string _identifier = await webView.CoreWebView2.ExecuteScriptAsync("document.getElementsByName('frmheader')[0].identifier.value");


            _tot_all = _tot_all.Replace("\"", "");
            _tot_forms = _tot_forms.Replace("\"", "");
            _identifier = _identifier.Replace("\"", "");


            ExportFrom = NextPart_ExportFrom.OrderReview;
            tot_forms = int.Parse(_tot_forms);
            tot_all = _tot_all;
            identifier = _identifier;
            // Forms are numbered from 1; with tot_forms of 2 this reads frmcarthd_1 with
            // frmcartdet_1, then frmcarthd_2 with frmcartdet_2, and a value of 0 reads none.
            for (int i = 1; i <= tot_forms; i++)
            {
                CartForms.Add(await GetCartForm(i));
            }

        }

        public async override Task<CartDetailForm> GetCartDetailFormForm(int cartEnum)
        {
            CartDetailForm cartDetFrom = new CartDetailForm();
            string detStr = string.Empty;

            // This counts fields the same way as the confirmation reader, but over the frmcartdet_
            // form and its cartpart_ fields.
            int nuberOfItems = int.Parse((await webView.CoreWebView2.ExecuteScriptAsync($"document.getElementsByName('frmcartdet_{cartEnum}')[0].length")).Replace("\"", ""));

            for (int i = 1; i <= nuberOfItems; i++)
            {
                detStr = (await webView.CoreWebView2.ExecuteScriptAsync($"document.getElementsByName('frmcartdet_{cartEnum}')[0].cartpart_{i}.value")).Replace("\"", "");
                cartDetFrom.Values.Add(detStr);
            }
            return cartDetFrom;
        }

        public async override Task<CartForm> GetCartForm(int cartEnum)
        {
            CartForm cartForm = new CartForm()
            {
                CartHeader = await GetCartHeaderForm(cartEnum),
                CartDetail = await GetCartDetailFormForm(cartEnum),
            };
            return cartForm;


        }

        public async override Task<CartHeaderForm> GetCartHeaderForm(int cartEnum)
        {
            CartHeaderForm cartHeaderForm = new CartHeaderForm();

            // Review page headers carry one value, carthdr, while confirmation headers store two.
            string headerValue = (await webView.CoreWebView2.ExecuteScriptAsync($"document.getElementsByName('frmcarthd_{cartEnum}')[0].carthdr.value")).Replace("\"", "");
            cartHeaderForm.Values.Add(headerValue);
            return cartHeaderForm;
        }
    }

    /// <summary>
    /// Pairs the header values and detail values read from the two forms that share one number.
    /// </summary>
    public class CartForm
    {
        public CartHeaderForm CartHeader { get; set; }
        public CartDetailForm CartDetail { get; set; }

    }

    public class CartHeaderForm
    {
        /// <summary>
        /// Keeps page order; it holds one entry when filled by the review reader and two when
        /// filled by the confirmation reader.
        /// </summary>
        public List<string> Values { get; set; } = new List<string>();
    }

    public class CartDetailForm
    {
        public List<string> Values { get; set; } = new List<string>();
    }
}
