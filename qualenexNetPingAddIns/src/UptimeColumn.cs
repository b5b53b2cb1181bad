using System;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Management;

using qualenex.NetPing;
using qualenex.NetPing.AddIns;

namespace qualenex.NetPing.AddIns
{
	public class UptimeColumn : ElsavexCustomColumnBase
	{
		
		public override void Execute(Host host)
		{
			host.SetCustomColumn(ColumnText, "(retrieving)");
			// Runs the query on a thread pool thread; HandleResult must call EndInvoke to collect
			// it.
			_getUptimeDel.BeginInvoke(host, new AsyncCallback(HandleResult), null);
		}
		private GetUptimeDelegate _getUptimeDel = new GetUptimeDelegate(GetUptime);
		public UptimeColumn()
		{
		} 
		
		#region ICustomColumn Implementation
		
		public override string Name
		{
			get
			{
				return "Uptime";
			}
		}

		struct Result
		{
			// need secs since strings can't be numerically sorted
			public UInt64 UptimeSecs;

			// length of system uptime formatted as English
			public string Uptime;

			// this host's info
			public Host Host;

			// constructor
			public Result(Host host, string uptime, UInt64 uptimeSecs)
			{
				Host = host;
				Uptime = uptime;
				UptimeSecs = uptimeSecs;
			}
		}
		
		private delegate Result GetUptimeDelegate(Host host);
		
		/// <summary>
		/// Gets the Operating System Uptime for the specified host
		/// </summary>
		/// <param name="host"></param>
		/// <returns></returns>
		private static Result GetUptime(Host host)
		{
			string uptime = "(unknown)";
			UInt64 uptimeSecs = 0;
			try
			{
				ManagementScope scope = new ManagementScope(
					string.Format("\\\\{0}\\root\\cimv2", host.IPAddress));
				ObjectQuery query = new ObjectQuery(
					"SELECT LastBootUpTime FROM Win32_OperatingSystem");


				using (ManagementObjectSearcher search = new ManagementObjectSearcher(scope, query))
				using (ManagementObjectCollection results = search.Get())
				{
					// Only the last returned instance is kept; with no instances the text stays
					// "(unknown)" and the seconds stay 0.
					foreach (ManagementObject os in results)
					{
						// get last boot up time
						DateTime lastBootTime = GetLocalDateFromWmiDateTime(
							(string)os["LastBootUpTime"]);
						// A remote clock ahead of the local one gives a negative span, which makes
						// Convert.ToUInt64 throw and the result read "(unavailable)".
						TimeSpan upTime = DateTime.Now - lastBootTime;

						uptime = GetEnglishTimeSpan(upTime);

						// store total seconds for sorting purposes
						uptimeSecs = Convert.ToUInt64(upTime.TotalSeconds);
					}
				}
			}
			catch (Exception)
			{
				// Any failure here, including connection or parse errors, still yields a Result so
				// the column never stays at "(retrieving)".
				uptime = "(unavailable)";
			}
			return new Result(host, uptime, uptimeSecs);
		}


		/// <summary>
		///  converts a WMI date time to a local date time to be more useful
		/// </summary>
		private static DateTime GetLocalDateFromWmiDateTime(string wmiDate)
		{
			// CIM datetime is yyyymmddHHMMSS.mmmmmmsUUU; the character at 21 is the offset sign
			// and 22-24 are the offset in minutes.
			string offsetSign = wmiDate.Substring(21, 1);

			int year = Int32.Parse(wmiDate.Substring(0, 4));
			int month = Int32.Parse(wmiDate.Substring(4, 2));
			int day = Int32.Parse(wmiDate.Substring(6, 2));
			int hours = Int32.Parse(wmiDate.Substring(8, 2));
			int mins = Int32.Parse(wmiDate.Substring(10, 2));
			int secs = Int32.Parse(wmiDate.Substring(12, 2));
			int utcOffset = Int32.Parse(wmiDate.Substring(22, 3));
			DateTime dt = new DateTime(year, month, day, hours, mins, secs);
			// Undoing the offset gives UTC: a "+060" time has 60 minutes subtracted, a "-300" time
			// has 300 added.
			dt = (offsetSign == "-") ? dt.AddMinutes(utcOffset) : dt.AddMinutes(-utcOffset);
			// ToLocalTime treats an Unspecified kind as UTC, which the offset step above has
			// produced.
			dt = dt.ToLocalTime();

			return dt;
		}  
		
		/// <summary>
		///  Get a friendly English representation of the timespan
		/// </summary>
		private static string GetEnglishTimeSpan(TimeSpan span)
		{
			StringBuilder upTime = new StringBuilder();
			// Zero parts are skipped, so 1 day and 5 seconds reads "1 Day, 5 Seconds".
			if (span.Days > 0)
				upTime.Append(GetTimePart("Day", span.Days) + ", ");
			if (span.Hours > 0)
				upTime.Append(GetTimePart("Hour", span.Hours) + ", ");
			if (span.Minutes > 0)
				upTime.Append(GetTimePart("Minute", span.Minutes) + ", ");
			// Seconds are always shown, so a zero span reads "0 Seconds".
			upTime.Append(GetTimePart("Second", span.Seconds));
			
			return upTime.ToString();
		}

		/// <summary>
		///  Get a formatted part of the span representing something for the specified timepart
		/// </summary>
		private static string GetTimePart(string partName, int value)
		{
			// string will be like "10 Days"
			return string.Format("{0} {1}{2}", value, partName, value == 1 ? "" : "s");
		}  

		/// <summary>
		///  When the host returns the answer to our async request
		/// </summary>
		private void HandleResult(IAsyncResult ar)
		{
			GetUptimeDelegate del = (GetUptimeDelegate)((AsyncResult)ar).AsyncDelegate;
			Result result = del.EndInvoke(ar);

			// left pad secs with zeroes for sorting purposes
			string secs = result.UptimeSecs.ToString();
			// UInt64 has at most 20 digits, so padding to 20 makes string order match numeric
			// order, e.g. 90061 becomes fifteen zeros then 90061.
			secs = new string('0', 20 - secs.Length) + secs;

			result.Host.SetCustomColumn(ColumnText, result.Uptime, secs);
		}  
		
		/// <summary>
		/// Indicate that the Plug-In should clear all cached data
		/// </summary>
		public override void Clear()
		{
		}

		#endregion
	}
}
