/*
 * Runs stepwise device sequences over a PB command module: a full or general parameter read, a
 * user memory read, a recover-count reset and a service-mode exit. Each public entry point acts
 * only while the service state is idle. It resets m_readPointer and sets at most one mode flag,
 * then ReadRequest moves _state off idle, notifies commStateChange listeners and calls
 * ReadParamFromDevice. Each call of the ReadVarNext override picks ReadMemory, ReadMemoryNext,
 * ResetRecover or ExitServiceMode by _state and the flags; that method sends at most one command
 * for the current m_readPointer, advances it and returns true when the sequence is over.
 * ParIDLookup feeds both the parameter list built in InitParList and the group lists built by
 * setCommPair. OnReadMemFinished puts the state back to idle and clears the flags, and
 * OnDTMClosing exits or aborts when the host closes after a read was started.
 */
using System;
using System.Windows.Forms;
using SDKTYPELIBLib;
using BelneDor;
using System.Collections;
using ServiceCommonUtils;

namespace DTMEjxEjanextService2PA
{
    /// <summary>
    /// All sequences share pInfoAddr, pInfoLen, pInfoData, m_replyPacket and m_readPointer. Only
    /// one sequence may run at a time, which ReadRequest enforces by refusing any request unless
    /// _state is idle.
    /// </summary>
    public class EJXEJANEXTReader : basePBDeviceReader
    {
        /// <summary>
        /// Must equal the row count of ParIDLookup (36 now). InitParList registers rows 0 to
        /// NUM_OF_PAIR_STRUCTS-1, so a larger value overruns the table and a smaller one leaves
        /// rows unregistered. The full read passes NUM_OF_PAIR_STRUCTS-2 as its last row index.
        /// </summary>
        protected const int NUM_OF_PAIR_STRUCTS = 36;
        /// <summary>
        /// Last row index for the general read. The group-100 read jumps the pointer from row 19
        /// straight to row 34, and 34 &gt; 32 ends the pass. So the general read covers rows 0 to
        /// 33, with rows 19 to 33 filled by one reply, and leaves out recover_count and
        /// read_memory_data.
        /// </summary>
        protected const int NUM_OF_PAIR_STRUCTS_GENERAL = 32;
        /// <summary>
        /// At most one of these three flags steers the next READ_PARAM run, checked in the order
        /// memory, general, clear. ReadVarNext clears a flag when its sequence finishes, and
        /// OnReadMemFinished clears all three when a pass ends.
        /// </summary>
        public bool isReadMemoryNow = false;
        public bool isGeneralReadNow = false;
        public bool isClearRecoverCountNow = false;
        /// <summary>
        /// Every public entry point checks this against SVCSTATE_IDLE. ReadRequest sets it to the
        /// requested operation and OnReadMemFinished returns it to idle; the step methods end at
        /// once when it no longer matches their operation.
        /// </summary>
        protected EnumServiceState _state;

        public EJXEJANEXTReader()
        { }
        /// <summary>
        /// Drops every commStateChange handler before base disposal so no listener is called from
        /// or kept alive by a disposed reader.
        /// </summary>
        public override void Dispose()
        {
            commStateChange = null;
            base.Dispose();
        }
        /// <summary>
        /// Raised with EVNTARG_OTHERS and the current _state when a request starts and again when a
        /// pass finishes.
        /// </summary>
        public event OnCommStateChange commStateChange;


