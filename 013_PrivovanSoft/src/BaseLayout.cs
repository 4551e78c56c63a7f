/// <summary>
/// Abstract layout node that wraps an IPixelFilter: width, height and cell lookups forward to the
/// wrapped filter, and subclasses supply ApplyOffset and ApplyScale to turn a tensor at a given x,
/// y, channel and position.
/// </summary>
internal abstract class BaseLayout : LayerNode, InputData, Lookup, Shape
{
	protected internal IPixelFilter Inner;

	public abstract Tensor ApplyOffset(int x, int y, int channel, Position position, Tensor tensor);

	public abstract Tensor ApplyScale(int x, int y, int channel, Position position, Tensor tensor);

	public BaseLayout(IPixelFilter inner) : base(inner)
	{
		Inner = inner;
	}

	/// <summary>
	/// Two rows of four strings; both rows hold the same string at positions 1 and 3.
	/// </summary>
	private static readonly string[][] nameTable = new string[][]
	{
		new string[] { StringTable.Z(401806669), StringTable.Z(401661551), StringTable.Z(401802186), StringTable.Z(401676996) },
		new string[] { StringTable.Z(401806663), StringTable.Z(401661551), StringTable.Z(401802326), StringTable.Z(401676996) }
	};

	public virtual int GetWidth()
	{
		return Inner.GetWidth();
	}

	public virtual int GetHeight()
	{
		return Inner.GetHeight();
	}

	public static string[][] GetNameTable()
	{
		// Returns the shared array itself, so a caller's edits change the table for every other
		// user.
		return nameTable;
	}

	public override Position GetCell(int x, int y)
	{
		// The cast throws InvalidCastException if the inner filter does not implement Lookup.
		return ((Lookup)Inner).GetCell(x, y);
	}
}
