/*
 * Turns a device error record (errRec) into display text. decodeData is the entry point. Its
 * function code picks one of four outputs: total runtime, runtime at the latest error, the error
 * bits of one record, or one record's interval. It returns -1 when the record number is out of
 * range and 0 otherwise. decodeRec and decodeIntvl map a record number to one of eight history
 * slots through recPointTable and the record's errRecPoint, and calcTime splits a second count
 * into days, hours, minutes and seconds for every time shown.
 */
using System;
using System.Text;
using BelneDor;

namespace DTMEjxEjanextService1PA
{
	/// <summary>
	/// Error state read from the device: two current error words, eight history slots each holding
	/// two error words and one interval word, the slot pointer errRecPoint and the record number
	/// reqRec that decodeData decodes.
	/// </summary>
	public class errRec
	{
		/// <summary>
		/// Record chosen by decodeData: -1 means the current error words (function 2 only), 0 to 7
		/// a history record; anything else makes decodeData return -1.
		/// </summary>
		public int reqRec;
		public ulong currentErrorA;
		public ulong currentErrorB;
		public ulong runtime;
		public Int64 runtimeCount;
		/// <summary>
		/// Combined with a record number through recPointTable, so it must lie in 0..7 or the table
		/// lookup throws IndexOutOfRangeException.
		/// </summary>
		public int errRecPoint;
		public int errRecCount;
		public int errRecUserPoint;
		public int maxMinCount;
		public ulong runtimeErr;

		public ulong[] errRecA;
		public ulong[] errRecB;
		/// <summary>
		/// Per slot, decodeIntvl reads the low 14 bits as a count, bit 14 as switching that count
		/// to 8-hour units, and bit 15 as a flag.
		/// </summary>
		public int[] interval;
		public errRec()
		{
			errRecA = new ulong[8];
			errRecB = new ulong[8];
			interval = new int[8];
		}
	}

	/// <summary>
	/// Decodes the device's error records into display text
	/// </summary>
	public class Decoder
	{

		private const int MAX_STR_BUFFER_SIZE = 2560;
        /// <summary>
        /// Entry [recNo, errRecPoint] equals (recNo - errRecPoint) mod 8, turning a record number
        /// counted from the pointer into an array slot; for recNo 1 and errRecPoint 3, row 1 column
        /// 3 gives 6.
        /// </summary>
        private static int[,] recPointTable = new[,]
                                                  {
                                                      {0, 7, 6, 5, 4, 3, 2, 1},
                                                      {1, 0, 7, 6, 5, 4, 3, 2},
                                                      {2, 1, 0, 7, 6, 5, 4, 3},
                                                      {3, 2, 1, 0, 7, 6, 5, 4},
                                                      {4, 3, 2, 1, 0, 7, 6, 5},
                                                      {5, 4, 3, 2, 1, 0, 7, 6},
                                                      {6, 5, 4, 3, 2, 1, 0, 7},
                                                      {7, 6, 5, 4, 3, 2, 1, 0}
                                                  };
		/// <summary>
		/// decodeRec, decodeIntvl and decodeData take the record as a parameter and do not read
		/// this field.
		/// </summary>
		public errRec errRecord;
		public Decoder()
		{
			errRecord = new errRec();
		}
		public errRec ErrorRecord
		{
			get
			{
				return errRecord;
			}
			set
			{
				errRecord = value;
			}
		}
		/// <summary>
		/// Writes one message line per set bit of a record's two error words, or No Error when both
		/// are zero; recNo -1 uses the current words instead of a history slot.
		/// </summary>
		public void decodeRec(int recNo, errRec rec, ref string buf)
		{
			ulong errA;
			ulong errB;
			int sNo;
			int errPoint;
			int i;

     
			// Unlike decodeIntvl, this overwrites buf, so decodeData function 2 replaces any
			// earlier text.
			buf = "";
			if(recNo ==-1)
			{
				errA = rec.currentErrorA;
				errB = rec.currentErrorB;
			}
			else
			{
				errPoint = rec.errRecPoint;
				sNo = recPointTable[recNo,errPoint];
				errA = rec.errRecA[sNo];
				errB = rec.errRecB[sNo];
			}

			if((errA == 0) && (errB == 0))
			{
		        buf = "  No Error\n";
				return;
			}

			// The mask starts at bit 31 and halves each pass, so messageA[i] describes bit 31 - i;
			// errA 0x80000000 yields only messageA[0]. Only the low 32 bits of each word are
			// tested.
			uint x = 0x80000000;
			for(i = 0;i < 32;i++)
			{
      
				if((x & errA) != 0)
				{
					// A set bit whose message is empty still adds a blank line.
					buf = buf + messageA[i];
      				buf = buf + "\n";
     			}
	      
				x /= 2;
     		}
  
			x = 0x80000000;
  			for(i = 0;i < 32;i++)
			{
				if((x & errB) != 0)
				{
					buf = buf + messageB[i];
      				buf = buf + "\n";
     			}
	      
				x /= 2;
     		}
  
  
  	}

