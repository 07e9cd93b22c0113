/*
 * Event data that carries one exported cart model to the handlers of a transfer event.
 */
using System;

namespace CyriRio.Models
{

	public class DataTransferEventArgs : EventArgs
	{
		public TELNETIAExportAndCartModel data;
		public DataTransferEventArgs()
		{

		}
	}


}
