/*
 * Pings every IPv4 address from a start to an end address inclusive and lists one Host per
 * address, with columns and a right-click menu supplied by add-ins held in Settings.Instance. The
 * constructor restores saved options, builds the add-in menus and columns and reapplies saved
 * widths, while PingButton_Click resets add-ins, hosts and list and then starts every ping. Each
 * completion arrives on another thread and is passed to HostPinged on the UI thread, which may
 * drop unreachable hosts and counts _pending down to the optional beep. OnFormClosing writes
 * everything back to Settings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

using qualenex.NetPing.AddIns;

namespace qualenex.NetPing
{
	/// <summary>
	/// The main window: pings a range of addresses and lists each host, with the add-ins' columns
	/// and host actions.
	/// </summary>
	public class MainForm : Form
	{
		private IContainer components = null;
		private MenuStrip _menu;
		private ToolStripMenuItem _optionsMenu;
		private ToolStripMenuItem _saveAddressesItem;
		private ToolStripMenuItem _showUnreachableItem;
		private ToolStripMenuItem _beepItem;
		private ToolStripMenuItem _addInsMenu;
		private Panel _addressPanel;
		private Label _startLabel;
		internal TextBox _startAddress;
		private Label _endLabel;
		internal TextBox _endAddress;
		internal Button _pingButton;
		internal ListView _list;
		private ImageList _images;
		internal ContextMenuStrip _hostMenu;

		/// <summary>
		/// Holds the hosts of the current ping only; it is cleared on each Ping click so that late
		/// completions from an earlier run can be told apart.
		/// </summary>
		private HostCollection _hosts = new HostCollection();
		private int _sortColumn = -1;
		private SortOrder _sortOrder = SortOrder.None;
		private int _pending = 0;

		public MainForm()
		{
			InitializeComponent();

			Settings settings = Settings.Instance;
			this.Size = settings.FormSize;
			this._saveAddressesItem.Checked = settings.SaveAddresses;
			this._showUnreachableItem.Checked = settings.ShowUnreachableHosts;
			this._beepItem.Checked = settings.BeepWhenDonePinging;
			if ( settings.SaveAddresses )
			{
				this._startAddress.Text = settings.StartAddress;
				this._endAddress.Text = settings.EndAddress;
			}

			AddInUtil.LoadAddIns( Path.Combine( Path.GetDirectoryName( typeof( MainForm ).Assembly.Location ), "addins" ) );
			foreach ( IAddIn addIn in AllAddIns() )
				AddAddInMenu( addIn );

			// Columns for enabled add-ins are added first so that the saved widths, matched by
			// column index, can reach them. The loop stops at the shorter of the two lists, and a
			// non-numeric width makes int.Parse throw.
			UpdateColumns();
			string[] widths = settings.ColumnWidths;
			for ( int i = 0; widths != null && i < widths.Length && i < this._list.Columns.Count; i++ )
				this._list.Columns[i].Width = int.Parse( widths[i] );
		}

		private static ArrayList AllAddIns()
		{
			ArrayList addIns = new ArrayList( Settings.Instance.CustomColumns );
			addIns.AddRange( Settings.Instance.HostContextMenuActions );
			return addIns;
		}

		private void AddAddInMenu( IAddIn addIn )
		{
			ToolStripMenuItem menu = new ToolStripMenuItem( addIn.Name );
			ToolStripMenuItem enabled = new ToolStripMenuItem( "Enabled" );
			enabled.Checked = addIn.Enabled;
			enabled.CheckOnClick = true;
			// Changing Enabled does not touch the columns here; they only change when
			// UpdateColumns runs again on the next Ping click.
			enabled.CheckedChanged += delegate { addIn.Enabled = enabled.Checked; };
			menu.DropDownItems.Add( enabled );
			if ( addIn.HasSettingsForm )
				menu.DropDownItems.Add( "Settings...", null, delegate { addIn.ShowSettingsForm(); } );
			if ( addIn.HasAboutForm )
				menu.DropDownItems.Add( "About...", null, delegate { addIn.ShowAboutForm(); } );
			this._addInsMenu.DropDownItems.Add( menu );
		}

		/// <summary>
		/// Adds a column for each enabled custom column that has none and removes those of disabled
		/// ones; the columns that stay keep their place and width.
		/// </summary>
		private void UpdateColumns()
		{
			// Columns are matched by the Tag reference set when they were added. The Address
			// column has no Tag and is never touched, and new columns go to the end at width 100.
			foreach ( ICustomColumn column in Settings.Instance.CustomColumns )
			{
				ColumnHeader header = null;
				foreach ( ColumnHeader h in this._list.Columns )
					if ( h.Tag == column )
						header = h;

				if ( column.Enabled && header == null )
					this._list.Columns.Add( column.ColumnText, 100 ).Tag = column;
				else if ( !column.Enabled && header != null )
					this._list.Columns.Remove( header );
			}
		}

		/// <summary>
		/// Returns the box's IPv4 address, or reports the text to the user and returns null.
		/// </summary>
		private IPAddress ParseIPv4( TextBox box )
		{
			IPAddress address;
			string text = box.Text.Trim();
			// TryParse also accepts short forms such as "10.1", so the text must also split into
			// four parts: "10.1" parses but gives two parts and is rejected, and IPv6 text fails
			// the family check.
			if ( IPAddress.TryParse( text, out address ) && address.AddressFamily == AddressFamily.InterNetwork
				&& text.Split( '.' ).Length == 4 )
				return address;

			MessageBox.Show( this, String.Format( "'{0}' is not a valid IPv4 address.", box.Text ), "NetPing",
				MessageBoxButtons.OK, MessageBoxIcon.Warning );
			box.Focus();
			return null;
		}

		private static uint ToUInt32( IPAddress address )
		{
			byte[] b = address.GetAddressBytes();
			return (uint) ( b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3] );
		}

		private void PingButton_Click( object sender, EventArgs e )
		{
			IPAddress start = ParseIPv4( this._startAddress );
			IPAddress end = start == null ? null : ParseIPv4( this._endAddress );
			if ( end == null )
				return;

			foreach ( IAddIn addIn in AllAddIns() )
				addIn.Clear();
			this._list.Items.Clear();
			this._hosts.Clear();
			// Runs after clearing so that columns match the add-ins enabled now before any item is
			// added.
			UpdateColumns();
			this._pending = 0;

			uint last = ToUInt32( end );
			for ( ulong a = ToUInt32( start ); a <= last; a++ )
			{
				Host host = new Host( new IPAddress( BitConverter.GetBytes( IPAddress.HostToNetworkOrder( (int) a ) ) ).ToString() );
				this._hosts.Add( host );
				this._pending++;
				// The handler is attached before Ping so that a quick completion on another thread
				// is not missed.
				host.PingComplete += new EventHandler( Host_PingComplete );
				this._list.Items.Add( new ListViewItemEx( this._list, host ) );
				foreach ( ICustomColumn column in Settings.Instance.CustomColumns )
					if ( column.Enabled )
						column.Execute( host );
				host.Ping();
			}
		}

		/// <summary>
		/// Raised on a thread-pool thread; the list is changed on the UI thread.
		/// </summary>
		private void Host_PingComplete( object sender, EventArgs e )
		{
			this.BeginInvoke( new EventHandler( HostPinged ), new object[] { sender, e } );
		}

		private void HostPinged( object sender, EventArgs e )
		{
			Host host = (Host) sender;
			if ( !host.Available && !Settings.Instance.ShowUnreachableHosts )
				foreach ( ListViewItemEx item in this._list.Items )
					if ( item.Host == host )
					{
						// A host has one item; leaving at once keeps the enumeration valid.
						item.Remove();
						break;
					}

			// Hosts of an earlier ping are not counted.
			if ( ( (IList) this._hosts ).Contains( host ) && --this._pending == 0 && Settings.Instance.BeepWhenDonePinging )
				Console.Beep();
		}

		private void List_ColumnClick( object sender, ColumnClickEventArgs e )
		{
			// A second click on a column already sorted ascending switches it to descending, and
			// every other click sorts ascending. Three clicks on column 2 therefore give
			// ascending, descending, ascending.
			this._sortOrder = e.Column == this._sortColumn && this._sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			this._sortColumn = e.Column;
			this._list.ListViewItemSorter = new HostComparer( e.Column, this._sortOrder );
		}

		private Host[] SelectedHosts()
		{
			ArrayList hosts = new ArrayList();
			foreach ( ListViewItemEx item in this._list.SelectedItems )
				hosts.Add( item.Host );
			return (Host[]) hosts.ToArray( typeof( Host ) );
		}

		private void HostMenu_Opening( object sender, CancelEventArgs e )
		{
			Host[] hosts = SelectedHosts();
			this._hostMenu.Items.Clear();
			foreach ( IHostContextMenuAction action in Settings.Instance.HostContextMenuActions )
				if ( action.Enabled )
				{
					ToolStripMenuItem item = new ToolStripMenuItem( action.MenuText, null, new EventHandler( HostAction_Click ) );
					item.Tag = action;
					// An action without AllowMultiple is enabled only when exactly one host is
					// selected, and a check mark can only appear then.
					item.Enabled = hosts.Length == 1 || action.AllowMultiple;
					item.Checked = hosts.Length == 1 && action.IsChecked( hosts[0] );
					this._hostMenu.Items.Add( item );
				}
			// Cancelling keeps an empty menu from opening when nothing is selected or no action is
			// enabled.
			e.Cancel = hosts.Length == 0 || this._hostMenu.Items.Count == 0;
		}

		private void HostAction_Click( object sender, EventArgs e )
		{
			( (IHostContextMenuAction) ( (ToolStripItem) sender ).Tag ).Execute( SelectedHosts() );
		}

		protected override void OnFormClosing( FormClosingEventArgs e )
		{
			Settings settings = Settings.Instance;
			if ( settings.SaveAddresses )
			{
				settings.StartAddress = this._startAddress.Text;
				settings.EndAddress = this._endAddress.Text;
			}
			if ( this.WindowState == FormWindowState.Normal )
				settings.FormSize = this.Size;

			// Widths are stored by creation index, the same index the constructor restores them
			// by, while column order is stored by on-screen DisplayIndex. The Address column's
			// null Tag leaves a null slot that the loop below skips.
			string[] widths = new string[this._list.Columns.Count];
			ICustomColumn[] order = new ICustomColumn[this._list.Columns.Count];
			foreach ( ColumnHeader header in this._list.Columns )
			{
				widths[header.Index] = header.Width.ToString();
				order[header.DisplayIndex] = (ICustomColumn) header.Tag;
			}
			settings.ColumnWidths = widths;

			ArrayList names = new ArrayList();
			foreach ( ICustomColumn column in order )
				if ( column != null )
					names.Add( column.Name );
			settings.ColumnOrder = (string[]) names.ToArray( typeof( string ) );

			base.OnFormClosing( e );
		}

		private static Bitmap Square( Color color )
		{
			Bitmap bitmap = new Bitmap( 16, 16 );
			using ( Graphics g = Graphics.FromImage( bitmap ) )
				g.Clear( color );
			return bitmap;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Designer generated code

		/// <summary>
		/// Controls are added as list, panel, then menu, and the last one added docks first, so the
		/// menu sits on top, the panel below it and the list fills the rest. The Options items
		/// write their check state to Settings when clicked.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this._menu = new MenuStrip();
			this._optionsMenu = new ToolStripMenuItem( "&Options" );
			this._saveAddressesItem = new ToolStripMenuItem( "Save Addresses" );
			this._showUnreachableItem = new ToolStripMenuItem( "Show Unreachable Hosts" );
			this._beepItem = new ToolStripMenuItem( "Beep When Done Pinging" );
			this._addInsMenu = new ToolStripMenuItem( "&Add-ins" );
			this._addressPanel = new Panel();
			this._startLabel = new Label();
			this._startAddress = new TextBox();
			this._endLabel = new Label();
			this._endAddress = new TextBox();
			this._pingButton = new Button();
			this._list = new ListView();
			this._images = new ImageList( this.components );
			this._hostMenu = new ContextMenuStrip( this.components );
			this.SuspendLayout();

			this._saveAddressesItem.CheckOnClick = true;
			this._saveAddressesItem.Click += delegate { Settings.Instance.SaveAddresses = this._saveAddressesItem.Checked; };
			this._showUnreachableItem.CheckOnClick = true;
			this._showUnreachableItem.Click += delegate { Settings.Instance.ShowUnreachableHosts = this._showUnreachableItem.Checked; };
			this._beepItem.CheckOnClick = true;
			this._beepItem.Click += delegate { Settings.Instance.BeepWhenDonePinging = this._beepItem.Checked; };
			this._optionsMenu.DropDownItems.AddRange( new ToolStripItem[] { this._saveAddressesItem, this._showUnreachableItem, this._beepItem } );
			this._menu.Items.AddRange( new ToolStripItem[] { this._optionsMenu, this._addInsMenu } );

			this._startLabel.Text = "Start:";
			this._startLabel.Location = new Point( 6, 9 );
			this._startLabel.Size = new Size( 36, 20 );
			this._startAddress.Location = new Point( 44, 6 );
			this._startAddress.Size = new Size( 120, 20 );
			this._endLabel.Text = "End:";
			this._endLabel.Location = new Point( 172, 9 );
			this._endLabel.Size = new Size( 32, 20 );
			this._endAddress.Location = new Point( 206, 6 );
			this._endAddress.Size = new Size( 120, 20 );
			this._pingButton.Text = "&Ping";
			this._pingButton.Location = new Point( 336, 4 );
			this._pingButton.Click += new EventHandler( PingButton_Click );
			this._addressPanel.Controls.AddRange( new Control[] { this._startLabel, this._startAddress, this._endLabel, this._endAddress, this._pingButton } );
			this._addressPanel.Dock = DockStyle.Top;
			this._addressPanel.Height = 32;

			this._images.Images.Add( Square( Color.Green ) );
			this._images.Images.Add( Square( Color.Red ) );
			this._hostMenu.Opening += new CancelEventHandler( HostMenu_Opening );
			this._list.Dock = DockStyle.Fill;
			this._list.View = View.Details;
			this._list.FullRowSelect = true;
			this._list.AllowColumnReorder = true;
			this._list.SmallImageList = this._images;
			this._list.ContextMenuStrip = this._hostMenu;
			this._list.Columns.Add( "Address", 100 );
			this._list.ColumnClick += new ColumnClickEventHandler( List_ColumnClick );

			this.AcceptButton = this._pingButton;
			this.Controls.Add( this._list );
			this.Controls.Add( this._addressPanel );
			this.Controls.Add( this._menu );
			this.MainMenuStrip = this._menu;
			this.Text = "NetPing";
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
	}
}
