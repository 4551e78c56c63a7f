/// <summary>
/// Behaviorless mutable record: two uint, four int and one ByteCursor fields.
/// </summary>
internal sealed class Metrics
{
	public uint Mask;

	public int Left;

	public int Top;

	public uint Seed;

	public int Right;

	public int Bottom;

	public ByteCursor Style;
}
