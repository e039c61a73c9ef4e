/*
 * Enumerates the two graph drawing styles, line and bar, as integers.
 */
namespace DTMSignalCharacterization
{
	public enum GraphType : int
	{
		Line = 0,
		Bar = 1,
	}
}
