/*
 * Switches a device into and out of service mode by writing one two-byte parameter for each switch
 * through the base reader's command module. EnterServiceMode and ExitServiceMode reset
 * m_readPointer and pass a target state to WriteRequest. WriteRequest accepts it only when idle,
 * raises commStateChange and starts a base write. WriteVarNext then sends each step to
 * EnterServiceNext or ExitServiceNext according to _state: the step at pointer 0 sends the
 * command, and the next step reports that it is finished. OnReadMemFinished puts _state back to
 * idle and raises commStateChange again.
 */
using System.Collections;

using BelneDor;
using SDKTYPELIBLib;

namespace DTMAxfServicePA
{
	public delegate void OnCommStateChange(object sender, AsyncStatusEventArgs msg);

	public enum EnumServiceState : byte
		{
			SVCSTATE_IDLE                        = 0,			
			SVCSTATE_ENTER_SERVICE               = 1,
			SVCSTATE_EXIT_SERVICE                = 2, 
		}

		public class AXFReader : BelneDor.basePBDeviceReader
		{
			// events
			public event OnCommStateChange commStateChange;
			
			//
			// fields
			//
			protected ParInfo pInfoData;
			/// <summary>
			/// Step index within the current switch: 0 sends the command, and any later value ends
			/// the switch.
			/// </summary>
			protected int m_readPointer;
			protected EnumServiceState _state;
			/// <summary>
			/// Set by EnterServiceMode and cleared only by OnDTMClosing, so closing knows whether
			/// the device still has to leave service mode.
			/// </summary>
			private bool bInServiceMode;

			public AXFReader()
			{
				_state = EnumServiceState.SVCSTATE_IDLE;
				bInServiceMode = false;
			}

			// Release the event objects ..
			public override void Dispose()
			{
				// Drops all event subscribers before the base disposal runs.
				commStateChange = null;
				base.Dispose();
			}

			private ushort ENTER_SERVICE_MODE = 0x464D;
			private ushort EXIT_SERVICE_MODE;
			protected override void InitParList()
			{
				// The single UINT16 payload shared by both switches; each sending step overwrites
				// its EditValue first.
				pInfoData = new ParInfo("read_memory_data", TStatusType.PS_READWRITEABLE, TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT16);
				pInfoData.ByteLength = 2;
			}

			// enter service mode
			public void EnterServiceMode()
			{
				bInServiceMode = true;
				m_readPointer = 0;
				m_comModule.ReverseByteOrder = false;
				WriteRequest(EnumServiceState.SVCSTATE_ENTER_SERVICE, true);
			}

			private bool EnterServiceNext()
			{
				// Called outside the enter switch, it reports finished and sends nothing.
				if (_state != EnumServiceState.SVCSTATE_ENTER_SERVICE)
					return true;

				bool bFinish = false;
				ArrayList dataArray = new ArrayList();
				m_replyPacket = new ArrayList();
				switch (m_readPointer)
				{
				   case 0:
                       pInfoData.EditValue = ENTER_SERVICE_MODE;
					   dataArray.Add(pInfoData);			 
					   m_currentCmd = new PBCommand(enumSDKPBProtocolType.PBT_UNIVERSAL, 
						   7, 0xD2, 2);
					   m_comModule.DPBPrmCmd(m_currentCmd, dataArray, m_replyPacket);
					   break;
				   default:
					   bFinish = true;
					   break;
				}
				// The pointer also advances on the finishing call, so the call after the send
				// (pointer 1) returns true.
				m_readPointer += 1;
				return bFinish;
			}

            // exit service mode
			public void ExitServiceMode()
			{
				m_readPointer = 0;
				m_comModule.ReverseByteOrder = false;
				WriteRequest(EnumServiceState.SVCSTATE_EXIT_SERVICE, false);
			}

			private bool ExitServiceNext()
			{
				if (_state != EnumServiceState.SVCSTATE_EXIT_SERVICE)
					return true;

				bool bFinish = false;
				ArrayList dataArray = new ArrayList();
				m_replyPacket = new ArrayList();
				switch (m_readPointer)
				{
				case 0:
					pInfoData.EditValue = EXIT_SERVICE_MODE;
					dataArray.Add(pInfoData);			
					m_currentCmd = new PBCommand(enumSDKPBProtocolType.PBT_UNIVERSAL, 
						7, 0xD2, 2);
					m_comModule.DPBPrmCmd(m_currentCmd, dataArray, m_replyPacket);
					break;
				default:
					bFinish = true;
					break;
				}

				if (bFinish == false)
				{
					// The status message is raised only on the step that actually sends.
					UpdateStatusEvent(this, new ReaderEventArgs("Exit serivce mode ... "));
				}

				m_readPointer += 1;
				return bFinish;
			}

			public void OnDTMClosing()
			{
				if (bInServiceMode == true)
				{
					// When busy, the running action is aborted instead of starting the exit write;
					// the flag is cleared in both cases.
					if (IsBusy() == true)
						AbortOnDTMDisconnecting();
					else
						ExitServiceMode();
					bInServiceMode = false;
				}
			}

			protected override bool WriteVarNext()
			{
				// returns true for finish, false for could be continued
				bool result = true;
				// Byte order is set to non-reversed on every step, as well as when each switch
				// starts.
				m_comModule.ReverseByteOrder = false;

				switch (_state)
				{
				case EnumServiceState.SVCSTATE_ENTER_SERVICE: 
					result = EnterServiceNext();
					break;
				case EnumServiceState.SVCSTATE_EXIT_SERVICE: 
					result = ExitServiceNext();
					break;
				default:
					break;
				}
				return result;
			}

			protected void WriteRequest(EnumServiceState s, bool isExclusive)
			{
				// A request that arrives while another switch is in progress is dropped without
				// notice.
				if (_state == EnumServiceState.SVCSTATE_IDLE)
				{
					_state = s;
					if (commStateChange != null) 
						commStateChange(this, new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_OTHERS, this._state));

					if (isExclusive)
						WriteParamToDevice();
					else
						WriteParamNonExclusive();
				}
			}

			protected override void OnReadMemFinished(int errorType)
			{
				// Reset first, so the event raised below reports idle and WriteRequest accepts the
				// next request.
				this._state = EnumServiceState.SVCSTATE_IDLE;
				base.OnReadMemFinished(errorType);
				if (commStateChange != null) 
					commStateChange(this, new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_OTHERS, this._state));
			}
		}// EOC
	}
