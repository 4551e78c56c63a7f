/*
 * Reads a record of six consecutive 32-bit floats in this order: left, top, right, bottom, width
 * and height. Each value is exposed through a pair of get and set methods.
 */
using System.IO;

[OptionAttribute(Priority = 24)]
internal sealed class Trailer : RecordBase2
{
	private float left;

	private float top;

	private float right;

	private float bottom;

	private float width;

	private float height;

	public float Left()
	{
		return left;
	}

	public void Left(float value)
	{
		left = value;
	}

	public float Top()
	{
		return top;
	}

	public void Top(float value)
	{
		top = value;
	}

	public float Right()
	{
		return right;
	}

	public void Right(float value)
	{
		right = value;
	}

	public float Bottom()
	{
		return bottom;
	}

	public void Bottom(float value)
	{
		bottom = value;
	}

	public float Width()
	{
		return width;
	}

	public void Width(float value)
	{
		width = value;
	}

	public float Height()
	{
		return height;
	}

	public void Height(float value)
	{
		height = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		Left(reader.ReadSingle());
		Top(reader.ReadSingle());
		Right(reader.ReadSingle());
		Bottom(reader.ReadSingle());
		Width(reader.ReadSingle());
		Height(reader.ReadSingle());
	}
}
