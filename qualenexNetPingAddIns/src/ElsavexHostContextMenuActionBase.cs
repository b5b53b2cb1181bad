/*
 * Gives host context-menu actions the same about box as the column base, opening ElsavexAboutForm
 * as a modal dialog.
 */
using System.Windows.Forms;

namespace qualenex.NetPing.AddIns {
		public abstract class ElsavexHostContextMenuActionBase : HostContextMenuActionBase {
				public override bool HasAboutForm {
						get { return true; }
				}

				public override void ShowAboutForm() {
						ElsavexAboutForm form = new ElsavexAboutForm();
						form.ShowDialog();
				}
		}
}
