/// <summary>
/// A plain, mutable record of token, row, column, length, start, end and owner fields.
/// </summary>
internal sealed class TextSpan2
{
	public uint Token;

	public int Row;
	public int Column;
	public uint Length;
	public int Start;

	public int End;

	public Na Owner;
}
