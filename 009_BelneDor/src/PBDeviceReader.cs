using System;
using System.Collections;
using SDKTYPELIBLib;

namespace BelneDor
{
    /// <summary>
    /// This class drives one read or write pass at a time as a state machine. Subclasses supply the
    /// next request through ReadVarNext and WriteVarNext, and each asynchronous SDK status advances
    /// the state.
    /// </summary>
    public class basePBDeviceReader
    {
        #region events;

        public event OnUpdateStatus    updateStatus;
        public event OnActionFinish    actionFinish;
        public event OnUpdateParam     updateParam;
        public event OnWriteProtectOn  writeProtectOn;

        #endregion;

        protected int       m_nReaderState;
        
        protected ParList	m_parList;
        protected ExclvPBCmm  m_comModule;
        protected ISDKModule  m_comModuleSDK;

        protected ArrayList m_replyPacket;
        protected PBCommand m_currentCmd;

        //For current implementation, only calibrate need exclusive communication
        //So the UI is not disabled( and busy status is set).
        bool bIsExclusive;

        public basePBDeviceReader()
        {
            m_nReaderState = ReaderState.STATE_IDLE;
        }

        public void Initialize(ISDKModule comModuleSDK, ExclvPBCmm comModule)
        {
            m_comModuleSDK = comModuleSDK;
            m_comModule = comModule;
        }

        public virtual void Dispose()
        {
            //Do not dispose comm module, since it is a reference
            m_comModuleSDK = null;
            // Only references are dropped here. Subscribers are cleared so that the reader no
            // longer keeps them alive.
            m_comModule = null;

            m_parList = null;

            updateParam = null;
            updateStatus = null;
            actionFinish = null;
            writeProtectOn = null;
        }
        
        #region export internal events:

        protected void UpdateStatusEvent(Object sender, ReaderEventArgs msg)
        {
            if (updateStatus != null)
            {
                updateStatus(sender, msg);
            }
        }

        protected void UpdateParamEvent(Object sender, ReaderEventArgs msg)
        {
            if (updateParam != null)
            {
                updateParam(sender, msg);
            }
        }
        
        protected void WriteProtectOnEvent(Object sender, ReaderEventArgs msg)
        {
            if (writeProtectOn != null)
            {
                writeProtectOn(sender, msg);
            }
        }
        
        protected void ActionFinishEvent(Object sender, ReaderEventArgs msg)
        {
            if (actionFinish != null)
            {
                actionFinish(sender, msg);
            }
        }
        #endregion

        public bool IsBusy()
        {
            if (m_nReaderState == ReaderState.STATE_IDLE)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public void PopulateParamList(ParList argInitialParList)
        {
            m_parList = argInitialParList;

            InitParList();
        }

        protected virtual void InitParList()
        {
        }

        public ParList ParameterList
        {
            get { return m_parList; }
            set
            {
                // A null list is ignored, so the current list is kept.
                if (value != null)
                {
                    m_parList = value;
                }
            }
        }

        /////////////////////////////////////////////
        // All interface APIs for using this class
        ////////////////////////////////////////////
        /// <summary>
        /// Reads the parameters from the device through exclusive communication.
        /// </summary>
        public void ReadParamFromDevice()
        {
            if (!IsBusy())
            {
                InitExclusiveComm(ReaderState.STATE_READ_REQ);
            }
        }

        /// <summary>
        /// Writes the parameters to the device through exclusive communication.
        /// </summary>
        public void WriteParamToDevice()
        {
            if (!IsBusy())
            {
                InitExclusiveComm(ReaderState.STATE_WRITE_REQ);
            }

        }

        //For GWCapsule, no read or write can be accompolished without DTM
        //So when DTM is disconnect, it will try stoping read.
        public void AbortOnDTMDisconnecting()
        {
            if (IsBusy())
            {
                // OnReadMemFinished returns straight away when the comm module is already null, so
                // the state stays busy in that case.
                OnReadMemFinished(CommunicationResult.RES_DTM_DISCONNECTED);
            }
        }
        /// <summary>
        /// This function is the interface for non DTM instance to read 
        /// group of parameters from device.
        /// For current implementation, only calibration need exclusively get
        /// </summary>
        public void ReadParamNonExclusive()
        {
            if (!IsBusy())
            {

                // The non-exclusive path does not wait for an SDK notification. It feeds a
                // synthetic Dev status straight into the state machine, so the first request is
                // sent synchronously.
                bIsExclusive    = false;
                m_nReaderState = ReaderState.STATE_READ_REQ;

                SDKAsyncStatus_asyncResult(this, 
                    new AsyncStatusEventArgs (TAsyncStatusEventArg.EVNTARG_STATUS,
                    SDKTYPELIBLib.enumSDKAsyncStatus.enumSDKAsyncStatus_Dev));
            }
        }

        /// <summary>
        /// This function is the interface for non DTM instance to write 
        /// group of parameters to the device.
        /// For current implementation, only calibration need exclusively get
        /// </summary>
        public void WriteParamNonExclusive()
        {
            if (!IsBusy())
            {
                bIsExclusive = false;
                m_nReaderState = ReaderState.STATE_WRITE_REQ;
                SDKAsyncStatus_asyncResult(this,
                    new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_STATUS,
                    SDKTYPELIBLib.enumSDKAsyncStatus.enumSDKAsyncStatus_Dev));
            }
        }

