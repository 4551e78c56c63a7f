/*
 * A binary metafile record holding a rectangle as four 16-bit coordinates. They are read and
 * written in bottom, right, top, left order and can be converted to and from an SKRect.
 */
using System.IO;
using System.Text;
using SkiaSharp;

[RecordAttribute2(RecordType = MetaRecordType.META_RECTANGLE, Options = 7u)]
internal sealed class RectRecord : BinaryRecord6
{
	private short bottom;
	private short right;
	private short top;
	private short left;

	/// <summary>
	/// Getter for bottom; Size below is the getter for right.
	/// </summary>
	public short Type()
	{
		return bottom;
	}

	public void Bottom(short value)
	{
		bottom = value;
	}

	public short Size()
	{
		return right;
	}

	public void Right(short value)
	{
		right = value;
	}

	public short Top()
	{
		return top;
	}

	public void Top(short value)
	{
		top = value;
	}

	public short Left()
	{
		return left;
	}

	public void Left(short value)
	{
		left = value;
	}

	public void SetBounds(SKRect bounds)
	{
		// Each float edge is cast to short, which drops any fraction, so 10.7 becomes 10.
		Top((short)bounds.Top);
		Left((short)bounds.Left);
		Bottom((short)bounds.Bottom);
		Right((short)bounds.Right);
	}

	public SKRect GetBounds()
	{
		// SKRect takes left, top, right, bottom, so the stored fields are rearranged here.
		return new SKRect(left, top, right, bottom);
	}

	/// <summary>
	/// Fields arrive in the same order that WriteFields emits them after the base data: bottom,
	/// right, top, left.
	/// </summary>
	public override void ReadFields(BinaryReader reader)
	{
		Bottom(reader.ReadInt16());
		Right(reader.ReadInt16());
		Top(reader.ReadInt16());
		Left(reader.ReadInt16());
	}

	public override void WriteFields(BinaryWriter writer)
	{
		base.WriteFields(writer);
		writer.Write(bottom);
		writer.Write(right);
		writer.Write(top);
		writer.Write(left);
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351793599) + bottom.ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793556) + right.ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793510) + top.ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793526) + left.ToString());
	}
}
