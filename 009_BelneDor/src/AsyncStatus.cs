/*
 * Holds the state of one asynchronous SDK operation and raises asyncResult each time one of its
 * five properties is assigned through its setter. Each event carries a TAsyncStatusEventArg tag
 * naming the changed property, plus the new value. This is the argument shape that
 * basePBDeviceReader.SDKAsyncStatus_asyncResult switches on. ResetStatus and ResetResult store a
 * value without raising anything, so listeners are not woken.
 */
using System;
using SDKTYPELIBLib;

namespace BelneDor
{

	/// <summary>
	/// Async Status class, send "AsyncResult" notification if the Async status is changed.
	/// </summary>
	public class AsyncStatus : ISDKAsyncStatus
	{
		private string m_ErrorInfo;
		private object m_OwnerData;
		private object m_Result;
		private enumSDKAsyncStatus m_Status;
		private object m_WorkerData;

		public event AsyncResultHandler asyncResult;

		public AsyncStatus()
		{
		}

		//overwrite the event delegate set, dispose all the set.
		public void Dispose()
		{
			// Removes every subscriber at once; later property sets still store their values but
			// notify nobody.
			asyncResult = null;
		}

        protected void OnAsyncResult(Object sender, AsyncStatusEventArgs msg)
        {
            if (asyncResult != null)
            {
                asyncResult(sender, msg);
            }
        }
            
		/// <summary>
		/// Unlike the Status setter, no event is raised, so handlers keep seeing the earlier
		/// notification.
		/// </summary>
		public void ResetStatus(enumSDKAsyncStatus vStatus)
		{
			m_Status = vStatus;
		}

		public void ResetResult(object vResult)
		{
			m_Result = vResult;
		}
		//as the accessor functions are getting called by the sender.
		public enumSDKAsyncStatus Status
		{
			get 
			{
				return m_Status;
			}
			set 
			{
				m_Status = value; 
				// The field is stored before the event fires, so a handler that reads Status sees
				// the new value.
				OnAsyncResult( this, new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_STATUS, m_Status));
			}
		}

		public string  ErrorInformation
		{
			get 
			{
				return m_ErrorInfo;
			}
			set 
			{
				m_ErrorInfo = value; 
				OnAsyncResult( this, new AsyncStatusEventArgs(TAsyncStatusEventArg.EVTNARG_ERRINFO, m_ErrorInfo));
			}
		}

		public object  OwnerData
		{
			get 
			{
				return m_OwnerData;
			}
			set 
			{
				m_OwnerData = value; 
				OnAsyncResult( this, new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_OWNERDATA, m_OwnerData));
			}
		}

		public object  Result
		{
			get 
			{
				return m_Result;
			}
			set 
			{
				m_Result = value; 
				OnAsyncResult( this, new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_RESULT, m_Result));
			}
		}

		public object  WorkerData
		{
			get 
			{
				return m_WorkerData;
			}
			set 
			{
				m_WorkerData = value; 
				OnAsyncResult( this, new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_WORKDATA, m_WorkerData));
			}
		}
	}

}
