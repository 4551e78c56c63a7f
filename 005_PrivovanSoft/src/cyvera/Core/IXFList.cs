/*
 * Contract that maps an index to the index used when saving.
 */
namespace cyvera.Core
{
	public interface IXFList
	{
		int GetSaveIndex(int Index);
	}
}
