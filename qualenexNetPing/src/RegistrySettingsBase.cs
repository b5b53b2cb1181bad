using System.ComponentModel;
using System.Drawing;
using Microsoft.Win32;

namespace qualenex.Win32
{
	/// <summary>
	/// Reads and writes named values under Software\company\product of the scope's registry hive.
	/// A value that is not stored gives the default.
	/// </summary>
	public abstract class RegistrySettingsBase
	{
		public enum Scope
		{
			CurrentUser,
			LocalMachine
		}

		private string _keyPath;

		protected RegistrySettingsBase(string company, string product)
		{
			this._keyPath = "Software\\" + company + "\\" + product;
		}

		private static RegistryKey GetHive(Scope scope)
		{
			return scope == Scope.LocalMachine ? Registry.LocalMachine : Registry.CurrentUser;
		}

		protected object GetObject(Scope scope, string name, object defaultValue)
		{
			using (RegistryKey key = GetHive(scope).OpenSubKey(this._keyPath))
			{
				return key == null ? defaultValue : key.GetValue(name, defaultValue);
			}
		}

		protected bool GetBool(Scope scope, string name, bool defaultValue)
		{
			return bool.Parse(GetObject(scope, name, defaultValue).ToString());
		}

		protected string GetString(Scope scope, string name, string defaultValue)
		{
			return (string)GetObject(scope, name, defaultValue);
		}

		protected int GetInt32(Scope scope, string name, int defaultValue)
		{
			return int.Parse(GetObject(scope, name, defaultValue).ToString());
		}

		protected string[] GetStringArray(Scope scope, string name)
		{
			return GetStringArray(scope, name, null);
		}

		protected string[] GetStringArray(Scope scope, string name, string[] defaultValue)
		{
			return (string[])GetObject(scope, name, defaultValue);
		}

		/// <summary>
		/// A size is stored as its invariant text, "width, height".
		/// </summary>
		protected Size GetSize(Scope scope, string name, Size defaultValue)
		{
			string text = GetString(scope, name, null);
			return text == null ? defaultValue : (Size)new SizeConverter().ConvertFromInvariantString(text);
		}

		/// <summary>
		/// Strings, string arrays and integers keep their registry types; any other value is stored
		/// as its invariant text.
		/// </summary>
		protected void SetValue(Scope scope, string name, object value)
		{
			using (RegistryKey key = GetHive(scope).CreateSubKey(this._keyPath))
			{
				if (value is string || value is string[] || value is int)
					key.SetValue(name, value);
				else
					key.SetValue(name, TypeDescriptor.GetConverter(value).ConvertToInvariantString(value));
			}
		}
	}
}
