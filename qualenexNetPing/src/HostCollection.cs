/*
 * A list of Host objects with a typed indexer and Add, backed by CollectionBase's inner list.
 */
using System.Collections;

namespace qualenex.NetPing
{
	public class HostCollection : CollectionBase
	{
		public Host this[int index] 
		{
			get { return (Host)InnerList[index];}
			set { InnerList[index] = value ;}
		}

		public void Add(Host value)
		{
			InnerList.Add(value);
		}
	}
}
