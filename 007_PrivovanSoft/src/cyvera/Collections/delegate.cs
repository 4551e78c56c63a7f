/*
 * Declares a callback asking whether the item at an index is referred.
 */
namespace cyvera.Collections
{
	delegate bool ItemIsReferred(int index);
}