		/// <summary>
		/// Splits a second count by division and remainder: 90061 s gives 1 day (86400 s), the 3661
		/// s left give 1 hour, and the last 61 s give 1 min and 1 sec.
		/// </summary>
		public void calcTime(ulong tme,ref int days,ref int hours,
			ref int mins,ref int secs)
		{
			ulong secTime = tme;
			ulong day = secTime / (24*60*60);
			ulong w1  = secTime - (day * (24*60*60));
			ulong hour = w1 / (60*60);
			ulong w2 = w1 % (60*60);
			ulong min = w2 / 60;
			ulong sec = w2 % 60;
			days = (int) day;
			hours = (int) hour;
			mins = (int) min;
			secs = (int) sec;
		}

		/// <summary>
		/// Appends one record's interval to buf; recNo 0 shows runtime minus runtime at the latest
		/// error rather than a stored interval word.
		/// </summary>
		public void decodeIntvl(int recNo, errRec rec, ref string buf)
		{
			ulong time;
			int intervalWord;
			int sampleNo;
			int n;
			int interval;
			int secs  = 0;
			int mins  = 0;
			int hours = 0;
			int days  = 0;
			int eightHourUnits  = 0;
			int turnOff = 0;

			if(recNo == 0)
			{
				time = rec.runtime;
				time = time - rec.runtimeErr;
			}
			else
			{
				n = rec.errRecPoint;
				sampleNo = recPointTable[recNo,n];
				intervalWord = rec.interval[sampleNo];
				// The low 14 bits hold the count, 0 to 16383.
				time = (ulong) (intervalWord & 0x3fff);
      
				if((intervalWord & 0x8000) != 0)
					turnOff = 1;
				// Bit 14 turns the count into 8-hour units: word 0x4003 gives 3 * 28800 = 86400 s,
				// shown as 1day 0hour 0min 0sec plus the 8-hour note.
				if((intervalWord & 0x4000) != 0)
				{
					eightHourUnits = 1;
					time = time * 8 * 3600;
				}
			}
			calcTime(time,ref days,ref hours,ref mins,ref secs);


			// Only the largest nonzero unit and the units below it are printed: 125 s gives 2min
			// 5sec, and 0 s gives 0sec.
			if(days != 0)
				buf += string.Format("{0:D}day {1:D}hour {2:D}min {3:D}sec",days,hours,mins,secs);
			else if(hours != 0)
				buf += string.Format("{0:D}hour {1:D}min {2:D}sec",hours,mins,secs);
			else if(mins != 0)
				buf +=  string.Format("{0:D}min {1:D}sec",mins,secs);
			else
				buf +=  string.Format("{0:D}sec",secs);

			if((eightHourUnits == 1) && (recNo != 0))
				buf += " (sample 8 hours)";

			if((turnOff == 0) && (recNo != 0))
				buf += " (with Turn-off)";
		}

