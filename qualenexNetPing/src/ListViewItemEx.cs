/*
 * Keeps one list row in step with a Host by subscribing to the host's events. On each event the
 * row refreshes its IP text, availability icon and custom-column cells. When an event arrives on
 * another thread, the refresh is routed onto the ListView's thread.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace qualenex.NetPing
{
	public class ListViewItemEx : ListViewItem
	{
		private Host _host;
		private Hashtable _customProps = new Hashtable();

		public ListViewItemEx( ListView lv, Host host ) : base()
		{
			// add sub items for custom columns
			for ( int i = 1; i < lv.Columns.Count; i++ )
				this.SubItems.Add( new ListViewSubItemEx(this, "") );

			// Cells for columns 1 onward exist before the host is attached, so later custom-column
			// events land on ListViewSubItemEx cells.
			this.Host = host;
		}

		public Host Host 
		{
			get 
			{ 
				return this._host; 
			}
			set 
			{ 
				this._host = value;

				// attach events
				this._host.AvailableChanged += new EventHandler( Host_AvailableChanged );
				this._host.StatusChanged += new EventHandler( Host_StatusChanged );
				this._host.CustomColumnChanged += new CustomColumnChangedEventHandler( Host_CustomColumnChanged );

				this.SubItems.Add( "" );

				// set default values
				this.UpdateValues();
			}
		}

		private void Host_StatusChanged(object sender, System.EventArgs e)
		{
			UpdateValues();
		}

		private void Host_AvailableChanged( object sender, EventArgs e )
		{
			this.UpdateValues();
		}

		/// <summary>
		/// Host events come from thread-pool threads; the list is changed on its own thread only.
		/// </summary>
		private bool Marshal( Delegate method, params object[] args )
		{
			// Returns false when the row is not yet in a list or the caller is already on the
			// list's thread, so the caller runs inline. Otherwise the call is queued with
			// BeginInvoke without waiting, and the caller returns.
			if ( this.ListView == null || !this.ListView.InvokeRequired )
				return false;
			this.ListView.BeginInvoke( method, args );
			return true;
		}

		private void UpdateValues()
		{
			if ( Marshal( new MethodInvoker( this.UpdateValues ) ) )
				return;
			this.Text = this._host.IPAddress.ToString();
			// Image 0 marks an available host, image 1 an unavailable one.
			this.ImageIndex = this._host.Available ? 0 : 1;
		}

		private void Host_CustomColumnChanged(string propName, string propValue, string sortString)
		{
			if ( Marshal( new CustomColumnChangedEventHandler( this.Host_CustomColumnChanged ), propName, propValue, sortString ) )
				return;
			// propName must equal a column's header text, or GetSubItemIndex throws.
			ListViewSubItemEx subItem = (ListViewSubItemEx)this.SubItems[GetSubItemIndex( propName )];
			subItem.Text = propValue;
			subItem.SortString = sortString;
		}

		private int GetSubItemIndex( string headerText )
		{
			foreach ( ColumnHeader c in ListView.Columns )
				if ( c.Text == headerText ) 
					return c.Index;

			throw new Exception( String.Format( "Could not find column with header text of '{0}'.", headerText ) );
		}

		public class ListViewSubItemEx : ListViewItem.ListViewSubItem
		{
			public string SortString = "";

			public ListViewSubItemEx() : base()
			{
			}

			public ListViewSubItemEx( ListViewItem lvi, string text ) : base( lvi, text )
			{
			}
		}
	}
}
