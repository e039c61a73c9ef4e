using System;
using System.Resources;

namespace BelneDor
{
	/// <summary>
	/// Someone may want to inherit this class and add their own function.
	/// </summary>
	public class Util
	{
		public Util()
		{
		}
		
		public const String STRSDKResourceName = "SDKResource";

		public enum EnumBlockOffset
		{
			BLK_RESOURCE = 1000,
			BLK_TRANSDUSER = 2000,
			BLK_AO = 5000,
			BLK_DI = 6000,
			BLK_PID = 8000,
			BLK_OS = 14000
		}

		//This is the unique ID (dwEnumID) each enumerated attribute (enum or bit enum).
		const String EnumPrefix = "ENUM_";

		//This is to append the tool tip string key with the NameID embeded in it to have uniqueness.
		const String TlTipPrefix = "TLTIP_";

		/// <summary>
		/// Builds the tool tip string key of a parameter.
		/// </summary>
		public static  String GetToolTipStrID(String parNameID)
		{
			return TlTipPrefix + parNameID;
		}

		
		/// <summary>
		/// Builds the caption string key of an enumeration entry.
		/// </summary>
		public static  String GetEnumCaptionStrID(String parNameID, long enumID)
		{
			// For example, NameID "GAIN" and enumID 3 give "ENUM_GAIN_3".
			return EnumPrefix + parNameID + "_" + enumID.ToString();
		}

		/// <summary>
		/// Builds the tool tip string key of an enumeration entry.
		/// </summary>
		public static  String GetEnumToolTipStrID(String parNameID, long enumID)
		{
			// For example, NameID "GAIN" and enumID 3 give "ENUM_TLTIP_GAIN_3".
			return EnumPrefix + TlTipPrefix + parNameID + "_" + enumID.ToString();
		}


		//------------------------------------------------------------------------
		// Function to get Parameter Name Mnemonics from the fullNameID
		//------------------------------------------------------------------------
		public static  string GetParameterMnemonic(string strFullNameID)
		{
			String strMnemonic = "";
			int nIndex = -1;

			nIndex = strFullNameID.IndexOf(".");
			// The mnemonic starts three characters after the first dot. For example, "AB.12MODE"
			// gives "MODE". If there is no dot, or nothing follows that point, the result is "".
			if((nIndex >= 0) && (nIndex+3 < strFullNameID.Length))
			{
				strMnemonic = strFullNameID.Substring(nIndex+3);
			}

			return strMnemonic;
		}


		//------------------------------------------------------------------------
		// Function to determine the blk name from the param full name ID
		//------------------------------------------------------------------------
		public static string GetParameterBlkName(string strFullNameID)
		{
			String strBlkName = "";
			int nFirstIndex = -1;
			int nSecondIndex = -1;;

			// The block name is everything before the second dot. For example, "A.B.C" gives
			// "A.B". With fewer than two dots the result is "".
			nFirstIndex = strFullNameID.IndexOf(".");

			nSecondIndex = strFullNameID.IndexOf(".",nFirstIndex+1);
			if( nSecondIndex > nFirstIndex )
			{
				strBlkName = strFullNameID.Substring(0,nSecondIndex);
			}

			return strBlkName;
		}
	}
}
