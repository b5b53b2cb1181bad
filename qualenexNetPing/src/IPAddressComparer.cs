using System.Collections;
using System.Net;

namespace qualenex.Net
{
	/// <summary>
	/// Orders address text as addresses, byte by byte, so 10.0.0.9 comes before 10.0.0.10.
	/// </summary>
	public class IPAddressComparer : IComparer
	{
		public static readonly IPAddressComparer Default = new IPAddressComparer();

		public int Compare( object x, object y )
		{
			byte[] lhs = IPAddress.Parse( x.ToString() ).GetAddressBytes();
			byte[] rhs = IPAddress.Parse( y.ToString() ).GetAddressBytes();
			for ( int i = 0; i < lhs.Length && i < rhs.Length; i++ )
				if ( lhs[i] != rhs[i] )
					return lhs[i].CompareTo( rhs[i] );
			return lhs.Length.CompareTo( rhs.Length );
		}
	}
}
