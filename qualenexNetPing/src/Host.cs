/*
 * Represents one pinged address whose state changes are published as events. Ping marks the host
 * Pinging and passes the address to Pinger.Ping through an asynchronous delegate call. The
 * completion callback copies the PingInfo result into Available, Name, PingResponseTime and Notes,
 * resets the status to Ready and raises PingComplete. Name, Notes, Available and Status raise
 * their change events only when the value differs, while custom column values are not stored but
 * only forwarded to CustomColumnChanged subscribers.
 */
using System;
using System.Net;

namespace qualenex.NetPing
{

	public class Host
	{
		public IPAddress IPAddress;

		private bool _available = false;
	    private HostStatus _status = HostStatus.Ready;
	    
	    private string _name = "";
		private string _notes = "";
		private int _pingResponseTime = 0;

		public Host(string address)
		{
			// IPAddress.Parse throws on text that is not a valid IP address, so a constructed Host
			// always has an address.
			this.IPAddress = IPAddress.Parse(address);
		}

		public void Ping()
		{
			this.Status = HostStatus.Pinging;
			this.DoPing();
		}

		private void DoPing()
		{
			// Returns at once. The ping and HandlePingComplete run on a thread-pool thread, so
			// events raised from the callback reach handlers off the caller's thread.
			new PingAsyncDelegate(Pinger.Ping).BeginInvoke(this.IPAddress.ToString(), new AsyncCallback(this.HandlePingComplete), null);
		}

		public int PingResponseTime
		{
			get { return this._pingResponseTime; }
			set
			{
				this._pingResponseTime = value;
				this.OnPingResponseTimeChanged();
			}
		}

		public void SetCustomColumn(string propName, string propValue, string sortString)
		{
			this.OnCustomColumnChanged(propName, propValue, sortString);
		}

		public void SetCustomColumn(string propName, string propValue)
		{
			// Uses the display value as its own sort string.
			this.SetCustomColumn(propName, propValue, propValue);
		}

	    public HostStatus Status
	    {
	        get { return this._status; }
	        set
	        {
                bool actuallyChanged = !this._status.Equals(value);
	            this._status = value;
                if(actuallyChanged)
                    this.OnStatusChanged();

	        }
	    }

	    public string Name
		{
			get { return this._name; }
			set
			{
				bool actuallyChanged = this._name != value;
				this._name = value;
                if (actuallyChanged)
				    this.OnNameChanged();
			}
		}
		
		public string Notes
		{
			get { return this._notes; }
			set
			{
				bool actuallyChanged = this._notes != value;
				this._notes = value;
                if (actuallyChanged)
				    this.OnNotesChanged();
			}
		}
		
		public bool Available
		{
			get { return this._available; }
			set
			{
				bool actuallyChanged = !this._available.Equals(value);
				this._available = value;
                if (actuallyChanged)
                    this.OnAvailableChanged();
			}
		}

		public string DisplayName
		{
			// Falls back to the address text when the name is empty, which is what a failed ping
			// or name lookup leaves behind.
			get { return this.Name == "" ? this.IPAddress.ToString() : this.Name; }
		}

		private void HandlePingComplete(IAsyncResult ar)
		{
			System.Runtime.Remoting.Messaging.AsyncResult result = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
			// The delegate is recovered from the async result because EndInvoke must be called on
			// the delegate that began the call.
			PingAsyncDelegate worker = (PingAsyncDelegate)result.AsyncDelegate;

			PingInfo info = worker.EndInvoke(ar);

			this.Available = info.Success;
			// Overwrites any earlier name, even with an empty one, because the result carries a
			// name only when the lookup succeeded.
			this.Name = info.HostName;
			this.PingResponseTime = info.ResponseTime;
			this.Notes = info.Notes;
			
			// Only a host still marked Pinging is reset, so a status set elsewhere during the ping
			// is kept; change events for the new values fire before PingComplete.
			if(this.Status == HostStatus.Pinging)
				this.Status = HostStatus.Ready;

		 	this.OnPingComplete();
		}

		protected void OnPingComplete()
		{
			if (this.PingComplete != null)
				this.PingComplete(this, EventArgs.Empty);
		}

	    protected void OnStatusChanged()
	    {
	        if (this.StatusChanged != null)
	            this.StatusChanged(this, EventArgs.Empty);
	    }

		protected void OnNameChanged()
		{
			if (this.NameChanged != null)
				this.NameChanged(this, EventArgs.Empty);
		}

		protected void OnPingResponseTimeChanged()
		{
			if (this.PingResponseTimeChanged != null)
				this.PingResponseTimeChanged(this, EventArgs.Empty);
		}

		protected void OnNotesChanged()
		{
			if (this.NotesChanged != null)
				this.NotesChanged(this, EventArgs.Empty);
		}

		protected void OnAvailableChanged()
		{
			if (this.AvailableChanged != null)
				this.AvailableChanged(this, EventArgs.Empty);
		}

		public event EventHandler StatusChanged;
		public event EventHandler AvailableChanged;
		public event EventHandler NameChanged;
		public event EventHandler NotesChanged;
		public event EventHandler PingResponseTimeChanged;

		public event EventHandler PingComplete;
		public event CustomColumnChangedEventHandler CustomColumnChanged;

		protected void OnCustomColumnChanged(string propName, string propValue, string sortString)
		{
			if (this.CustomColumnChanged != null)
				this.CustomColumnChanged(propName, propValue, sortString);
		}
	}

	public enum HostStatus
	{
	    Ready,
	    Pinging
	}

	public delegate void CustomColumnChangedEventHandler(string propName, string propValue, string sortString);

}
