using System.Collections;
using qualenex.NetPing.AddIns;

namespace qualenex.NetPing
{
	public class AddInUtil
	{
		/// <summary>
		/// Columns named in the saved order come first, in that order; any column not named there
		/// follows in its given order, and names matching no column are skipped.
		/// </summary>
		public static ICustomColumn[] GetCustomColumnsByPreference( ICollection cols )
		{
			ArrayList ordered = new ArrayList();
			ArrayList colOrder = new ArrayList( Settings.Instance.ColumnOrder );
			ArrayList unplugged = new ArrayList( cols );
			
			foreach ( string s in colOrder )
				foreach ( ICustomColumn c in unplugged )
					if ( c.Name == s )
					{
						ordered.Add( c );
						// Removing then breaking at once keeps the inner enumeration valid and
						// stops one column being placed twice.
						unplugged.Remove( c );
						break;
					}

			foreach ( ICustomColumn c in unplugged )
				ordered.Add( c );

			return (ICustomColumn[]) ordered.ToArray( typeof( ICustomColumn ) );
		}
	}
}
