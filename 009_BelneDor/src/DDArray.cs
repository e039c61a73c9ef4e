using System.Collections;
using System.Resources;
using BelneDor;

namespace BelneDor
{
	/// <summary>
	/// Summary description for DDArray.
	/// </summary>
	public class DDArray : ParInfo
	{
        /// <summary>
        /// A hashtable contains elements indexed by ints. Each element is a ParInfo or it's descendent.
        /// </summary>
        public Hashtable m_htArrayItems;

		public DDArray()
		{
			// The item table starts empty; keys are ints and values are ParInfo items.
			m_htArrayItems = new Hashtable();
		}

	}		
}
