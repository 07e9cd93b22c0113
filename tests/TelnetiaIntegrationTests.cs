/*
 * Drives the catalog through its public entry points against local HTML files and checks what
 * reaches the host. Each test gets its own catalog whose received list collects every model handed
 * on. Show must install a Windows Forms synchronization context before the window opens. Pump then
 * runs messages until a condition holds, because navigation and page reading only progress while
 * messages are processed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CyriRio;
using CyriRio.Models;
using Xunit;

// The catalog window needs the display (Xvfb): all tests stay in this one class, one at a time.
public class TelnetiaIntegrationTests : IDisposable
{
    /// <summary>
    /// xUnit constructs a new instance for every test, so no catalog, window or received list is
    /// shared between tests.
    /// </summary>
    readonly TelnetiaIntegration catalog = new TelnetiaIntegration();
    readonly List<TELNETIAExportAndCartModel> received = new List<TELNETIAExportAndCartModel>();

    public TelnetiaIntegrationTests()
    {
        catalog.oDataTransfer.OnDataTransfer += (sender, e) => received.Add(e.data);
    }

    public void Dispose()
    {
        // Skips closing when the test has already closed the window itself, as the close test
        // does.
        if (!catalog._webForm.IsDisposed)
            catalog.CloseTELNETIA();
    }

    // As in a host's window thread, the catalog's awaits resume on the thread that pumps messages.
    void Show(string url)
    {
        // Installed before ShowCatalog so that the awaits started inside it capture this context
        // and resume on this thread.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        catalog.ShowCatalog(url);
    }

    static string Page(string body)
    {
        // A fresh name on every call keeps the pages of different tests apart. The file URI sends
        // the stub down its local-file branch, which reads the page from disk.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".html");
        File.WriteAllText(path, "<html><head><title>Catalog</title></head><body>" + body + "</body></html>");
        return new Uri(path).AbsoluteUri;
    }

    // Runs the window's messages until done() holds or five seconds pass.
    static void Pump(Func<bool> done)
    {
        // On timeout Pump returns without failing, so the assertion that follows reports what went
        // wrong.
        DateTime end = DateTime.Now.AddSeconds(5);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    string Title()
    {
        var core = ((Microsoft.Web.WebView2.WinForms.WebView2)catalog._webForm.Controls[0]).CoreWebView2;
        // The core is null until EnsureCoreWebView2Async finishes, which is what Title() != null
        // waits for. The result is JSON text, so the title Catalog comes back with its quotes as
        // "\"Catalog\"".
        return core == null ? null : core.ExecuteScriptAsync("document.title").Result;
    }

    TELNETIAExportAndCartModel Export(string body)
    {
        Show(Page(body));
        Pump(() => received.Count > 0);
        // Fails both when nothing arrived within five seconds and when more than one model
        // arrived.
        return Assert.Single(received);
    }

    [Fact]
    public void ShowCatalog_ShowsTheMaximizedWindowWithThePageAndPassesNothingOnForAnOtherPage()
    {
        // Read while shown: Mono asks X afterwards, and Xvfb has no window manager to maximize it.
        FormWindowState shownAs = FormWindowState.Normal;
        // Runs during Show, so it records the window state at the moment the form first appears.
        catalog._webForm.Shown += (sender, e) => shownAs = catalog._webForm.WindowState;
        Show(Page("<form name='search'><input name='q'></form>"));

        Assert.True(catalog._webForm.Visible);
        Pump(() => Title() == "\"Catalog\"");
        Assert.Equal(FormWindowState.Maximized, shownAs);
        Assert.Equal("\"Catalog\"", Title());
        // Nothing should ever arrive here, so this waits the full five seconds before the
        // emptiness is checked.
        Pump(() => received.Count > 0);
        Assert.Empty(received);
    }

    [Fact]
    public void ShowCatalog_WithAnEmptyUrlOpensABlankPageWithoutAnError()
    {
        Show("");

        Pump(() => Title() != null);
        Assert.True(catalog._webForm.Visible);
        // A blank page has an empty title, which JSON-encodes to "\"\"".
        Assert.Equal("\"\"", Title());
    }

    [Fact]
    public void CloseTELNETIA_ClosesAndDisposesTheWindow()
    {
        Show("");
        catalog.CloseTELNETIA();

        Assert.True(catalog._webForm.IsDisposed);
    }

    [Fact]
    public void ACartPageReachesTheHostAsOneModel()
    {
        TELNETIAExportAndCartModel cart = Export(
            "<form name='frmheader'><input name='tot_forms' value='2'><input name='tot_all' value='31.50'><input name='identifier' value='Q-7'></form>" +
            "<form name='frmcarthd_1'><input name='carthdr' value='Brakes'></form>" +
            "<form name='frmcartdet_1'><input name='cartpart_1' value='BP-1'></form>" +
            "<form name='frmcarthd_2'><input name='carthdr' value='Filters'></form>" +
            "<form name='frmcartdet_2'><input name='cartpart_1' value='OF-2'><input name='cartpart_2' value='AF-3'></form>");

        // frmheader selects the cart path; tot_forms 2 matches the two frmcarthd/frmcartdet pairs,
        // and each detail form's values join in field order, so frmcartdet_2 gives "OF-2|AF-3".
        Assert.Equal(NextPart_ExportFrom.OrderReview, cart.ExportFrom);
        Assert.Equal(2, cart.tot_forms);
        Assert.Equal("31.50", cart.tot_all);
        Assert.Equal("Q-7", cart.identifier);
        Assert.Equal(new[] { "Brakes", "Filters" }, cart.CartForms.Select(f => string.Join("|", f.CartHeader.Values)));
        Assert.Equal(new[] { "BP-1", "OF-2|AF-3" }, cart.CartForms.Select(f => string.Join("|", f.CartDetail.Values)));
    }

    [Fact]
    public void AnOrderConfirmationReachesTheHostAsOneModel()
    {
        TELNETIAExportAndCartModel order = Export(
            "<form name='frmorhdr_1'><input name='identifier' value='ORD-9'><input name='ordhdr' value='Shipped'><input name='ordhdr_c' value='Leave at door'></form>" +
            "<form name='frmordet_1'><input name='orddet_1' value='BP-1'><input name='orddet_2' value='OF-2'></form>");

        // Without frmheader but with frmorhdr_1, the order-confirmation path is taken; it has no
        // tot_all field, so an empty string is expected, and one header/detail pair gives
        // tot_forms 1.
        Assert.Equal(NextPart_ExportFrom.OrderConfirmation, order.ExportFrom);
        Assert.Equal(1, order.tot_forms);
        Assert.Equal("", order.tot_all);
        Assert.Equal("ORD-9", order.identifier);
        CartForm form = Assert.Single(order.CartForms);
        Assert.Equal(new[] { "Shipped", "Leave at door" }, form.CartHeader.Values);
        Assert.Equal(new[] { "BP-1", "OF-2" }, form.CartDetail.Values);
    }
}
