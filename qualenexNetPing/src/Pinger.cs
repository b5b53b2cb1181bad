/*
 * Pings one address through PingStatus and packs the outcome into a PingInfo. A host name is
 * resolved by reverse DNS only after a successful reply, and each failure becomes a note instead
 * of an exception.
 */
using System.Net;

using qualenex.Net.Wmi;

namespace qualenex.NetPing
{
	public class Pinger
	{
		public static PingInfo Ping(string address)
		{
			PingInfo info = new PingInfo(address);

			try
			{
			    PingStatus.PingInfo pingInfo = PingStatus.Ping(address);

			    info.ResponseTime = (int) pingInfo.ResponseTime;
				// A status code of zero is the only value counted as success.
				info.Success = (pingInfo.StatusCode == 0);

			}
			catch
			{
				// Returned at once, so "Not found" below does not overwrite the error.
				info.Notes = "Error while pinging";
				return info;
			}

			if (info.Success)
			{
				try
				{
					info.HostName = Dns.GetHostByAddress(address).HostName;
				}
				catch
				{
					info.Notes = "Could not resolve host name";	
				}
			}
			else
			{
				info.Notes = "Not found";
			}
			return info;
		}
	}

	public delegate PingInfo PingAsyncDelegate(string address);

	public class PingInfo
	{
		public string HostName = "";
		public string Address = "";
		public string Notes = "";
		public bool Success = false;
		/// <summary>
		/// Stays -1 when the ping itself throws.
		/// </summary>
		public int ResponseTime = -1;

		public PingInfo(string address)
		{
			this.Address = address;
		}

		public PingInfo(string hostName, string address, string notes) : this(address)
		{
			this.HostName = hostName;
			this.Notes = notes;
		}

		public string DisplayName
		{
			get { return this.HostName == "" ? "[" + this.Address + "]" : this.HostName; }
		}

		public override int GetHashCode()
		{
			return this.Address.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Two results are equal when their addresses match; an argument that is not a PingInfo
			// makes the cast throw.
			return (this.Address == ((PingInfo)obj).Address);
		}

		public override string ToString()
		{
			return string.Format("HostName: {0}, Address: {1}, Notes: {2}, Success: {3}, ResponseTime: {4}", this.HostName, this.Address, this.Notes, this.Success, this.ResponseTime);
		}
		
	}
}