        /// <summary>
        /// The base implementation returns true, meaning nothing is left to send, so the pass
        /// finishes at once.
        /// </summary>
        protected virtual bool WriteVarNext()
        {
            return true;
        }

        protected virtual bool ReadVarNext()
        {
            return true;
        }

        protected void InitExclusiveComm(int state)
        {
            //1. First, check if the comm module if created.
            if (m_comModule != null)
            {
                // The state is set before the request, so IsBusy holds while waiting for the SDK
                // to grant exclusive access. If the comm module is null, nothing changes and no
                // event fires.
                bIsExclusive = true;
                m_nReaderState = state;
                m_comModule.ReverseByteOrder = false;
                //2. Request exclusive comm to the DTM Engine. Here comes one XDTM - XGW
                //special call to set the busy flag in the module.
                m_comModule.RequestExclusiveCommunication();
            }
        }

        /// <summary>
        /// parse response to collect param data and status code, etc. 
        /// </summary>
        /// <returns></returns>
        protected virtual int OnReceiveResponse()
        {
            int errorCode = 0;

            //The received packet could be the ACK packet to command which means the request is wrong
            //generally, the error code could be 0x0101. Get the error code from the comm module
            errorCode = m_comModule.GetErrorCode();
            // Any error code above NO_ERROR marks every parameter in the pending reply as failed.
            // The write flag is cleared, the write-error flag is set, and the error code is
            // returned to end the pass.
            if (errorCode > (int)PBRespCode.NO_ERROR)
            {
                //First update cached status of all parameters to invalid.
                foreach( ParInfo parInfo in m_replyPacket)
                {
		            parInfo.Status &= ~TStatusType.PS_TRANSIENT;
			        parInfo.Status |= TStatusType.PS_WRITEERROR;
                    
                    UpdateParamEvent(this, new ReaderEventArgs(parInfo));
                }

                return errorCode;
            }
            //NOTE!!!!
            //The byte protocol does not use status code for command response
            //the respone error code is extracted from the payload. So detect the status code..
            errorCode = m_comModule.GetStatusCode();
            // The status code is checked only after the error code has passed, because the byte
            // protocol reports its failure in the payload.
            if (errorCode > (int)PBRespCode.NO_ERROR)
            {
                //First update cached status of all parameters to invalid.
                foreach( ParInfo parInfo in m_replyPacket)
                {
		            parInfo.Status &= ~TStatusType.PS_TRANSIENT;
			        parInfo.Status |= TStatusType.PS_WRITEERROR;
                    
                    UpdateParamEvent(this, new ReaderEventArgs(parInfo));
                }

                return errorCode;
            }

            //Calling postreadAction here to gather data and status code into the packet( result )
            //The packet(result) must be valid at this time
            try
            {
                m_comModule.PostReadAction();
            }
            catch(Exception)
            {
                // Both the read and the write path report this as a broken connection.
                return CommunicationResult.RES_COMM_BROKEN;
            }

            //update state of variables
            foreach( ParInfo parInfo in m_replyPacket)
            {
				// On success only the write-error flag is cleared; a pending write flag stays set.
				parInfo.Status &= ~TStatusType.PS_WRITEERROR;
				
				UpdateParamEvent(this, new ReaderEventArgs(parInfo));
            }

            return (int)PBRespCode.NO_ERROR;
        }

