/*
 * Adds a WriteMenu string to a named list; it starts empty, and the setter trims non-null input
 * and stores null unchanged.
 */
using System;

namespace BelneDor
{
	/// <summary>
	/// Summary description for ObmeniaGroup.
	/// </summary>
	public class ObmeniaGroup : NamedArrayList
	{
		private String m_writeMenu;

		public ObmeniaGroup( )
		{
			m_writeMenu = "";
		}

		public string WriteMenu
		{
			get { return m_writeMenu; } set { if( value != null) { m_writeMenu = value.Trim();  } else { m_writeMenu = null; } }
		}
	}
}
