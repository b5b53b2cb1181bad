/*
 * Finds add-in classes in the DLL files of a folder, then creates and initializes each one. It
 * stores the add-ins in the shared Settings instance. Every name goes to AllAddInNames, custom
 * columns are put in the preferred column order, and context-menu actions keep load order. A
 * missing folder leaves both lists empty.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using qualenex.NetPing.AddIns;

namespace qualenex.NetPing
{
	public class AddInUtil
	{
		/// <summary>
		/// Creates and initializes every public add-in class in the DLLs of the folder, and fills
		/// the add-in lists of Settings from them.
		/// </summary>
		public static void LoadAddIns( string folder )
		{
			ArrayList columns = new ArrayList();
			ArrayList actions = new ArrayList();

			if ( Directory.Exists( folder ) )
				foreach ( string file in Directory.GetFiles( folder, "*.dll" ) )
					foreach ( Type type in Assembly.LoadFrom( file ).GetExportedTypes() )
						if ( typeof( IAddIn ).IsAssignableFrom( type ) && !type.IsAbstract )
						{
							// This needs a public parameterless constructor, and any exception
							// from loading, creating or initializing propagates out of LoadAddIns.
							IAddIn addIn = (IAddIn) Activator.CreateInstance( type );
							addIn.Initialize( new AddInSettings( addIn.Name ) );
							Settings.Instance.AllAddInNames.Add( addIn.Name );
							if ( addIn is ICustomColumn )
								columns.Add( addIn );
							if ( addIn is IHostContextMenuAction )
								actions.Add( addIn );
						}

			Settings.Instance.CustomColumns = GetCustomColumnsByPreference( columns );
			Settings.Instance.HostContextMenuActions = (IHostContextMenuAction[]) actions.ToArray( typeof( IHostContextMenuAction ) );
		}

		public static ICustomColumn[] GetCustomColumnsByPreference( ICollection cols )
		{
			ArrayList ordered = new ArrayList();
			ArrayList colOrder = new ArrayList( Settings.Instance.ColumnOrder );
			ArrayList unordered = new ArrayList( cols );
			
			foreach ( string s in colOrder )
				foreach ( ICustomColumn c in unordered )
					if ( c.Name == s )
					{
						ordered.Add( c );
						// Breaking right after Remove is required, because continuing an ArrayList
						// enumeration after the list changes throws.
						unordered.Remove( c );
						break;
					}

			// For example, ColumnOrder {B, A} with columns A, B, C gives B, A, C, and columns not
			// named in ColumnOrder follow in their original order.
			foreach ( ICustomColumn c in unordered )
				ordered.Add( c );

			return (ICustomColumn[]) ordered.ToArray( typeof( ICustomColumn ) );
		}
	}
}
