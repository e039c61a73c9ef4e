/*
 * Reads a fixed list of 54 device values with DPB and XNS parameter commands, then builds a
 * plain-text diagnosis report from them. OnRead_Click and OnExitService_Click start an operation
 * through ReadRequest, which records the service state and calls the base reader. The overridden
 * ReadVarNext then passes each step to ReadMemoryNext or ExitServiceMode; these use m_readPointer
 * to pick the next command and return true when nothing is left. ParIDLookup drives InitParList,
 * which registers one parameter per row, and also the CommPair and DirectTestPair groups that let
 * one command fill several parameters. When a read finishes without error, OnReadMemFinished fills
 * m_errRec and writes rTextString. The start methods and ReadRequest return unless _state is idle.
 */
#define TRACE

using System;
using System.Collections;
using System.Windows.Forms;
using SDKTYPELIBLib;
using BelneDor;
using ServiceCommonUtils;
using DTMEjxEjanextService2PA;

namespace DTMEjxEjanextService1PA
{
    /// <summary>
    /// Service reader whose fields hold all state for one read or exit sequence; a new sequence can
    /// start only after OnReadMemFinished has set _state back to idle.
    /// </summary>
    public class EJXEJANEXTReader : basePBDeviceReader
    {
        #region Constructor
        /// <summary>
        /// Only the formatter is created here. DisplayService1Info gives it the parameter list
        /// later, and InitParList fills that list.
        /// </summary>
        public EJXEJANEXTReader()
        {
            m_outputFormater = new OutputFormater();
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Removes every handler attached to commStateChange, so later raises in ReadRequest or
        /// OnReadMemFinished find it null and skip the call.
        /// </summary>
        public override void Dispose()
        {
            commStateChange = null;
            base.Dispose();
        }
        #endregion

        #region Common Variable
        /// <summary>
        /// Row count of ParIDLookup. InitParList registers exactly this many parameters, and
        /// ReadVarNext passes 53, the last row index, to ReadMemoryNext, so a new table row needs
        /// this number changed as well.
        /// </summary>
        protected const	int	NUM_OF_PAIR_STRUCTS = 54;
        /// <summary>
        /// Nine groups built by setCommPair. Each holds the labels of the rows whose SendItem2
        /// equals its key, so one DPB reply in ReadMemoryNext's even step fills every parameter of
        /// the group.
        /// </summary>
        public CommPair[] CommPair;
        /// <summary>
        /// Three groups built by setDirectTestPair, keyed by RelativeIndex 180, 183 and 184 of slot
        /// 5 rows. One direct DPB read in ReadMemoryNext fills all labels of a group.
        /// </summary>
        public CommPair[] DirectTestPair;

        /// <summary>
        /// Raised with the current _state when ReadRequest starts an operation, and again after
        /// OnReadMemFinished has set it back to idle.
        /// </summary>
        public event OnCommStateChange commStateChange;

        /// <summary>
        /// Shared command variables, created once in InitParList and reused by every step.
        /// pInfoData carries the value written by both mode commands, and all three are filled for
        /// Pattern 2 writes and listed again in the Pattern 2 reply packet.
        /// </summary>
        protected ParInfo pInfoAddr;
        protected ParInfo pInfoLen;
        protected ParInfo pInfoData;
        /// <summary>
        /// Step counter for both sequences. Step 0 sends the mode command. After that, row r of
        /// ParIDLookup owns odd step 2r+1 (selector write, memory request or direct read) and even
        /// step 2r+2 (group read or Pattern 2 read). Group reads move it past several rows at once.
        /// </summary>
        protected int m_readPointer;
        /// <summary>
        /// IDLE between operations, READ_PARAM or EXIT_SERVICE while one runs; set in ReadRequest
        /// and reset in OnReadMemFinished.
        /// </summary>
        protected EnumServiceState _state;
        /// <summary>
        /// Set when a read is started and cleared by OnDTMClosing, which then aborts a busy upload
        /// or requests the exit sequence.
        /// </summary>
        private bool _bExitServiceRequired;
        /// <summary>
        /// Filled by PrepareDecodeStruct from the uploaded values; DecodeData changes only its
        /// reqRec field while it walks the eight records.
        /// </summary>
        protected errRec m_errRec;
        /// <summary>
        /// Replaced by a new Decoder on each DecodeData call.
        /// </summary>
        protected Decoder decoder;
        /// <summary>
        /// Turns parameter values into report lines; DisplayService1Info points it at m_parList
        /// before any text is built.
        /// </summary>
        private OutputFormater m_outputFormater;
        /// <summary>
        /// Report text, cleared and rebuilt by DisplayService1Info, with the Decode Data section
        /// first and the Upload Data section second.
        /// </summary>
        public string rTextString = "";
        #endregion

        #region Variable Lookup Table
        // The following tables are collections of data to transmit. Used by InitParList() function.
        public VariableDefine[] ParIDLookup = new VariableDefine[] {
															//Type				Page	RI		pkt		Index		byte	rec		editi	editi	strDispFormat	StrLabel				Reverse
															//					SI		SSI
															new VariableDefine(0,	"PB",	"TAG_DESC",	0,		2,		-1,			-1,		0x0000,	-1,		"",		-1,		-1,		false,	10,			32,			":s",			"Tag"),
															new VariableDefine(0,	"STB",	"SENSOR_SN",5,		61,		-1,			-1,		0x0000,	-1,		"",		-1,		-1,		false,	10,			32,			":s",			"Sensor Serial Number"),
															new VariableDefine(0,	"STB",	"MANUFAC_DATE",5,	93,		-1,			-1,		0x0000,	-1,		"",		-1,		-1,		false,	13,			7,			":d",			"Manufacture Date"),
															new VariableDefine(0,	"PB",	"SOFTWARE_REVISION",0,8,		-1,			-1,		0x0000,	-1,		"",		-1,		-1,		false,	10,			16,			":s",			"Soft rev"),
															new VariableDefine(2,	"STB",	"TEST_4",	-1,		-1,		-1,			-1,		0x20010C4,	-1,		"TEST_4",-1,	-1,		true,	6,			4,			":F",			"DP Max Range"),
															new VariableDefine(2,	"STB",	"TEST_4",	-1,		-1,		-1,			-1,		0x20010D4,	-1,		"TEST_4",-1,	-1,		true,	6,			4,			":F",			"SP Max Range"),
															new VariableDefine(0,	"STB",	"TEST_23",	5,		183,	-1,			0,		0x1481,		30,		"TEST_KEY3",-1,	0,		false,	5,			2,			":x4",			"Runtime Count"),//Index30
															new VariableDefine(0,	"STB",	"TEST_23",	5,		183,	-1,			0,		0x1481,		31,		"TEST_KEY3",-1,	1,		false,	5,			2,			":x4",			"ErrRec Count"),//Index31
															new VariableDefine(0,	"STB",	"TEST_23",	5,		183,	-1,			0,		0x1481,		32,		"TEST_KEY3",-1,	2,		false,	5,			2,			":x4",			"MaxMin Count"),//Index32
															new VariableDefine(0,	"STB",	"TEST_24",	5,		184,	-1,			0,		0x1481,		20,		"TEST_KEY3",-1,	0,		false,	6,			4,			":x8",			"Runtime"),//Index20
															new VariableDefine(0,	"STB",	"TEST_24",	5,		184,	-1,			0,		0x1481,		21,		"TEST_KEY3",-1,	1,		false,	6,			4,			":x8",			"Runtime@Error(latest)"),//Index21
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		1,		"TEST_KEY3"	,-1,	0,		true,	6,			4,			":x8",			"ErrRec 1A"),//Index1
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		1,		"TEST_KEY3"	,-1,	1,		true,	6,			4,			":x8",			"ErrRec 1B"),//Index1
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		2,		"TEST_KEY3"	,-1,	0,		true,	6,			4,			":x8",			"ErrRec 2A"),//Index2
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		2,		"TEST_KEY3"	,-1,	1,		true,	6,			4,			":x8",			"ErrRec 2B"),//Index2
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		3,		"TEST_KEY3"	,-1,	0,		true,	6,			4,			":x8",			"ErrRec 3A"),//Index3
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		3,		"TEST_KEY3"	,-1,	1,		true,	6,			4,			":x8",			"ErrRec 3B"),//Index3
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		4,		"TEST_KEY3"	,-1,	0,		true,	6,			4,			":x8",			"ErrRec 4A"),//Index4
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		4,		"TEST_KEY3"	,-1,	1,		true,	6,			4,			":x8",			"ErrRec 4B"),//Index4
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		5,		"TEST_KEY3"	,-1,	0,		true,	6,			4,			":x8",			"ErrRec 5A"),//Index5
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		5,		"TEST_KEY3"	,-1,	1,		true,	6,			4,			":x8",			"ErrRec 5B"),//Index5
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		6,		"TEST_KEY3"	,-1,	0,		true,	6,			4,			":x8",			"ErrRec 6A"),//Index6
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		6,		"TEST_KEY3"	,-1,	1,		true,	6,			4,			":x8",			"ErrRec 6B"),//Index6
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		7,		"TEST_KEY3"	,-1,	0,		true,	6,			4,			":x8",			"ErrRec 7A"),//Index7
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		7,		"TEST_KEY3"	,-1,	1,		true,	6,			4,			":x8",			"ErrRec 7B"),//Index7
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		8,		"TEST_KEY3"	,-1,	0,		true,	6,			4,			":x8",			"ErrRec 8A"),//Index8
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		8,		"TEST_KEY3"	,-1,	1,		true,	6,			4,			":x8",			"ErrRec 8B"),//Index8
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		11,		"TEST_KEY3"	,-1,	0,		true,	5,			2,			":x4",			"Interval 1"),//Index11
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		12,		"TEST_KEY3"	,-1,	0,		true,	5,			2,			":x4",			"Interval 2"),//Index12
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		13,		"TEST_KEY3"	,-1,	0,		true,	5,			2,			":x4",			"Interval 3"),//Index13
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		14,		"TEST_KEY3"	,-1,	0,		true,	5,			2,			":x4",			"Interval 4"),//Index14
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		15,		"TEST_KEY3"	,-1,	0,		true,	5,			2,			":x4",			"Interval 5"),//Index15
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		16,		"TEST_KEY3"	,-1,	0,		true,	5,			2,			":x4",			"Interval 6"),//Index16
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		17,		"TEST_KEY3"	,-1,	0,		true,	5,			2,			":x4",			"Interval 7"),//Index17
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		18,		"TEST_KEY3"	,-1,	0,		true,	5,			2,			":x4",			"Interval 8"),//Index18
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	0,		false,	7,			4,			":G",			"DPcomp Max"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	1,		false,	7,			4,			":G",			"DPcomp Min"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	2,		false,	7,			4,			":G",			"SPcomp Max"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	3,		false,	7,			4,			":G",			"SPcomp Min"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	4,		false,	7,			4,			":G",			"CapTemp Max"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	5,		false,	7,			4,			":G",			"CapTemp Min"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	6,		false,	7,			4,			":G",			"AmpTemp Max"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	7,		false,	7,			4,			":G",			"AmpTemp Min"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	8,		false,	7,			4,			":G",			"Fc@Error"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	9,		false,	7,			4,			":G",			"Fr@Error"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	10,		false,	7,			4,			":G",			"Fts@Error"),//Index110
															new VariableDefine(1,	"STB",	"TEST_KEY1",-1,		-1,		-1,			0,		0x1481,		110,		"TEST_KEY2"	,-1,	11,		false,	7,			4,			":G",			"Fta@Error"),//Index110
															new VariableDefine(2,	"STB",	"TEST_4",	-1,		-1,		-1,			-1,		0x40012C,	-1,		"TEST_4",-1,	-1,		true,	5,			2,			":x4",			"Fc Unosc Count"),
															new VariableDefine(2,	"STB",	"TEST_4",	-1,		-1,		-1,			-1,		0x40012E,	-1,		"TEST_4",-1,	-1,		true,	5,			2,			":x4",			"Fr Unosc Count"),
															new VariableDefine(2,	"STB",	"TEST_4",	-1,		-1,		-1,			-1,		0x400130,	-1,		"TEST_4",-1,	-1,		true,	5,			2,			":x4",			"Fc Outside Count"),
															new VariableDefine(2,	"STB",	"TEST_4",	-1,		-1,		-1,			-1,		0x400132,	-1,		"TEST_4",-1,	-1,		true,	5,			2,			":x4",			"Fr Outside Count"),
															new VariableDefine(0,	"STB",	"TEST_20",	5,		180,	-1,			-1,		0x0000,		-1,		"",		-1,		0,		false,	1,			1,			":x1",			"Recover Count"),
															new VariableDefine(0,	"STB",	"TEST_20",	5,		180,	-1,			-1,		0x0000,		-1,		"",		-1,		1,		false,	1,			1,			":x1",			"Unosc Recover Count"),
															new VariableDefine(0,	"STB",	"TEST_20",	5,		180,	-1,			-1,		0x0000,		-1,		"",		-1,		2,		false,	1,			1,			":x1",			"Total Out Count")
														};

        /// <summary>
        /// Rows printed by UploadData, in this order and numbered from 01. Each ID must name a
        /// StrLabel from ParIDLookup because it is looked up in m_parList. The twelve comp and
        /// frequency values have no entry here, so they appear only in the Decode Data section.
        /// </summary>
        public LabelInfo[] ParLabelLookup = new LabelInfo[] {
															new LabelInfo("Tag",	"TAG"),
															new LabelInfo("Sensor Serial Number",	"Sensor Serial Number"),
															new LabelInfo("Manufacture Date",		"Manufacture Date"),
															new LabelInfo("Soft rev",				"Soft rev"),
															new LabelInfo("DP Max Range",			"DP Max Range"),
															new LabelInfo("SP Max Range",			"SP Max Range"),					//5										
															new LabelInfo("Runtime",				"Runtime"),									
															new LabelInfo("Runtime Count",			"Runtime Count"),
															new LabelInfo("ErrRec Count",			"ErrRec Count"),
															new LabelInfo("MaxMin Count",			"MaxMin Count"),			
															new LabelInfo("Runtime@Error(latest)",	"Runtime@Error(latest)"),			
															new LabelInfo("ErrRec 1A",				"ErrRec 1A"),	//11
															new LabelInfo("ErrRec 1B",				"ErrRec 1B"),
															new LabelInfo("ErrRec 2A",				"ErrRec 2A"),
															new LabelInfo("ErrRec 2B",				"ErrRec 2B"),
															new LabelInfo("ErrRec 3A",				"ErrRec 3A"),
															new LabelInfo("ErrRec 3B",				"ErrRec 3B"),
															new LabelInfo("ErrRec 4A",				"ErrRec 4A"),
															new LabelInfo("ErrRec 4B",				"ErrRec 4B"),
															new LabelInfo("ErrRec 5A",				"ErrRec 5A"),
															new LabelInfo("ErrRec 5B",				"ErrRec 5B"),
															new LabelInfo("ErrRec 6A",				"ErrRec 6A"), //21
															new LabelInfo("ErrRec 6B",				"ErrRec 6B"),
															new LabelInfo("ErrRec 7A",				"ErrRec 7A"),
															new LabelInfo("ErrRec 7B",				"ErrRec 7B"),
															new LabelInfo("ErrRec 8A",				"ErrRec 8A"),
															new LabelInfo("ErrRec 8B",				"ErrRec 8B"),
															new LabelInfo("Interval 1",				"Interval 1"),//27
															new LabelInfo("Interval 2",				"Interval 2"),
															new LabelInfo("Interval 3",				"Interval 3"),
															new LabelInfo("Interval 4",				"Interval 4"),
															new LabelInfo("Interval 5",				"Interval 5"),
															new LabelInfo("Interval 6",				"Interval 6"),
															new LabelInfo("Interval 7",				"Interval 7"),//33
															new LabelInfo("Interval 8",				"Interval 8"),
															new LabelInfo("Fc Unosc Count",			"Fc Unosc Count"),
															new LabelInfo("Fr Unosc Count",			"Fr Unosc Count"),
															new LabelInfo("Fc Outside Count",		"Fc Outside Count"),
															new LabelInfo("Fr Outside Count",		"Fr Outside Count"),//38
															new LabelInfo("Recover Count",			"Recover Count"),
															new LabelInfo("Unosc Recover Count",	"Unosc Recover Count"),
															new LabelInfo("Total Out Count",		"Total Out Count")
														};
        #endregion

        #region Common Function
        /// <summary>
        /// Registers the three shared memory-command variables and one parameter per ParIDLookup
        /// row, then builds the command groups. Each parameter is keyed by its StrLabel, which is
        /// how ReadMemoryNext, PrepareDecodeStruct and the report find it later. Every name used by
        /// the groups, PrepareDecodeStruct or ParLabelLookup therefore has to be one of these rows.
        /// Parameters start as uninitialized and readable.
        /// </summary>
        protected override void InitParList()
        {
            TStatusType ChkStatus = TStatusType.PS_UNINITIALIZED | TStatusType.PS_READABLE;
            
            // Address (4 bytes), length (1 byte) and data word (2 bytes) together form the 7-byte
            // head of the Pattern 2 write; eight zeroed 4-byte words follow them there.
            pInfoAddr =  new ParInfo("read_memory_addr", TStatusType.PS_WRITEABLE, TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT32);
            pInfoAddr.ByteLength = 4;
            pInfoLen =  new ParInfo("read_memory_len", TStatusType.PS_WRITEABLE, TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_BYTE);
            pInfoLen.ByteLength = 1;
            // pInfoData is the one also marked readable. Besides the Pattern 2 write and reply, it
            // carries the value of the mode-entry and exit commands.
            pInfoData =  new ParInfo("read_memory_data", TStatusType.PS_WRITEABLE | TStatusType.PS_READABLE, TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT16);
            pInfoData.ByteLength = 2;
            
            // Walks NUM_OF_PAIR_STRUCTS rows, so the constant and the table length must agree: a
            // smaller constant leaves trailing rows unregistered, and a larger one runs past the
            // array.
            for (int i = 0; i < NUM_OF_PAIR_STRUCTS; i++)
            {
                VariableDefine vd = ParIDLookup[i];
                // The row's type column is cast directly to TValueType. UploadData later switches
                // on the same type: VALTYPE_STRING/VALTYPE_PACKEDASCII for strings, VALTYPE_DATE/VALTYPE_DATEANDTIME for dates.
                ParInfo p = new ParInfo(vd.StrLabel, ChkStatus, vd.StrDispFormat, (TValueType)(vd.ParamType));
                // ParamSize sets the byte length this parameter takes when it is listed in a reply
                // packet.
                p.ByteLength = vd.ParamSize;
                p.Label = vd.StrLabel;
                m_parList.AddParameter(p);
            }
            // The groups are built from the same table. ReadMemoryNext resolves their names
            // through m_parList, so each name they hold must be a parameter registered above.
            setCommPair();
            setDirectTestPair();
        }

        /// <summary>
        /// Starts the upload sequence from step 0 with normal byte order, and marks that an exit is
        /// owed, which OnDTMClosing acts on.
        /// </summary>
        public void OnRead_Click()
        {
			// A read or exit that is still running keeps its step pointer and byte order.
			if (_state != EnumServiceState.SVCSTATE_IDLE)
				return;
			// Set only once the idle check has passed.
			_bExitServiceRequired = true;
			/*
			* reads gauge data.
			*/

			m_readPointer = 0;

			// Also cleared at every ReadVarNext step; clearing it here keeps the first command
			// from inheriting a reversed order from an earlier sequence.
			m_comModule.ReverseByteOrder = false; 

			// ReadRequest sets _state before it calls the base reader; ReadMemoryNext returns true
			// at once unless _state is READ_PARAM.
			ReadRequest(EnumServiceState.SVCSTATE_READ_PARAM);
        }

        /// <summary>
        /// Builds the nine CommPair groups: keys 1 to 8 with a count of 2, and key 0x006E (110)
        /// with a count of 12. Each loop copies, in table order, the labels of the rows whose
        /// SendItem2 equals the key, using j as the next free slot. A reply packet built from a
        /// group therefore lists its parameters in ParIDLookup order.
        /// </summary>
        public void setCommPair()
        {
            // The array is rebuilt on each call, so calling setCommPair again replaces all groups
            // instead of adding to them.
            CommPair = new CommPair[9];

            int j = 0;

            CommPair[0] = new CommPair(0x1, 2);
            CommPair[1] = new CommPair(0x2, 2);
            CommPair[2] = new CommPair(0x3, 2);
            CommPair[3] = new CommPair(0x4, 2);
            CommPair[4] = new CommPair(0x5, 2);
            CommPair[5] = new CommPair(0x6, 2);
            CommPair[6] = new CommPair(0x7, 2);
            CommPair[7] = new CommPair(0x8, 2);
            // 0x006E is 110, the key the last loop below matches against SendItem2; ReadMemoryNext
            // reads this group with DPB index 175 instead of 176.
            CommPair[8] = new CommPair(0x006E, 12);

            // j counts matches only, so a row's place in a group is its rank among rows with the
            // same key, not its table index. For example, the second row with SendItem2 1 lands in
            // ParameterName[1].
            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SendItem2 == 1)
                {
                    CommPair[0].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }

            // j must restart at 0 before each group; otherwise the next group's names would be
            // written after the previous group's count.
            j = 0;

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SendItem2 == 2)
                {
                    CommPair[1].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }

            j = 0;

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SendItem2 == 3)
                {
                    CommPair[2].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }

            j = 0;

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SendItem2 == 4)
                {
                    CommPair[3].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }

            j = 0;

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SendItem2 == 5)
                {
                    CommPair[4].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }

            j = 0;

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SendItem2 == 6)
                {
                    CommPair[5].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }

            j = 0;

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SendItem2 == 7)
                {
                    CommPair[6].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }

            j = 0;

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SendItem2 == 8)
                {
                    CommPair[7].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }

            j = 0;

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SendItem2 == 110)
                {
                    CommPair[8].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }
        }

        /// <summary>
        /// Builds the three direct-read groups: keys 0xB4 (180), 0xB7 (183) and 0xB8 (184), with
        /// counts 3, 3 and 2. A row joins a group when its SlotNumber is 5 and its RelativeIndex
        /// equals the key, and rows join in table order.
        /// </summary>
        public void setDirectTestPair()
        {
            DirectTestPair = new CommPair[3];

            int j = 0;

            // Each key equals a RelativeIndex tested below. ReadMemoryNext sends a group's read to
            // key + 16: 196, 199 and 200.
            DirectTestPair[0] = new CommPair(0xB4, 3);
            DirectTestPair[1] = new CommPair(0xB7, 3);
            DirectTestPair[2] = new CommPair(0xB8, 2);

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SlotNumber == 5 && ParIDLookup[i].RelativeIndex == 180)
                {
                    DirectTestPair[0].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }

            j = 0;

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SlotNumber == 5 && ParIDLookup[i].RelativeIndex == 183)
                {
                    DirectTestPair[1].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }

            j = 0;

            for (int i = 0; i < ParIDLookup.Length; i++)
            {
                if (ParIDLookup[i].SlotNumber == 5 && ParIDLookup[i].RelativeIndex == 184)
                {
                    DirectTestPair[2].ParameterName[j] = ParIDLookup[i].StrLabel;
                    j++;
                }
            }
        }
        #endregion
        #region Read Memory Function
        /// <summary>
        /// Performs one upload step. It returns false after the step, or true when the state is not
        /// READ_PARAM or the pointer has passed row num_of_pair. Step 0 sends the mode command. For
        /// each row after that, the odd and even steps act by the row's Pattern: 1 writes a
        /// selector and then reads a CommPair group, 2 writes a memory request and then reads its
        /// reply, and any other value reads directly. Group reads move m_readPointer past every row
        /// of the group.
        /// </summary>
        private bool ReadMemoryNext(int num_of_pair)
        {
            // Keeps a step requested during an exit, or after the state was reset, from sending an
            // upload command.
            if (_state != EnumServiceState.SVCSTATE_READ_PARAM)
            {
                return true;
            }

            int progress;
            string stringStatus;
            bool uploadCompleted = false;
            ArrayList cmdVariableList = new ArrayList();
            // A fresh reply list for each step; the parameters added to it are the ones the
            // command fills.
            m_replyPacket = new ArrayList();
			ParInfo FinalPInfo;
			ParInfo pInfoTail = new ParInfo("dummy", TStatusType.PS_NOTEXIST, ":s", TValueType.VALTYPE_STRING);
			int i;

            // Progress is shown for steps 0 to 2 × num_of_pair as step / 2. For example, with
            // num_of_pair 53, step 23 shows "11/53", and steps 107 to 109 show nothing.
            if (((m_readPointer >= 0) && (m_readPointer <= (2 * num_of_pair))))
            {
                progress = m_readPointer / 2;
                stringStatus = "Now uploading... " + progress + "/" + num_of_pair;
                base.UpdateStatusEvent(this, new ReaderEventArgs(stringStatus));
            }

            // Only step 0 has its own case; every row step goes through default.
            switch (m_readPointer)
            {
                #region Pseudo read operation(from TAG to MAN_DATE ,SW REV)
                // Step 0 writes a fixed word to slot 5 index 177 with an XNS command;
                // ExitServiceMode writes 0 to the same index.
                case 0: //SW SI/Index

                    // The word is set just before sending because pInfoData is shared with the
                    // exit command and the Pattern 2 writes.
                    pInfoData.EditValue = 0x464D;

                    cmdVariableList.Add(pInfoData);

                    // An XNS command carrying the 2-byte pInfoData; nothing is added to the reply
                    // list in this step.
                    m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_XNS, 5, 177, 2);

                    m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);

                    break;

                #endregion
                #region Reading Variable
                // For an odd p the row is (p + 1) / 2 − 1, and for an even p it is p / 2 − 1. With
                // integer division both forms give the same row for an even p; for example, p = 24
                // gives row 11 either way.
                default:
                    // End test. With num_of_pair 53 the last row is index 53, so odd p = 109 or
                    // even p = 110 maps to row 54 and ends the sequence; rows up to 53 stay inside
                    // the 54-row table.
                    if (((m_readPointer + 1) / 2 - 1) > num_of_pair)
                    {
                        return true;
                    }
                    else
                    {
                        // Odd steps send a row's first command, and even steps read its answer. A
                        // row read fully in its odd step moves the pointer past its even step.
                        if ((m_readPointer % 2) != 0)
                        {
                            #region moveto index and holding
                            // Pattern 1 selects values with an XNS write of SendItem1 and then
                            // SendItem2, each a 2-byte word, to slot 5 index 174; the even step
                            // then reads what was selected.
                            if (ParIDLookup[(m_readPointer + 1) / 2 - 1].Pattern == 1)//moveto index and holding
                            {
                                // Only a row with RecSubIndex 0 sends the selector. Rows that
                                // follow it in the same group are passed over by the even step's
                                // pointer jump.
                                if (ParIDLookup[(m_readPointer + 1) / 2 - 1].RecSubIndex == 0)
                                {
                                    ParInfo SelectErrRec;
                                    SelectErrRec = new ParInfo("default", TStatusType.PS_WRITEABLE | TStatusType.PS_READABLE, TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT16);
                                    SelectErrRec.ByteLength = 2;
                                    SelectErrRec.EditValue = ParIDLookup[(m_readPointer + 1) / 2 - 1].SendItem1;
                                    //Write by DPB XNS commands
                                    cmdVariableList.Add(SelectErrRec);
                                    ParInfo SelectIndex;
                                    SelectIndex = new ParInfo("default", TStatusType.PS_WRITEABLE | TStatusType.PS_READABLE, TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT16);
                                    SelectIndex.ByteLength = 2;
                                    SelectIndex.EditValue = ParIDLookup[(m_readPointer + 1) / 2 - 1].SendItem2;
                                    //Write by DPB XNS commands
                                    cmdVariableList.Add(SelectIndex);
                                    // Length 4 matches the two 2-byte selector words added above.
                                    m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_XNS, 5, 174, 4);
                                    m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);

                                }
                            }
                            #endregion
                            #region Calibration
                            else if (ParIDLookup[(m_readPointer + 1) / 2 - 1].Pattern == 2)//Upload write command
                            {
                                // Pattern 2 builds a memory request: address SendItem1 and length
                                // ParamSize, then a fixed data word and eight zeroed words.
                                pInfoAddr.EditValue = ParIDLookup[(m_readPointer + 1) / 2 - 1].SendItem1;
                                pInfoLen.EditValue = ParIDLookup[(m_readPointer + 1) / 2 - 1].ParamSize;
                                pInfoData.EditValue = 0x5244;
                                cmdVariableList.Add(pInfoAddr);
                                cmdVariableList.Add(pInfoLen);
                                cmdVariableList.Add(pInfoData);
                                for (int index = 0; index < 8; index++)
                                {
                                    ParInfo p1;
                                    p1 = new ParInfo("default", TStatusType.PS_WRITEABLE | TStatusType.PS_READABLE, TVariableType.VARIABLETYPE_DEFAULT, TValueType.VALTYPE_UINT32);
                                    p1.ByteLength = 4;
                                    p1.EditValue = 0;
                                    cmdVariableList.Add(p1);
                                }
                                // Length 39 is 4 (address) + 1 (length) + 2 (data) + 8 × 4 (zeroed
                                // words).
                                m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_XNS, 5, 180, 39);
                                m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                            }
                            #endregion
                            #region Direct Read
                            else
                            {
                                // Direct reads send no variables, only a reply list, and each row
                                // here takes one odd step and no even step.
                                cmdVariableList = null;
                                // RecSubIndex 0 marks the first row of a DirectTestPair group; a
                                // row with any other value here is read alone.
                                if (ParIDLookup[(m_readPointer + 1) / 2 - 1].RecSubIndex == 0)
                                {
                                    int rIndex = ParIDLookup[(m_readPointer + 1) / 2 - 1].RelativeIndex;
                                    // The three keys map to DPB indices 196, 199 and 200, which is
                                    // RelativeIndex + 16, the same offset the single read below
                                    // adds. Any other RelativeIndex sends nothing here.
                                    switch (rIndex)
                                    {
                                        case 0xB4:
                                            for (int index = 0; index < DirectTestPair[0].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(DirectTestPair[0].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 196, 0);
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        case 0xB7:
                                            for (int index = 0; index < DirectTestPair[1].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(DirectTestPair[1].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 199, 0);
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        case 0xB8:
                                            for (int index = 0; index < DirectTestPair[2].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(DirectTestPair[2].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }
                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 200, 0);
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                    }

                                    // The group size comes from the first DirectTestPair whose
                                    // NumofEntry returns a nonzero count for this RelativeIndex.
                                    int entryCount = 0;

                                    for (int index = 0; index < DirectTestPair.Length; ++index)
                                    {
                                        entryCount = DirectTestPair[index].NumofEntry(ParIDLookup[(m_readPointer + 1) / 2 - 1].RelativeIndex);

                                        if (entryCount != 0)
                                        {
                                            break;
                                        }
                                    }

                                    if (entryCount != 0)
                                    {
                                        // Adds 2n − 1 here and 1 at the end of the method, 2n in
                                        // all, which lands on the odd step of the first row after
                                        // the group. Example: a group of 3 at row 6 takes p = 13
                                        // to 13 + 5 + 1 = 19, the odd step of row 9.
                                        m_readPointer = m_readPointer + ((entryCount - 1) * 2) + 1;
                                    }
                                }
                                else
                                {
                                    // Reads a single parameter from the row's own slot at
                                    // RelativeIndex + 0x10; for example, RelativeIndex 61 is read
                                    // at 77.
                                    FinalPInfo = m_parList.GetItemByID(ParIDLookup[(m_readPointer + 1) / 2 - 1].StrLabel);
                                    m_replyPacket.Add(FinalPInfo);
                                    m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, ParIDLookup[(m_readPointer + 1) / 2 - 1].SlotNumber, ParIDLookup[(m_readPointer + 1) / 2 - 1].RelativeIndex + 0x10, 0);
                                    m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                    // Together with the final increment, this skips the row's even
                                    // step: p = 2r + 1 becomes 2r + 3, the odd step of row r + 1.
                                    ++m_readPointer;
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            #region ErrRec,MaxMinCount,Comp , Indexread
                            // The even step of a Pattern 1 row reads back the values selected in
                            // the odd step.
                            if (ParIDLookup[m_readPointer / 2 - 1].Pattern == 1)
                            {
                                if (ParIDLookup[m_readPointer / 2 - 1].RecSubIndex == 0)
                                {
                                    // Reads send no variables; the group's parameters are listed
                                    // in m_replyPacket in CommPair order.
                                    cmdVariableList = null;
                                    // SendItem2 picks the group. Keys 1 to 8 use CommPair[key − 1]
                                    // and are read at DPB index 176 with the row's Reverse flag.
                                    // Key 110 uses CommPair[8] and is read at index 175. Any other
                                    // key reads only this row's parameter at index 176.
                                    switch (ParIDLookup[m_readPointer / 2 - 1].SendItem2)
                                    {
                                        case 1:
                                            for (int index = 0; index < CommPair[0].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(CommPair[0].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 176, 0);
                                            // Byte order is set for each command, and ReadVarNext
                                            // resets it to false before each step, so this setting
                                            // covers this read only.
                                            m_comModule.ReverseByteOrder = ParIDLookup[m_readPointer / 2 - 1].Reverse;
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        case 2:
                                            for (int index = 0; index < CommPair[1].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(CommPair[1].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 176, 0);
                                            m_comModule.ReverseByteOrder = ParIDLookup[m_readPointer / 2 - 1].Reverse;
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        case 3:
                                            for (int index = 0; index < CommPair[2].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(CommPair[2].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 176, 0);
                                            m_comModule.ReverseByteOrder = ParIDLookup[m_readPointer / 2 - 1].Reverse;
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        case 4:
                                            for (int index = 0; index < CommPair[3].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(CommPair[3].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 176, 0);
                                            m_comModule.ReverseByteOrder = ParIDLookup[m_readPointer / 2 - 1].Reverse;
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        case 5:
                                            for (int index = 0; index < CommPair[4].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(CommPair[4].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 176, 0);
                                            m_comModule.ReverseByteOrder = ParIDLookup[m_readPointer / 2 - 1].Reverse;
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        case 6:
                                            for (int index = 0; index < CommPair[5].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(CommPair[5].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 176, 0);
                                            m_comModule.ReverseByteOrder = ParIDLookup[m_readPointer / 2 - 1].Reverse;
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        case 7:
                                            for (int index = 0; index < CommPair[6].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(CommPair[6].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 176, 0);
                                            m_comModule.ReverseByteOrder = ParIDLookup[m_readPointer / 2 - 1].Reverse;
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        case 8:
                                            for (int index = 0; index < CommPair[7].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(CommPair[7].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 176, 0);
                                            m_comModule.ReverseByteOrder = ParIDLookup[m_readPointer / 2 - 1].Reverse;
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        case 110:
                                            for (int index = 0; index < CommPair[8].ParameterName.Length; ++index)
                                            {
                                                FinalPInfo = m_parList.GetItemByID(CommPair[8].ParameterName[index]);
                                                m_replyPacket.Add(FinalPInfo);
                                            }

                                            // No ReverseByteOrder is set for this group, so it
                                            // keeps the false that ReadVarNext set at the start of
                                            // the step.
                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 175, 0);
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                        default:
                                            // For an even pointer, (p + 1) / 2 − 1 equals p / 2 −
                                            // 1, so this is still the current row.
                                            FinalPInfo = m_parList.GetItemByID(ParIDLookup[(m_readPointer + 1) / 2 - 1].StrLabel);
                                            m_replyPacket.Add(FinalPInfo);
                                            m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 176, 0);
                                            m_comModule.ReverseByteOrder = ParIDLookup[(m_readPointer + 1) / 2 - 1].Reverse;
                                            m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                                            break;
                                    }
                                }

                                // Runs whatever the RecSubIndex is. The first CommPair whose
                                // NumofEntry gives a nonzero count for this SendItem2 sets how
                                // many rows were covered.
                                int entryCount = 0;

                                for (i = 0; i < CommPair.Length; ++i)
                                {
                                    entryCount = CommPair[i].NumofEntry(ParIDLookup[(m_readPointer + 1) / 2 - 1].SendItem2);

                                    if (entryCount != 0)
                                    {
                                        break;
                                    }
                                }

                                if (entryCount != 0)
                                {
                                    // With the increment below and the one at the end of the
                                    // method, the pointer moves by 2n − 1 in all: from even p = 2r
                                    // + 2 to 2(r + n) + 1, the odd step of the first row after the
                                    // group. Example: n = 2 at row 11 goes from 24 to 27 (row 13);
                                    // n = 12 at row 35 goes from 72 to 95 (row 47).
                                    m_readPointer = m_readPointer + ((entryCount - 2) * 2) + 1;
                                }
                                else
                                {
                                    // When no group reports a count, −1 here, +1 below and +1 at
                                    // the end give a net +1, so the next row starts at its odd
                                    // step.
                                    m_readPointer = m_readPointer + -2 + 1;
                                }

                                m_readPointer++;
                            }
                            #endregion
                            #region Reading Variable.Direct read.
                            else if (ParIDLookup[m_readPointer / 2 - 1].Pattern == 2)//Upload read actual data command
                            {
                                // The Pattern 2 reply lists the echoed address, length and data
                                // word, then the row's value, then a 28-byte tail. With a 4-byte
                                // value these sum to 4 + 1 + 2 + 4 + 28 = 39, the length of the
                                // write.
                                FinalPInfo = m_parList.GetItemByID(ParIDLookup[m_readPointer / 2 - 1].StrLabel);
                                pInfoTail = new ParInfo("dummy", TStatusType.PS_NOTEXIST, "", TValueType.VALTYPE_STRING);
                                pInfoTail.ByteLength = 28;
                                m_replyPacket.Add(pInfoAddr);
                                m_replyPacket.Add(pInfoLen);
                                m_replyPacket.Add(pInfoData);
                                m_replyPacket.Add(FinalPInfo);
                                m_replyPacket.Add(pInfoTail);
                                // Read at slot 5 index 180, the index the odd step wrote to with
                                // XNS.
                                m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_DPB, 5, 180, 0);
                                // Forced to reversed byte order for this reply, whatever the row's
                                // Reverse flag says.
                                m_comModule.ReverseByteOrder = true;
                                m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);
                            }
                            #endregion
                        }
                    }
                    #endregion
                    break;
            }
            // Every step that does not return early advances by at least one here; group and
            // direct reads have already added their extra skip above.
            ++m_readPointer;
            // Never true on this path; the sequence ends only through the early returns once the
            // pointer runs past the table.
            return uploadCompleted;
        }
		#endregion
		#region Exit Service
		/// <summary>
		/// Starts the exit sequence from step 0 with normal byte order. It is ignored while any
		/// operation runs, and it leaves _bExitServiceRequired unchanged.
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
		/// Step 0 writes 0 to slot 5 index 177 with XNS and shows a status text; step 1 returns
		/// true without sending anything. Returns true at once if the state is not EXIT_SERVICE.
		/// </summary>
		private bool ExitServiceMode()
		{
			if (_state != EnumServiceState.SVCSTATE_EXIT_SERVICE)
			{
				return true;
			}

			bool uploadCompleted = false;
			ArrayList cmdVariableList = new ArrayList();
			m_replyPacket = new ArrayList();
			switch (m_readPointer)
			{
				#region Pseudo read operation(Out from SW service mode)
				case 0: //SI/Index

					// Writing 0 replaces, in the same shared pInfoData, the word written by the
					// upload's step 0.
					pInfoData.EditValue = 0;

					cmdVariableList.Add(pInfoData);

					m_currentCmd = new PBCommand(enumSDKPBProtocolType.BDLE_XNS, 5, 177, 2);

					m_comModule.DPBPrmCmd(m_currentCmd, cmdVariableList, m_replyPacket);

					break;
				#endregion
				// Any pointer past 0 ends the sequence, so an exit sends one command.
				default:
					#region Ending of Read Operation
					uploadCompleted = true;
					#endregion
					break;
			}
			// The status text is shown only for the step that sends the command.
			if (!uploadCompleted)
			{
				string stringStatus = "Exit serivce mode ... ";
				base.UpdateStatusEvent(this, new ReaderEventArgs(stringStatus));
			}

			++m_readPointer;
			return uploadCompleted;
		}
        #endregion
        /// <summary>
        /// If a read has been started since the flag was last cleared, a busy upload is aborted;
        /// otherwise the exit sequence is requested. The flag is cleared either way, so a second
        /// call does nothing.
        /// </summary>
        public void OnDTMClosing()
        {
            if (_bExitServiceRequired)// operator inserted the last instruction before finish upload. Skip Stop request
            {
                // IsBusy and AbortOnDTMDisconnecting belong to the base reader; no exit command is
                // sent on this path.
                if (IsBusy()) // force to stop uploading
                {
                    AbortOnDTMDisconnecting();   // abort upload
                }
                else
                {
                    // OnExitService_Click returns unless _state is idle. In that case no exit
                    // command is sent, but the flag is still cleared below.
                    OnExitService_Click();
                }
                _bExitServiceRequired = false;
            }
        }

        #region Info - Private
        /// <summary>
        /// Base-reader hook for one step. It resets the byte order, then forwards to the sequence
        /// that matches _state. In any other state it returns true, the same value the step methods
        /// return when finished.
        /// </summary>
        protected override bool ReadVarNext()
        {
            bool ret = true;
            m_comModule.ReverseByteOrder = false;
            switch (_state)
            {
                case EnumServiceState.SVCSTATE_READ_PARAM:
                    // The argument is the last row index, 53, not the row count; ReadMemoryNext
                    // ends once the pointer maps to row 54.
                    ret = ReadMemoryNext(NUM_OF_PAIR_STRUCTS - 1);
                    break;
                case EnumServiceState.SVCSTATE_EXIT_SERVICE:
                    ret = ExitServiceMode();
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Shared start for both sequences: it refuses while another operation is active, records
        /// the new state, notifies listeners and then asks the base reader to run the steps. _state
        /// must be set before ReadParamFromDevice so that ReadVarNext sends each step to the right
        /// sequence.
        /// </summary>
        protected void ReadRequest(EnumServiceState s)
        {
            if (_state != EnumServiceState.SVCSTATE_IDLE)
                return;
            _state = s;
            // The event is raised before the base read starts and carries READ_PARAM or
            // EXIT_SERVICE.
            if (commStateChange != null)
                commStateChange(this, new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_OTHERS, _state));
			base.ReadParamFromDevice();
        }

        /// <summary>
        /// Completion hook from the base reader. The state is saved and reset to idle before any
        /// other work, so the report builders, base.OnReadMemFinished and the event all see IDLE,
        /// and a request made from one of them would be accepted.
        /// </summary>
        protected override void OnReadMemFinished(int errorType)
        {
            EnumServiceState finished = _state;
            _state = EnumServiceState.SVCSTATE_IDLE;
            // The report is built only when a read finished without error. After a failed read or
            // an exit, rTextString keeps its previous content.
            if (errorType == 0 && finished == EnumServiceState.SVCSTATE_READ_PARAM)
            {
                PrepareDecodeStruct();
                DisplayService1Info();
            }
            // The base handler runs after the report is built, so rTextString is already updated
            // when it runs.
            base.OnReadMemFinished(errorType);
            // The event now carries IDLE, which tells listeners the operation has ended.
            if (commStateChange != null)
                commStateChange(this, new AsyncStatusEventArgs(TAsyncStatusEventArg.EVNTARG_OTHERS, _state));
        }
        #endregion
        #region Decode Data

        /// <summary>
        /// Copies uploaded values into a new errRec for the Decoder. Each value is read as text and
        /// converted, so text that is not a plain number makes Convert throw FormatException, and a
        /// negative value makes the unsigned conversions throw OverflowException. Must run before
        /// DisplayService1Info, whose DecodeData passes m_errRec to the Decoder.
        /// </summary>
        public void PrepareDecodeStruct()
        {
			// error record
			m_errRec = new errRec();
			// The current-error words and the record pointer start at zero; only the fields below
			// come from the device.
			m_errRec.currentErrorA = 0;
			m_errRec.currentErrorB = 0;
			m_errRec.runtime = System.Convert.ToUInt64(m_parList.GetItemByID("Runtime").Value.ToString());
			m_errRec.runtimeCount = System.Convert.ToInt64(m_parList.GetItemByID("Runtime Count").Value.ToString());
			m_errRec.errRecCount = System.Convert.ToInt32(m_parList.GetItemByID("ErrRec Count").Value.ToString());
			m_errRec.errRecPoint = 0;

			// Record slots start at zero: errRecA[i] and errRecB[i] hold "ErrRec (i+1)A" and
			// "ErrRec (i+1)B", so index 0 holds record 1.
			m_errRec.errRecA[0] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 1A").Value.ToString());
			m_errRec.errRecA[1] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 2A").Value.ToString());
			m_errRec.errRecA[2] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 3A").Value.ToString());
			m_errRec.errRecA[3] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 4A").Value.ToString());
			m_errRec.errRecA[4] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 5A").Value.ToString());
			m_errRec.errRecA[5] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 6A").Value.ToString());
			m_errRec.errRecA[6] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 7A").Value.ToString());
			m_errRec.errRecA[7] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 8A").Value.ToString());
			m_errRec.errRecB[0] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 1B").Value.ToString());
			m_errRec.errRecB[1] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 2B").Value.ToString());
			m_errRec.errRecB[2] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 3B").Value.ToString());
			m_errRec.errRecB[3] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 4B").Value.ToString());
			m_errRec.errRecB[4] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 5B").Value.ToString());
			m_errRec.errRecB[5] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 6B").Value.ToString());
			m_errRec.errRecB[6] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 7B").Value.ToString());
			m_errRec.errRecB[7] = System.Convert.ToUInt64(m_parList.GetItemByID("ErrRec 8B").Value.ToString());

			// interval[i] holds "Interval (i+1)", the same offset by one as the record slots.
			m_errRec.interval[0] = System.Convert.ToInt32(m_parList.GetItemByID("Interval 1").Value.ToString());
			m_errRec.interval[1] = System.Convert.ToInt32(m_parList.GetItemByID("Interval 2").Value.ToString());
			m_errRec.interval[2] = System.Convert.ToInt32(m_parList.GetItemByID("Interval 3").Value.ToString());
			m_errRec.interval[3] = System.Convert.ToInt32(m_parList.GetItemByID("Interval 4").Value.ToString());
			m_errRec.interval[4] = System.Convert.ToInt32(m_parList.GetItemByID("Interval 5").Value.ToString());
			m_errRec.interval[5] = System.Convert.ToInt32(m_parList.GetItemByID("Interval 6").Value.ToString());
			m_errRec.interval[6] = System.Convert.ToInt32(m_parList.GetItemByID("Interval 7").Value.ToString());
			m_errRec.interval[7] = System.Convert.ToInt32(m_parList.GetItemByID("Interval 8").Value.ToString());
			m_errRec.maxMinCount = System.Convert.ToInt32(m_parList.GetItemByID("MaxMin Count").Value.ToString());

			m_errRec.runtimeErr = System.Convert.ToUInt64(m_parList.GetItemByID("Runtime@Error(latest)").Value.ToString());
        }

        /// <summary>
        /// Builds rTextString from a timestamp header, the Decode Data section and then the Upload
        /// Data section; m_errRec must already be filled by PrepareDecodeStruct.
        /// </summary>
        public void DisplayService1Info()
        {
            //Show results of decoding
            m_outputFormater.ParameterList = m_parList;
            rTextString = "";

            // The time parts use {d} without padding, so 9 h 5 min 3 s prints as 9:5:3, while
            // month and day are padded to two digits.
            rTextString += string.Format("Diagnosis Information  {0:00}/{1:00}/{2:d} {3:d}:{4:d}:{5:d}\n", DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            rTextString += "\n\n";
            // DecodeData runs first, so the decoded sections come before the raw upload list.
            DecodeData();
            rTextString += "\n\n";
            UploadData();
        }
        #region Private
        /// <summary>
        /// Adds one line per ParLabelLookup entry, numbered from 01, and picks the formatter by the
        /// parameter's value type: string and packed ASCII as text, date types as dates, and any
        /// other type through the hex-or-float formatter.
        /// </summary>
        protected void UploadData()
        {
            rTextString += "************************************************************************\n";
            rTextString += "Upload Data";
            rTextString += "\n";
            rTextString += "************************************************************************\n";
            rTextString += "\n";

            for (int i = 0; i < ParLabelLookup.Length; i++)
            {
                LabelInfo lInfo = ParLabelLookup[i];

                // The first entry gets the prefix "01, " followed by its Data text; the number is
                // the position in ParLabelLookup, not in ParIDLookup.
                string modStr = string.Format("{0:00}, {1:s}", (i + 1), lInfo.Data);
				// The ID must name a parameter registered by InitParList; the switch reads its
				// Type, which InitParList set from the row's ParamType.
				ParInfo p = m_parList.GetItemByID(lInfo.ID);

                switch (p.Type)
                {
                    case TValueType.VALTYPE_STRING:
                    case TValueType.VALTYPE_PACKEDASCII:
                        rTextString += m_outputFormater.UpdateBSTRDataString(lInfo.ID, modStr); //string
                        break;
                    case TValueType.VALTYPE_DATE:
                    case TValueType.VALTYPE_DATEANDTIME:
                        rTextString += m_outputFormater.UpdateDATEDataString(lInfo.ID, modStr);	//date
                        break;
                    default:
                        rTextString += m_outputFormater.UpdateHEXorFLOATUploadString(lInfo.ID, modStr);
                        break;
                }
            }
        }


        /// <summary>
        /// Adds the decoded report: device information, two Decoder time lines, eight error records
        /// with their intervals, then fixed sections read by label. Decoder modes 0 and 1 are added
        /// whatever they return; modes 3 and 2 are added only when they return 0.
        /// </summary>
        protected void DecodeData()
        {
            rTextString += "************************************************************************\n";
            rTextString += "Decode Data";
            rTextString += "\n";
            rTextString += "************************************************************************\n";
            rTextString += "\n";
            rTextString += "------------Device Information -----------------------------------------\n";
			// The first argument is the parameter's label in m_parList, and the second is the
			// caption printed for it.
			rTextString += m_outputFormater.UpdateBSTRDataString("Tag", "TAG");
			rTextString += m_outputFormater.UpdateBSTRDataString("Sensor Serial Number", "Sensor Serial Number");
			rTextString += m_outputFormater.UpdateDATEDataString("Manufacture Date", "Manufacture Date");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Soft rev", "Soft rev");
			rTextString += "\n\n";
            rTextString += "------------Time Information--------------------------------------------\n"; 

			// A new Decoder for each report; it reads m_errRec, so PrepareDecodeStruct must have
			// filled it first.
			decoder = new Decoder();
			int ret = 0;
            string strTemp = "";
            string decodedText = "";

            decoder.decodeData(0, m_errRec, ref strTemp);
            rTextString += strTemp;
            rTextString += "\n";

            strTemp = "";
            decoder.decodeData(1, m_errRec, ref strTemp);
            rTextString += strTemp;
            rTextString += "\n";

            rTextString += "\n";

            rTextString += "------------Error Record and Time Interval------------------------------\n"; 
            // Eight records, matching the eight ErrRec A/B pairs and eight intervals that
            // PrepareDecodeStruct copied; reqRec tells the Decoder which one to decode.
            for (int i = 0; i < 8; i++)
            {
                //decode time err records
                m_errRec.reqRec = i;
                // Record 1 is labelled latest; the others print as "Record 2:" to "Record 8:".
                if (i == 0)
                {
                    strTemp = string.Format("Record {0:d} (latest):\n", i + 1);
                }
                else
                {
                    strTemp = string.Format("Record {0:d}:\n", i + 1);
                }
                rTextString += strTemp;
                strTemp = "";
                decodedText = "";
                // Mode 3 gives the interval text, and the interval line is left out when it
                // returns nonzero. For example, i = 2 prints "Time interval (2->3)", and i = 0
                // prints "Time interval (now->1)".
                ret = decoder.decodeData(3, m_errRec, ref decodedText);
                if (ret == 0)
                {
                    if (i == 0)
                    {
                        strTemp = string.Format("  Time interval (now->1): {0:s}\n", decodedText);
                    }
                    else
                    {
                        strTemp = string.Format("  Time interval ({0:d}->{1:d}): {2:s}\n", i, i + 1, decodedText);
                    }
                    rTextString += strTemp;
                }

                decodedText = "";
                // Mode 2 gives the record's text, added with a newline only when it returns 0.
                ret = decoder.decodeData(2, m_errRec, ref decodedText);
                if (ret == 0)
                {
                    rTextString += decodedText;
                    rTextString += "\n";
                }
            }
            rTextString += "\n";


            #region RunTime_ErrRec_MaxMin
            rTextString += "\n";
            rTextString += "------------EEPROM Record Count-----------------------------------------\n";
			// Runtime Count, ErrRec Count and MaxMin Count are printed under shorter captions.
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Runtime Count", "RunTime");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("ErrRec Count", "ErrRec ");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("MaxMin Count", "Max/Min");
			rTextString += "\n\n";
            #endregion

            #region Error Count
			rTextString += "------------Sensor Error Count(RAM)-------------------------------------\n";
			// Each error count is followed by an extra newline, unlike the sections around it.
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Fc Unosc Count", "Fc Unosc");
			rTextString += "\n";
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Fr Unosc Count", "Fr Unosc");
			rTextString += "\n";
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Fc Outside Count", "Fc Outside");
			rTextString += "\n";
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Fr Outside Count", "Fr Outside");
			rTextString += "\n\n";
            #endregion
            #region Recover Count

            rTextString += "------------AL.01 Recover Count-----------------------------------------\n";
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Recover Count", "Outside Recover");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Unosc Recover Count", "Unosc Recover");
			rTextString += "\n\n";
			#endregion
            #region BackCal Out Count

            rTextString += "------------BackCal Out Count-----------------------------------------\n";
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Total Out Count", "Total Out");
			rTextString += "\n\n";
			#endregion
			#region Max Range
            rTextString += "------------Maximum Range-----------------------------------------------\n";
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("DP Max Range", "DP Max Range");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("SP Max Range", "SP Max Range");
			rTextString += "\n\n";
            #endregion

            #region MaxMin(COMP)
			rTextString += "------------Maximum/Minimum---------------------------------------------\n";
			// These eight values and the four frequency values below are not listed in Upload
			// Data, since ParLabelLookup has no entry for them.
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("DPcomp Max", "DPcomp Max");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("DPcomp Min", "DPcomp Min");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("SPcomp Max", "SPcomp Max");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("SPcomp Min", "SPcomp Min");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("CapTemp Max", "CapTemp Max");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("CapTemp Min", "CapTemp Min");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("AmpTemp Max", "AmpTemp Max");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("AmpTemp Min", "AmpTemp Min");
			rTextString += "\n\n";
            #endregion
            #region FreqErr
			rTextString += "------------Sensor Frequency@ Error-------------------------------------\n";
			// This last section ends without the trailing newlines the others add;
			// DisplayService1Info adds its own separator before the upload list.
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Fc@Error", "Fc @ Error");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Fr@Error", "Fr @ Error");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Fts@Error", "Fts @ Error");
			rTextString += m_outputFormater.UpdateHEXorFLOATDecodeString("Fta@Error", "Fta @ Error");
			#endregion
		}
        #endregion
        #endregion
    }
}
