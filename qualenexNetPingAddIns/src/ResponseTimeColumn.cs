/*
 * Shows each host's ping response time as a custom column, subscribing on Execute so later changes
 * refresh the cell and unsubscribing every tracked host on Clear.
 */
using System;
using System.Collections;

namespace qualenex.NetPing.AddIns
{
	/// <summary>
	/// Adds a column that displays the amount of time taken to initially respond to a ping.
	/// </summary>
	public class ResponseTimeColumn : ElsavexCustomColumnBase
	{
		private ArrayList _hosts = new ArrayList();

		public ResponseTimeColumn() {}

		public override void Execute(Host host)
		{
			host.PingResponseTimeChanged += new EventHandler(host_PingResponseTimeChanged);
			SetColumn(host);
			// Hosts are remembered so Clear can detach the handler from each of them.
			_hosts.Add(host);			
		}	
		
		public override string Name
		{
			get
			{
				return "Response Time";
			}
		}

		public override string ColumnText
		{
			get
			{
				return "Response Time (ms)";
			}
		}

		public override void Clear()
		{
			foreach(Host h in _hosts)
			{
				h.PingResponseTimeChanged -= new EventHandler(host_PingResponseTimeChanged);
			}	
		}

		private void SetColumn(Host host)
		{
			// Zero-padding to ten digits makes text sorting follow numeric order, for example 45
			// becomes 0000000045 and sorts before 0000000120.
			string sort=host.PingResponseTime.ToString("0000000000");
			host.SetCustomColumn(ColumnText, host.PingResponseTime.ToString(), sort);		
		}

		private void host_PingResponseTimeChanged(object sender, EventArgs e)
		{
			SetColumn((Host)sender);
		}
	}
}
