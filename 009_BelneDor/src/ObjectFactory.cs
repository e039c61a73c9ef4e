using System;

namespace BelneDor
{
	/// <summary>
	/// Gives a zero of exactly the CLR type that ParInfo.ConvertToLocalType produces for a value
	/// type, so callers can unbox it directly.
	/// </summary>
	public class ObjectFactory
	{
		public static object GetTypeInstance(TValueType type)
		{
			switch (type)
			{
				case TValueType.VALTYPE_BYTE:			return (byte)0;
				case TValueType.VALTYPE_INT16:			return (short)0;
				case TValueType.VALTYPE_INT32:			return (int)0;
				case TValueType.VALTYPE_INT64:			return (long)0;
				case TValueType.VALTYPE_UINT16:			return (ushort)0;
				case TValueType.VALTYPE_UINT32:			return (uint)0;
				case TValueType.VALTYPE_SINGLE:			return (float)0;
				case TValueType.VALTYPE_DOUBLE:			return (double)0;
				case TValueType.VALTYPE_DATE:			return (uint)0;
				case TValueType.VALTYPE_DATEANDTIME:	return (ulong)0;
				case TValueType.VALTYPE_STRING:
				case TValueType.VALTYPE_PACKEDASCII:	return "";
				case TValueType.VALTYPE_BYTEARRAY:		return new byte[0];
				default:								return new object();
			}
		}
	}
}
