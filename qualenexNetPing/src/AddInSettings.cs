/*
 * Reads and writes named values for one add-in through the base settings store, under a key path
 * ending in the add-in name, always at machine scope.
 */
using qualenex.Win32;

namespace qualenex.NetPing
{
	public class AddInSettings : RegistrySettingsBase
	{
		public AddInSettings(string AddInName) : base("qualenex", "NetPing\\AddIns\\" + AddInName)
		{
		}

		public object GetValue(string name, object defaultValue)
		{
			return this.GetObject(Scope.LocalMachine, name, defaultValue);
		}

		public void SetValue(string name, object value)
		{
			base.SetValue(Scope.LocalMachine, name, value);
		}
	}
}
