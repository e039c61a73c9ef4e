using System;
using System.Collections;

namespace BelneDor
{
	/// <summary>
	/// Ordered list of ParInfo. The same NameID may be added more than once; lookups by ID find
	/// the first one.
	/// </summary>
	public class ParList
	{
		protected ArrayList m_parList;

		public ParList()
		{
			m_parList = new ArrayList();
		}

		public void AddParameter(ParInfo pInfo)
		{
			m_parList.Add(pInfo);
		}

		/// <summary>
		/// Returns the stored instance, or null when no parameter has that ID.
		/// </summary>
		public ParInfo GetItemByID(string nameID)
		{
			int nIndex = GetIndexByID(nameID);
			return (nIndex < 0) ? null : (ParInfo)m_parList[nIndex];
		}

		/// <summary>
		/// Returns -1 when no parameter has that ID.
		/// </summary>
		public int GetIndexByID(string nameID)
		{
			for (int i = 0; i < m_parList.Count; i++)
			{
				if (((ParInfo)m_parList[i]).NameID == nameID)
				{
					return i;
				}
			}
			return -1;
		}

		public ParInfo GetItemAtIndex(int nIndex)
		{
			return (ParInfo)m_parList[nIndex];
		}

		public ParInfo this[int nIndex]
		{
			get { return GetItemAtIndex(nIndex); }
		}

		public int Size
		{
			get { return m_parList.Count; }
		}

		public void Clear()
		{
			m_parList.Clear();
		}

		/// <summary>
		/// Caption of one bit of a (bit-)enumerated parameter, or null when the parameter or the
		/// bit is unknown.
		/// </summary>
		public string GetParamBitCaption(string nameID, long bitMask)
		{
			ParInfo pInfo = GetItemByID(nameID);
			if (pInfo == null || pInfo.EnumRange == null)
			{
				return null;
			}
			return pInfo.EnumRange.GetCaptionByValue(bitMask);
		}
	}
}
