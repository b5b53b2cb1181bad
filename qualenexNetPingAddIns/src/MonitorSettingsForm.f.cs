/*
 * A fixed dialog with one spinner for whole seconds, plus OK and Cancel buttons that close it with
 * the matching DialogResult.
 */
using System.Windows.Forms;

namespace qualenex.NetPing.AddIns {
		/// <summary>
		/// Edits the monitor's ping interval, in seconds.
		/// </summary>
		public class MonitorSettingsForm : Form {
				private Label _intervalLabel;
				private NumericUpDown _interval;
				private Button _okButton;
				private Button _cancelButton;

				public MonitorSettingsForm() {
						InitializeComponent();
				}

				public int MonitorInterval {
						get { return (int) _interval.Value; }
						// Values outside 1 to 86400 throw ArgumentOutOfRangeException.
						set { _interval.Value = value; }
				}

				#region Designer generated code

				private void InitializeComponent() {
						this._intervalLabel = new Label();
						this._interval = new NumericUpDown();
						this._okButton = new Button();
						this._cancelButton = new Button();
						this.SuspendLayout();
						this._intervalLabel.Location = new System.Drawing.Point(12, 14);
						this._intervalLabel.Size = new System.Drawing.Size(150, 20);
						this._intervalLabel.Text = "Ping interval (seconds):";
						this._interval.Location = new System.Drawing.Point(168, 12);
						this._interval.Minimum = 1;
						this._interval.Maximum = 86400;
						this._okButton.DialogResult = DialogResult.OK;
						this._okButton.Location = new System.Drawing.Point(56, 48);
						this._okButton.Text = "OK";
						this._cancelButton.DialogResult = DialogResult.Cancel;
						this._cancelButton.Location = new System.Drawing.Point(137, 48);
						this._cancelButton.Text = "Cancel";
						this.AcceptButton = this._okButton;
						this.CancelButton = this._cancelButton;
						this.ClientSize = new System.Drawing.Size(294, 84);
						this.Controls.AddRange(new Control[] { this._intervalLabel, this._interval, this._okButton, this._cancelButton });
						this.FormBorderStyle = FormBorderStyle.FixedDialog;
						this.MaximizeBox = false;
						this.MinimizeBox = false;
						this.StartPosition = FormStartPosition.CenterParent;
						this.Text = "Monitor Settings";
						this.ResumeLayout(false);
				}

				#endregion
		}
}
