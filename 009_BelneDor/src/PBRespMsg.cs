namespace BelneDor
{
	/// <summary>
	/// Response codes of a device transaction; NO_ERROR is success.
	/// </summary>
	public enum PBRespCode : int
	{
		NO_ERROR = 0
	}

	/// <summary>
	/// Messages for the error class (high nibble) and error code (low nibble) of a DP-V1 error
	/// reply.
	/// </summary>
	public class PBRespMsg
	{
		private static readonly string[] ApplicationErrors = { "read error", "write error", "module failure", null, null, null, null, null, "version conflict", "feature not supported" };
		private static readonly string[] AccessErrors = { "invalid index", "write length error", "invalid slot", "type conflict", "invalid area", "state conflict", "access denied", "invalid range", "invalid parameter", "invalid type" };
		private static readonly string[] ResourceErrors = { "read constraint conflict", "write constraint conflict", "resource busy", "resource unavailable" };

		/// <summary>
		/// Returns null for a combination it does not know.
		/// </summary>
		public static string GetErrorMsg(int respCode, int statusCode)
		{
			string[] table;
			string className;
			switch (respCode)
			{
				case 0xA: table = ApplicationErrors; className = "Application"; break;
				case 0xB: table = AccessErrors; className = "Access"; break;
				case 0xC: table = ResourceErrors; className = "Resource"; break;
				default: return null;
			}
			if (statusCode < 0 || statusCode >= table.Length || table[statusCode] == null)
			{
				return null;
			}
			return "Transaction failed. " + className + " error: " + table[statusCode] + ".";
		}
	}
}
