/*
 * Exchanges raw byte packets with a device through the SDK communication server and converts
 * between those bytes and ParInfo values. Initialize or setCommServer creates the communication
 * object and registers this instance as its client, and the AsyncStatus comes in through the
 * constructor. DPBPrmCmd packs the request parameters into a buffer and starts an asynchronous
 * transaction. Once the reply has arrived, PostReadAction unpacks the reply bytes into the reply
 * parameters that DPBPrmCmd stored. The same AsyncStatus serves both the transaction and the
 * exclusive-access requests.
 */
using System;
using System.Collections;
using SDKTYPELIBLib;

namespace BelneDor
{
	public class ExclvPBCmm : ISDKModule, ISDKCommClient
	{
		private ISDKManager		m_SDKManager;
		/// <summary>
		/// Set only by Initialize or setCommServer; DPBPrmCmd, the exclusive-access calls and the
		/// release methods all work through this object.
		/// </summary>
		private ISDKCommServer	m_SDKCommServer;
		private ISDKPBProtocol	m_SDKPBProtocol;

		/// <summary>
		/// When true, CopyToParInfo reads integers least significant byte first and accepts only 1
		/// to 4 byte integral types; CopyToByteArray does not look at it.
		/// </summary>
		private bool			m_bReverseByteOrder;

		/// <summary>
		/// Without it DPBPrmCmd returns -1 and sends nothing; it is reset before each transaction
		/// and also passed to RequestExclusive.
		/// </summary>
		public AsyncStatus		m_SDKAsyncStatus;

		protected ArrayList m_requestPacket;
		/// <summary>
		/// DPBPrmCmd stores the caller's own list here, so PostReadAction writes decoded values
		/// into the caller's ParInfo objects.
		/// </summary>
		protected ArrayList m_replyPacket;
		protected PBCommand m_Cmd;

		public ExclvPBCmm()
		{
			m_SDKAsyncStatus = null;
			m_requestPacket = null;
			m_replyPacket = null;
			m_bReverseByteOrder = false;
		}

		/// <summary>
		/// Only m_SDKAsyncStatus is set; the other fields keep their defaults of null and false.
		/// </summary>
		public ExclvPBCmm(AsyncStatus arg_SDKAsyncStatus)
		{
			m_SDKAsyncStatus = arg_SDKAsyncStatus;
		}

		~ExclvPBCmm()
		{
			// Runs Dispose when the object is collected, which also empties the reply list that
			// the caller passed to DPBPrmCmd.
			this.Dispose();
			System.GC.SuppressFinalize(this);
		}

		public void Dispose()
		{
			// This is the same list object that was passed to DPBPrmCmd, so clearing it empties
			// the caller's list as well.
			if(m_replyPacket != null)
			{
				m_replyPacket.Clear();
				m_replyPacket = null;
			}

			if(m_requestPacket != null)
			{
				m_requestPacket.Clear();
				m_requestPacket = null;
			}
			
			if(m_SDKPBProtocol != null)
			{
				m_SDKPBProtocol = null;
			}

			if(m_SDKAsyncStatus != null)
			{
				m_SDKAsyncStatus = null;
			}

		}

		#region public variable

		public bool ReverseByteOrder
		{
			get{
				return m_bReverseByteOrder;
			}
			set{
				m_bReverseByteOrder = value;
			}
		}
		#endregion public variable

		public void  PostReadAction()
		{
			int totalLength			= 0;
			int byteCounter		= 0;
			
			// Nothing is decoded until DPBPrmCmd has stored a reply list.
			if(m_replyPacket == null) return;

			foreach(ParInfo prm in m_replyPacket)
			{
				// A byte length of zero or less stops the read before anything is copied; the sum
				// fixes how many reply bytes are taken, e.g. lengths 16, 32 and 2 take 50 bytes.
				if(prm.ByteLength > 0)
				{
					totalLength += prm.ByteLength;
				}
				else
				{
					throw new ArgumentException("Negative parameter byte length :"+prm.NameID); 
				}
			}

			byte[] array = new byte[totalLength];
			
			// Array.Copy throws if ReplyData holds fewer than totalLength bytes; parameters are
			// decoded in list order, each at the running offset.
			if(m_SDKPBProtocol.ReplyData != null)
			{
                Array.Copy((Array)m_SDKPBProtocol.ReplyData,0, array,0, totalLength);
			
				foreach (ParInfo prm in m_replyPacket) 
				{ 

					CopyToParInfo(array, prm, byteCounter);
					// Cleared even for parameters that CopyToParInfo skipped as PS_NOTEXIST.
					prm.Status &= (~TStatusType.PS_UNINITIALIZED);
					// The offset advances past skipped parameters too, so later parameters stay
					// aligned with their bytes.
					byteCounter += prm.ByteLength;
				} 
			}
		}

