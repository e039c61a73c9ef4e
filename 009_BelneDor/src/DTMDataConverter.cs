using System;
using System.Text;

namespace BelneDor
{
	/// <summary>
	/// Conversions between the device's byte layouts and display values.
	/// </summary>
	public class DTMDataConverter
	{
		/// <summary>
		/// Big-endian IEEE-754 single (most significant byte first) at offset.
		/// </summary>
		public static float ByteArrayToFloat(byte[] data, int offset)
		{
			uint bits = (uint)((data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3]);
			return GetEJAServiceFloat(bits);
		}

		public static byte[] FloatToByteArray(float value)
		{
			uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
			return new byte[] { (byte)(bits >> 24), (byte)(bits >> 16), (byte)(bits >> 8), (byte)bits };
		}

		/// <summary>
		/// Reinterprets the 32 bits of an address-read value as a float.
		/// </summary>
		public static float GetEJAServiceFloat(uint bits)
		{
			return BitConverter.ToSingle(BitConverter.GetBytes(bits), 0);
		}

		public static string Float2String(float value)
		{
			return value.ToString("G7");
		}

		/// <summary>
		/// 6-bit packed ASCII: every three bytes hold four characters, codes below 0x20 stand for
		/// 0x40..0x5F.
		/// </summary>
		public static string UnpackAsciiString(int byteLength, byte[] data, int offset)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i + 2 < byteLength; i += 3)
			{
				int bits = (data[offset + i] << 16) | (data[offset + i + 1] << 8) | data[offset + i + 2];
				for (int shift = 18; shift >= 0; shift -= 6)
				{
					int code = (bits >> shift) & 0x3F;
					sb.Append((char)(code < 0x20 ? code + 0x40 : code));
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// 3-byte date, wire byte 0 day, 1 month, 2 year (years below 50 are 20xx).
		/// </summary>
		public static void DateDisplayValue(uint value, ref string text)
		{
			int day = (int)(value & 0xFF);
			int month = (int)((value >> 8) & 0xFF);
			int year = (int)((value >> 16) & 0xFF);
			text = String.Format("{0:0000}/{1:00}/{2:00}", FullYear(year), month, day);
		}

		/// <summary>
		/// 7-byte PROFIBUS date-time: wire bytes 0-1 milliseconds (most significant first), 2
		/// minutes, 3 hours, 4 day of month (low five bits), 5 month, 6 year.
		/// </summary>
		public static void DateAndTimeDisplayValue(ulong value, ref string text)
		{
			int ms = (int)(((value & 0xFF) << 8) | ((value >> 8) & 0xFF));
			int minute = (int)((value >> 16) & 0x3F);
			int hour = (int)((value >> 24) & 0x1F);
			int day = (int)((value >> 32) & 0x1F);
			int month = (int)((value >> 40) & 0x3F);
			int year = (int)((value >> 48) & 0x7F);
			text = String.Format("{0:0000}/{1:00}/{2:00} {3:00}:{4:00}:{5:00}", FullYear(year), month, day, hour, minute, ms / 1000);
		}

		private static int FullYear(int year)
		{
			return (year < 50) ? 2000 + year : 1900 + year;
		}
	}
}
