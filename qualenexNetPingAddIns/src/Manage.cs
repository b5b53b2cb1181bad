/*
 * Context-menu action that opens Computer Management in mmc.exe aimed at the chosen host, so
 * display name srv1 gives /computer="srv1"; launch errors are shown in a message box.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace qualenex.NetPing.AddIns {
		public class Manage : ElsavexHostContextMenuActionBase {
				public override string Name {
						get { return "Manage"; }
				}

				public override void Execute(Host host) {
						try {
								// launch the Manage MMC
								Process.Start("mmc.exe", "%windir%\\system32\\compmgmt.msc /computer=" + QuoteArgument(host.DisplayName));
						}
						catch (Exception ex) {
								MessageBox.Show("The following error occurred while trying to launch the Manage MMC plugin:\n\n" + ex.Message,
										"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
				}

				public override bool AllowMultiple {
						get { return true; }
				}

				/// <summary>
				/// Removes quotes and trailing backslashes so the host stays one quoted token: a"b\
				/// becomes "ab", and null passes through.
				/// </summary>
				private static string QuoteArgument(string value) {
						if (value == null) return null;
						return "\"" + value.Replace("\"", "").TrimEnd('\\') + "\"";
				}
		}
}
