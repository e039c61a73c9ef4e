/*
 * Declares the parameter display states, the dialog modes and an interface for showing a parameter
 * by name ID, with a new value or with its parameter info.
 */
using System.Windows.Forms;

namespace BelneDor
{
	/// <summary>
	/// Summary description for IActXDisplayParameter.
	/// </summary>
	public enum TParamStateType
	{
		STTYPE_Undefined		= 0,
		STTYPE_Error			= 1,
		STTYPE_ToBeWritten	= 2,
		STTYPE_Default		= 3,
		STTYPE_ValidOffline	= 4,
		STTYPE_DynStart		= 5,
		STTYPE_Valid1			= 6,
		STTYPE_Valid2			= 7,
		STTYPE_COMError		= 8,
		STTYPE_COMWarning		= 9,
		STTYPE_Blank			= 10,
		STTYPE_Grey			= 11,
		STTYPE_Yellow			= 13,
		STTYPE_Red			= 14,
		STTYPE_Last			= 15,
		/// <summary>
		/// Green is 12, listed last but numbered between Grey and Yellow.
		/// </summary>
		STTYPE_Green			= 12
	}

	public enum TDlgModeType : uint
	{
		IS_DLGMODE_NONE	= 0,
		IS_DLGMODE_EDIT	= 1,
		IS_DLGMODE_LIST	= 2,
		IS_DLGMODE_COMBO	= 3
	};

	public interface IActXDisplayParameter
	{
		void DisplayParameterByID(string nameID, object varNewValue);
		void UpdateParamDisplay(string nameID, object pInfo, int observeItem);
	}
}
