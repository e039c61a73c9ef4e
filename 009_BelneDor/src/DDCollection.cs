/*
 * A ParInfo that also holds a hashtable of collection items.
 */
using System.Collections;

namespace BelneDor
{
	public class DDCollection : ParInfo
	{
		public Hashtable m_htCollectionItems;
		public DDCollection()
		{
			m_htCollectionItems = new Hashtable();
		}
	}
}
