namespace DTMSignalCharacterization
{
	/// <summary>
	/// Summary description for LocalDefinitions.
	/// </summary>
	public class LocalDefinitions
	{
		/// <summary>
		/// The class id of the signal characterization plug-in.
		/// </summary>
		public const string  DTM_CLASSID = "A2C00FED-A25E-4f2f-9E0B-F4E5FAC514F1"; // 信号特性評価DTMのCLSID

		/// <summary>
		/// The program id this plug-in is registered under.
		/// </summary>
		public const string  DTM_PROGID = "DTMSC.modSignalCharacterization";

		public LocalDefinitions()
		{
		}
	}
}
