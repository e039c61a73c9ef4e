/*
 * PBCommand bundles the communication type, slot, index and request length of one transaction.
 * SDKPBProtocol implements ISDKPBProtocol as a plain holder of those settings plus request, reply
 * and error data. ExclvPBCmm copies a PBCommand into one reused SDKPBProtocol before each
 * transaction and later reads ReplyData and ErrorCode back from it.
 */
using System;

namespace BelneDor
{
	/// <summary>
	/// Summary description for PBCommand.
	/// </summary>
	/// 
	public struct PBCommand
	{
		public SDKTYPELIBLib.enumSDKPBProtocolType CommType;
		public int Slot;
		public int Index;
		/// <summary>
		/// The number of bytes DPBPrmCmd allocates for the request; zero or less sends no request
		/// data.
		/// </summary>
		public int RequestLength;

		public PBCommand(SDKTYPELIBLib.enumSDKPBProtocolType commType, int slot, int index, int reqLength)
		{
			this.CommType = commType;
			this.Slot = slot;
			this.Index = index;
			this.RequestLength = reqLength;
		}
	}

	/// <summary>
	/// Summary description for SDKPBProtocol.
	/// </summary>
	public class SDKPBProtocol : SDKTYPELIBLib.ISDKPBProtocol
	{
		private SDKTYPELIBLib.enumSDKPBProtocolType m_commType;
		private int m_index;
		private int m_slot;
		/// <summary>
		/// Held as object; GetErrorCode in ExclvPBCmm decodes it only when it is a three-element
		/// array.
		/// </summary>
		private object m_errorCode;
		private object m_requestData;
		private object m_replyData;

		public SDKPBProtocol()
		{
			m_commType = SDKTYPELIBLib.enumSDKPBProtocolType.PB_PROTOCOL_DEFAULT; ;
			m_index = 0; ;
			m_slot = 0; ;
			m_errorCode = null; ;
			m_requestData = null; ;
			m_replyData = null; ;
		}

		#region ISDKPBProtocol Members

		public SDKTYPELIBLib.enumSDKPBProtocolType CommunicationType
		{
			get
			{
				return m_commType; ;
			}

			set
			{
				m_commType = value; ;
			}
		}

		public int Index
		{
			get
			{
				return m_index; ;
			}

			set
			{
				m_index = value; ;
			}
		}

		public int Slot
		{
			get
			{
				return m_slot; ;
			}

			set
			{
				m_slot = value; ;
			}
		}

		public object ErrorCode
		{
			get
			{
				return m_errorCode;
			}
			set
			{
				m_errorCode = value;
			}
		}

		public object RequestData
		{
			get
			{
				return m_requestData;
			}
			set
			{
				m_requestData = value;
			}
		}

		public object ReplyData
		{
			get
			{
				return m_replyData;
			}
			set
			{
				m_replyData = value;
			}
		}
		#endregion
	}
}
