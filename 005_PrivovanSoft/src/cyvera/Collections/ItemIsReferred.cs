/*
 * Delegate that answers true or false for an item identified by its integer index.
 */
namespace cyvera.Collections {
	public delegate bool ItemIsReferred(int index);
}
