/*
 * Column that reads a host's physical and virtual memory over WMI without blocking the caller.
 * Execute marks the cell "(retrieving)" and runs GetMemory on a thread-pool thread through the
 * delegate's BeginInvoke. HandleResult ends that call and writes the text into the host's column.
 * The Result struct carries the host back with the text, because the callback is given no other
 * state.
 */
using System;
using System.Management;

namespace qualenex.NetPing.AddIns {
		public class MemoryColumn : ElsavexCustomColumnBase {
				public override void Execute(Host host) {
						host.SetCustomColumn(ColumnText, "(retrieving)", "");
						new GetMemoryDelegate(GetMemory).BeginInvoke(host, new AsyncCallback(HandleResult), null);
				}

				public override string Name {
						get { return "Memory"; }
				}

				public override string ColumnText {
						get { return "Memory (MB)"; }
				}

				/// <summary>
				/// Falls back to "(unknown)" when the query returns no rows and to "(unavailable)"
				/// on any exception, such as an unreachable host; if there are several rows, the
				/// last one wins.
				/// </summary>
				private static Result GetMemory(Host host) {
						string memory = "(unknown)";

						try {
								// Connects to the cimv2 namespace on the remote machine, addressed
								// by the host's IP.
								ManagementScope scope = new ManagementScope(string.Format("\\\\{0}\\root\\cimv2", host.IPAddress));
								ObjectQuery query = new ObjectQuery("SELECT FreePhysicalMemory, TotalVisibleMemorySize, FreeVirtualMemory, TotalVirtualMemorySize FROM Win32_OperatingSystem");
								using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
								using (ManagementObjectCollection result = searcher.Get()) {
										foreach (ManagementObject obj in result) {
												ulong FreePhysicalMemory = (ulong) obj["FreePhysicalMemory"];
												ulong TotalVisibleMemorySize = (ulong) obj["TotalVisibleMemorySize"];
												ulong FreeVirtualMemory = (ulong) obj["FreeVirtualMemory"];
												ulong TotalVirtualMemorySize = (ulong) obj["TotalVirtualMemorySize"];

												// Win32_OperatingSystem reports these values in
												// kilobytes, so dividing by 1024 gives MB: 8388608
												// becomes 8,192. The ##,### pattern has no zero
												// placeholder, so a value under 1024 KB prints as an
												// empty string.
												memory = string.Format("Physical: {0:##,###} ({1:##,###} free), Virtual: {2:##,###} ({3:##,###} free)", 
														TotalVisibleMemorySize / 1024, FreePhysicalMemory / 1024, TotalVirtualMemorySize / 1024, FreeVirtualMemory / 1024);
										}
								}
						}
						catch (Exception) {
								memory = "(unavailable)";
						}

						return new Result(host, memory);
				}


				private void HandleResult(IAsyncResult ar) {
						// EndInvoke is called on the delegate that began the call, recovered here
						// from the AsyncResult, and it hands back GetMemory's Result.
						GetMemoryDelegate del = (GetMemoryDelegate) ((System.Runtime.Remoting.Messaging.AsyncResult) ar).AsyncDelegate;
						Result result = del.EndInvoke(ar);
						result.Host.SetCustomColumn(ColumnText, result.Memory);
				}

				private struct Result {
						public string Memory;
						public Host Host;

						public Result(Host host, string memory) {
								Host = host;
								Memory = memory;
						}
				}

				private delegate Result GetMemoryDelegate(Host host);

		}
}
