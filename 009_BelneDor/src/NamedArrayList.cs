/*
 * An ArrayList that also carries a name, empty at first; non-null names are trimmed and null is
 * stored as null.
 */
using System;
using System.Collections;

namespace BelneDor
{
	/// <summary>
	/// Summary description for NamedArrayList.
	/// </summary>
	public class NamedArrayList : ArrayList
	{
		private string m_name;

		public NamedArrayList()
		{
			m_name = String.Empty;
		}

		public String Name
		{
			get{ return m_name; } set{ if( value != null) { m_name = value.Trim();  } else { m_name = null; } }
		}
	}
}
