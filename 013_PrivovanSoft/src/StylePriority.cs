/// <summary>
/// Whether the row style or the column style wins where a cell has neither its own.
/// </summary>
internal enum StylePriority
{
    Row,
    Column
}