        /// <summary>
        /// Overloaded for the different reaction after reading the parameters.
        /// The general action must include: enabling the set and refresh buttons in the UI, and
        /// releaseing exclusive communication.
        /// </summary>
        protected virtual void OnReadMemFinished( int errorType)
        {
            //if DTM disconnected the error
            if (m_comModule == null)
            {
                return;
            }

            // Exclusive access is released only when it was requested, so the non-exclusive paths
            // never release a lock they do not hold.
            if (bIsExclusive == true)
            {
                m_comModule.ReleaseExclusiveCommunication();
            }

            // Going back to idle before raising the events lets an ActionFinish handler start a
            // new read or write.
            m_nReaderState = ReaderState.STATE_IDLE;

            string message = null;

            switch (errorType)
            {
                case CommunicationResult.RES_DTM_DISCONNECTED:
                    //read/write break caused by disconnection of DTM
                    ActionFinishEvent(this, new ReaderEventArgs(CommunicationResult.RES_DTM_DISCONNECTED));
                    break;

                case CommunicationResult.RES_COMM_BROKEN:
                    //en error with communication (fault to create exclusive communication)
                    ActionFinishEvent(this, new ReaderEventArgs(CommunicationResult.RES_COMM_BROKEN));
                    break;

                case (int)PBRespCode.NO_ERROR:
                    //success
                    ActionFinishEvent(this, new ReaderEventArgs(CommunicationResult.RES_SUCCESS));
                    break;
                default:
                    //com error + failed case -> here, first, extract the respone code field from the error code,
                    //then extract the status code field from the error code
                    //get the resp msg based on the extracted fields.

                    //Decompose the error code into response code and status code
                    //extract the response code
                    int respCode = (errorType & 0xF000) >> 12;

                    //status code
                    int statusCode = (errorType & 0x0F00) >> 8;
                    
                    message = PBRespMsg.GetErrorMsg(respCode, statusCode);
                    if (message == null)
                    {
			            // The raw code is printed as six hex digits when no message matches.
			            message = String.Format("Transaction failed. Error {0:x6} is returned.", errorType);
                    }
                    
                    UpdateStatusEvent(this, new ReaderEventArgs(message));

                    ActionFinishEvent(this, new ReaderEventArgs(CommunicationResult.RES_OTHERS));//This can be used by the upper layer for messageBox purpose

                    break;
            }
        }
    
        //overloaded function for pre read and pre write action in case of DTM capsule byte(not on-line use)
        protected virtual void PreReadActions()
        {
        }

        protected virtual void PreWriteActions()
        {

        }

