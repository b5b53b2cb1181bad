/*
 * Context-menu action that runs the networkdriveinfo.exe helper from the addins folder, relative
 * to the working directory, and passes the host's display name as one quoted argument; a launch
 * failure is shown in an error box.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace qualenex.NetPing.AddIns {
		public class HardDriveInfo : ElsavexHostContextMenuActionBase {
				public override string Name {
						get { return "Hard Drive Information"; }
				}

				public override void Execute(Host host) {
						try {
								// launch the NetworkDriveInfo util
								Process.Start(".\\addins\\networkdriveinfo.exe", QuoteArgument(host.DisplayName));
						}
						catch (Exception ex) {
								MessageBox.Show("The following error occurred while trying to launch NetworkDriveInfo:\n\n" + ex.Message,
										"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
				}

				public override bool AllowMultiple {
						get { return true; }
				}

				/// <summary>
				/// Drops embedded quotes and trailing backslashes so none can escape the closing
				/// quote: srv\ becomes "srv", and null stays null.
				/// </summary>
				private static string QuoteArgument(string value) {
						if (value == null) return null;
						return "\"" + value.Replace("\"", "").TrimEnd('\\') + "\"";
				}
		}
}