        /// <summary>
        /// Row order is part of the logic. ReadMemoryNext maps step numbers to row indexes,
        /// ResetRecover reads row 34 by index, and setCommPair collects group names in table order.
        /// The rows of a group must be contiguous, and the first one must be the one whose
        /// RecSubIndex is 0. ReadMemoryNext sends the group read only on that row and then jumps
        /// past the rest of the group.
        /// </summary>
        public VariableDefine[] ParIDLookup = new VariableDefine[]
        {
                /* 型式情報 -----------*/
            new VariableDefine(0x2,  "STB", "TEST_4",         -1, -1,  -1, -1, 0x00401124, -1, "",       -1, -1, true,  6, 4, ":0.00",
                "Style No."),

            new VariableDefine(0x0,  "STB", "SENSOR_SN",       5, 61,  -1, -1, 0          , -1, "",       -1, -1, false,10, 32, ":s",
                "Serial No."),
            new VariableDefine(0x0,  "STB", "MANUFAC_DATE",    5, 93,  -1, -1, 0          , -1, "",       -1, -1, false,13,  7, ":d",
                "Mftr. Date"),

            new VariableDefine(0x0,  "STB", "SPECIAL_ORDER_ID",5, 92,  -1, -1, 0          , -1, "",       -1, -1, false,10,  32,":s",
                "Extra No."),

            new VariableDefine (0x1, "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 150, "TEST_KEY3",-1, 0, false, 10, 16, ":s",
                "Cap sn"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 150, "TEST_KEY3",-1, 1, false,  9,  3, ":d",
                "Cap date"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 150, "TEST_KEY3",-1, 2, false,  2,  1, ":d",
                "dummy"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 150, "TEST_KEY3",-1, 3, false,  7,  4, ":0.00",
                "Cap rev"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 150, "TEST_KEY3",-1, 4, false, 10,  8, ":s",
                "Cap info"),

            new VariableDefine (0x0, "RS", "SOFT_DESC",        0, 33,  -1, -1, 0          , -1, "", -1, -1, false, 10,  32,":s",
                "Soft Description"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 151, "TEST_KEY3",-1, 0, false, 10, 16, ":s",
                "Sens sn"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 151, "TEST_KEY3",-1, 1, false,  9,  3, ":d",
                "Sens date"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 152, "TEST_KEY3",-1, 0, false, 10, 16, ":s",
                "Driver sn"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 152, "TEST_KEY3",-1, 1, false,  9,  3, ":d",
                "Driver date"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",       5, 177, -1, 0, 0x00001481, 153, "TEST_KEY3",-1, 0, false, 10, 16, ":s",
                "Amp sn"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",       5, 177, -1, 0, 0x00001481, 153, "TEST_KEY3",-1, 1, false,  9,  3, ":d",
                "Amp date"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",       5, 177, -1, 0, 0x00001481, 153, "TEST_KEY3",-1, 2, false,  2,  1, ":d",
                "dummy"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",       5, 177, -1, 0, 0x00001481, 153, "TEST_KEY3",-1, 3, false,  7,  4, ":0.00",
                "Amp rev"),

            new VariableDefine (0x1, "STB", "TEST_KEY1",       5, 177, -1, 0, 0x00001481, 153, "TEST_KEY3",-1, 4, false, 10,  8, ":s",
                "Amp info."),

        //-------------------------------
            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 0, false,  7,  4, ":F",
                "Fc(Hz)"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 1, false,  7,  4, ":F",
                "Fr(Hz)"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 2, false,  7,  4, ":F",
                "Fts(Hz)"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 3, false,  7,  4, ":F",
                "Fta(Hz)"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 4, false,  7,  4, ":F",
                "DP comp"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 5, false,  7,  4, ":F",
                "SP comp"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 6, false,  7,  4, ":F",
                "X"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 7, false,  7,  4, ":F",
                "Y"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 8, false,  7,  4, ":F",
                "Yh"),


            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 9, false,  7,  4, ":F",
                "DP adj"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 10, false,  7,  4, ":F",
                "SP adj"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 11, false,  7,  4, ":F",
                "DP A rate"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 12, false,  7,  4, ":F",
                "DP B rate"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 13, false,  7,  4, ":F",
                "DP C rate"),

            new VariableDefine (0x1,  "STB", "TEST_KEY1",      -1, -1,  -1, 0, 0x00001481, 100, "TEST_KEY2",-1, 14, false,  7,  4, ":F",
                "SP rate"),

            new VariableDefine (0x0,  "STB", "TEST_KEY1",       5, 180, -1, 0, 0, 7, "TEST_KEY3",-1, 0, true, 1, 1, ":x2",
                "recover_count"),

