/*
 * Integer codes for the reader's phase; only STATE_IDLE (0) makes basePBDeviceReader.IsBusy return
 * false.
 */
namespace BelneDor
{
	/// <summary>
	/// Summary description for ReaderState.
	/// </summary>
	public class ReaderState
	{
		public const int STATE_IDLE					= 0;
		public const int STATE_READ_REQ				= 1;
		public const int STATE_READ					= 2;
		public const int STATE_WRITE_REQ			= 3;
		public const int STATE_WRITE				= 4;
		public ReaderState()
		{
		}
	}
}
