using System;

namespace BelneDor
{
	/// <summary>
	/// The values follow declaration order from 0, so inserting a member shifts every later value.
	/// </summary>
	public enum TValueType : byte 
	{ 
		VALTYPE_OBJECT = 0,
		VALTYPE_BYTE,
		VALTYPE_INT16,
		VALTYPE_INT32,
		VALTYPE_INT64,
		VALTYPE_UINT16,
		VALTYPE_UINT32,
		VALTYPE_SINGLE,
		VALTYPE_DOUBLE,
		VALTYPE_DATE,
		VALTYPE_STRING,
		VALTYPE_PACKEDASCII,
		VALTYPE_BYTEARRAY,
		VALTYPE_DATEANDTIME
	}; 

	public enum TVariableType : byte
	{
		VARIABLETYPE_DEFAULT = 0,
		VARIABLETYPE_ENUMERATION = 1,
		VARIABLETYPE_BITENUMERATION = 2
	};

	/// <summary>
	/// m_eUnit can be Constant or Reference.
	/// </summary>
	public enum TUnitType : uint
	{
		NONE = 0, // no unit
		CONSTANT = 1, // unit is specified as a string constant
		/// <summary>
		/// With PARREF the unit text is the value of the parameter that follows in the list.
		/// </summary>
		PARREF = 2 // the unit string is taken from the value of the parameter given by next item in the list
	}; // TUnitType


	[Flags]
	public enum TStatusType : int
	{ 
		PS_MODIFIABLE						= 1,
		PS_MODIFIED						= 2,
		PS_INVALID							= 4,
		PS_NOTEXIST						= 8,
		PS_READABLE							= 16,
		PS_WRITEABLE							= 32,
		/// <summary>
		/// PS_READWRITEABLE (48) is PS_READABLE (16) plus PS_WRITEABLE (32).
		/// </summary>
		PS_READWRITEABLE					= 48,
		PS_UPDOWNLOADABLE					= 64,
		PS_LOCKED							= 128,
		PS_TRANSIENT						= 256,
		PS_DIRECTMODE						= 512,
		PS_UNINITIALIZED					= 1024,
		PS_WRITEERROR						= 2048,
		/// <summary>
		/// 0x0d00 is 3328, which combines PS_WRITEERROR, PS_UNINITIALIZED and PS_TRANSIENT.
		/// </summary>
		PS_STATEMASK						= 0x0d00,
	} ;
}