		public int GetStatusCode()
		{
			return 0;
		}

		public int GetErrorCode()
		{
			// With no protocol object, or no error code yet, the result is 0.
			if (m_SDKPBProtocol == null || m_SDKPBProtocol.ErrorCode == null) return 0; 
			if (m_SDKPBProtocol.ErrorCode is Array)
			{
				int upperBound = ((Array)m_SDKPBProtocol.ErrorCode).GetUpperBound(0);
				// A single-element array gives 0; only a three-element array is combined, first
				// element most significant, e.g. {1, 2, 3} gives 0x010203 = 66051; any other
				// length also gives 0.
				if (upperBound == 0) 
					return 0; 
				else
				{
					if(((Array)m_SDKPBProtocol.ErrorCode).Length == 3)
					{
						int b0	= Convert.ToInt32(((Array)m_SDKPBProtocol.ErrorCode).GetValue(0).ToString(),10);
						int b1	= Convert.ToInt32(((Array)m_SDKPBProtocol.ErrorCode).GetValue(1).ToString(),10);
						int b2	= Convert.ToInt32(((Array)m_SDKPBProtocol.ErrorCode).GetValue(2).ToString(),10); 
						return (b0<<16)+ (b1 <<8) + b2;
					}
				}
			}

			return 0;
		}

		public int DPBPrmCmd(PBCommand Cmd, ArrayList RequestPacket, ArrayList ReplyPacket)
		{
			// A return of 0 only means the transaction was started, not that it has finished.
			if(m_SDKAsyncStatus == null)
			{
				return -1;
			}

			// The protocol object is created once and reused for every later command.
			if(m_SDKPBProtocol == null)
			{
				m_SDKPBProtocol = new SDKPBProtocol();
			}

			// Kept for PostReadAction, which decodes into these same ParInfo objects after the
			// transaction completes.
			m_replyPacket = ReplyPacket;
			m_Cmd = Cmd;

			// Stays null when Cmd.RequestLength is zero or less, so RequestData is sent as null.
			byte[]		bytes = null;

			// prepare interface object to communciate
			if(m_Cmd.RequestLength > 0)
			{
				// fill request packet into qucik buffer
				bytes = new byte[Cmd.RequestLength];

				// Each parameter is written at the running offset, so the list order sets the byte
				// layout; a parameter that runs past Cmd.RequestLength bytes makes CopyToByteArray
				// throw.
				int nCounter = 0;
				foreach(ParInfo prm in RequestPacket)
				{
					CopyToByteArray(ref bytes, prm, nCounter);
					nCounter += prm.ByteLength;
				}
			}

			// setup SDKPBProtocol for request
			this.m_SDKPBProtocol.CommunicationType = Cmd.CommType;
			this.m_SDKPBProtocol.Slot = Cmd.Slot;
			this.m_SDKPBProtocol.Index = Cmd.Index;

			this.m_SDKPBProtocol.RequestData = bytes;
			// Clearing these keeps PostReadAction and GetErrorCode from reading values left over
			// from the previous transaction.
			this.m_SDKPBProtocol.ReplyData = null;
			this.m_SDKPBProtocol.ErrorCode = null;

			//make call
			this.m_SDKAsyncStatus.ResetResult(false);
			// The shared status is reset first; AsynchronousTransaction needs m_SDKCommServer from
			// Initialize or setCommServer.
			this.m_SDKAsyncStatus.ResetStatus(enumSDKAsyncStatus.SDK_START_ASYNC);
			this.m_SDKCommServer.AsynchronousTransaction(m_SDKAsyncStatus, m_SDKPBProtocol);

			return 0;
		}



