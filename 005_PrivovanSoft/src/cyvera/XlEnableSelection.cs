/*
 * Cell selection modes, implicitly numbered from 0 to 2.
 */
namespace cyvera{
	public enum XlEnableSelection
	{
		xlNoRestrictions,
		xlNoSelection,
		xlUnlockedCells
	}
}