        /// <summary>
        /// Abstract of three cases for three kinds of SDK capsule.
        /// 
        /// This section involes updating the status of the various activex control objects
        /// on the dialog, like Setting and Refresh buttons in the case of DTM read or write.
        /// In the case of calibration window, it involves setting and unsettting the dialog to
        /// a busy status, which it view as Calibration's implementation of the exclusive communication.
        /// For cases which don't do exclusive communication, this can be just an empty function.
        /// 
        /// ReadVar/WriteVar? doesn't return error information. If error does occur, it'll throw
        /// exception. Exception must be caught by RevadMem/WriteMem because it is a synchronous call
        /// and asynchronous progress can't be interrupted.
        /// </summary>
        public virtual void SDKAsyncStatus_asyncResult(Object sender, AsyncStatusEventArgs msg)
        {
            switch (msg.AsyncStatusType)
            {
                // An error-info notification ends whatever pass is running, in any state.
                case TAsyncStatusEventArg.EVTNARG_ERRINFO:
                    UpdateStatusEvent(this, new ReaderEventArgs(msg.Message));

                    OnReadMemFinished(CommunicationResult.RES_COMM_BROKEN);
                    break;

                case TAsyncStatusEventArg.EVNTARG_STATUS:

                    enumSDKAsyncStatus curStatus = (enumSDKAsyncStatus)msg.Message;
                    // An Err status also ends the pass, even before the state has been checked.
                    if (curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Err)
                    {
                        OnReadMemFinished(CommunicationResult.RES_COMM_BROKEN);
                        break;
                    }
                    switch (m_nReaderState)
                    {
                        //first case is in the beginning of read mem loop after obtaining exclusive communication
                        #region STATE_READ_REQ
                        case ReaderState.STATE_READ_REQ:

                            //if received a notification of exclusive communication with no error
                            if ((curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Dev) ||
                                (curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Cmd) ||
                                (curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Done))//Dev = 5; Cmd = 6;
                            {
                                m_nReaderState = ReaderState.STATE_READ;

                                PreReadActions();

                                bool bDone = ReadVarNext();
                                if (bDone == true)
                                {
                                    OnReadMemFinished(CommunicationResult.RES_SUCCESS);
                                }
                            }

                            break;
                        #endregion

                        //Second case is the middle of the read mem loop, where it is getting
                        //received packet analysied...
                        #region STATE_READ
    		            case ReaderState.STATE_READ:

                            //if received a notification that a packet of response has arrived
                            //But it does not mean anything if the packet is not desired packet. So need to
                            //parse
                        
                            if ( (curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Dev)
                                  	||(curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Cmd) )//Dev = 5; Cmd = 6;
                            {
                                int ret = OnReceiveResponse();

                                // In the read loop, any nonzero response code ends the pass and is
                                // passed on for message decoding.
                                if ( ret != (int)PBRespCode.NO_ERROR)
                                {
                                    //Done!
                                    OnReadMemFinished(ret);
                                    break;
                                }

                                bool bDone = ReadVarNext();
                                if (bDone == true)
                                {
                                    // Here ret can only be NO_ERROR, so the read finishes as a
                                    // success.
                                    OnReadMemFinished(ret);
                                }
                            }
                            break;
                        #endregion
                        #region STATE_WRITE_REQ
                        case ReaderState.STATE_WRITE_REQ:

                            //if received a notification of exclusive communication with no error
                            if ((curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Dev) ||
                                (curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Cmd) ||
                                (curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Done))//Dev = 5; Cmd = 6;
                            {
                                m_nReaderState = ReaderState.STATE_WRITE;

                                PreWriteActions();

                                bool bDone = WriteVarNext();
                                if (bDone == true)
                                {
                                    OnReadMemFinished(CommunicationResult.RES_SUCCESS);
                                }
                            }

                            break;
                        #endregion

                        //Middle of the write mem loop, where it is getting
                        //received packet analysied...
                        #region STATE_WRITE
    		            case ReaderState.STATE_WRITE:

                            //if received a notification that a packet of response has arrived
                            //But it does not mean anything if the packet is not desired packet. So need to
                            //parse
                        
                            if ( (curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Dev)
                                  	||(curStatus == enumSDKAsyncStatus.enumSDKAsyncStatus_Cmd) )//Dev = 5; Cmd = 6;
                            {
                                int ret = OnReceiveResponse();

                                // In the write loop only negative results stop the pass; positive
                                // device error codes let the next write go ahead.
                                if ( ret < 0 )
                                {
                                    //Done!
                                    OnReadMemFinished(CommunicationResult.RES_COMM_BROKEN);
                                    break;
                                }

                                bool bDone = WriteVarNext();
                                if (bDone == true)
                                {
                                    // A positive error from the last response is still reported
                                    // when the write pass ends.
                                    OnReadMemFinished(ret);
                                }
                            }
                            break;
                        #endregion

                    }
                    break;
            }
        }
    }

	/// <summary>
	/// This carries the kind of notification and its payload. For a STATUS notification the payload
	/// must be an enumSDKAsyncStatus, because the reader casts it.
	/// </summary>
	public class AsyncStatusEventArgs : EventArgs
	{
		private TAsyncStatusEventArg _statusType;
		private Object               _message;

		public AsyncStatusEventArgs( TAsyncStatusEventArg statusType, Object message)
		{
			_statusType = statusType;
			_message = message;
		}

		public TAsyncStatusEventArg AsyncStatusType
		{
			get { return _statusType; }
		}

		public Object Message
		{
			get { return _message; }
		}
	}
}
