/*
 * Gives each custom column in this set of add-ins an about box, which opens ElsavexAboutForm as a
 * modal dialog.
 */
namespace qualenex.NetPing.AddIns {
		public abstract class ElsavexCustomColumnBase : CustomColumnBase {
				public override bool HasAboutForm {
						get { return true; }
				}

				public override void ShowAboutForm() {
						ElsavexAboutForm form = new ElsavexAboutForm();
						form.ShowDialog();
				}
		}
}
