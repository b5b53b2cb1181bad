/*
 * Holds the program's preferences as typed properties, each reading or writing one named value
 * through the base class helpers in the LocalMachine scope, with a fallback default when nothing
 * is stored. A shared Instance exists beside a public constructor, and both pass the same two
 * names to the base class. Add-in columns, context menu actions and add-in names sit in plain
 * fields instead of going through those helpers.
 */
#region Using Directives

using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

using qualenex.Win32;
using qualenex.NetPing.AddIns;

#endregion

namespace qualenex.NetPing
{
	public class Settings : RegistrySettingsBase
	{
		/// <summary>
		/// Created when the type initializes; the public constructor still lets other code build
		/// separate instances.
		/// </summary>
		public static readonly Settings Instance = new Settings();

		public Settings() : base("qualenex", "NetPing")
		{
		}

		#region Settings Properties

		internal bool SaveAddresses
		{
			get
			{
				return GetBool( Scope.LocalMachine, "SaveAddresses", true);
			}

			set
			{
				SetValue( Scope.LocalMachine, "SaveAddresses", value);
			}
		}

		internal string StartAddress
		{
			get
			{
				return GetString( Scope.LocalMachine, "StartAddress", "");
			}

			set
			{
				SetValue( Scope.LocalMachine, "StartAddress", value);
			}
		}

		internal string EndAddress
		{
			get
			{
				return GetString( Scope.LocalMachine, "EndAddress", "");
			}

			set
			{
				SetValue( Scope.LocalMachine, "EndAddress", value);
			}
		}

		internal bool ShowUnreachableHosts
		{
			get
			{
				return GetBool( Scope.LocalMachine, "ShowUnreachableHosts", true);
			}

			set
			{
				SetValue( Scope.LocalMachine, "ShowUnreachableHosts", value);
			}
		}

		internal bool BeepWhenDonePinging
		{
			get
			{
				return GetBool( Scope.LocalMachine, "BeepWhenDonePinging", false);
			}

			set
			{
				SetValue( Scope.LocalMachine, "BeepWhenDonePinging", value);
			}
		}

		internal int MonitorInterval
		{
			get
			{
				// Falls back to 10 when no value is stored.
				return GetInt32( Scope.LocalMachine, "MonitorInterval", 10);
			}

			set
			{
				SetValue( Scope.LocalMachine, "MonitorInterval", value);
			}
		}

		internal string[] ColumnWidths
		{
			get
			{
				return GetStringArray( Scope.LocalMachine, "ColumnWidths");
			}

			set
			{
				SetValue( Scope.LocalMachine, "ColumnWidths", value);
			}
		}

		internal string[] ColumnOrder
		{
			get
			{
				// When nothing is stored, the three column titles give the default order.
				return GetStringArray( Scope.LocalMachine, "ColumnOrder",
					new string[] { "Host Name", "Response Time", "Notes"});
			}

			set
			{
				SetValue( Scope.LocalMachine, "ColumnOrder", value);
			}
		}

		internal Size FormSize
		{
			get
			{
				// A size of 456 by 293 is used until a size has been saved.
				return GetSize( Scope.LocalMachine, "FormSize", new Size( 456, 293));
			}

			set
			{
				SetValue( Scope.LocalMachine, "FormSize", value);
			}
		}

		#endregion

		/// <summary>
		/// Stays null until assigned, unlike AllAddInNames, which starts as an empty collection.
		/// </summary>
		internal ICustomColumn[] CustomColumns;
		internal IHostContextMenuAction[] HostContextMenuActions;
		internal StringCollection AllAddInNames = new StringCollection();
	}
}
