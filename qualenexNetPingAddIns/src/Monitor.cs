/*
 * Context-menu toggle that watches chosen hosts and asks the user when one changes availability.
 * Execute adds a host to the synchronized _hosts list or removes it, and that list also drives
 * IsChecked and the host's notes. Initialize must run first: it hooks up and starts a Windows
 * Forms timer. Each tick pings every listed host asynchronously through Pinger.Ping, and
 * PingCallback matches each reply back to a host by IP address.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;

namespace qualenex.NetPing.AddIns {
		public class Monitor : ElsavexHostContextMenuActionBase {
				private ArrayList _hosts = ArrayList.Synchronized(new ArrayList());
				private PingAsyncDelegate _pingDel = new PingAsyncDelegate(Pinger.Ping);

				public override void Initialize(AddInSettings settings) {
						base.Initialize(settings);
						_timer.Tick += new EventHandler(Timer_Tick);
						_timer.Interval = this.MonitorInterval * 1000;
						_timer.Start();
				}


				private int MonitorInterval {
						// The interval is stored in seconds with a default of 15; the setting
						// comes back as an object, so it goes through ToString and int.Parse.
						get { return int.Parse(Settings.GetValue("MonitorInterval", 15).ToString()); }
						// Saving a new interval also retunes the running timer, so 30 becomes
						// 30000 ms.
						set { Settings.SetValue("MonitorInterval", value); _timer.Interval = value * 1000; }
				}


				public override string Name {
						get { return "Monitor"; }
				}

				public override void Execute(qualenex.NetPing.Host host) {
						if (_hosts.Contains(host)) {
								StopMonitoring(host);
								return;
						}

						StartMonitoring(host);
				}


				public override bool HasSettingsForm {
						get { return true; }
				}


				public override void ShowSettingsForm() {
						MonitorSettingsForm form = new MonitorSettingsForm();
						form.MonitorInterval = this.MonitorInterval;
						if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
								this.MonitorInterval = form.MonitorInterval;
						}
				}


				public override bool AllowMultiple {
						get { return true; }
				}


				public void StartMonitoring(Host host) {
						_hosts.Add(host);
						host.Notes = "Monitoring";
				}

				public void StopMonitoring(Host host) {
						_hosts.Remove(host);
						host.Notes = "";
				}


				private void PingCallback(IAsyncResult ar) {
						PingAsyncDelegate del = (PingAsyncDelegate) ((System.Runtime.Remoting.Messaging.AsyncResult) ar).AsyncDelegate;
						PingInfo info = del.EndInvoke(ar);

						// Taking the host out of the list first stops later ticks from pinging it
						// while the question below is open. A host the user stopped in the
						// meantime is not found here and stays stopped.
						Host host = GetHostByAddress(info.Address);
						if (host != null) StopMonitoring(host);

						bool continueMonitoring = true;

						if (host != null) {
								// The user is asked only when the state differs from the last
								// known one; answering No leaves the host out of the list, but its
								// new state is still recorded.
								if (host.Available != info.Success) {
										if (System.Windows.Forms.MessageBox.Show(
												string.Format("The host '{0}' is now {1}available.  Would you like to continue monitoring?", host.DisplayName, (info.Success ? "" : "un")),
												"Status changed",
												System.Windows.Forms.MessageBoxButtons.YesNo,
												System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No) {
												continueMonitoring = false;
										}

										host.Available = info.Success;
								}

								if (continueMonitoring) StartMonitoring(host);
						}
				}


				public override bool IsChecked(qualenex.NetPing.Host host) {
						return _hosts.Contains(host);
				}


				public override void Clear() {
						_hosts.Clear();
				}


				private Host GetHostByAddress(string address) {
						foreach (Host host in _hosts.ToArray()) {
								if (host.IPAddress.ToString() == address) {
										return host;
								}
						}

						return null;
				}

				private System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();

				private void Timer_Tick(object sender, EventArgs e) {
						// A copy, because PingCallback changes the list on another thread.
						foreach (Host host in _hosts.ToArray()) {
								_pingDel.BeginInvoke(host.IPAddress.ToString(), new AsyncCallback(PingCallback), null);
								_timer.Start();
						}
				}
		}
}
