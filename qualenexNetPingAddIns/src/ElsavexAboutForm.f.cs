using System.ComponentModel;
using System.Windows.Forms;

namespace qualenex.NetPing.AddIns {
		/// <summary>
		/// About box shared by all these add-ins. The author name and URL are set in the
		/// constructor.
		/// </summary>
		public class ElsavexAboutForm : AboutFormBase {
				private IContainer components = null;

				public ElsavexAboutForm() {
						InitializeComponent();
						this.AuthorName = "Alex Morgan";
						this.Url = "http://www.addin-author.example";
				}

				/// <summary> 
				/// Clean up any resources being used.
				/// </summary>
				protected override void Dispose(bool disposing) {
						// Components are released only on explicit disposal, not from the
						// finalizer.
						if (disposing && (components != null)) {
								components.Dispose();
						}
						base.Dispose(disposing);
				}

				#region Designer generated code

				/// <summary>
				/// Required method for Designer support - do not modify
				/// the contents of this method with the code editor.
				/// </summary>
				private void InitializeComponent() {
						this.components = new System.ComponentModel.Container();
				}


				#endregion
		}
}
