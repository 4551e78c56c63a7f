/// <summary>
/// Mutable value pair holding a row index and a column index.
/// </summary>
internal struct GridPoint
{
	public int Row;

	public int Column;
}
