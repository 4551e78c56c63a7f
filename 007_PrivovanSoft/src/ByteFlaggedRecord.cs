/// <summary>
/// Adds nothing to CellGrid; forwards columns, rows and tag unchanged to its constructor.
/// </summary>
internal sealed class ByteFlaggedRecord(int columns, int rows, byte tag) : CellGrid(columns, rows, tag);
