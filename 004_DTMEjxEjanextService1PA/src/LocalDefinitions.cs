namespace DTMEjxEjanextService1PA
{
	/// <summary>
	/// Summary for LocalDefinitions.
	/// </summary>
	public class LocalDefinitions
	{
		#region  *** Define DTM Service Identifiers ***

		//Value provided by the SDK vendor.
        public const string DTM_CLASSID = "DADCE8B6-179E-4212-A5B8-8611E8766EA8";

		//This class's namespace name + ".modEJXEJANEXTService1PA"
        public const string DTM_PROGID = "YOKPBSdkService.modEJXEJANEXTService1PA";
		
		#endregion

	}
}
