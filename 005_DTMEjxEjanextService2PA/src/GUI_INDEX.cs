namespace DTMEjxEjanextService2PA
{
	/// <summary>
	/// Positions of the memory-read address and length boxes in ctlEJXEJANEXTService2.textBoxes.
	/// </summary>
	public enum GUI_INDEX
	{
		GUI4READMEMORY_ADDRESS = 33,
		GUI4READMEMORY_LENGTH = 34
	}

	/// <summary>
	/// Index of "read_memory_data" in the reader's ParIDLookup, shown in textBoxes[35].
	/// </summary>
	public enum UDT_PAR
	{
		UPDATE_STATUS_BYTE = 35
	}
}
