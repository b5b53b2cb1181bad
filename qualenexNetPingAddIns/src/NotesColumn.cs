/*
 * Column that mirrors each host's Notes, such as the text Monitor writes, by listening to
 * NotesChanged; the cell is written only when the notes change after Execute.
 */
using System;
using System.Collections;

namespace qualenex.NetPing.AddIns {
		public class NotesColumn : ElsavexCustomColumnBase {
				private ArrayList _hosts = new ArrayList();

				public override void Execute(Host host) {
						host.NotesChanged += new EventHandler(host_NotesChanged);
						_hosts.Add(host);
				}

				public override string Name {
						get { return "Notes"; }
				}

				public override void Clear() {
						foreach (Host host in _hosts) {
								host.NotesChanged -= new EventHandler(host_NotesChanged);
						}
				}

				private void host_NotesChanged(object sender, EventArgs e) {
						// The sender is the Host whose handler was added in Execute.
						Host host = (Host) sender;
						host.SetCustomColumn(ColumnText, host.Notes);
				}
		}
}
