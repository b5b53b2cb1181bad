/*
 * Orders ListView rows by one column for sorting. Column 0 compares the item text with
 * IPAddressComparer. Other columns compare each sub-item's SortString case-insensitively, and
 * descending order negates the result.
 */
using System.Collections;
using System.Windows.Forms;
using qualenex.Net;

namespace qualenex.NetPing
{
	public class HostComparer : IComparer
	{
		private int _column = 0;
		private SortOrder _sortOrder = SortOrder.Ascending;

		public HostComparer( int column, SortOrder sortOrder )
		{
			this._column = column;
			this._sortOrder = sortOrder;
		}

		public int Compare(object x, object y)
		{
			object lhs, rhs;
			if ( this._column == 0 ) 
			{
				lhs = ((ListViewItem)x).SubItems[this._column].Text;
				rhs = ((ListViewItem)y).SubItems[this._column].Text;
			}
			else
			{
				// Every row must be a ListViewItemEx whose sub-item at this column is a
				// ListViewSubItemEx, or the cast throws.
				lhs = ((ListViewItemEx.ListViewSubItemEx)((ListViewItemEx)x).SubItems[this._column]).SortString;
				rhs = ((ListViewItemEx.ListViewSubItemEx)((ListViewItemEx)y).SubItems[this._column]).SortString;
			}

			IComparer comparer;
			if ( this._column == 0 ) 
				comparer = qualenex.Net.IPAddressComparer.Default;
			else
				comparer = CaseInsensitiveComparer.Default;

			if (this._sortOrder != SortOrder.Descending) 
				return comparer.Compare(lhs, rhs);
			else
				return -comparer.Compare(lhs, rhs);
		}
	}
}
