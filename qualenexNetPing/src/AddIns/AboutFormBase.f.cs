/*
 * A fixed dialog showing two text lines and an OK button that closes it with DialogResult.OK;
 * AuthorName and Url simply read and write the two labels' text.
 */
using System.Windows.Forms;

namespace qualenex.NetPing.AddIns
{
	/// <summary>
	/// About box for add-ins: shows the author's name and URL.
	/// </summary>
	public class AboutFormBase : Form
	{
		private Label _authorLabel;
		private Label _urlLink;
		private Button _okButton;

		public AboutFormBase()
		{
			InitializeComponent();
		}

		public string AuthorName
		{
			get { return this._authorLabel.Text; }
			set { this._authorLabel.Text = value; }
		}

		public string Url
		{
			get { return this._urlLink.Text; }
			set { this._urlLink.Text = value; }
		}

		#region Designer generated code

		private void InitializeComponent()
		{
			this._authorLabel = new Label();
			this._urlLink = new Label();
			this._okButton = new Button();
			this.SuspendLayout();
			this._authorLabel.Location = new System.Drawing.Point(12, 12);
			this._authorLabel.Size = new System.Drawing.Size(260, 20);
			this._urlLink.Location = new System.Drawing.Point(12, 36);
			this._urlLink.Size = new System.Drawing.Size(260, 20);
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Location = new System.Drawing.Point(197, 64);
			this._okButton.Text = "OK";
			this.AcceptButton = this._okButton;
			this.ClientSize = new System.Drawing.Size(284, 98);
			this.Controls.AddRange(new Control[] { this._authorLabel, this._urlLink, this._okButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
