namespace BelneDor
{
	/// <summary>
	/// Summary description for ObserverCallBackHandler.
	/// </summary>
	public delegate void ObserverCallBackHandler(object sender, ObserverCBEventArgs msg);

	/// <summary>
	/// VALID is 1, INVALID is 0, DYNAMIC is -1 and NONE is -100.
	/// </summary>
	public enum TConstant :int
	{	VALID	= 1,
		INVALID	= 0,
		DYNAMIC  = -1,
		NONE = -100
	}
}
