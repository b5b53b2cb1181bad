// Stand-in for WMI's System.Management: Mono's copy throws NotImplementedException and no WMI
// service runs here. It answers the queries that NetPing makes (Win32_PingStatus,
// Win32_OperatingSystem, Win32_Processor) from this machine itself: a real ICMP ping, /proc and /sys.
// A scope naming another host fails as a WMI connection to a host without the service does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace System.Management
{
	public class ManagementScope
	{
		internal string Host;

		public ManagementScope(string path)
		{
			// A path with no leading \\host\ part, such as root\cimv2, leaves Host empty, so Get
			// throws as it does for another machine. The real ManagementScope connects such a path
			// to the local machine.
			this.Host = Regex.Match(path, @"^\\\\([^\\]+)\\").Groups[1].Value;
		}

		internal bool IsThisMachine()
		{
			if (this.Host == "." || this.Host == "localhost")
				return true;
			IPAddress address;
			if (!IPAddress.TryParse(this.Host, out address))
				return false;
			if (IPAddress.IsLoopback(address))
				return true;
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
				foreach (UnicastIPAddressInformation own in nic.GetIPProperties().UnicastAddresses)
					if (own.Address.Equals(address))
						return true;
			return false;
		}
	}

	public class ObjectQuery
	{
		internal string QueryString;

		public ObjectQuery(string queryString)
		{
			this.QueryString = queryString;
		}
	}

	public class ManagementObject
	{
		private Dictionary<string, object> _properties = new Dictionary<string, object>();

		public object this[string propertyName]
		{
			// A property that was never set throws KeyNotFoundException here, whereas the real
			// class throws ManagementException.
			get { return this._properties[propertyName]; }
			internal set { this._properties[propertyName] = value; }
		}
	}

	public class ManagementObjectCollection : IEnumerable, IDisposable
	{
		private List<ManagementObject> _objects;

		internal ManagementObjectCollection(List<ManagementObject> objects)
		{
			this._objects = objects;
		}

		public IEnumerator GetEnumerator()
		{
			return this._objects.GetEnumerator();
		}

		// The results are plain objects in memory, so there is nothing to release.
		public void Dispose()
		{
		}
	}

	public class ManagementObjectSearcher : System.ComponentModel.Component
	{
		private ManagementScope _scope;
		private ObjectQuery _query;

		public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
		{
			this._scope = scope;
			this._query = query;
		}

		public ManagementObjectCollection Get()
		{
			if (!this._scope.IsThisMachine())
				throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));

			string className = Regex.Match(this._query.QueryString, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
			ManagementObject obj = new ManagementObject();
			// Only the class after FROM is read, plus the Address value for Win32_PingStatus. The
			// select list and any other conditions are ignored, whereas real WMI applies them.
			switch (className.ToLowerInvariant())
			{
				case "win32_pingstatus":
					string address = Regex.Match(this._query.QueryString, @"\bAddress\s*=\s*'([^']*)'", RegexOptions.IgnoreCase).Groups[1].Value;
					PingReply reply = new Ping().Send(address, 1000);
					obj["StatusCode"] = (uint)reply.Status;
					obj["ResponseTime"] = reply.Status == IPStatus.Success ? (object)(uint)reply.RoundtripTime : null;
					break;

				case "win32_operatingsystem":
					Dictionary<string, ulong> mem = ReadMemInfo();
					obj["TotalVisibleMemorySize"] = mem["MemTotal"];
					obj["FreePhysicalMemory"] = mem["MemAvailable"];
					obj["TotalVirtualMemorySize"] = mem["MemTotal"] + mem["SwapTotal"];
					obj["FreeVirtualMemory"] = mem["MemAvailable"] + mem["SwapFree"];
					double uptime = double.Parse(File.ReadAllText("/proc/uptime").Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
					obj["LastBootUpTime"] = DateTime.UtcNow.AddSeconds(-uptime).ToString("yyyyMMddHHmmss.ffffff") + "+000";
					break;

				case "win32_processor":
					string cpuInfo = File.ReadAllText("/proc/cpuinfo");
					string name = Regex.Match(cpuInfo, @"^model name\s*:\s*(.*)$", RegexOptions.Multiline).Groups[1].Value;
					obj["Name"] = name != "" ? name : RuntimeInformation.ProcessArchitecture + " processor";
					string maxFreq = "/sys/devices/system/cpu/cpu0/cpufreq/cpuinfo_max_freq";
					string mhz = Regex.Match(cpuInfo, @"^cpu MHz\s*:\s*(\d+)", RegexOptions.Multiline).Groups[1].Value;
					obj["MaxClockSpeed"] = File.Exists(maxFreq) ? uint.Parse(File.ReadAllText(maxFreq).Trim()) / 1000 : (mhz != "" ? uint.Parse(mhz) : 0u);
					break;

				default:
					throw new COMException("Invalid class " + className, unchecked((int)0x80041010));
			}
			return new ManagementObjectCollection(new List<ManagementObject> { obj });
		}

		private static Dictionary<string, ulong> ReadMemInfo()
		{
			Dictionary<string, ulong> values = new Dictionary<string, ulong>();
			foreach (Match m in Regex.Matches(File.ReadAllText("/proc/meminfo"), @"^(\w+):\s*(\d+)", RegexOptions.Multiline))
				values[m.Groups[1].Value] = ulong.Parse(m.Groups[2].Value);
			return values;
		}
	}
}
