/*
 * Declares a read-only, int-indexed table of int entries with a count.
 */
namespace cyvera.CompoundDocument
{
	interface ISAT
	{
		int this[int index] { get; }
		int Count { get; }
	}
}
