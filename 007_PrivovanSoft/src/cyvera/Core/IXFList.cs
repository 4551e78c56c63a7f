/*
 * Declares one method that maps an exIndex to an int save index.
 */
namespace cyvera.Core
{
	interface IXFList
	{
		int GetSaveIndex(int exIndex);
	}
}
