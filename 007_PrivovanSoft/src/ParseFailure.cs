/// <summary>
/// Cell reference of a given kind whose ToString returns one fixed embedded string.
/// </summary>
internal sealed class ParseFailure : CellReference
{
	public ParseFailure(FieldKind2 kind)
		: base(kind)
	{
	}

	public override string ToString()
	{
		return EmbeddedStrings.GetString(-1351972561);
	}
}
