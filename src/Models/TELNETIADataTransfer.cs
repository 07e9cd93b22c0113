/*
 * Transfer wraps the given cart model in a new DataTransferEventArgs and raises OnDataTransfer
 * synchronously, with this instance as sender.
 */
namespace CyriRio.Models
{
    public delegate void DataTransfer(object sender, DataTransferEventArgs e);

    public class TELNETIADataTransfer
    {
        public event DataTransfer OnDataTransfer;
 
        public void Transfer(TELNETIAExportAndCartModel resp)
        {
            DataTransferEventArgs e = new DataTransferEventArgs();
            e.data = resp;
            OnDataTransfer(this, e);
        }
    }
}
