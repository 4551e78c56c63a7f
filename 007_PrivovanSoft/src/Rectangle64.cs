/// <summary>
/// Holds four signed 64-bit edges. The parameterless constructor zeroes them, and no ordering
/// between edges is enforced.
/// </summary>
internal sealed class Rectangle64
{
	public long Left;

	public long Top;

	public long Right;

	public long Bottom;

	public Rectangle64(long left, long top, long right, long bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}

	public Rectangle64()
	{
		Left = 0L;
		Top = 0L;
		Right = 0L;
		Bottom = 0L;
	}
}
