/*
 * Adds a host context-menu action that asks whether to attach to the console session, then
 * launches mstsc with the host's display name as the /v target. Cancel aborts before anything
 * starts, and any launch error is shown in a message box.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace qualenex.NetPing.AddIns
{
	/// <summary>
	/// Provides remote desktop support via mstsc.exe.
	/// </summary>
	public class RemoteDesktop : ElsavexHostContextMenuActionBase
	{
		public override string Name
		{
			get
			{
				return "Open with Remote Desktop";
			}
		}

		public override void Execute(Host host)
		{
			bool console=false;
			DialogResult res = MessageBox.Show("Would you like to connect to the console session?", "Console", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if(res == DialogResult.Cancel)
				return;
			else if(res == DialogResult.Yes)
				console = true;
			
			try
			{				
				StartRemoteDesktop(CreateArgs(host.DisplayName, console));
			}
			catch(Exception ex)
			{
				MessageBox.Show("The following error occurred while trying to launch Remote Desktop:\n\n" + ex.Message, "Error", 
					MessageBoxButtons.OK , MessageBoxIcon.Stop);
			}

		}

		private string CreateArgs(string host, bool console)
		{
			// Quotes are stripped so the name cannot close the quoted /v argument early; a null
			// name becomes an empty target.
			string safeHost = (host ?? "").Replace("\"", "");
			return string.Format("/v:\"{0}\" {1}", safeHost, console ? "/console" : "");
		}

		private void StartRemoteDesktop(string args)
		{
			Process.Start("mstsc",args);		
		}
	}
}
