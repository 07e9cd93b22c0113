namespace CyriRio
{
    /// <summary>
    /// Opens the catalog window and passes each exported cart model, through one shared
    /// TELNETIADataTransfer, to whoever handles its event.
    /// </summary>
    public class TelnetiaIntegration
    {
        public CyriRio.Models.TELNETIADataTransfer oDataTransfer;
        public Views.WebForm _webForm;
        Models.TELNETIAExportAndCartModel ExportAndCartModel = null;
        public TelnetiaIntegration()
        {
            oDataTransfer = new Models.TELNETIADataTransfer();
            // The handler is attached here, so the transfer object always has at least one
            // subscriber when it is raised.
            oDataTransfer.OnDataTransfer += oDataTransfer_OnDataTransfer;
            _webForm = new Views.WebForm();
        }
        public void oDataTransfer_OnDataTransfer(object sender, Models.DataTransferEventArgs e)
        {

            ExportAndCartModel = e.data;
        }

        /// <summary>
        /// An empty logInUrl is passed through unchanged to StartTELNETIA.
        /// </summary>
        public void ShowCatalog(string logInUrl = "")
        {
            _webForm.StartTELNETIA(logInUrl, oDataTransfer);
            System.Threading.Tasks.Task.Delay(1000).Wait();
            _webForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            _webForm.Show();
            _webForm.BringToFront();
        }

        /// <summary>
        /// The form is disposed after closing, so ShowCatalog cannot show it again on this
        /// instance.
        /// </summary>
        public void CloseTELNETIA()
        {
            _webForm.Close();
            _webForm.Dispose();
        }
    }
}