		/// <summary>
		/// Does the same as Initialize: creates a communication object from the manager and
		/// attaches this instance as its client; a null object leaves it unattached.
		/// </summary>
		public void setCommServer(ISDKManager pSDKManager)
		{
			m_SDKManager = pSDKManager;
			m_SDKCommServer = m_SDKManager.CreateCommunicationObject();
			if(m_SDKCommServer != null)
			{
				m_SDKCommServer.Attach(this);
			}
		}


		public void CopyToParInfo(byte[] byteArray, ParInfo pInfo, int byteCounter)
		{
			if(byteArray == null || pInfo == null) return;

			// Parameters marked PS_NOTEXIST keep both their value and their status.
			if((pInfo.Status & TStatusType.PS_NOTEXIST) != 0)
			{	
				return;
			}

			// In this mode integers are read most significant byte first.
			if(!m_bReverseByteOrder)
			{
				switch(pInfo.Type)
				{
					case TValueType.VALTYPE_PACKEDASCII:
						pInfo.Value = DTMDataConverter.UnpackAsciiString(pInfo.ByteLength, byteArray, byteCounter);
						break;
					// DATE reads three bytes least significant first, e.g. 01 02 03 gives 0x030201
					// = 197121.
					case TValueType.VALTYPE_DATE:
						pInfo.Value = (UInt32)((byteArray[byteCounter+2]<<16) + (byteArray[byteCounter+1]<<8) + byteArray[byteCounter]);
						break;
					// DATEANDTIME reads seven bytes least significant first into a UInt64.
					case TValueType.VALTYPE_DATEANDTIME:
						pInfo.Value = ((UInt64)byteArray[byteCounter+6]<<48) + ((UInt64)byteArray[byteCounter+5]<<40) + ((UInt64)byteArray[byteCounter+4]<<32)+ ((UInt64)byteArray[byteCounter+3]<<24) + ((UInt64)byteArray[byteCounter+2]<<16) + ((UInt64)byteArray[byteCounter+1]<<8) + byteArray[byteCounter];
						break;
					case TValueType.VALTYPE_UINT32:
						// Integers are read most significant first, for example bytes 01 02 give
						// 258.
						pInfo.Value = (UInt32)((byteArray[byteCounter]<<24) + (byteArray[byteCounter+1]<<16) + (byteArray[byteCounter+2]<<8) + byteArray[byteCounter+3]);
						break;
					case TValueType.VALTYPE_INT32:
						pInfo.Value = (byteArray[byteCounter]<<24) + (byteArray[byteCounter+1]<<16) + (byteArray[byteCounter+2]<<8) + byteArray[byteCounter+3];
						break;
					// E.g. FF FE gives 0xFFFE, which the cast to short turns into -2.
					case TValueType.VALTYPE_INT16:
						pInfo.Value = (short)((byteArray[byteCounter]<<8) + byteArray[byteCounter+1]);
						break;
					case TValueType.VALTYPE_INT64:
						pInfo.Value = (Int64)(((UInt64)byteArray[byteCounter]<<56) + ((UInt64)byteArray[byteCounter+1]<<48) + ((UInt64)byteArray[byteCounter+2]<<40) + ((UInt64)byteArray[byteCounter+3]<<32) + ((UInt64)byteArray[byteCounter+4]<<24) + ((UInt64)byteArray[byteCounter+5]<<16) + ((UInt64)byteArray[byteCounter+6]<<8) + byteArray[byteCounter+7]);
						break;
					case TValueType.VALTYPE_SINGLE:
						pInfo.Value = DTMDataConverter.ByteArrayToFloat(byteArray, byteCounter);
						break;
					case TValueType.VALTYPE_UINT16:
						pInfo.Value = (UInt16)((byteArray[byteCounter]<<8) + byteArray[byteCounter+1]);
						break;
					case TValueType.VALTYPE_BYTE:
						pInfo.Value = byteArray[byteCounter];
						break;
					case TValueType.VALTYPE_STRING:
						// Reads at most ByteLength bytes as one ASCII character each and stops at
						// the first zero byte, e.g. 41 42 00 43 gives "AB".
						string  strTemp = "";

						for(int i=0; i<pInfo.ByteLength; i++) 
						{ 
							if(byteArray[byteCounter+i] == 0)
							{
								break;
							}
							else
							{
								strTemp += System.Text.Encoding.ASCII.GetString(byteArray, byteCounter+i  , 1);
							}
						}

						pInfo.Value = strTemp;
						break;
					// VALTYPE_OBJECT, VALTYPE_DOUBLE and VALTYPE_BYTEARRAY leave Value unchanged,
					// but their status flags are still cleared below.
					default:
						break;
				}	//switch
			}
			else // reverse the byte order int
			{
				if(pInfo.Type != TValueType.VALTYPE_BYTE
					&&	pInfo.Type != TValueType.VALTYPE_UINT16
					&&	pInfo.Type != TValueType.VALTYPE_UINT32
					&&	pInfo.Type != TValueType.VALTYPE_INT32)
				{
					throw new ArgumentException("parameter type should be integral numetic type");
				}

				try {
					// The width comes from ByteLength, not from Type, least significant byte
					// first; e.g. two bytes 01 02 give 0x0201 = 513, boxed as byte for length 1,
					// int for 3 and UInt32 for 2 and 4.
					switch(pInfo.ByteLength)
					{
						case 1:
							pInfo.Value = byteArray[byteCounter];
							break;
						case 2:
							pInfo.Value = (UInt32)((byteArray[byteCounter+1]<<8) + byteArray[byteCounter]);
							break;
						case 3:
							pInfo.Value = (byteArray[byteCounter+2]<<16) + (byteArray[byteCounter+1]<<8) + byteArray[byteCounter];
							break;
						case 4:
							pInfo.Value = (UInt32)((byteArray[byteCounter+3]<<24) + (byteArray[byteCounter+2]<<16) + (byteArray[byteCounter+1] <<8) + byteArray[byteCounter]);
							break;
						default:
							throw new ArgumentException("parameter byte length should be within [1,4]");
					}
				}
				catch(System.Exception ex)
				{
					// Any failure here, including the length check above, reaches the caller as
					// ArgumentNullException carrying the original message.
					throw new ArgumentNullException(ex.Message);
				}
			}

			// Clearing PS_INVALID and PS_MODIFIED marks the value as matching the bytes just
			// received.
			pInfo.Status &= (~TStatusType.PS_INVALID);
			pInfo.Status &= (~TStatusType.PS_MODIFIED);
		}

