/*
 * xUnit tests that drive a real MainForm on the test thread, pumping its messages with
 * Application.DoEvents while pings and add-ins finish on other threads. Helpers show the form,
 * fill its address boxes, click Ping, read a cell by column header and find an add-in by name in
 * Settings.Instance. Several tests write through fresh Settings objects and read the values back.
 * Tests that change shared state, such as an add-in's Enabled flag or PATH, restore it in finally
 * blocks.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

using qualenex.NetPing;
using qualenex.NetPing.AddIns;

namespace NetPing.Tests
{
	public class NetPingTests
	{
		/// <summary>
		/// Polls for up to 20 seconds, pumping messages so that BeginInvoke calls from ping threads
		/// run here. The final check evaluates the condition once more, so a timeout fails the
		/// test.
		/// </summary>
		private static void WaitFor( Func<bool> condition )
		{
			DateTime end = DateTime.Now.AddSeconds( 20 );
			while ( !condition() && DateTime.Now < end )
			{
				Application.DoEvents();
				Thread.Sleep( 20 );
			}
			Assert.True( condition() );
		}

		/// <summary>
		/// Runs the action and closes each dialog that it opens; returns the dialogs' captions.
		/// </summary>
		private static ArrayList CloseDialogs( Form owner, MethodInvoker action )
		{
			ArrayList captions = new ArrayList();
			// A Windows Forms timer ticks only while messages are pumped, which the modal loop of
			// a dialog opened by the action does. Each tick closes every form except the owner.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				// OpenForms is copied first because closing a form removes it from the collection
				// being walked.
				foreach ( Form form in new ArrayList( Application.OpenForms ) )
					if ( form != owner )
					{
						captions.Add( form.Text );
						form.Close();
					}
			};
			timer.Start();
			action();
			timer.Dispose();
			return captions;
		}

		private static MainForm ShowForm( string start, string end )
		{
			MainForm form = new MainForm();
			// The form is shown first so that it has a window handle for the BeginInvoke calls
			// that ping completions make.
			form.Show();
			form._startAddress.Text = start;
			form._endAddress.Text = end;
			return form;
		}

		private static MainForm PingRange( string start, string end )
		{
			MainForm form = ShowForm( start, end );
			form._pingButton.PerformClick();
			return form;
		}

		/// <summary>
		/// Looks up by header text and reads by creation index. Null means no such column exists,
		/// which lets tests assert that a column is gone.
		/// </summary>
		private static string Cell( MainForm form, int row, string header )
		{
			foreach ( ColumnHeader column in form._list.Columns )
				if ( column.Text == header )
					return form._list.Items[row].SubItems[column.Index].Text;
			return null;
		}

		private static IAddIn AddIn( string name )
		{
			ArrayList addIns = new ArrayList( Settings.Instance.CustomColumns );
			addIns.AddRange( Settings.Instance.HostContextMenuActions );
			foreach ( IAddIn addIn in addIns )
				if ( addIn.Name == name )
					return addIn;
			return null;
		}

		[Fact]
		public void HostPing_OfLoopback_ComesBackAvailable()
		{
			Host host = new Host( "127.0.0.1" );
			ManualResetEvent done = new ManualResetEvent( false );
			host.PingComplete += delegate { done.Set(); };
			host.Ping();

			Assert.True( done.WaitOne( 10000 ) );
			Assert.True( host.Available );
			Assert.Equal( HostStatus.Ready, host.Status );
		}

		[Fact]
		public void HostComparer_SortsAddressesAsNumbersAndOtherColumnsBySortString()
		{
			ListView list = new ListView();
			list.Columns.Add( "Address" );
			list.Columns.Add( "Response Time (ms)" );
			ListViewItemEx nine = new ListViewItemEx( list, new Host( "10.0.0.9" ) );
			ListViewItemEx ten = new ListViewItemEx( list, new Host( "10.0.0.10" ) );
			list.Items.AddRange( new ListViewItem[] { nine, ten } );
			nine.Host.SetCustomColumn( "Response Time (ms)", "7", "0000000007" );
			ten.Host.SetCustomColumn( "Response Time (ms)", "12", "0000000012" );

			Assert.True( new HostComparer( 0, SortOrder.Ascending ).Compare( nine, ten ) < 0 );
			Assert.True( new HostComparer( 0, SortOrder.Descending ).Compare( nine, ten ) > 0 );
			// Response times compare by their padded sort string: "0000000007" precedes
			// "0000000012", although "12" sorts before "7" as text.
			Assert.True( new HostComparer( 1, SortOrder.Ascending ).Compare( nine, ten ) < 0 );
			Assert.Equal( "12", ten.SubItems[1].Text );
		}

		[Fact]
		public void Settings_SurviveANewInstance()
		{
			// Each property is written through its own new instance, so reading all three from a
			// fourth instance shows that every setter persists. SaveAddresses is set back to true
			// at the end.
			new Settings().SaveAddresses = false;
			new Settings().FormSize = new Size( 640, 480 );
			new Settings().ColumnWidths = new string[] { "80", "120" };

			Settings settings = new Settings();
			Assert.False( settings.SaveAddresses );
			Assert.Equal( new Size( 640, 480 ), settings.FormSize );
			Assert.Equal( new string[] { "80", "120" }, settings.ColumnWidths );
			settings.SaveAddresses = true;
		}

		[Fact]
		public void MainForm_PingsTheRangeAndFillsTheAddInColumns()
		{
			MainForm form = PingRange( "127.0.0.1", "127.0.0.3" );
			Assert.Equal( 3, form._list.Items.Count );
			WaitFor( delegate
			{
				foreach ( ListViewItemEx item in form._list.Items )
					if ( item.Host.Status != HostStatus.Ready || Cell( form, item.Index, "Uptime" ) == "(retrieving)" )
						return false;
				return true;
			} );

			Assert.Equal( "127.0.0.3", form._list.Items[2].Text );
			Assert.Equal( 0, form._list.Items[0].ImageIndex );
			Assert.StartsWith( "Physical: ", Cell( form, 0, "Memory (MB)" ) );
			Assert.Contains( " Mhz)", Cell( form, 0, "Processor" ) );
			Assert.EndsWith( "Seconds", Cell( form, 0, "Uptime" ) );
			Assert.Equal( "0", Cell( form, 0, "Response Time (ms)" ) );
			Assert.NotNull( Cell( form, 0, "Host Name" ) );
			Assert.NotNull( Cell( form, 0, "Notes" ) );
			form.Close();
		}

		[Fact]
		public void MainForm_ReportsABadAddressAndListsNothing()
		{
			// The end address fails parsing, so one warning captioned "NetPing" appears and no
			// host is listed.
			MainForm form = ShowForm( "127.0.0.1", "127.0.0.300" );
			ArrayList dialogs = CloseDialogs( form, delegate { form._pingButton.PerformClick(); } );

			Assert.Equal( new object[] { "NetPing" }, dialogs.ToArray() );
			Assert.Empty( form._list.Items );
			form.Close();
		}

		[Fact]
		public void ColumnOrder_IsSavedOnCloseAndUsedAtTheNextStart()
		{
			new Settings().ColumnOrder = new string[] { "Uptime", "Host Name" };
			MainForm form = new MainForm();
			Assert.Equal( "Uptime", Settings.Instance.CustomColumns[0].Name );
			Assert.Equal( "Host Name", Settings.Instance.CustomColumns[1].Name );
			string third = Settings.Instance.CustomColumns[2].Name;

			form.Show();
			// Column 3 is the third custom column, since Address is column 0. Moved to
			// DisplayIndex 1, it shows before Uptime, so the order saved on close, which skips
			// Address, starts with it and then Uptime.
			form._list.Columns[3].DisplayIndex = 1;
			form.Close();
			string[] order = new Settings().ColumnOrder;
			Assert.Equal( third, order[0] );
			Assert.Equal( "Uptime", order[1] );
		}

		[Fact]
		public void DisabledAddIn_LosesItsColumnAtTheNextPing()
		{
			MainForm form = PingRange( "127.0.0.1", "127.0.0.1" );
			IAddIn processor = AddIn( "Processor" );
			// The column is only removed at the next click, and the flag is also stored in the
			// add-in's settings. The finally block restores it so that other tests keep the
			// column.
			processor.Enabled = false;
			try
			{
				form._pingButton.PerformClick();
				Assert.Null( Cell( form, 0, "Processor" ) );
				Assert.False( bool.Parse( new AddInSettings( "Processor" ).GetValue( "Enabled", true ).ToString() ) );
			}
			finally
			{
				processor.Enabled = true;
			}
			form._pingButton.PerformClick();
			Assert.NotNull( Cell( form, 0, "Processor" ) );
			form.Close();
		}

		[Fact]
		public void HostMenu_MonitorTogglesWithACheckMark_AndSingleHostActionsNeedOneHost()
		{
			MainForm form = PingRange( "127.0.0.1", "127.0.0.2" );
			form._list.Items[0].Selected = true;
			form._hostMenu.Show( form._list, Point.Empty );
			// The menu is built on opening from the enabled actions in order, which puts Monitor
			// third.
			ToolStripItem monitor = form._hostMenu.Items[2];
			Assert.Equal( "Monitor", monitor.Text );
			monitor.PerformClick();
			WaitFor( delegate { return Cell( form, 0, "Notes" ) == "Monitoring"; } );

			form._hostMenu.Show( form._list, Point.Empty );
			Assert.True( ( (ToolStripMenuItem) form._hostMenu.Items[2] ).Checked );
			form._hostMenu.Items[2].PerformClick();
			Assert.Equal( "", ( (ListViewItemEx) form._list.Items[0] ).Host.Notes );

			// With two hosts selected, the Remote Desktop item lacks AllowMultiple and is
			// disabled, while item 1 stays enabled.
			form._list.Items[1].Selected = true;
			form._hostMenu.Show( form._list, Point.Empty );
			Assert.Equal( "Open with Remote Desktop", form._hostMenu.Items[3].Text );
			Assert.False( form._hostMenu.Items[3].Enabled );
			Assert.True( form._hostMenu.Items[1].Enabled );
			form._hostMenu.Close();
			form.Close();
		}

		[Fact]
		public void Monitor_KeepsEveryHostStartedFromSeveralThreads()
		{
			MainForm form = ShowForm( "", "" );
			IHostContextMenuAction monitor = (IHostContextMenuAction) AddIn( "Monitor" );
			Host[] hosts = new Host[16000];
			Thread[] threads = new Thread[4];
			for ( int t = 0; t < threads.Length; t++ )
			{
				// The start is copied into a local per iteration so that each thread's delegate
				// sees its own value; capturing t would read it after the loop had moved on. Each
				// thread starts 4000 hosts, and host 4000 is 10.0.15.160.
				int first = t * 4000;
				threads[t] = new Thread( delegate ()
				{
					for ( int i = first; i < first + 4000; i++ )
						monitor.Execute( new Host[] { hosts[i] = new Host( "10.0." + i / 256 + "." + i % 256 ) } );
				} );
				threads[t].Start();
			}
			foreach ( Thread thread in threads )
				thread.Join();
			int monitored = 0;
			foreach ( Host host in hosts )
				if ( monitor.IsChecked( host ) )
					monitored++;
			monitor.Clear();
			form.Close();
			// Any host lost by concurrent Execute calls would leave the count below 16000.
			Assert.Equal( hosts.Length, monitored );
		}

		[Fact]
		public void Manage_LaunchesMmc_OrShowsWhyItCannot()
		{
			MainForm form = PingRange( "127.0.0.1", "127.0.0.1" );
			Host[] hosts = new Host[] { ( (ListViewItemEx) form._list.Items[0] ).Host };
			IHostContextMenuAction manage = (IHostContextMenuAction) AddIn( "Manage" );
			string path = Environment.GetEnvironmentVariable( "PATH" );
			string stubs = Path.GetFullPath( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/windows" ) );
			try
			{
				// With PATH pointing nowhere, the launch fails and one dialog captioned Error
				// appears. With the stubs/windows folder first on PATH, no dialog appears. The ':'
				// separator is the Unix one.
				Environment.SetEnvironmentVariable( "PATH", "/nonexistent" );
				Assert.Equal( new object[] { "Error" }, CloseDialogs( form, delegate { manage.Execute( hosts ); } ).ToArray() );
				Environment.SetEnvironmentVariable( "PATH", stubs + ":" + path );
				Assert.Empty( CloseDialogs( form, delegate { manage.Execute( hosts ); } ) );
			}
			finally
			{
				Environment.SetEnvironmentVariable( "PATH", path );
			}
			form.Close();
		}
	}
}
