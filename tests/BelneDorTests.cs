/*
 * Tests the BelneDor communication and parameter classes against a TestManager built from
 * device-file text. StepReader sends a fixed list of PB commands through an ExclvPBCmm joined to
 * the manager, and Join routes the async status back to the reader, so one ReadParamFromDevice or
 * WriteParamToDevice call runs a whole pass that ends in actionFinish. Results arrive on posted
 * completions, hence the TestManager.Pump waits before the asserts. CXMLReaderTests parse one
 * configuration text into parameters, labels and areas, and check that a file breaking the schema
 * is refused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelneDor;
using SDKTYPELIBLib;
using Xunit;

namespace Tests
{
	public class BelneDorTests
	{
		/// <summary>A reader that sends a fixed list of requests, as the modules' readers do.</summary>
		class StepReader : basePBDeviceReader
		{
			/// <summary>
			/// Each step holds the command, the parameters written in the request, the parameters
			/// decoded from the reply, and whether the reply's byte order is reversed.
			/// </summary>
			public List<Tuple<PBCommand, ArrayList, ArrayList, bool>> Steps = new List<Tuple<PBCommand, ArrayList, ArrayList, bool>>();
			public List<object> Finished = new List<object>();
			public List<object> Status = new List<object>();
			/// <summary>
			/// Index of the next step; it only grows, so a StepReader runs its list once.
			/// </summary>
			int m_next;

			public StepReader()
			{
				actionFinish += (s, e) => Finished.Add(e.Message);
				updateStatus += (s, e) => Status.Add(e.Message);
			}

			bool Next()
			{
				// Gives true once every step has been sent. Otherwise it sends the next step and
				// gives false, setting m_replyPacket to that step's reply parameters before the
				// command goes out.
				if (m_next >= Steps.Count) return true;
				var step = Steps[m_next++];
				m_replyPacket = step.Item3;
				m_comModule.ReverseByteOrder = step.Item4;
				m_comModule.DPBPrmCmd(step.Item1, step.Item2, step.Item3);
				return false;
			}
			protected override bool ReadVarNext() { return Next(); }
			protected override bool WriteVarNext() { return Next(); }
		}

		static StepReader Join(TestManager manager)
		{
			AsyncStatus status = new AsyncStatus();
			ExclvPBCmm com = new ExclvPBCmm(status);
			com.setCommServer(manager);
			StepReader reader = new StepReader();
			reader.Initialize(com, com);
			// Completions reported on status are routed to the reader's handler.
			status.asyncResult += reader.SDKAsyncStatus_asyncResult;
			return reader;
		}

		static ParInfo Par(string name, TValueType type, int length)
		{
			// Each test parameter starts readable and uninitialized, so a decoded value must clear
			// PS_UNINITIALIZED.
			return new ParInfo(name, TStatusType.PS_READABLE | TStatusType.PS_UNINITIALIZED, "", type, name, length);
		}

		static PBCommand Read(int slot, int index) { return new PBCommand(enumSDKPBProtocolType.BDLE_XNS, slot, index, 0); }

		[Fact]
		public void ReadPassDecodesRegistersIntoParameters()
		{
			// Register 5 10 holds 14 bytes, consumed in list order with the most significant byte
			// first: 01 02 for u16, 00 01 00 02 for u32, 41 42 43 00 for the four-byte string, and
			// 3F C0 00 00 for the float 1.5. Register 5 11 is read with reversed byte order, so 34
			// 12 yields 0x1234. Register 5 12 gives FF FF FF FE = -2, 80 00 = -32768 and eight
			// bytes = 0x100000005.
			var manager = new TestManager("5 10 : 01 02 00 01 00 02 41 42 43 00 3F C0 00 00\n5 11 : 34 12 00\n5 12 : FF FF FF FE 80 00 00 00 00 01 00 00 00 05\n");
			StepReader reader = Join(manager);
			ParInfo u16 = Par("u16", TValueType.VALTYPE_UINT16, 2), u32 = Par("u32", TValueType.VALTYPE_UINT32, 4);
			ParInfo str = Par("str", TValueType.VALTYPE_STRING, 4), flt = Par("flt", TValueType.VALTYPE_SINGLE, 4);
			ParInfo rev = Par("rev", TValueType.VALTYPE_UINT16, 2);
			ParInfo i32 = Par("i32", TValueType.VALTYPE_INT32, 4), i16 = Par("i16", TValueType.VALTYPE_INT16, 2), i64 = Par("i64", TValueType.VALTYPE_INT64, 8);
			reader.Steps.Add(Tuple.Create(Read(5, 10), new ArrayList(), new ArrayList { u16, u32, str, flt }, false));
			reader.Steps.Add(Tuple.Create(Read(5, 11), new ArrayList(), new ArrayList { rev }, true));
			reader.Steps.Add(Tuple.Create(Read(5, 12), new ArrayList(), new ArrayList { i32, i16, i64 }, false));

			reader.ReadParamFromDevice();

			Assert.True(TestManager.Pump(() => reader.Finished.Count > 0));
			Assert.Equal(new object[] { CommunicationResult.RES_SUCCESS }, reader.Finished);
			Assert.Equal((ushort)0x0102, u16.Value);
			Assert.Equal((uint)0x00010002, u32.Value);
			Assert.Equal("ABC", str.Value);
			Assert.Equal(1.5f, flt.Value);
			Assert.Equal((ushort)0x1234, rev.Value);
			Assert.Equal(-2, i32.Value);
			Assert.Equal((short)-32768, i16.Value);
			Assert.Equal(0x100000005L, i64.Value);
			// A decoded value clears PS_UNINITIALIZED, and after the last step the reader is no
			// longer busy.
			Assert.Equal((TStatusType)0, u16.Status & TStatusType.PS_UNINITIALIZED);
			Assert.False(reader.IsBusy());
		}

		[Fact]
		public void RefusedRegisterEndsThePassWithItsMessage()
		{
			// Index 99 has no entry in the device text, so the second read is refused. The test
			// expects the pass to end there with RES_OTHERS and one status message, with b flagged
			// PS_WRITEERROR and c, whose step is never reached, still uninitialized.
			var manager = new TestManager("5 10 : 00 01\n");
			StepReader reader = Join(manager);
			ParInfo a = Par("a", TValueType.VALTYPE_UINT16, 2), b = Par("b", TValueType.VALTYPE_UINT16, 2), c = Par("c", TValueType.VALTYPE_UINT16, 2);
			reader.Steps.Add(Tuple.Create(Read(5, 10), new ArrayList(), new ArrayList { a }, false));
			reader.Steps.Add(Tuple.Create(Read(5, 99), new ArrayList(), new ArrayList { b }, false));
			reader.Steps.Add(Tuple.Create(Read(5, 10), new ArrayList(), new ArrayList { c }, false));

			reader.ReadParamFromDevice();

			Assert.True(TestManager.Pump(() => reader.Finished.Count > 0));
			Assert.Equal(new object[] { CommunicationResult.RES_OTHERS }, reader.Finished);
			Assert.Equal("Transaction failed. Access error: invalid index.", reader.Status.Single());
			Assert.NotEqual((TStatusType)0, b.Status & TStatusType.PS_WRITEERROR);
			Assert.NotEqual((TStatusType)0, c.Status & TStatusType.PS_UNINITIALIZED);
		}

		[Fact]
		public void WritePassSendsValuesMostSignificantFirst()
		{
			var manager = new TestManager("");
			StepReader reader = Join(manager);
			ParInfo key = Par("key", TValueType.VALTYPE_UINT32, 4), mode = Par("mode", TValueType.VALTYPE_UINT16, 2);
			// Values go out in list order, most significant byte first: 0x14810001 as 14 81 00 01,
			// then 0x464D as 46 4D. That is six bytes in all, the same number as the 6 given to
			// this PBCommand.
			key.EditValue = 0x14810001; mode.EditValue = 0x464D;
			reader.Steps.Add(Tuple.Create(new PBCommand(enumSDKPBProtocolType.BDLE_XNS, 5, 174, 6), new ArrayList { key, mode }, new ArrayList(), false));

			reader.WriteParamToDevice();

			Assert.True(TestManager.Pump(() => reader.Finished.Count > 0));
			Assert.Equal(new object[] { CommunicationResult.RES_SUCCESS }, reader.Finished);
			Assert.Equal(new byte[] { 0x14, 0x81, 0x00, 0x01, 0x46, 0x4D }, manager.Written[Tuple.Create(5, 174)]);
		}

		class Listener : IActXDisplayParameter
		{
			public List<Tuple<string, string, int>> Seen = new List<Tuple<string, string, int>>();
			public void DisplayParameterByID(string nameID, object varNewValue) { }
			/// <summary>
			/// Records every display update as (ID, value text, attribute kind), so the test can
			/// count duplicates.
			/// </summary>
			public void UpdateParamDisplay(string nameID, object pInfo, int observeItem)
			{
				Seen.Add(Tuple.Create(nameID, ((ParInfo)pInfo).Value.ToString(), observeItem));
			}
		}

		[Fact]
		public void ParameterListShowsHostValuesAndWritesThroughTheHost()
		{
			var manager = new TestManager("gain = 12\nmode = 1\n");
			var list = new SdkActXParList();
			ParInfo gain = new ParInfo("gain", TStatusType.PS_READWRITEABLE, "", TValueType.VALTYPE_UINT16);
			ParInfo mode = new ParInfo("mode", TStatusType.PS_READWRITEABLE, TVariableType.VARIABLETYPE_ENUMERATION, TValueType.VALTYPE_BYTE);
			ParInfo absent = new ParInfo("absent", TStatusType.PS_READABLE, "", TValueType.VALTYPE_UINT16);
			list.AddParameter(gain); list.AddParameter(mode); list.AddParameter(absent);
			var listener = new Listener();
			list.AttachListener(listener);
			// The second attach of the same listener must add no second update: the Single assert
			// below allows exactly one value update for gain.
			list.AttachListener(listener);
			list.SDKManager = manager;

			list.InitParamSet(enumSDKAccessType.SDK_ACCESSTYPE_READ);

			Assert.True(TestManager.Pump(() => listener.Seen.Any(s => s.Item1 == "mode" && s.Item3 == (int)TAttributeType.attributeDisplayValue)));
			Assert.Contains(Tuple.Create("gain", "12", (int)TAttributeType.attributeValue), listener.Seen);
			Assert.Single(listener.Seen, s => s.Item1 == "gain" && s.Item3 == (int)TAttributeType.attributeValue);
			// absent has no line in the device text, so it must be marked PS_NOTEXIST.
			Assert.NotEqual((TStatusType)0, absent.Status & TStatusType.PS_NOTEXIST);

			// The text 0x20 is taken as hex, 32. gain is transient right after the call; once the
			// write has gone through, the listener sees 32, the device holds 32 and the transient
			// flag is cleared.
			list.WriteParamByID("menu", "gain", "0x20");

			Assert.NotEqual((TStatusType)0, gain.Status & TStatusType.PS_TRANSIENT);
			Assert.True(TestManager.Pump(() => listener.Seen.Contains(Tuple.Create("gain", "32", (int)TAttributeType.attributeValue))));
			Assert.Equal("32", manager.Device.GetParameter("gain").Value);
			Assert.Equal((TStatusType)0, gain.Status & TStatusType.PS_TRANSIENT);

			// Calling Dispose twice must not throw.
			list.Dispose();
			list.Dispose();
		}

		[Fact]
		public void DataConverterRoundTripsAndRendersDates()
		{
			byte[] bytes = DTMDataConverter.FloatToByteArray(-2.75f);
			// -2.75f comes out big-endian as C0 30 00 00, and ByteArrayToFloat at offset 1 skips
			// the leading 9 and reads the same four bytes back.
			Assert.Equal(new byte[] { 0xC0, 0x30, 0x00, 0x00 }, bytes);
			Assert.Equal(-2.75f, DTMDataConverter.ByteArrayToFloat(new byte[] { 9, 0xC0, 0x30, 0x00, 0x00 }, 1));
			Assert.Equal(1.5f, DTMDataConverter.GetEJAServiceFloat(0x3FC00000));
			// Three packed bytes hold 24 bits, which is four 6-bit characters, hence four
			// characters from three bytes.
			Assert.Equal("ABC ", DTMDataConverter.UnpackAsciiString(3, new byte[] { 0x04, 0x20, 0xE0 }, 0));

			// 2024-03-15 13:45:30.250: ms 30250 = 0x762A, minutes 45, hours 13, day 15, month 3, year 24
			ulong dateTime = 0x76 | (0x2AUL << 8) | (45UL << 16) | (13UL << 24) | (15UL << 32) | (3UL << 40) | (24UL << 48);
			string text = "";
			// The milliseconds field 30250 yields 30 seconds, and the display text leaves out the
			// remaining 250.
			DTMDataConverter.DateAndTimeDisplayValue(dateTime, ref text);
			Assert.Equal("2024/03/15 13:45:30", text);
		}

		[Fact]
		public void ResponseMessagesKnowTheDpV1ErrorCodes()
		{
			// Code 0xB gives the same text the refused read produced above, while 0x3, and 0xC
			// with 9, give null.
			Assert.Equal("Transaction failed. Access error: invalid index.", PBRespMsg.GetErrorMsg(0xB, 0));
			Assert.Null(PBRespMsg.GetErrorMsg(0x3, 0));
			Assert.Null(PBRespMsg.GetErrorMsg(0xC, 9));
		}
	}
}

namespace Tests
{
	public class CXMLReaderTests
	{
		const string Config = @"<SdkModuleConf>
	<Parameters>
		<Parameter id='diag' valueType='VALTYPE_UINT16' variableType='VARIABLETYPE_BITENUMERATION' status='PS_READABLE' label='Diagnosis' byteLength='2'>
			<Enum value='0x01' caption='Sensor failure' alarm='AL.01' help='Check the sensor.'/>
		</Parameter>
		<Parameter id='pv' valueType='VALTYPE_SINGLE' status='PS_READABLE PS_WRITEABLE' format=':F2' label='PV' unit='kPa' min='-1.5' max='100'/>
		<Parameter id='mode' valueType='VALTYPE_BYTE' variableType='VARIABLETYPE_ENUMERATION' status='PS_READWRITEABLE' label='Mode'>
			<Enum value='0' caption='Off'/><Enum value='1' caption='On'/>
		</Parameter>
	</Parameters>
	<Labels><Label id='grp' text='Main'/><Label id='root' text='Status'/></Labels>
	<Areas>
		<Area name='page' writeMenu='menu_w'><Group name='grp' writeMenu='menu_g'><Item id='pv'/><Item id='mode'/></Group></Area>
		<Area name='plain'><Item id='pv'/></Area>
		<Area name='tree_view'><Tree><Node id='root' category='LABEL'><Node id='diag' bit='0x01' category='STATUS_ERROR'/></Node></Tree></Area>
	</Areas>
</SdkModuleConf>";

		/// <summary>
		/// Writes the text to a fresh temp file and returns its path for CXMLReader.Open.
		/// </summary>
		static string Write(string text)
		{
			string path = System.IO.Path.GetTempFileName();
			System.IO.File.WriteAllText(path, text);
			return path;
		}

		static CXMLReader Reader()
		{
			// The schema is taken from the data folder beside the test assembly, so it must be
			// deployed with the tests.
			return new CXMLReader(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "SdkModuleConf_schema.xsd"));
		}

		[Fact]
		public void ConfigurationReadsIntoParametersLabelsAndAreas()
		{
			CXMLReader reader = Reader();
			Assert.True(reader.Open(Write(Config)));
			Assert.True(reader.Read());

			SdkActXParList parList = reader.GetParList();
			Assert.Equal(3, parList.Size);
			ParInfo pv = parList.GetItemByID("pv");
			// The two space-separated flags in status combine into PS_READWRITEABLE, and max 100
			// makes 101 an invalid input.
			Assert.Equal(TStatusType.PS_READWRITEABLE, pv.Status);
			Assert.Equal(100f, pv.Max);
			Assert.False(pv.IsValidInput("101"));
			// The enum value 0x01 from the file is found by the number 1, and its alarm text is
			// kept alongside the caption.
			var caption = (EnumAlmCapHlpTuple)parList.GetItemByID("diag").EnumRange.GetItemByValue(1);
			Assert.Equal("AL.01", caption.Alarm);
			Assert.Equal("On", parList.GetParamBitCaption("mode", 1));
			Assert.Equal("Main", ((LabelInfo)reader.GetLabelList()[0]).Data);

			// Areas come back one per call in file order (page, plain, tree_view), then null after
			// the last.
			ObmeniaArea page = reader.GetObmeniaListNext();
			var group = (ObmeniaGroup)page[0];
			// The group keeps its own write menu, menu_g, not the area's menu_w.
			Assert.Equal("menu_g", group.WriteMenu);
			Assert.Equal("mode", ((ActXItemID)group[1]).ParNameID);
			Assert.Equal("pv", ((ActXItemID)reader.GetObmeniaListNext()[0]).ParNameID);
			var tree = (ObmeniaTreeView)reader.GetObmeniaListNext()[0];
			// Nodes[0] is the root label node, and its first child carries the diag item in Tag.
			var leaf = (ActXItemID)((System.Windows.Forms.TreeNode)tree.Nodes[0]).Nodes[0].Tag;
			Assert.Equal(TStatusCategory.STATUS_ERROR, leaf.Category);
			// Only diag is listed; the label node root is not.
			Assert.Equal(new ArrayList { "diag" }, tree.GetParamNames());
			Assert.Null(reader.GetObmeniaListNext());
		}

		[Fact]
		public void ConfigurationBreakingTheSchemaIsRefused()
		{
			CXMLReader reader = Reader();
			// Replacing the value type with a name the schema does not allow makes Open fail. Read
			// then fails too and leaves no parameters and no areas.
			Assert.False(reader.Open(Write(Config.Replace("valueType='VALTYPE_SINGLE'", "valueType='FLOAT'"))));
			Assert.False(reader.Read());
			Assert.Equal(0, reader.GetParList().Size);
			Assert.Null(reader.GetObmeniaListNext());
		}
	}
}
