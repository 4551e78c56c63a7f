/*
 * Holds five border colours, five border styles and an edge mode, and delegates hashing and
 * equality to XfEntry so two instances with matching border settings compare equal.
 */
using SkiaSharp;

internal sealed class OwnerRef
{
	public SKColor[] colors;

	public BorderStyle3[] brushes;

	public BorderEdges mode;

	/// <summary>
	/// Five slots, each starting at -1.
	/// </summary>
	public int[] slotIndices = new int[]
	{
		-1,
		-1,
		-1,
		-1,
		-1
	};

	public OwnerRef()
	{
		this.colors = new SKColor[]
		{
			new SKColor(0, 0, 0),
			new SKColor(0, 0, 0),
			new SKColor(0, 0, 0),
			new SKColor(0, 0, 0),
			new SKColor(0, 0, 0)
		};
		this.brushes = new BorderStyle3[5];
		this.mode = BorderEdges.None;
	}

	/// <summary>
	/// The given arrays are stored as they are, so later changes to them by the caller show up
	/// here.
	/// </summary>
	public OwnerRef(SKColor[] colors, BorderStyle3[] brushes, BorderEdges mode)
	{
		this.colors = colors;
		this.brushes = brushes;
		this.mode = mode;
	}

	public override int GetHashCode()
	{
		return XfEntry.GetBorderHash(this.colors, this.brushes, this.mode);
	}

	public override bool Equals(object obj)
	{
		// The direct cast means a null argument throws NullReferenceException and another type
		// throws InvalidCastException instead of returning false.
		OwnerRef other = (OwnerRef)obj;
		return XfEntry.BordersEqual(other.colors, other.brushes, other.mode, this.colors, this.brushes, this.mode);
	}
}
