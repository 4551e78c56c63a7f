/// <summary>
/// Adds a GridPosition to Bounds2. The (column, row) constructor hands GridPosition the row first,
/// and ToString appends the position to the base text.
/// </summary>
internal sealed class ContextInfo : Bounds2
{
	public GridPosition Details;

	public ContextInfo()
	{
		this.Details = new GridPosition();
	}

	public ContextInfo(int column, int row)
	{
		this.Details = new GridPosition(row, column);
	}

	public override string ToString()
	{
		return base.ToString() + EmbeddedStrings.GetString(-1352131501) + this.Details?.ToString();
	}
}
