using System;
using System.Windows.Forms;
using CyriRio;

// The host's part: open the catalog on the url given (none: a blank page), print each cart or
// order confirmation that it hands on, then close the catalog.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        TelnetiaIntegration catalog = new TelnetiaIntegration();
        catalog.oDataTransfer.OnDataTransfer += (sender, e) =>
        {
            Console.WriteLine($"ExportFrom: {e.data.ExportFrom}");
            Console.WriteLine($"identifier: {e.data.identifier}");
            Console.WriteLine($"tot_all: {e.data.tot_all}");
            Console.WriteLine($"tot_forms: {e.data.tot_forms}");
            foreach (var form in e.data.CartForms)
                Console.WriteLine($"header: {string.Join(", ", form.CartHeader.Values)}; detail: {string.Join(", ", form.CartDetail.Values)}");
            catalog.CloseTELNETIA();
        };
        catalog.ShowCatalog(args.Length > 0 ? args[0] : "");
        Application.Run(catalog._webForm);
    }
}
