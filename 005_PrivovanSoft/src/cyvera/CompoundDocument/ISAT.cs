namespace cyvera.CompoundDocument
{
	/// <summary>
	/// SAT - the Sector Allocation Table
	/// </summary>
	public interface ISAT
	{
		/// <summary>
		/// Read-only: the indexer and Count expose the entries, and nothing here changes them.
		/// </summary>
		int this[int Index] { get; }
		int Count { get; }
	}
}
