namespace BelneDor
{
	/// <summary>
	/// Summary description for AddrVarPair.
	/// </summary>
	public struct AddrVarPair
	{
		public int Addr;
		public string Label;

		public AddrVarPair(int argAddr, string argLabel)
		{
			Addr = argAddr;
			Label = argLabel;
		}
	}
}