            new VariableDefine (0x2,  "STB", "TEST_4",         -1, -1, -1, -1, 0, -1, "",       -1, -1, true,  6, 4, ":s",
                "read_memory_data"),

        };

        /// <summary>
        /// Lists the display labels in an order that differs from ParIDLookup: X, Y and Yh come
        /// right after Fta, and DP adj sits after SP comp. It has no entries for the two dummy rows
        /// or read_memory_data.
        /// </summary>
        public string[] labelsOrder = {
                                    "Style No.",
                                    "Serial No.","Mftr. Date",
                                    "Extra No.",
                                    "Cap sn","Cap date","Cap rev","Cap info",
                                    "Soft Description",
                                    "Sens sn","Sens date"
                                    ,"Driver sn","Driver date",
                                    "Amp sn","Amp date","Amp rev","Amp info.",
                                    "Fc(Hz)","Fr(Hz)","Fts(Hz)","Fta(Hz)","X","Y","Yh","DP comp","SP comp","DP adj","DP A rate","DP B rate","DP C rate","SP adj","SP rate",
                                    "recover_count"
                                      };

        /// <summary>
        /// Shared argument and reply slots for the memory-access commands. ReadMemoryNext,
        /// ReadMemory, ResetRecover and ExitServiceMode overwrite pInfoData's EditValue before each
        /// use, and ReadMemoryNext also rewrites pInfoAddr and pInfoLen for its pattern-2 rows.
        /// </summary>
        protected ParInfo pInfoAddr;
        protected ParInfo pInfoLen;
        protected ParInfo pInfoData;
        /// <summary>
        /// Registers the three memory-access slots and then one parameter per ParIDLookup row, so
        /// the later GetItemByID lookups by label find them. It then builds the group lists.
        /// </summary>
        protected override void InitParList()
        {
            // Status type
            ParInfo pi;
            // Table parameters start uninitialized but readable until a read fills them.
            TStatusType initialStatus = TStatusType.PS_UNINITIALIZED | TStatusType.PS_READABLE;

            // A 4-byte unsigned address, written as the first argument of the 0xb4 memory command
            // and echoed back as the first reply field.
            pInfoAddr = new ParInfo("read_memory_addr",
                TStatusType.PS_WRITEABLE,
                TVariableType.VARIABLETYPE_DEFAULT,
                TValueType.VALTYPE_UINT32);
            pInfoAddr.ByteLength = 4;


            // A 1-byte length that follows the address in the memory command and its reply.
            pInfoLen = new ParInfo("read_memory_len",
               TStatusType.PS_WRITEABLE,
               TVariableType.VARIABLETYPE_DEFAULT,
               TValueType.VALTYPE_BYTE);
            pInfoLen.ByteLength = 1;

            // A 2-byte word used as the value of the 0xb1 mode command and as the third field of
            // the memory command. It is not added to m_parList here.
            pInfoData = new ParInfo("read_memory_data",
                TStatusType.PS_READWRITEABLE,
                TVariableType.VARIABLETYPE_DEFAULT,
                TValueType.VALTYPE_UINT16);
            pInfoData.ByteLength = 2;

            // Walks the first NUM_OF_PAIR_STRUCTS rows by index, so NUM_OF_PAIR_STRUCTS must not
            // exceed the table length.
            for (int t = 0; t < NUM_OF_PAIR_STRUCTS; t++)
            {
                VariableDefine vd = ParIDLookup[t];

                // ParamType is narrowed to a byte before being cast to TValueType.
                pi = new ParInfo(vd.StrLabel, initialStatus, vd.StrDispFormat, (TValueType)((Byte)vd.ParamType));
                pi.ByteLength = vd.ParamSize;
                pi.Label = vd.StrLabel;
                m_parList.AddParameter(pi);
            }
            setCommPair();
        }

        /// <summary>
        /// Sets no mode flag, so ReadVarNext takes the full-read branch. _bExitServiceRequired is
        /// set because the sequence's first step changes the device mode, and OnDTMClosing needs to
        /// undo that.
        /// </summary>
        public void OnRead_Click()
        {
            if (_state != EnumServiceState.SVCSTATE_IDLE)
                return;
            _bExitServiceRequired = true;

            m_readPointer = 0;
            m_comModule.ReverseByteOrder = false;
            ReadRequest(EnumServiceState.SVCSTATE_READ_PARAM);
        }

        /// <summary>
        /// Returns without parsing anything if another operation is running. Otherwise the hex
        /// address is stored before the flag is set, and ReadMemory later sends it unchanged.
        /// </summary>
        public void OnRead_Click4ReadMemory(string addr, byte len)
        {
            if (_state != EnumServiceState.SVCSTATE_IDLE)
                return;
            // Parses plain hex digits with no prefix, e.g. "1F00" gives 7936. Text that is not hex
            // throws FormatException before any flag or state changes.
            pInfoAddr.EditValue = int.Parse(addr, System.Globalization.NumberStyles.HexNumber);
            pInfoLen.EditValue = len;
            pInfoAddr.Value = pInfoAddr.EditValue;
            pInfoLen.Value = pInfoLen.EditValue;
            isReadMemoryNow = true;

            _bExitServiceRequired = true;

            m_readPointer = 0;
            m_comModule.ReverseByteOrder = false;
            ReadRequest(EnumServiceState.SVCSTATE_READ_PARAM);
        }
        /// <summary>
        /// Starts the general read, which stops after row NUM_OF_PAIR_STRUCTS_GENERAL as traced at
        /// that constant.
        /// </summary>
        public void OnRead_Click4ReadGeneral()
        {
            if (_state != EnumServiceState.SVCSTATE_IDLE)
                return;
            isGeneralReadNow = true;

            _bExitServiceRequired = true;

            m_readPointer = 0;
            m_comModule.ReverseByteOrder = false;
            ReadRequest(EnumServiceState.SVCSTATE_READ_PARAM);
        }

        /// <summary>
        /// Starts the reset sequence in ResetRecover. The flag is cleared when that sequence
        /// finishes or when the pass ends.
        /// </summary>
        public void OnRead_Click4Clear()
        {
            if (_state != EnumServiceState.SVCSTATE_IDLE)
                return;
            isClearRecoverCountNow = true;
            _bExitServiceRequired = true;

            m_readPointer = 0;
            m_comModule.ReverseByteOrder = false;
            ReadRequest(EnumServiceState.SVCSTATE_READ_PARAM);
        }
        /// <summary>
        /// ParIDLookUpで定義されている内容をReadMemoryで効率よく読み出すためのペアリスト
        /// </summary>
        public CommPair[] CommPair;
        /// <summary>
        /// Step number within the running sequence. Every entry point resets it to 0, and the step
        /// methods advance it by one or more per call.
        /// </summary>
        protected int m_readPointer;
        /// <summary>
        /// ParIDLookUpで定義されている内容をReadMemoryで効率よく読み出すための関数
        /// </summary>
        public void setCommPair()
        {
            // The slot order is fixed at 150, 151, 152, 153, 100, because ReadMemoryNext's switch
            // picks CommPair[0] to [4] by those group IDs. Each second argument matches the number
            // of table rows tagged with that ID: 5, 2, 2, 5 and 15.
            CommPair = new CommPair[5];
            int nameIndex = 0;
            CommPair[0] = new CommPair(150, 5);
            CommPair[1] = new CommPair(151, 2);
            CommPair[2] = new CommPair(152, 2);
            CommPair[3] = new CommPair(153, 5);
            CommPair[4] = new CommPair(100, 15);

            // The five scans are identical except for the group ID and target slot. nameIndex restarts
            // at 0 for each group, and names are stored in table order.
            for (int t = 0; t < ParIDLookup.Length; t++)
            {
                if (ParIDLookup[t].SendItem2 == 150)
                { CommPair[0].ParameterName[nameIndex] = ParIDLookup[t].StrLabel; nameIndex++; }
            }
            nameIndex = 0;
            for (int t = 0; t < ParIDLookup.Length; t++)
            {
                if (ParIDLookup[t].SendItem2 == 151)
                { CommPair[1].ParameterName[nameIndex] = ParIDLookup[t].StrLabel; nameIndex++; }
            }
            nameIndex = 0;
            for (int t = 0; t < ParIDLookup.Length; t++)
            {
                if (ParIDLookup[t].SendItem2 == 152)
                { CommPair[2].ParameterName[nameIndex] = ParIDLookup[t].StrLabel; nameIndex++; }
            }
            nameIndex = 0;
            for (int t = 0; t < ParIDLookup.Length; t++)
            {
                if (ParIDLookup[t].SendItem2 == 153)
                { CommPair[3].ParameterName[nameIndex] = ParIDLookup[t].StrLabel; nameIndex++; }
            }
            nameIndex = 0;
            for (int t = 0; t < ParIDLookup.Length; t++)
            {
                if (ParIDLookup[t].SendItem2 == 100)
                { CommPair[4].ParameterName[nameIndex] = ParIDLookup[t].StrLabel; nameIndex++; }
            }



        }
        /// <summary>
        /// ペアリストandReadMemory関数を使ってSoftDescriptionなどを読み出す
        /// </summary>
        /// <param name="num_of_pair"></param>
        /// <returns></returns>
        private bool ReadMemoryNext(int num_of_pair)
        {
            // Ends the sequence if the state changed since the pass began.
            if (_state != EnumServiceState.SVCSTATE_READ_PARAM)
                // aborted operation
                return true;

            // update progress
            if ((m_readPointer >= 0) && (m_readPointer <= num_of_pair * 2))
            {
                // Two steps cover one row, so halving gives the rows done. For example,
                // m_readPointer 10 reports "5/34" in a full read.
                int progress = m_readPointer / 2;
                UpdateStatusEvent(this, new ReaderEventArgs("Now uploading... " + progress + "/" + num_of_pair));
            }
            bool finished = false;

            ArrayList arg = new ArrayList();
            m_replyPacket = new ArrayList();
            ParInfo pInfoTail = new ParInfo("dummy", TStatusType.PS_NOTEXIST,
              ":s", TValueType.VALTYPE_STRING);

            // Step 0 writes 0x464d through the 0xb1 command that ExitServiceMode later sends with
            // 0. Each later row r uses steps 2r+1 (request) and 2r+2 (reply), giving row
            // (p+1)/2-1. The pass ends, without advancing the pointer, once that row index exceeds
            // num_of_pair.
            if (m_readPointer == 0)
            {
                pInfoData.EditValue = 0x464d;
                arg.Add(pInfoData);
                m_currentCmd = new PBCommand
                            (enumSDKPBProtocolType.SDKPB_PRMPRIVATECMD,
                            5, // ファームトップ
                            0xb1,
                            2); // サブインデックス CST0

                m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
            }            
            
            else if ((m_readPointer + 1) / 2 - 1 > num_of_pair)
                return true;

            else if (m_readPointer % 2 != 0)
            {

                //変数ID(指定対() [s2:pattern] [s1:cmd] --------------------------------------------------------------------------------------
                if (ParIDLookup[(m_readPointer + 1) / 2 - 1].Pattern == 1)
                {
                    // Only a group's first row sends the group select here. The other rows of a
                    // group are never reached because the reply step jumps past them; a row that
                    // is not first in its group sends nothing on this step.
                    if (ParIDLookup[(m_readPointer + 1) / 2 - 1].RecSubIndex == 0)
                    {
                        ParInfo p3 = new ParInfo("default", TStatusType.PS_READWRITEABLE,
                                TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT16);
                        p3.ByteLength = 2;
                        p3.EditValue = ParIDLookup[(m_readPointer + 1) / 2 - 1].SendItem1;
                        arg.Add(p3);
                        ParInfo p4 = new ParInfo("default", TStatusType.PS_READWRITEABLE,
                            TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT16);
                        p4.ByteLength = 2;
                        p4.EditValue = ParIDLookup[(m_readPointer + 1) / 2 - 1].SendItem2;
                        arg.Add(p4);

                        // As in every private command here, the last number equals the arguments'
                        // total ByteLength: two 2-byte values give 4.
                        m_currentCmd = new PBCommand
                            (enumSDKPBProtocolType.SDKPB_PRMPRIVATECMD,
                            5, // ファームトップ
                            0xae,
                            4); // サブインデックス

                        m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    }

                    //READ_MEMORYで読むやつ[s1:slot] [s2:変数ID] [size] ----------------------------------------------------------------------


                }

                else if (ParIDLookup[(m_readPointer + 1) / 2 - 1].Pattern == 2)
                {
                    // Pattern-2 rows read memory: the address comes from the row and the length is
                    // the parameter's own size.
                    pInfoAddr.EditValue = ParIDLookup[(m_readPointer + 1) / 2 - 1].SendItem1;

                    pInfoLen.EditValue = ParIDLookup[(m_readPointer + 1) / 2 - 1].ParamSize;
                    pInfoData.EditValue = 0x5244;
                    arg.Add(pInfoAddr);
                    arg.Add(pInfoLen);
                    arg.Add(pInfoData);

                    for (int i = 0; i < 8; i++)
                    {
                        ParInfo p0 = new ParInfo("default", TStatusType.PS_READWRITEABLE,
                         TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT32);
                        p0.ByteLength = 4;
                        p0.EditValue = 0;
                        arg.Add(p0);
                    }

                    // 39 is the argument byte total: 4 (address) + 1 (length) + 2 (word) + 8 × 4
                    // (zero padding).
                    m_currentCmd = new PBCommand
                        (enumSDKPBProtocolType.SDKPB_PRMPRIVATECMD,
                        5, // ファームトップ
                        0xb4,
                        39); // サブインデックス

                    m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);

                }

                //一定間隔でサーバーにデータを読みに行くやつ(BPC80) -----------------------------------------------------------------------------
                else
                {
                    // Pattern-0 rows need no request. One public read with no arguments fills the
                    // row's own parameter, from the row's slot at RelativeIndex + 16.
                    arg = null;
                    ParInfo p1 = m_parList.GetItemByID(ParIDLookup[(m_readPointer + 1) / 2 - 1].StrLabel);
                    m_replyPacket.Add(p1);


                    m_currentCmd = new PBCommand
                       (enumSDKPBProtocolType.SDKPB_PRMPUBLICCMD,
                       ParIDLookup[(m_readPointer + 1) / 2 - 1].SlotNumber, // Slot番号
                       ParIDLookup[(m_readPointer + 1) / 2 - 1].RelativeIndex + 16, // AINディスクリプタ
0       );

                    m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);

                    // The extra increment, together with the one at the end, skips this row's
                    // reply step. For example, Serial No. at step 3 moves to step 5, the request
                    // step of row 2.
                    m_readPointer++;
                }
            }

            //Pair1 ---------------------------------  ------------------------------------------------
            else if (m_readPointer % 2 == 0)
            {
                //Read memory ------------------------------------------------------------------  -----
                if (ParIDLookup[m_readPointer / 2 - 1].Pattern == 1)
                {
                    if (ParIDLookup[m_readPointer / 2 - 1].RecSubIndex == 0)
                    {
                        // The group read sends no arguments. The reply packet lists every
                        // parameter in the group, in the order stored by setCommPair, so one reply
                        // fills them all.
                        arg = null;

                        switch (ParIDLookup[m_readPointer / 2 - 1].SendItem2)
                        {
                            case 150:
                                for (int t = 0; t < CommPair[0].ParameterName.Length; t++)
                                {
                                    ParInfo p1 = m_parList.GetItemByID(CommPair[0].ParameterName[t]);
                                    m_replyPacket.Add(p1);
                                }

                                m_currentCmd = new PBCommand
                                        (enumSDKPBProtocolType.SDKPB_PRMPUBLICCMD,
                                        5, // ファームトップ
                                        176,
                                        0      // サブインデックス
                                        );

                                m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    
                                break;

                            case 151:
                                for (int t = 0; t < CommPair[1].ParameterName.Length; t++)
                                {
                                    ParInfo p1 = m_parList.GetItemByID(CommPair[1].ParameterName[t]);
                                    m_replyPacket.Add(p1);
                                }

                                m_currentCmd = new PBCommand
                                        (enumSDKPBProtocolType.SDKPB_PRMPUBLICCMD,
                                        5, // ファームトップ
                                        176,
                                        0      // サブインデックス
                                        );

                                m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                      
                                break;

                            case 152:
                                for (int t = 0; t < CommPair[2].ParameterName.Length; t++)
                                {
                                    ParInfo p1 = m_parList.GetItemByID(CommPair[2].ParameterName[t]);
                                    m_replyPacket.Add(p1);
                                }

                                m_currentCmd = new PBCommand
                                        (enumSDKPBProtocolType.SDKPB_PRMPUBLICCMD,
                                        5, // ファームトップ
                                        176,
                                        0     // サブインデックス
                                        );

                                m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                
                                break;

                            case 153:
                                for (int t = 0; t < CommPair[3].ParameterName.Length; t++)
                                {
                                    ParInfo p1 = m_parList.GetItemByID(CommPair[3].ParameterName[t]);
                                    m_replyPacket.Add(p1);
                                }

                                m_currentCmd = new PBCommand
                                        (enumSDKPBProtocolType.SDKPB_PRMPUBLICCMD,
                                        5, // ファームトップ
                                        176,
                                        0      // サブインデックス
                                        );

                                m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
  
                                break;

                            // Group 100 is read with index 175, while the other four groups use
                            // 176.
                            case 100:
                                for (int t = 0; t < CommPair[4].ParameterName.Length; t++)
                                {
                                    ParInfo p1 = m_parList.GetItemByID(CommPair[4].ParameterName[t]);
                                    m_replyPacket.Add(p1);
                                }

                                m_currentCmd = new PBCommand
                                        (enumSDKPBProtocolType.SDKPB_PRMPUBLICCMD,
                                        5, // ファームトップ
                                        175,
                                        0      // サブインデックス
                                        );

                                m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                         
                                break;
                            // An unknown group ID sends nothing, but the jump below still runs.
                            default:    
                                break;
                        }
            
                    }
                    // Skips the rest of the group using the first nonzero count from NumofEntry.
                    // At step 10 on Cap sn with a count of 5: 10 + (5-2)*2 + 1 = 17, and the two
                    // increments make 19. Row (19+1)/2-1 = 9 is Soft Description, the first row
                    // after the group. For group 100 at step 40 with a count of 15, the result is
                    // 69, which is row 34.
                    for (int i = 0; i < CommPair.Length; i++)
                    {
                        int entryCount = CommPair[i].NumofEntry(ParIDLookup[(m_readPointer + 1) / 2 - 1].SendItem2);
                        if (entryCount != 0)
                        { m_readPointer = m_readPointer + (entryCount - 2) * 2 + 1; break; }
                    }



                    m_readPointer++;

                }

                //一定間隔でサーバーにデータを読みに行くやつ(EJA700DComの差圧値)--------------------------------  ------------------------
                else if (ParIDLookup[m_readPointer / 2 - 1].Pattern == 2)
                {
                    // The reply is parsed into address, length, word, the row's parameter and a
                    // 28-byte tail, in that order. It is read with reversed byte order.
                    ParInfo p1 = m_parList.GetItemByID(ParIDLookup[m_readPointer / 2 - 1].StrLabel);
                    pInfoTail = new ParInfo("dummy", TStatusType.PS_NOTEXIST,
                        "", TValueType.VALTYPE_STRING);
                    pInfoTail.ByteLength = 28;

                    m_replyPacket.Add(pInfoAddr);
                    m_replyPacket.Add(pInfoLen);
                    m_replyPacket.Add(pInfoData);
                    m_replyPacket.Add(p1);
                    m_replyPacket.Add(pInfoTail);

                    m_currentCmd = new PBCommand
                            (enumSDKPBProtocolType.SDKPB_PRMPUBLICCMD,
                            5, // ファームトップ
                            0xb4,
                            0      // サブインデックス
                            );
                    // Applies only to this reply. ReadVarNext sets it back to false before the
                    // next step.
                    m_comModule.ReverseByteOrder = true;
                    m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                }
                //-------------------------------------------------------------------------------  ------------------------

            }

            // Common increment. It moves a request step to its reply step, or a reply step to the
            // next row's request step.
            m_readPointer++;
            return finished;
        }

        /// <summary>
        /// Four steps: enter the mode, send the memory request built from the address and length
        /// set by OnRead_Click4ReadMemory, read the reply, then finish on step 3.
        /// </summary>
        private bool ReadMemory()
        {
            if (_state != EnumServiceState.SVCSTATE_READ_PARAM)
                // aborted operation
                return true;

            bool finished = false;

            ArrayList arg = new ArrayList();
            m_replyPacket = new ArrayList();
            ParInfo pInfoTail = new ParInfo("dummy", TStatusType.PS_NOTEXIST,
              ":s", TValueType.VALTYPE_STRING);

            switch (m_readPointer)
            {
                case 0:
                    pInfoData.EditValue = 0x464d;
                    arg.Add(pInfoData);
                    m_currentCmd = new PBCommand
                                (enumSDKPBProtocolType.SDKPB_PRMPRIVATECMD,
                                5, // ファームトップ
                                0xb1,
                                2); // サブインデックス CST0

                    m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    break;
                case 1:
                case 2:
                    // Cases 1 and 2 share this block, and parity picks the request (1) or the
                    // reply (2).
                    if (m_readPointer % 2 != 0)
                    {
                        pInfoData.EditValue = 0x5244;
                        arg.Add(pInfoAddr);
                        arg.Add(pInfoLen);
                        arg.Add(pInfoData);

                        for (int i = 0; i < 8; i++)
                        {
                            ParInfo p0 = new ParInfo("default", TStatusType.PS_READWRITEABLE,
                             TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT32);
                            p0.ByteLength = 4;
                            p0.EditValue = 0;
                            arg.Add(p0);
                        }

                        m_currentCmd = new PBCommand
                            (enumSDKPBProtocolType.SDKPB_PRMPRIVATECMD,
                            5, // ファームトップ
                            0xb4,
                            39); // サブインデックス

                        m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    }
                    else
                    {
                        // The row picked by UDT_PAR.UPDATE_STATUS_BYTE receives the data. Its
                        // ByteLength is resized to the requested length, so a length of 8 makes
                        // the reply fields 4 + 1 + 2 + 8 + 28 bytes.
                        ParInfo p = m_parList.GetItemByID(ParIDLookup[(int)UDT_PAR.UPDATE_STATUS_BYTE].StrLabel);
                        p.ByteLength = int.Parse(pInfoLen.EditValue.ToString());
                        pInfoTail = new ParInfo("dummy", TStatusType.PS_NOTEXIST,
                            "", TValueType.VALTYPE_STRING);
                        pInfoTail.ByteLength = 28;

                        m_replyPacket.Add(pInfoAddr);
                        m_replyPacket.Add(pInfoLen);
                        m_replyPacket.Add(pInfoData);
                        m_replyPacket.Add(p);
                        m_replyPacket.Add(pInfoTail);

                        m_currentCmd = new PBCommand
                                (enumSDKPBProtocolType.SDKPB_PRMPUBLICCMD,
                                5, // ファームトップ
                                0xb4,
                                0      // サブインデックス
                                );
                        // The byte order is reversed for this reply only, and ReadVarNext restores
                        // it on the next call.
                        m_comModule.ReverseByteOrder = true;
                        m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    }

                    break;
                default:
                    finished = true;
                    break;
            }

            m_readPointer++;

            return finished;
        }


        /// <summary>
        /// Five command steps, in order: enter the mode, send 0x80 through command 0x15, select the
        /// recover_count row's group, write a 100-byte block through 0xb0, then read 0xb0 back into
        /// the recover_count parameter. Step 5 ends the sequence.
        /// </summary>
        private bool ResetRecover()
        {
            if (_state != EnumServiceState.SVCSTATE_READ_PARAM)
                // aborted operation
                return true;

            bool finished = false;

            ArrayList arg = new ArrayList();
            m_replyPacket = new ArrayList();
            ParInfo pInfoTail = new ParInfo("dummy", TStatusType.PS_NOTEXIST,
              ":s", TValueType.VALTYPE_STRING);

            switch (m_readPointer)
            {
                case 0:
                    pInfoData.EditValue = 0x464d;
                    arg.Add(pInfoData);
                    m_currentCmd = new PBCommand
                                (enumSDKPBProtocolType.SDKPB_PRMPRIVATECMD,
                                5, // ファームトップ
                                0xb1,
                                2); // サブインデックス CST0

                    m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    break;

                case 1:
                    ParInfo di = new ParInfo("default", TStatusType.PS_READWRITEABLE,
                        TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_BYTE);
                    di.ByteLength = 1;
                    di.EditValue = (byte)0x80;
                    arg.Add(di);

                    m_currentCmd = new PBCommand
                        (enumSDKPBProtocolType.SDKPB_PRMPRIVATECMD,
                        5, // ファームトップ
                        0x15,
                        1);

                    m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    break;

                case 2:
                    ParInfo p3 = new ParInfo("default", TStatusType.PS_READWRITEABLE,
                        TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT16);
                    p3.ByteLength = 2;
                    // Index 34 must stay the recover_count row. Inserting or removing rows before
                    // it would make this step select another row's group.
                    p3.EditValue = ParIDLookup[34].SendItem1;      
                    arg.Add(p3);
                    ParInfo p4 = new ParInfo("default", TStatusType.PS_READWRITEABLE,
                        TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT16);
                    p4.ByteLength = 2;
                    p4.EditValue = ParIDLookup[34].SendItem2;      
                    arg.Add(p4);

                    m_currentCmd = new PBCommand
                        (enumSDKPBProtocolType.SDKPB_PRMPRIVATECMD,
                        5, // ファームトップ
                        0xae,
                        4);

                    m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    break;

                case 3:
                    // All bytes stay zero except offset 31, which is set to 1. The block is sent
                    // as 100 one-byte arguments, matching the 100 in the command.
                    byte[] wData = new byte[100];
                    for (int i = 0; i < 100; i++)
                        wData[i] = 0;

                    wData[31] = 1;
                    for (int i = 0; i < 100; i++)
                    {
                        ParInfo p0 = new ParInfo("default", TStatusType.PS_READWRITEABLE,
                            TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_BYTE);
                        p0.ByteLength = 1;
                        p0.EditValue = wData[i];
                        arg.Add(p0);
                    }
                    m_currentCmd = new PBCommand
                                (enumSDKPBProtocolType.SDKPB_PRMPRIVATECMD,
                                5, // ファームトップ
                                0xb0, 
                                100);

                    m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    break;

                case 4:
                    arg = null;
                    // The read-back fills recover_count, so the UI can show the value after the
                    // reset.
                    ParInfo p1 = m_parList.GetItemByID(ParIDLookup[34].StrLabel);
                    m_replyPacket.Add(p1);


                    m_currentCmd = new PBCommand
                       (enumSDKPBProtocolType.SDKPB_PRMPUBLICCMD,
                       5, // ファームトップ
                       0xb0, // サブインデックス SST_MODE
                       0);

                    m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    break;

                default:
                    finished =true;
                    break;
            }

            m_readPointer++;

            return finished;
        }






        /// <summary>
        /// Sends the mode-exit command without setting _bExitServiceRequired.
        /// </summary>
        public void OnExitService_Click()
        {
            if (_state != EnumServiceState.SVCSTATE_IDLE)
                return;
            m_readPointer = 0;
            m_comModule.ReverseByteOrder = false;
            ReadRequest(EnumServiceState.SVCSTATE_EXIT_SERVICE);
        }
        /// <summary>
        /// Single step: write 0 through the 0xb1 command that the read sequences start with, then
        /// finish on the next call.
        /// </summary>
        private bool ExitServiceMode()
        {
            if (_state != EnumServiceState.SVCSTATE_EXIT_SERVICE)
                // loopback, also aborted operation
                return true;

            bool finished = false;

            ArrayList arg = new ArrayList();
            m_replyPacket = new ArrayList();

            switch (m_readPointer)
            {
                case 0:
                    pInfoData.EditValue = 0;
                    arg.Add(pInfoData);
                    m_currentCmd = new PBCommand
                                (enumSDKPBProtocolType.SDKPB_PRMPRIVATECMD,
                         5, // ファームトップ
                         0xb1,
                         2); // サブインデックス CST0

                    m_comModule.DPBPrmCmd(m_currentCmd, arg, m_replyPacket);
                    break;
   

                default:
                    finished = true;
                    break;
            }

            // The status message is raised only for the step that sends the command, not for the
            // finishing call.
            if (!finished)
            {
                UpdateStatusEvent(this, new ReaderEventArgs("Exit serivce mode ... "));
            }
            m_readPointer++;

            return finished;
        }
        private bool _bExitServiceRequired = false;
        /// <summary>
        /// Runs at most once per started read, because the flag is cleared in either branch. If
        /// IsBusy reports an operation in progress, it aborts that operation. Otherwise it sends
        /// the exit command, which OnExitService_Click would refuse while not idle.
        /// </summary>
        public void OnDTMClosing()
        {
            if (_bExitServiceRequired)
            {
                if (IsBusy())
                {
                    AbortOnDTMDisconnecting();
                }
                else
                {
                    OnExitService_Click();
                }
                _bExitServiceRequired = false;
            }
        }
        /// <summary>
        /// 各関数の役割を割り振ることによって、読み出し動作をコントールします
        /// </summary>
        /// <returns></returns>
        protected override bool ReadVarNext()
        {
            // Starts as true, so a state other than READ_PARAM or EXIT_SERVICE ends the pass at
            // once.
            bool finished = true;

            // Reset on every step so that a reversed order set for one memory reply never carries
            // into the next command.
            m_comModule.ReverseByteOrder = false;

            switch (_state)
            {
                case EnumServiceState.SVCSTATE_READ_PARAM:
                    if (isReadMemoryNow == true)
                    {
                        finished = ReadMemory();

                        if (finished)
                        {
                            isReadMemoryNow = false;
                        }
                    }
                    else if (isGeneralReadNow == true)
                    {
                        // Each mode flag is cleared here only when its sequence reports it is
                        // finished. While it stays set, later steps keep following the same
                        // sequence.
                        finished = ReadMemoryNext(NUM_OF_PAIR_STRUCTS_GENERAL);

                        if (finished)
                        {
                            isGeneralReadNow = false;
                        }
                    }
                    else if (isClearRecoverCountNow == true)
                    {
                        finished = ResetRecover();

                        if (finished)
                        {
                            isClearRecoverCountNow = false;
                        }
                    }
                    else
                    {
                        // The full read covers entries up to index 34, the recover_count row.
                        // Only the read_memory_data row, used for user memory reads, is left out.
                        finished = ReadMemoryNext(NUM_OF_PAIR_STRUCTS - 2);
                    }
                    break;
                // Exit runs only through OnExitService_Click, and the READ_PARAM flags play no
                // part in it.
                case EnumServiceState.SVCSTATE_EXIT_SERVICE:
                    finished = ExitServiceMode();
                    break;
            }
            return finished;
        }
        /// <summary>
        /// とにかく動き出すやつ
        /// </summary>
        /// <param name="s"></param>
        protected void ReadRequest(EnumServiceState s)
        {
            // Only one operation runs at a time. A request made while another is active is dropped
            // without notice; the OnRead_Click methods return before setting their flags.
            if (_state != EnumServiceState.SVCSTATE_IDLE)
                // 前のオペレーションが終わっていないなら、実行しない
                return;
            // The state is set before listeners are told and before the pass starts, so the step
            // methods' state checks pass.
            _state = s;
            if (commStateChange != null)
                commStateChange(this,
                    new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_OTHERS, _state));

            ReadParamFromDevice();
        }
        protected override void OnReadMemFinished(int errorType)
        {
            // Returning to idle must happen before the base handler and listeners run, so a new
            // request made from them is accepted. Listeners receive the same EVNTARG_OTHERS kind
            // here, with the state now idle.
            _state = EnumServiceState.SVCSTATE_IDLE;
            // A pass that ends on an error must not leave its flag set to steer the next run.
            isReadMemoryNow = isGeneralReadNow = isClearRecoverCountNow = false;

            // Runs after the reset above, so base handling and any new request made from it see an
            // idle reader.
            base.OnReadMemFinished(errorType);
            if (commStateChange != null)
                commStateChange(this,
                    new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_OTHERS, _state));
        }


    }
}
