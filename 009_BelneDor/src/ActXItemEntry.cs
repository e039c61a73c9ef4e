using System;
using System.Windows.Forms;

namespace BelneDor
{
	/// <summary>
	/// This class defines the basic properties for the Activex Item, which is used to do mapping
	/// between the Activex Control objects and the Parameters defined in the memory.
	/// There is an Array defined in the DevComboCtrlEventSync object in the virtual DLL holding
	/// the list of ActXItemEntries with each entry holding one Parameter's ID and the corresponding
	/// display items for that Parameter.(value, label, status, etc.)
	/// </summary>
	public class ActXItemEntry
	{
		//The NameID of the Parameter which is stored in the memory.
		protected String m_NameID;

		protected Control m_lResInd;

		protected Control m_lLabelResInd;
 
		protected Control m_lUnitsResInd;
			
		protected Control m_lStatusResInd;

		//The Display Mode.
		protected TDlgModeType m_dwDlgMode;

		public ActXItemEntry(String argNameID)
		{
			m_NameID = argNameID;
			m_lResInd = null;
			m_lLabelResInd = null;
			m_lUnitsResInd = null;
			m_lStatusResInd = null;
			m_dwDlgMode = TDlgModeType.IS_DLGMODE_NONE;
		}

		public ActXItemEntry(String argNameID, Control argValRId, Control argLblRId, Control argStatusRId, Control argUnitRId, TDlgModeType argDlgMode)
		{
			m_NameID	    = argNameID;		
			m_lResInd		= argValRId;		
			m_lLabelResInd	= argLblRId;		
			m_lUnitsResInd	= argUnitRId;
			m_lStatusResInd	= argStatusRId;
			m_dwDlgMode		= argDlgMode;
		}

		public String GetArrayNameID()
		{
			 // For example, "SENSOR1.100.LOW_CUT" gives "SENSOR1". A name without a dot gives "".
			 int nIndex = m_NameID.IndexOf(".");

			if(nIndex < 0)
			{
				return "";
			}

			return m_NameID.Substring(0,nIndex); 
		}

		public int GetArrayMemberIndex()
		{
			int nFirstIndex	 = -1;
			int nSecondIndex = -1;
			int nBegin		 = -1;
			int nEnd		 = -1;

			//For example  SENSOR1.100.LOW_CUT, find "SENSOR1" string
			nFirstIndex = m_NameID.IndexOf(".");
			if(nFirstIndex < 0)
			{
				return -1;
			}

			//Offset to complete index string start
			nBegin = nFirstIndex+1;

			nSecondIndex = m_NameID.IndexOf(".", nBegin);

			if(nSecondIndex <= nFirstIndex)
			{
				return -1;
			}

			nEnd  = nSecondIndex;

			// The text between the first two dots must be an integer, otherwise Convert.ToInt32
			// throws. For example, "SENSOR1.100.LOW_CUT" gives 100.
			return Convert.ToInt32(m_NameID.Substring(nBegin,nEnd-nBegin));

		}

		/// <summary>
		/// For Array member, it is called by objects using the common code in the Virtual class, particularly in the function 
		/// updateArrayWindow( ). For Varlists, this function is used by the StringTable object.
		/// </summary>
		/// <returns>Returns the string after last "." of m_NameID for Array. </returns>
		public String GetCollMemberID()
		{
			// The member ID is the text after the last dot, so "SENSOR1.100.LOW_CUT" gives
			// "LOW_CUT".
			int nLastIndex = m_NameID.LastIndexOf(".");

			if(nLastIndex < 0)
			{
				return "";
			}

			return m_NameID.Substring(nLastIndex+1);
		}

		////////////////////////////////
		// Accessor functions
		///////////////////////////////
		public String NameID
		{
			get { return m_NameID; } set { m_NameID = value; }
		}

		public Control ValResID
		{
			get { return m_lResInd; } set { m_lResInd = value; }
		}

		public Control UnitResID
		{
			get { return m_lUnitsResInd; } set { m_lUnitsResInd = value; }
		}

		public Control LabelResID
		{
			get { return m_lLabelResInd; } set { m_lLabelResInd = value; }
		}

		public Control StatusResID
		{
			get { return m_lStatusResInd; } set { m_lStatusResInd = value; }
		}
	}
}
