namespace BelneDor
{
	/// <summary>
	/// Summary description for CommunicationResult.
	/// </summary>
	public class CommunicationResult
	{
		// DTM engine lost connection with the client program and destroys all active objects.
		public const int RES_DTM_DISCONNECTED = -2;

		//communication error.
		public const int RES_COMM_BROKEN = -1;

		//transaction completed with no error.
		public const int RES_SUCCESS = 0;

		//something wrong but DTM still alive
		public const int RES_OTHERS = 1;

		public CommunicationResult()
		{
		}
	}
}
