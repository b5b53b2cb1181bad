using System;
using System.Management;
using qualenex.NetPing;

namespace qualenex.NetPing.AddIns
{
	/// <summary>
	/// Class to handle retrieving the processor attributes of a host.
	/// </summary>
	public class ProcessorColumn : ElsavexCustomColumnBase
	{
		private struct Result
		{
			public string Name;
			public Host Host;
			public Result(Host host, string name)
			{
				Host = host;
				Name = name;
			}
		}

		private delegate Result GetProcessorDelegate(Host host);

		/// <summary>
		/// Async'ed method to get processor info
		/// </summary>
		/// <param name="host"></param>
		private static Result GetProcessor(Host host)
		{	
			// Stays "(unknown)" when the query returns no processors.
			string processor="(unknown)";			
			try
			{
				ManagementScope scope = new ManagementScope(string.Format(@"\\{0}\root\cimv2", host.IPAddress));
				ObjectQuery query = new ObjectQuery("SELECT Name, MaxClockSpeed FROM Win32_Processor");

				using (ManagementObjectSearcher searcher =  new ManagementObjectSearcher(scope, query))
				using (ManagementObjectCollection queryCollection = searcher.Get())
				{
					foreach ( ManagementObject m in queryCollection )
					{	
						// Each processor overwrites the text, so on a multi-socket host only the last
						// one returned is shown.
						processor = string.Format("{0} ({1} Mhz)", m["Name"].ToString().Trim(), m["MaxClockSpeed"]);
					}																								
				}
			}
			catch
			{
				// Any failure, such as an unreachable host, refused access or a null Name, ends
				// here instead of escaping the worker thread.
				processor="(unavailable)";			
			}

			return new Result(host, processor);
		}
		
		public ProcessorColumn() {}

		#region ICustomColumn Members

		/// <summary>
		/// We spawn a thread here because the GetProcessor method can sometimes block.
		/// </summary>
		/// <param name="host"></param>
		public override void Execute(Host host)
		{
			host.SetCustomColumn(ColumnText, "(retrieving)", "");
			GetProcessorDelegate proc = new GetProcessorDelegate (ProcessorColumn.GetProcessor);			
			// BeginInvoke runs the query on a thread-pool thread; no state object is passed
			// because the Result carries the host back.
			proc.BeginInvoke (host, new AsyncCallback(HandleResult), null);	
		}

		public override string Name
		{
			get
			{
				return "Processor";
			}
		}

		/// <summary>
		/// Async'ed delegate to update the host info.
		/// </summary>
		/// <param name="ar"></param>
		private void HandleResult(IAsyncResult ar)
		{
			// EndInvoke must be called on the same delegate instance that began the call, so it is
			// recovered from the AsyncResult.
			GetProcessorDelegate proc = (GetProcessorDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
			Result result = proc.EndInvoke(ar);			
			// Runs on the worker thread, not the UI thread.
			result.Host.SetCustomColumn(ColumnText, result.Name);
		}
		#endregion
	}
}
