/// <summary>
/// Plain data holder for flags, an index, a section, a size, four mj values and an order, with
/// per-instance eight-weight and four-offset arrays.
/// </summary>
internal sealed class Placement
{
	public bool IsLocked;

	public bool IsHidden;

	public int Index;

	public ItemCollection2 Section;

	public int Width;

	public int Height;

	public mj Left;

	public mj Top;

	public mj Right;

	public mj Bottom;

	public int Order;

	public bool IsVisible;

	public sbyte[] Weights = new sbyte[8];

	public sbyte[] Offsets = new sbyte[4];
}
