using System;
using System.Management;

namespace qualenex.Net.Wmi
{
	/// <summary>
	/// Pings through WMI's Win32_PingStatus class on the local machine.
	/// </summary>
	public class PingStatus
	{
		public static PingInfo Ping(string address)
		{
			ManagementScope scope = new ManagementScope("\\\\.\\root\\cimv2");
			ObjectQuery query = new ObjectQuery("SELECT ResponseTime, StatusCode FROM Win32_PingStatus WHERE Address = '" + address + "'");
			PingInfo info = new PingInfo();
			using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
			using (ManagementObjectCollection result = searcher.Get())
			{
				foreach (ManagementObject obj in result)
				{
					// ResponseTime is null when no reply came.
					info.ResponseTime = Convert.ToUInt32(obj["ResponseTime"]);
					info.StatusCode = (uint)obj["StatusCode"];
				}
			}
			return info;
		}

		public class PingInfo
		{
			public uint ResponseTime;
			public uint StatusCode = uint.MaxValue;
		}
	}
}
