/*
 * Runs MainForm as the main window, on the single-threaded apartment thread Windows Forms needs.
 */
#region Using Directives

using System;
using System.Windows.Forms;

#endregion

namespace qualenex.NetPing
{
	/// <summary>
	/// Application starter class
	/// </summary>
	public class StartUp
	{
		[STAThread]
		static void Main() {
			Application.Run( new MainForm());
		}
	}
}
