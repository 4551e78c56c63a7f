/// <summary>
/// Holds four edge coordinates, a stride and a four-element integer array.
/// </summary>
internal sealed class IntRect
{
	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public int Stride;

	public int[] Values = new int[4];

	public IntRect()
	{
	}
}