		/// <summary>
		/// Dispatches on func: 0 appends total runtime, 1 appends runtime at the latest error, 2
		/// decodes the error bits of rec.reqRec, and 3 appends its interval; any other code resets
		/// buf to a newline and returns 0.
		/// </summary>
		public int decodeData(int func,errRec rec, ref string buf)
		{
      
			int secs  = 0;
			int mins  = 0;
			int hours = 0;
			int days  = 0;
			int recNo;

			int status = 0;
  
  

			switch(func)
			{
	 
				case 0:
					calcTime(rec.runtime,ref days,ref hours,ref mins,ref secs);
					buf += string.Format("Runtime \t\t\t: {0:D}day {1:D}hour {2:D}min {3:D}sec",
						days,hours,mins,secs);
					status = 0;
				break;
	 
				case 1:
					calcTime(rec.runtimeErr,ref days,ref hours,ref mins,ref secs);
					buf += string.Format("Runtime@Error(latest) \t: {0:D}day {1:D}hour {2:D}min {3:D}sec",
						days,hours,mins,secs);
					status = 0;
				break;
	   
				case 2:
					recNo = rec.reqRec;
					// Function 2 accepts -1 to 7, since decodeRec treats -1 as the current error;
					// on rejection buf is left unchanged.
					if(recNo >= -1)
					{
						if(recNo < 8)
						{
							decodeRec(recNo, rec, ref buf);
							status = 0;
						}
						else
							status = -1;
					}
					else
						status = -1;
				break;
	   
				case 3:
					recNo = rec.reqRec;
					// Function 3 accepts only 0 to 7, and on rejection buf is reset to a newline.
					if((recNo >= 0) && (recNo < 8))
					{
						decodeIntvl(recNo,rec,ref buf);
						status = 0;
					}
					else
					{
						buf = "\n";
						status = -1;
					}
				break;
  
				default:
					buf = "\n";
					break;
			}
		

			return status;
		}

		/// <summary>
		/// Indexed by bit position counting down from bit 31, as in decodeRec; both tables have 32
		/// entries to match the 32 tested bits.
		/// </summary>
		private static string[] messageA = {
			"  AL.01 C sensor frequency(fc) is out of range",
			"  AL.01 R sensor frequency(fr) is out of range",
			"  AL.01 CAP.temperature sensor failure",
			"  AL.01 CAP.EEPROM is not writable or SUM failure",
			"  AL.01 CAP.EEPROM Version no. is not regal",
			"  AL.02 AMP.tempeature sensor failure",
			"  AL.02 AMP.EEPROM is not writable or SUM failure",
			"  AL.02 AMP.EEPROM Version no. is not regal",
			"  AL.02 F1 circuit failure",
			"  AL.02 G/A communication failure",
			"  AL.01 C sensor cannot oscillate",
			"  AL.02 deltaT circuit failure (C sensor)",
			"  AL.02 deltaT circuit failure (R sensor)",
			"",
			"  AL.01 R sensor cannot oscillate",
			"  AL.02 reverse calculation failure",
			"  AL.10 Input pressure is out of limit",
			"  AL.11 Static pressure is out of limit",
			"  AL.12 Capsule temperature is out of range",
			"  AL.13 Amp temperature is out of range",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"  AL.87,88 or 89 Advanced Diag Fail.",
			"",
			""};
		private static string[] messageB = {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"  AL.50 P.SPAN trim value is out of range",
			"  AL.50 P.ZERO trim value is out of range",
			"",
			"",
			"",
			"  AL.51 SP.SPAN trim value is out of range",
			"  AL.51 SP.ZERO trim value is out of range",
			"",
			"",
			"",
			"",
			"",
			"  AL.79 Displayed value is out of range",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""};
	}
}
