// Stand-in for the SDK engine's COM type library (SDKTYPELIBLib). The real library comes with the
// host frame application, which is not part of this project. Only the interfaces, members and enum
// values that the project's code uses are declared here; several names that different callers use
// for one SDK value share that value.
using System;

namespace SDKTYPELIBLib
{
	public enum enumSDKAccessType
	{
		SDK_ACCESSTYPE_READ = 0,
		enumSDKAccessRead = 0,
		SDKACCESS_READONLY = 0,
		SDKACCESS_DIRECT = 1,
		satNAME = 2,
		satID = 3
	}

	public enum enumSDKAsyncStatus
	{
		SDK_START_ASYNC = 0,
		enumSDKAsyncStatus_Done = 1,
		enumSDKAsyncStatus_Err = 2,
		enumSDKAsyncStatus_Cancel = 3,
		enumSDKAsyncStatus_Dev = 5,
		enumSDKAsyncStatus_Cmd = 6
	}

	/// <summary>
	/// DISCONNECTED is 0, the default of a field that the host has not set.
	/// </summary>
	public enum enumSDKConnectionState
	{
		SDKCONN_DISCONNECTED = 0,
		csDISCONNECTED = 0,
		SDKCONN_DISCONNECTING = 1,
		SDKCONN_CONNECTED = 2
	}

	public enum enumSDKQueryDisconnectResult
	{
		SDK_QUERY_DISCONNECT_ALLOW_NOW = 0,
		enumQueryDisconPermit = 0,
		sqrDENY = 1,
		SDKMODULE_NO_DISCONNECT = 1,
		SDK_QDR_WAIT = 2
	}

	public enum enumSDKPBProtocolType
	{
		PB_PROTOCOL_DEFAULT = 0,
		PBT_UNIVERSAL = 0,
		SDKPB_PRMPUBLICCMD = 1,
		SDKPB_PRMPRIVATECMD = 2,
		BDLE_DPB = 3,
		BDLE_XNS = 4,
		PB_Q_TYPE = 5,
		PB_R_TYPE = 6,
		enumSDKPBProtocolType_LCD = 7
	}

	/// <summary>
	/// The observe-item codes that the parameter list passes to its listeners: value 1, validity 5.
	/// DrawGraph shows values in its opLabel branch (code 1, as SdkActXParList and ReadParameter
	/// send them) and status icons in its opCurrVal branch (code 5).
	/// </summary>
	public enum enumSDKStdAttributeObserver
	{
		soaVALUE = 1,
		enumSDKStdAttrParamValue = 1,
		opCurrVal = 5,
		opLabel = 1,
		soaSTATUS = 20
	}

	public enum enumSDKMessageBoxTypes { smbtWARNING = 1 }
	public enum enumSDKMessageBoxButtonGroup { smbtOK = 0 }
	public enum enumSDKMessageBoxButton { smbbOk = 1 }

	public interface ISDKDDObjectID
	{
		int ID { get; }
	}

	public interface ISDKObserverCallback
	{
		void Update(int hObserver, object varNewValue);
	}

	public interface ISDKObserver
	{
		int Attach(int hObserver, ISDKObserverCallback callback);
		void Enable(int hObserver);
		void Disable(int hObserver);
		void Detach(int hObserver);
	}

	public interface ISDKObjectObserver
	{
		ISDKObserver GetStdAttributeObserver(enumSDKStdAttributeObserver attribute);
	}

	public interface ISDKDDInformation
	{
		string DataPath { get; }
	}

	public interface ISDKAsyncStatus
	{
		enumSDKAsyncStatus Status { get; set; }
		string ErrorInformation { get; set; }
		object OwnerData { get; set; }
		object Result { get; set; }
		object WorkerData { get; set; }
	}

	public interface ISDKPBProtocol
	{
		enumSDKPBProtocolType CommunicationType { get; set; }
		int Slot { get; set; }
		int Index { get; set; }
		object ErrorCode { get; set; }
		object RequestData { get; set; }
		object ReplyData { get; set; }
	}

	public interface ISDKCommClient
	{
		void OnExclusivePing(bool bAlive);
	}

	public interface ISDKCommServer
	{
		void Attach(ISDKCommClient client);
		void Detach();
		void RequestExclusive(ISDKAsyncStatus status);
		void ReleaseExclusive();
		void AsynchronousTransaction(ISDKAsyncStatus status, ISDKPBProtocol protocol);
	}

	public interface ISDKManager
	{
		ISDKDDObjectID GetObjectID(enumSDKAccessType access, string name);
		ISDKObjectObserver GetObjectObserver(ISDKDDObjectID objectID);
		ISDKCommServer CreateCommunicationObject();
		void DestroyModule(string moduleID);
		ISDKDDInformation DDInformation { get; }
		/// <summary>Writes a parameter's value at the host (used by BelneDor.SdkActXParList).</summary>
		bool WriteValue(ISDKDDObjectID objectID, string writeMenu, object value);
	}

	public interface ISDKUserInteraction
	{
		bool PrivateDialogEnabled();
		void MessageBox(string moduleID, string text, enumSDKMessageBoxTypes type, enumSDKMessageBoxButtonGroup buttons, enumSDKMessageBoxButton defaultButton);
	}

	public interface ISDKModule
	{
		void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager);
		void Disconnect();
		object GetModuleKey();
		object GetPersistentData();
		void LockGUI();
		void UnlockGUI();
		void OnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus);
		bool OnFdtPrint(ref string xmlDocument);
		bool OnIdle(int lCount);
		void OnLanguageIDChange(string bstrNewLanguageID);
		enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID);
		enumSDKQueryDisconnectResult QueryDisconnect();
		void SetPersistentData(object varData);
		bool OnPrint(ref object PrintData, int lType);
	}
}
