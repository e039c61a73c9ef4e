/*
 * Holds the class GUID and ProgID that the service module's COM attributes use.
 */
using System.Windows.Forms;

using BelneDor;

namespace DTMEjxEjanextService2PA
{
	public class LocalDefinitions
	{
		public const string DTM_CLASSID = "7F58D054-85E3-44ce-A71D-19486B2FAD68";
		public const string DTM_PROGID = "YOKPBSdkService.modEJXEJANEXTService2PA";
	}
}
