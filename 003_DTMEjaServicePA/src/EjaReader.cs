/*
 * Reads a device's service data as a step-driven sequence of commands. OnRead_Click or
 * OnExitService_Click sets _state, resets m_readPointer and calls ReadRequest, which notifies
 * commStateChange subscribers and starts the base class read. Each ReadVarNext call then hands one
 * step to ReadMemoryNext or ExitServiceMode, which build one command for the current m_readPointer
 * and send it through m_comModule into parameters created by InitParList. OnReadMemFinished puts
 * the state back to idle and notifies subscribers again. OnDTMClosing uses _bExitServiceRequired
 * to leave service mode, or abort, when the host closes.
 */
using System.Collections;
using System.Runtime.CompilerServices;

using SDKTYPELIBLib;
using BelneDor;
using DTMEjxEjanextService2PA;

namespace DTMEjaServicePA
{
	public class EJAReader : basePBDeviceReader 
	{
		public EJAReader()
		{
		}




        #region "Dispose"
        public override void Dispose()
        { 
            // Drops all commStateChange subscribers before base cleanup, so the null checks in
            // ReadRequest and OnReadMemFinished skip notification from then on.
            this.myOnCommStateChange = null;
            base.Dispose(); 
        }
        #endregion

		#region "Param_List_Initialization"
        /// <summary>
        /// InitParList overrides base class's method.
        /// </summary>
        protected override void InitParList()
        {
            ParInfo pInfo;
            // Every listed parameter starts uninitialized, readable and up/downloadable. The
            // numeric IDs must match the labels in htParIDLookup, because ReadMemoryNext finds
            // each parameter with GetItemByID.
            TStatusType st_Req = TStatusType.PS_UNINITIALIZED | TStatusType.PS_READABLE | TStatusType.PS_UPDOWNLOADABLE;

            pInfo = new ParInfo("fc", st_Req, "0.000", TValueType.VALTYPE_UINT32, "Fc", 4);
            pInfo.Unit = "Hz";
            m_parList.AddParameter(pInfo);

            pInfo = new ParInfo("fr", st_Req, "0.000", TValueType.VALTYPE_UINT32, "Fr", 4);
            pInfo.Unit = "Hz";
            m_parList.AddParameter(pInfo);

            pInfo = new ParInfo("fts", st_Req, "0.000", TValueType.VALTYPE_UINT32, "Fts", 4);
            pInfo.Unit = "Hz";
            m_parList.AddParameter(pInfo);

            pInfo = new ParInfo("dpmax", st_Req, "0.000000", TValueType.VALTYPE_UINT32, "DPmax", 4);
            m_parList.AddParameter(pInfo);

            pInfo = new ParInfo("dpmin", st_Req, "0.000000", TValueType.VALTYPE_UINT32, "DPmin", 4);
            m_parList.AddParameter(pInfo);

            pInfo = new ParInfo("spmax", st_Req, "0.000000", TValueType.VALTYPE_UINT32, "SPmax", 4);
            m_parList.AddParameter(pInfo);

            pInfo = new ParInfo("tsmax", st_Req, "0.0000", TValueType.VALTYPE_UINT32, "TSmax", 4);
            pInfo.Unit = "degC";
            m_parList.AddParameter(pInfo);

            pInfo = new ParInfo("tsmin", st_Req, "0.0000", TValueType.VALTYPE_UINT32, "TSmin", 4);
            pInfo.Unit = "degC";
            m_parList.AddParameter(pInfo);

			// One EnumRange built from the masks in enumValCaption is shared by all four
			// error-record parameters, which are shown as bit enumerations.
			EnumRange er = new EnumRange();
			for (int i = 0; i < enumValCaption.Length; i++)
			{
				AddrVarPair avp = enumValCaption[i];
				er.AddValueCapPair(avp.Addr, avp.Label);
			}


            pInfo = new ParInfo("err_record_1", st_Req, "", TValueType.VALTYPE_UINT32, "Error record 1", 4);
            pInfo.VariableType = TVariableType.VARIABLETYPE_BITENUMERATION;
			pInfo.EnumRange = er;
            m_parList.AddParameter(pInfo);

            pInfo = new ParInfo("err_record_2", st_Req, "", TValueType.VALTYPE_UINT32, "Error record 2", 4);
            pInfo.VariableType = TVariableType.VARIABLETYPE_BITENUMERATION;
			pInfo.EnumRange = er;
            m_parList.AddParameter(pInfo);

            pInfo = new ParInfo("err_record_3", st_Req, "", TValueType.VALTYPE_UINT32, "Error record 3", 4);
            pInfo.VariableType = TVariableType.VARIABLETYPE_BITENUMERATION;
			pInfo.EnumRange = er;
            m_parList.AddParameter(pInfo);

            pInfo = new ParInfo("err_record_4", st_Req, "", TValueType.VALTYPE_UINT32, "Error record 4", 4);
            pInfo.VariableType = TVariableType.VARIABLETYPE_BITENUMERATION;
			pInfo.EnumRange = er;
            m_parList.AddParameter(pInfo);

            // One 2-byte UINT16 parameter is added per counter ID. Step 25 of ReadMemoryNext fills
            // them in par_comStack_id order.
            foreach (string id in par_comStack_id)
            {
                pInfo = new ParInfo(id, st_Req, "", TValueType.VALTYPE_UINT16, id, 2);      
                m_parList.AddParameter(pInfo);
            }
 
            // These three direct-mode parameters are not added to m_parList. ReadMemoryNext reuses
            // the same objects as request arguments and as reply fields, so their byte lengths of
            // 4, 1 and 2 set the packet layout.
            pInfoAddr = (new ParInfo("read_memory_addr", TStatusType.PS_WRITEABLE | TStatusType.PS_DIRECTMODE,
                TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT32));
            pInfoAddr.ByteLength = 4;
            pInfoLen = (new ParInfo("read_memory_len", TStatusType.PS_WRITEABLE | TStatusType.PS_DIRECTMODE,
                TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_BYTE));
            pInfoLen.ByteLength = 1;
            pInfoData = (new ParInfo("read_memory_data", TStatusType.PS_READABLE | TStatusType.PS_DIRECTMODE,
                TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT16));
            pInfoData.ByteLength = 2;
        }
        #endregion

