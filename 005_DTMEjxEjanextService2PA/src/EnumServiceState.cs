namespace DTMEjxEjanextService2PA 
{
	/// <summary>
	/// enum of Service state
	/// </summary>
	public enum EnumServiceState:byte
	{
		/// <summary>
		/// Explicit zero makes idle the default value of an uninitialized field; later members
		/// count up from it.
		/// </summary>
		SVCSTATE_IDLE = 0,
		SVCSTATE_READ_PARAM,
		SVCSTATE_EXIT_SERVICE
	};
} // namespace DTMEjxEjanextService2PA