		public void CopyToByteArray(ref byte[] byteArray, ParInfo pInfo, int byteCounter)
		{

			// Only values 1 to 4 bytes long can be written, and bytes always go most significant
			// first, whatever ReverseByteOrder says.
			if(pInfo.ByteLength <= 0 || pInfo.ByteLength > 4)
			{
				throw new ArgumentException("parameter byte length should be within [1,4]");
			}
			
			try
			{
				// A single always takes four bytes from FloatToByteArray, whatever its ByteLength.
				if(pInfo.Type == TValueType.VALTYPE_SINGLE) // handle the single as special case
				{
					byte[] data = DTMDataConverter.FloatToByteArray((float)pInfo.EditValue);
					Array.Copy(data, 0, byteArray, byteCounter, 4);
				}
				else
				{
					switch(pInfo.ByteLength)
					{
					case 1:
						byteArray[byteCounter] = (byte)((byte)(pInfo.EditValue) & 0x00FF);
						break;
					case 2:
						byteArray[byteCounter]		= (byte)(((UInt16)pInfo.EditValue & 0xFF00)>>8);
						byteArray[byteCounter + 1]  = (byte)((UInt16)pInfo.EditValue & 0x00FF);
						break;
					// E.g. 0x123456 is written as 12 34 56.
					case 3:
						byteArray[byteCounter]		= (byte)(((int)pInfo.EditValue & 0x00FF0000)>>16);
						byteArray[byteCounter + 1]  = (byte)(((int)pInfo.EditValue & 0x0000FF00)>>8);
						byteArray[byteCounter + 2]  = (byte)((int)pInfo.EditValue & 0x000000FF); 
						break;
					case 4:
						byteArray[byteCounter]		= (byte)(((UInt32)pInfo.EditValue & 0xFF000000)>>24);
						byteArray[byteCounter + 1]  = (byte)(((UInt32)pInfo.EditValue & 0x00FF0000)>>16);
						byteArray[byteCounter + 2]  = (byte)(((UInt32)pInfo.EditValue & 0x0000FF00)>>8);
						byteArray[byteCounter + 3]  = (byte)((UInt32)pInfo.EditValue & 0x000000FF); 
						break;
					}
				}
			}
			catch(System.Exception ex)
			{
				// Any failure, such as writing past the end of byteArray, is raised as
				// ArgumentNullException with the original message.
				throw new ArgumentNullException(ex.Message);
			}
		}

