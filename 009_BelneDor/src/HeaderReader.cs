/*
 * Defines a fixed set of readable header parameters and starts reading them through the SDK.
 * InitParamList builds six ParInfo entries and adds them through AddParameter. Two of them are
 * enumerations with captions for their allowed values. StartReading stores the manager and calls
 * InitParamSet with read access.
 */
namespace BelneDor
{
	using SDKTYPELIBLib;
	/// <summary>
	/// Summary description for HeaderReader.
	/// </summary>
	public class HeaderReader: SdkActXParList
	{
		public HeaderReader() : base()
		{
		}

		~HeaderReader()
		{
			Dispose();
		}

		public void InitParamList()
		{
			ParInfo pInfo;
			EnumRange lrange;
			// Every entry starts readable and uninitialized, marking that no value has been read
			// yet.
			TStatusType preDefineStatus = TStatusType.PS_READABLE | TStatusType.PS_UNINITIALIZED;

			pInfo = new ParInfo("phys_device_id", preDefineStatus, "", TValueType.VALTYPE_STRING, "Product designation", 16);
			AddParameter(pInfo);
			
			pInfo = new ParInfo("phys_tag_desc", preDefineStatus, "", TValueType.VALTYPE_STRING, "TAG", 32);
			AddParameter(pInfo);
			
			// AddValueCapPair rejects negative values and ignores a value already present, so each
			// caption below is kept once.
			pInfo = new ParInfo("phys_write_locking", preDefineStatus, TVariableType.VARIABLETYPE_ENUMERATION, TValueType.VALTYPE_UINT16);
			pInfo.Label = "Write Locking";
			lrange = new EnumRange();
			lrange.AddValueCapPair(0,		"On");
			// 9*16*16+9*16+9 equals 0x999, that is 2457.
			lrange.AddValueCapPair(9*16*16+9*16+9,	"Off");
			pInfo.EnumRange = lrange;
			AddParameter(pInfo);
			
			pInfo = new ParInfo("phys_device_ser_num", preDefineStatus, "", TValueType.VALTYPE_STRING, "Device Serial Num", 16);
			AddParameter(pInfo);

			pInfo = new ParInfo("__DDC__BusAddress", preDefineStatus, "", TValueType.VALTYPE_BYTE, "Communication address", 1);
			AddParameter(pInfo);
			
			pInfo = new ParInfo("phys_blk_profile_rev", preDefineStatus, TVariableType.VARIABLETYPE_ENUMERATION, TValueType.VALTYPE_UINT16);
			pInfo.Label = "Profile Revision";
			lrange = new EnumRange();
			// Only 602 to 611, 0x300 (768) and 0x301 (769) have captions; any other value gets a
			// null caption from this range.
			lrange.AddValueCapPair(602,	"2.90");
			lrange.AddValueCapPair(603,	"2.91");
			lrange.AddValueCapPair(604,	"2.92");
			lrange.AddValueCapPair(605,	"2.93");
			lrange.AddValueCapPair(606,	"2.94");
			lrange.AddValueCapPair(607,	"2.95");
			lrange.AddValueCapPair(608,	"2.96");
			lrange.AddValueCapPair(609,	"2.97");	
			lrange.AddValueCapPair(610,	"2.98");
			lrange.AddValueCapPair(611,	"2.99");
			lrange.AddValueCapPair(0x300,	"3.0");
			lrange.AddValueCapPair(0x301,	"3.01");
			pInfo.EnumRange = lrange;
			AddParameter(pInfo);
		}

		public void StartReading(ISDKManager sdkManager)
		{
			SDKManager = sdkManager;
			InitParamSet(enumSDKAccessType.SDK_ACCESSTYPE_READ);
		}
	}

}
