namespace BelneDor
{
	/// <summary>
	/// Summary description for DTMConstants.
	/// </summary>
	/// 
	public enum TStatusCategory :int
	{
		INVALID_STATUS_ERROR  =-3,
		INVALID_STATUS_WARNING=-2,
		OTHERS=0,
		STATUS_WARNING=2,    
		STATUS_ERROR = 3,
		PARAM=4,
		LABEL=5
	}

}