		/// <summary>
		/// Returns false whether or not a server was attached.
		/// </summary>
		public bool ReleaseExclusiveCommunication()
		{
			if(this.m_SDKCommServer!=null)
			{
				this.m_SDKCommServer.ReleaseExclusive();

				return false;
			}

			return false;
		}

		/// <summary>
		/// Asks for exclusive use of the server with the shared AsyncStatus; does nothing if no
		/// server is attached.
		/// </summary>
		public void RequestExclusiveCommunication()
		{
			if(this.m_SDKCommServer!=null)
				this.m_SDKCommServer.RequestExclusive(this.m_SDKAsyncStatus);
		}

		#region implement interface
		public void Initialize(string moduleID, int lFunctionId, string bstrInitialization, ISDKManager pSDKManager)
		{

			// Only pSDKManager is used; the module ID, function ID and initialization string are
			// ignored.
			m_SDKManager = pSDKManager;

			this.m_SDKCommServer = m_SDKManager.CreateCommunicationObject();
			if(this.m_SDKCommServer != null)
			{
				this.m_SDKCommServer.Attach(this);

			}
		}


		public void Disconnect()
		{
			// Drops only the manager; the communication server stays attached.
			m_SDKManager = null;
		}

		public object GetModuleKey()
		{
			// A fixed string is returned, both here and by GetPersistentData.
			return "dummmy";
		}

		public object GetPersistentData()
		{
			return "dummy";
		}

		public void LockGUI()
		{
		}

		public void OnConnectionStatusChange(string BusID, enumSDKConnectionState iStatus)
		{
		}

		public bool OnFdtPrint(ref string xmlDocument)
		{
			return false;
		}

		public bool OnIdle(int lCount)
		{
			return true;
		}

		public void OnLanguageIDChange(string bstrNewLanguageID)
		{
		}

		/// <summary>
		/// Destroying the module is never allowed from here.
		/// </summary>
		public enumSDKQueryDisconnectResult QueryDestroyModule(string moduleID)
		{
			return enumSDKQueryDisconnectResult.SDKMODULE_NO_DISCONNECT;
		}

		public enumSDKQueryDisconnectResult QueryDisconnect()
		{
			// Releases exclusive access and detaches from the server before dropping the manager,
			// yet still answers that the module does not disconnect.
			PrepareToReleaseCommServer();

			m_SDKManager = null;
			return enumSDKQueryDisconnectResult.SDKMODULE_NO_DISCONNECT;
		}

		public void SetPersistentData(Object	varData)
		{
		}

		public void UnlockGUI()
		{
		}
		#endregion implement interface

		public bool OnPrint(ref object PrintData, int lType)
		{
			return false;
		}

		public void OnExclusivePing(bool bAlive)
		{}

		/// <summary>
		/// Order: release exclusive access, detach this client, then drop the reference; after this
		/// the exclusive-access calls do nothing until Initialize or setCommServer runs again.
		/// </summary>
		public void PrepareToReleaseCommServer()
		{
			if(this.m_SDKCommServer != null)
			{
				this.m_SDKCommServer.ReleaseExclusive();
				this.m_SDKCommServer.Detach();
				this.m_SDKCommServer = null;
			}
		}

		/// <summary>
		/// Drops the reference without ReleaseExclusive or Detach, unlike
		/// PrepareToReleaseCommServer.
		/// </summary>
		public void ReleaseCommServer()
		{
			m_SDKCommServer = null;
		}
	}
}
