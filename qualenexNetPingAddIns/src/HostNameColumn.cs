/*
 * Column that shows each host's Name, filled at once on Execute and refreshed from NameChanged
 * until Clear unhooks every recorded host.
 */
using System;
using System.Collections;

namespace qualenex.NetPing.AddIns {
		public class HostNameColumn : ElsavexCustomColumnBase {
				private ArrayList _hosts = new ArrayList();

				public override void Execute(Host host) {
						host.NameChanged += new EventHandler(host_NameChanged);
						SetColumn(host);
						_hosts.Add(host);
				}

				public override string Name {
						get { return "Host Name"; }
				}

				public override void Clear() {
						foreach (Host host in _hosts) {
								// A new delegate for the same instance and method compares equal,
								// so this removes the handler added in Execute.
								host.NameChanged -= new EventHandler(host_NameChanged);
						}
						_hosts.Clear();
				}

				private void SetColumn(Host host) {
						host.SetCustomColumn(ColumnText, host.Name);
				}

				private void host_NameChanged(object sender, EventArgs e) {
						SetColumn((Host) sender);
				}
		}
}
