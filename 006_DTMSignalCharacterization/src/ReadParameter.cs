/*
 * Reads one block of device parameters over the SDK and shows the values on a DrawGraph. Run picks
 * the block from readPattern, which is the X table values, the Y table values or the table entry
 * count. It collects the matching ParInfo objects into m_replyPacket and sends one PBCommand
 * through ExclvPBCmm. The reply arrives asynchronously through AsyncStatus at
 * SDKAsyncStatus_asyncResult, which tells the blocks apart by slot and index. It then writes the
 * values into those same ParInfo objects in list order.
 */
using System;

using System.Collections;
using BelneDor;

namespace DTMSignalCharacterization
{
	public class ReadParameter
	{
		/// <summary>
		/// Selects the block Run reads: 0 for X values, 1 for Y values and 2 for the table count;
		/// any other value sends nothing.
		/// </summary>
		private int readPattern;
		private SDKTYPELIBLib.ISDKManager m_SDKManager;
		private BelneDor.SdkActXParList m_ParCollection;
		private ExclvPBCmm			m_comModule;
		private AsyncStatus			m_SDKAsyncStatus;

		/// <summary>
		/// ParInfo objects that the reply handler fills in, in the order Run added them.
		/// </summary>
		private ArrayList			m_replyPacket;

		private PBCommand			m_currentCmd;

		private SDKTYPELIBLib.ISDKCommServer	m_SDKCommServer;

		private DrawGraph dg;

		
		public ReadParameter(DrawGraph dg,
							 SDKTYPELIBLib.ISDKManager sdkManager, 
							 BelneDor.SdkActXParList parCollection,
							 int readPattern)
		{
			this.m_SDKManager = sdkManager;
			this.m_ParCollection = parCollection;
			this.readPattern = readPattern;
			this.dg = dg;

			// Created first because ExclvPBCmm takes this status object in its constructor and
			// reports replies through it.
			m_SDKAsyncStatus = new AsyncStatus();
			m_comModule = new ExclvPBCmm(m_SDKAsyncStatus);
		}


		public void Run()
		{
			Byte slotNo = 5;
			Byte DDM_INDEX = 16;

			Byte XYTABLE_TABLENUM_INDEX = 38;
			Byte XYTABLE_READ_X_INDEX = 141;
			Byte XYTABLE_READ_Y_INDEX = 142;
			ParInfo parTmp = null;

			m_comModule.setCommServer(m_SDKManager);
			// Attached before the command below is sent, so the reply is routed to
			// SDKAsyncStatus_asyncResult.
			m_SDKAsyncStatus.asyncResult += new AsyncResultHandler(SDKAsyncStatus_asyncResult);
			
			// Passed as the command's value list and left empty for all three patterns.
			ArrayList valueArray = new ArrayList();

			m_replyPacket = new ArrayList();
			string parName = null;

			switch(readPattern) 
			{
				case 0:
					// Runs for i = 1 to 31, so 31 X entries are queued, and the handler reads 31
					// floats of 4 bytes each, 124 bytes in all.
					for(int i = 1; i < 32; i++)
					{
						parName = "trans1_table_value_x_" + i.ToString();
						parTmp = m_ParCollection.GetItemByID(parName);
						m_replyPacket.Add(parTmp);
						parName = null;
					}
					// Targets slot 5 at index 16 + 141 = 157, which the handler matches to send
					// the reply to the X branch.
					m_currentCmd = new PBCommand(SDKTYPELIBLib.enumSDKPBProtocolType.enumSDKPBProtocolType_LCD,
						slotNo,
						(UInt16)(DDM_INDEX + XYTABLE_READ_X_INDEX),
						0);

					m_comModule.DPBPrmCmd(m_currentCmd, valueArray, m_replyPacket);

					break;

				case 1:
					for(int i = 1; i < 32; i++)
					{
						parName = "trans1_table_value_y_" + i.ToString();
						parTmp = m_ParCollection.GetItemByID(parName);
						m_replyPacket.Add(parTmp);
						parName = null;
					}
					// Index 16 + 142 = 158 marks the reply as Y table values.
					m_currentCmd = new PBCommand(SDKTYPELIBLib.enumSDKPBProtocolType.enumSDKPBProtocolType_LCD,
						slotNo,
						(UInt16)(DDM_INDEX + XYTABLE_READ_Y_INDEX),
						0);

					m_comModule.DPBPrmCmd(m_currentCmd, valueArray, m_replyPacket);

					break;
				
				case 2:
					parName = "trans1_tab_actual_number";
					parTmp = m_ParCollection.GetItemByID(parName);
					m_replyPacket.Add(parTmp);
					parName = null;

					// Index 16 + 38 = 54 marks the reply as the table entry count.
					m_currentCmd = new PBCommand(SDKTYPELIBLib.enumSDKPBProtocolType.enumSDKPBProtocolType_LCD,
						slotNo,
						(UInt16)(DDM_INDEX + XYTABLE_TABLENUM_INDEX),
						0);

					m_comModule.DPBPrmCmd(m_currentCmd, valueArray, m_replyPacket);

					break;


			}
		}
		#region SDK 非同期受信スレッド

