/*
 * Holds the alarm, caption and help strings for one enumeration value; EnumRange hands out only
 * its Caption.
 */
namespace BelneDor
{
	/// <summary>
	/// Summary description for EnumAlmCapHlpTuple.
	/// </summary>
	public struct EnumAlmCapHlpTuple
	{
		public string Alarm;
		public string Caption;
		public string Help;

		public EnumAlmCapHlpTuple(string alarm, string caption, string help)
		{
			Alarm = alarm;
			Caption = caption;
			Help = help;
		}
	}
}
