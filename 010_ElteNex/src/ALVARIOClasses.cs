namespace Obmenia.UI
{
	/// <summary>
	/// Image indices of the status tree's image list.
	/// </summary>
	public class ALVARIOClasses
	{
		/// <summary>
		/// The order in which DeviceStatus adds the icons: normal, the two alarm frames, then the
		/// two warning (NC) frames.
		/// </summary>
		public enum StatusImage
		{
			NORMAL = 0,
			ALARM1 = 1,
			ALARM2 = 2,
			NC1 = 3,
			NC2 = 4
		}
	}
}
