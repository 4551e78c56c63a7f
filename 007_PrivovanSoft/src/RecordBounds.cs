/// <summary>
/// Mutable holder of position, size, style and a flags byte.
/// </summary>
internal sealed class RecordBounds
{
	public int X;

	public int Y;

	public int Width;

	public int Height;

	public StyleInfo Style;

	public byte Flags;
}
