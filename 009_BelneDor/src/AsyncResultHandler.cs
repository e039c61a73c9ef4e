/*
 * Declares the callback signature for asynchronous status events and the six kinds of event
 * argument, numbered 0 to 5.
 */
namespace BelneDor
{
	/// <summary>
	/// Summary description for AsyncResultHandler.
	/// </summary>
	public delegate void AsyncResultHandler(object sender, AsyncStatusEventArgs msg);

	public enum TAsyncStatusEventArg : byte
	{
		EVTNARG_ERRINFO = 0,
		EVNTARG_OWNERDATA = 1,		
		EVNTARG_RESULT = 2,			
		EVNTARG_STATUS = 3,			
		EVNTARG_WORKDATA = 4,		
		EVNTARG_OTHERS = 5			
	};
}