		/// <summary>
		/// SDK - 非同期受信スレッドの受信イベント(デリゲート)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="msg"></param>
		public virtual void SDKAsyncStatus_asyncResult(object sender, AsyncStatusEventArgs msg)
		{

			// Error information events update no parameter.
			if(msg.AsyncStatusType == TAsyncStatusEventArg.EVTNARG_ERRINFO)
			{
				return;
			}

			if(msg.AsyncStatusType == TAsyncStatusEventArg.EVNTARG_STATUS)
			{
				SDKTYPELIBLib.enumSDKAsyncStatus AsyncResult = (SDKTYPELIBLib.enumSDKAsyncStatus)msg.Message;

				const int SDKASYNCSTS_COMPLETE = 2;


				// A cancelled request returns without touching m_replyPacket.
				if(AsyncResult == SDKTYPELIBLib.enumSDKAsyncStatus.enumSDKAsyncStatus_Cancel)
				{
					// Cancelは終了処理
					return;
				}

				AsyncStatus asyncStatus = (AsyncStatus)sender;

				// Switching on this constant always enters the completion branch for any status
				// other than cancel.
				switch(SDKASYNCSTS_COMPLETE)
				{
					case SDKASYNCSTS_COMPLETE:

						// YOKCommLibのメソッドStatusスプリットの処理
						m_comModule.GetStatusCode();

						// 受信処理
						const Byte slotNo = 5;
						const Byte DDM_INDEX = 16;
						const Byte XYTABLE_TABLENUM_INDEX = 38;
						const Byte XYTABLE_READ_X_INDEX = 141;
						const Byte XYTABLE_READ_Y_INDEX = 142;


						// WorkerData carries the reply bytes together with the slot and index of
						// the command they answer.
						SDKPBProtocol dataInfo = (SDKPBProtocol)asyncStatus.WorkerData;

						if(dataInfo.ReplyData != null)
						{
							if(dataInfo.Slot == slotNo 
								&& dataInfo.Index == (DDM_INDEX + XYTABLE_TABLENUM_INDEX))
							{
								// Only the entry with this NameID is set, and it takes the first
								// reply byte.
								foreach (BelneDor.ParInfo parInfo in m_replyPacket)
								{
									if(parInfo.NameID == "trans1_tab_actual_number")
									{
										byte[] reply = (byte[])dataInfo.ReplyData;

										parInfo.Value = reply[0];
										dg.UpdateParamDisplay(parInfo.NameID, parInfo, (int)TAttributeType.attributeValue);
									}
								}
							}
							else if(dataInfo.Slot == slotNo 
								&& dataInfo.Index == (DDM_INDEX + XYTABLE_READ_X_INDEX))
							{
								int i = 1;
								foreach (BelneDor.ParInfo parInfo in m_replyPacket)
								{
									// Entry i takes the float starting at byte offset (i - 1) * 4;
									// for example, entry 3 starts at offset 8.
									parInfo.Value = DTMDataConverter.ByteArrayToFloat((byte[])dataInfo.ReplyData, (i - 1) * 4);
									dg.UpdateParamDisplay(parInfo.NameID, parInfo, (int)TAttributeType.attributeValue);
									i++;
								}

							}
							else if(dataInfo.Slot == slotNo 
								&& dataInfo.Index == (DDM_INDEX + XYTABLE_READ_Y_INDEX))
							{
								int i = 1;
								foreach (BelneDor.ParInfo parInfo in m_replyPacket)
								{
									// Uses the same layout as the X branch, applied to the Y
									// entries.
									parInfo.Value = DTMDataConverter.ByteArrayToFloat((byte[])dataInfo.ReplyData, (i - 1) * 4);
									dg.UpdateParamDisplay(parInfo.NameID, parInfo, (int)TAttributeType.attributeValue);
									i++;
								}
							}
						}
						break;
				}
			}
		}

		#endregion 	
	}
}