        /// <summary>
        /// EJAReader's event OnCommStateChange定義.
        /// </summary>
        private OnCommStateChange myOnCommStateChange;

        /// <summary>
        /// Add and remove run synchronized on the instance, so handlers being combined or removed
        /// at the same time are not lost.
        /// </summary>
        public event OnCommStateChange commStateChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.myOnCommStateChange += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.myOnCommStateChange -= value;
            }
        }
		/// <summary>
		/// Maps a memory address to the parameter read from it. Entry k is requested at step 2k+1
		/// and its reply is stored at step 2k+2, so this order sets the upload order; the 12
		/// entries match the "/12" progress text.
		/// </summary>
		public AddrVarPair[] htParIDLookup =  new AddrVarPair[]  {
            new AddrVarPair(33554868,"fc"),
            new AddrVarPair(33554872,"fr"),
            new AddrVarPair(33554932,"fts"),
            new AddrVarPair(33563072,"dpmax"),
            new AddrVarPair(33563076,"dpmin"),
            new AddrVarPair(33563080,"spmax"),
            new AddrVarPair(33563084,"tsmax"),
            new AddrVarPair(33563088,"tsmin"),
            new AddrVarPair(33563100,"err_record_1"),
            new AddrVarPair(33563102,"err_record_2"),
            new AddrVarPair(33563104,"err_record_3"),
            new AddrVarPair(33563106,"err_record_4")
        };
        /// <summary>
        /// Seventeen counter IDs filled from the single reply at step 25; their order sets which
        /// reply field lands in which parameter.
        /// </summary>
        private string[] par_comStack_id = new string[] {"hw_restart_cnt","sw_restart_cnt","dl_restart_cnt","f1p_ji_cnt",
                                                        "f1p_tim_cnt","f1p_cns_cnt","f1p_fcse_cnt","f1p_rfr_cnt","f1p_nept_cnt",
                                                        "f1p_rfor_cnt","f1p_rfur_cnt","f1p_tfor_cnt","f1p_tfur_cnt",
                                                        "no_rcvbuf_cnt","no_sndbuf_cnt","rcv_err_cnt","snd_err_cnt"};
        protected ParInfo pInfoAddr;
        protected ParInfo pInfoLen;
        protected ParInfo pInfoData;
        /// <summary>
        /// Index of the next step in the active sequence. Each click handler resets it to 0, and
        /// every step increments it, including the finishing one.
        /// </summary>
        protected int m_readPointer;
        /// <summary>
        /// Requests are ignored unless this is SVCSTATE_IDLE; in this class only OnReadMemFinished
        /// sets it back to idle.
        /// </summary>
        protected EnumServiceState _state;
        /// <summary>
        /// Set when a read sequence starts and cleared only by OnDTMClosing; finishing an exit
        /// sequence does not clear it.
        /// </summary>
        private bool _bExitServiceRequired;


        #region "Param_Read_Definitions"
        /// <summary>
        /// see "Service Spec for DTM Ver5 or later_Sep-16-2008.xls" 
        /// </summary>
        public void OnRead_Click()
        { //called when 'read all' button is pressed
            // A sequence that is still running keeps its step pointer and byte order.
            if (_state != EnumServiceState.SVCSTATE_IDLE) return;
            _bExitServiceRequired = true;
            m_readPointer = 0;
            // Clears a reverse byte order that may be left over from an earlier reply read.
            m_comModule.ReverseByteOrder = false;
            ReadRequest(EnumServiceState.SVCSTATE_READ_PARAM);
        }
        /// <summary>
        /// this method writes to m_currentCmd.
        /// </summary>
        /// <returns></returns>
        private bool ReadMemoryNext()
        {
            // Returns finished when called outside a read sequence, so nothing is sent.
            if (_state != EnumServiceState.SVCSTATE_READ_PARAM) return true;
            const int id2pos = 0;
            if (m_readPointer >= 0 + id2pos && m_readPointer <= 25 + id2pos) //number of tasks - 1
            {
                // Integer division gives the progress count: step 0 shows 0/12, step 7 shows 3/12,
                // and steps 24 and 25 both show 12/12.
                int i = (m_readPointer - id2pos) / 2;
                base.UpdateStatusEvent(this, new ReaderEventArgs("Now uploading... " + i + "/12"));
            }
            bool isFinished = false;
            ArrayList Args = new ArrayList();
            m_replyPacket = new System.Collections.ArrayList();

            ParInfo pInfoTail = new ParInfo("dummy", TStatusType.PS_NOTEXIST, ":s", TValueType.VALTYPE_OBJECT);
            ParInfo pInfoCounter, pInfoValue;
            int padIndex;
            switch (m_readPointer)
            {
                // Step 0 sends one 2-byte data value with command 0x5b before any memory is read;
                // ExitServiceMode sends the same command with 0.
                case 0:
                    pInfoData.EditValue = 0x464D;
                    Args.Add(pInfoData);
                    m_currentCmd = new PBCommand(enumSDKPBProtocolType.PB_Q_TYPE, 3, 0x5b, 2);
                    m_comModule.DPBPrmCmd(m_currentCmd, Args, m_replyPacket);
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                    // Odd steps send a read request, and the following even step reads its reply.
                    // For example, step 1 requests entry 0 (fc, address 33554868) and step 2
                    // stores it in fc; steps 23 and 24 handle entry 11 (err_record_4).
                    if ((m_readPointer - id2pos) % 2 == 1)
                    {
                        pInfoAddr.EditValue = htParIDLookup[(m_readPointer + 1) / 2 - 1].Addr;
                        pInfoLen.EditValue = 4;
                        pInfoData.EditValue = 0x5244;
                        Args.Add(pInfoAddr);
                        Args.Add(pInfoLen);
                        Args.Add(pInfoData);
                        // With the 4 address, 1 length and 2 data bytes, eight 4-byte zero pads
                        // make 39 bytes, which matches the 0x27 in the command below.
                        for (padIndex = 0; padIndex < 8; padIndex++)
                        {
                            ParInfo pInfoDummy = (new ParInfo("default", TStatusType.PS_NOTEXIST | TStatusType.PS_READABLE, TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT32));
                            pInfoDummy.ByteLength = 4;
                            pInfoDummy.EditValue = 0;
                            Args.Add(pInfoDummy);
                        }
                        m_currentCmd = new PBCommand(enumSDKPBProtocolType.PB_Q_TYPE, 3, 0x5e, 0x27);
                        m_comModule.DPBPrmCmd(m_currentCmd, Args, m_replyPacket);
                    }
                    else
                    {
                        // For step p this picks entry p/2-1, the same entry that step p-1
                        // requested as (p-1+1)/2-1.
                        pInfoValue = m_parList.GetItemByID(htParIDLookup[m_readPointer / 2 - 1].Label);
                        pInfoTail = new ParInfo("dummy", TStatusType.PS_NOTEXIST, "", TValueType.VALTYPE_OBJECT);
                        // The reply holds address, length and data, then the 4-byte value and a
                        // 28-byte tail: 4+1+2+4+28 = 39 bytes, the same size as the request.
                        pInfoTail.ByteLength = 28;
                        m_replyPacket.Add(pInfoAddr);
                        m_replyPacket.Add(pInfoLen);
                        m_replyPacket.Add(pInfoData);
                        m_replyPacket.Add(pInfoValue);
                        m_replyPacket.Add(pInfoTail);
                        m_currentCmd = new PBCommand(enumSDKPBProtocolType.PB_R_TYPE, 3, 0x5e, 0);
                        // Reverse byte order applies only to this reply read; ReadVarNext clears
                        // it at the start of the next step.
                        m_comModule.ReverseByteOrder = true;
                        m_comModule.DPBPrmCmd(m_currentCmd, Args, m_replyPacket);
                    }
                    break;

                case 25: //up to send and receive 17 tasks
                    // Sends no request arguments; the reply is split in order into the 17 two-byte
                    // counter parameters.
                    Args = null;
                    foreach (string comID in par_comStack_id)
                    {
                        pInfoCounter = m_parList.GetItemByID(comID);
                        m_replyPacket.Add(pInfoCounter);
                    }
                    m_currentCmd = new PBCommand(enumSDKPBProtocolType.PB_R_TYPE, 3, 0x60, 0);
                    m_comModule.DPBPrmCmd(m_currentCmd, Args, m_replyPacket);
                    break;
                default:
                    // Any step past 25 ends the sequence, and the pointer is still incremented
                    // below.
                    isFinished = true;
                    break;
            }

            m_readPointer++;
            return isFinished;
        }
        #endregion

        #region "Exit_Service"
        /// <summary>
        /// when user requests EJA download. (See DownloadParamFromTreeView() in baseDTMReader.)
        /// The main purpose of this event handler is to gracefully exit service mode. 
        /// When exiting service mode gracefully, EJA correctly saves whether it should continue download-PID or not. 
        /// </summary>
        public void OnExitService_Click()
        {
            if (_state != EnumServiceState.SVCSTATE_IDLE) return;
            m_readPointer = 0;
            m_comModule.ReverseByteOrder = false;
            ReadRequest(EnumServiceState.SVCSTATE_EXIT_SERVICE);
        }
        private bool ExitServiceMode()
        {
            // Returns finished outside the exit sequence without sending.
            if (_state != EnumServiceState.SVCSTATE_EXIT_SERVICE) return true;
            bool isFinished = false;
            ArrayList Args = new ArrayList();
            m_replyPacket = new System.Collections.ArrayList();
            switch (m_readPointer)
            {
                case 0: //exit service mode
                    pInfoData.EditValue = 0x0000;  
                    Args.Add(pInfoData);
                    m_currentCmd = new PBCommand(enumSDKPBProtocolType.PB_Q_TYPE, 3, 0x5B, 2);
                    m_comModule.DPBPrmCmd(m_currentCmd, Args, m_replyPacket);
                    break;
                default:
                    isFinished = true;
                    break;
            }
            // Status text is shown only on the step that sends a command.
            if (!isFinished)
            {
                base.UpdateStatusEvent(this, new ReaderEventArgs("Exit serivce mode ... "));
            }
            m_readPointer++;
            return isFinished;
        }
        #endregion

        #region "Application Exiting Handler"
        /// <summary>
        /// when Device Tool Manager is about to close, it calls this method of all devices.
        /// If the 'serivce mode started' flag is set, current service session is aborted 
        /// and EJA'S service mode is exited gracefully 
        /// </summary>
        public void OnDTMClosing()
        {
            // Only OnRead_Click sets this flag, so a session that never started a read skips the
            // exit.
            if (_bExitServiceRequired)
            {
                if (this.IsBusy())
                {
                    // While busy, the running session is aborted instead of starting the exit
                    // sequence.
                    this.AbortOnDTMDisconnecting();
                }
                else
                {
                    this.OnExitService_Click();
                }
                // Cleared in both branches, so a second closing call does nothing.
                _bExitServiceRequired = false;
            } 
        }

        #endregion
        /// <summary>
        /// Sets m_currentCmd property to next command.
        /// </summary>
        /// <returns>Returns whether finished or not.</returns>
        protected override bool ReadVarNext()
        {
            bool isFinished = true;
            // Byte order is reset on every step; only the reply-read steps of ReadMemoryNext set
            // it to reverse.
            m_comModule.ReverseByteOrder = false;
            // States other than read and exit leave isFinished true and report finished at once.
            switch (_state)
            {
                case EnumServiceState.SVCSTATE_READ_PARAM:
                    isFinished = this.ReadMemoryNext();
                    break;
                case EnumServiceState.SVCSTATE_EXIT_SERVICE:
                    isFinished = this.ExitServiceMode();
                    break;
            }
            return isFinished;
        }


        protected void ReadRequest(EnumServiceState s)
        {
            if (_state != EnumServiceState.SVCSTATE_IDLE)
            {
                return;
            }
            // The state is stored before ReadParamFromDevice, so ReadVarNext already dispatches to
            // the requested sequence.
            _state = s;
            if (this.myOnCommStateChange != null) this.myOnCommStateChange(this, 
                 new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_OTHERS, _state));
            this.ReadParamFromDevice();
        }



        protected override void OnReadMemFinished(int errorType)
        {
            // Set before base.OnReadMemFinished, so anything that call triggers sees the reader
            // idle and can start a new request; subscribers are then told the idle state.
            _state = EnumServiceState.SVCSTATE_IDLE; //notify ASAP
            base.OnReadMemFinished(errorType);
            if (this.myOnCommStateChange != null) this.myOnCommStateChange(this, 
                 new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_OTHERS, _state));
     
        }

	    /// <summary>
	    /// Bit masks and captions for the error-record bit enumeration; each mask is a single bit,
	    /// and 0x200 has no caption.
	    /// </summary>
	    static AddrVarPair[] enumValCaption = new AddrVarPair[] {
			new AddrVarPair(0x1, "Out of zero adjustment range (AL.64)"),
			new AddrVarPair(0x2, "Out of span setting range (not used)"),
			new AddrVarPair(0x4, "Out of HRV setting range (not used)"),
			new AddrVarPair(0x8, "Out of LRV setting range (not used)"),
			new AddrVarPair(0x10, "Output abnormality (not used)"),
			new AddrVarPair(0x20, "Amplifier temperature abnormality (not used)"),
			new AddrVarPair(0x40, "Capsule temperature abnormality (AL.43)"),
			new AddrVarPair(0x80, "Static pressure abnormality (AL.42)"),
			new AddrVarPair(0x100, "Pressure abnormality (AL.41)"),
			new AddrVarPair(0x400, "Amplifier EEPROM abnormality (AL.02)"),
			new AddrVarPair(0x800, "Capsule EEPROM abnormality (AL.01)"),
			new AddrVarPair(0x1000, "Amplifier temperature sensor abnormality (not used)"),
			new AddrVarPair(0x2000, "Capsule temperature sensor abnormality (AL.01)"),
			new AddrVarPair(0x4000, "Pressure sensor abnormality (AL.01)"),
			new AddrVarPair(0x8000, "Out of display limit range (not used)")
		};
    }
}
