/*
 * Holds twelve header values: a format code, two enum-typed values, and nine size and position
 * values, each with a getter and a setter that store what they are given. ReadFrom fills them from
 * a BinaryReader in declaration order.
 */
using System.IO;

[Option(Priority = 24)]
internal sealed class MetricsHeader : RecordBase2
{
	private ushort format;

	private Iq kind;

	private sq mode;

	private uint width;

	private uint height;

	private uint left;

	private uint top;

	private uint right;

	private uint bottom;

	private uint ascent;

	private uint descent;

	private uint leading;

	public ushort GetFormat()
	{
		return format;
	}

	public void SetFormat(ushort value)
	{
		format = value;
	}

	public Iq GetKind()
	{
		return kind;
	}

	public void SetKind(Iq value)
	{
		kind = value;
	}

	public sq GetMode()
	{
		return mode;
	}

	public void SetMode(sq value)
	{
		mode = value;
	}

	public uint GetWidth()
	{
		return width;
	}

	public void SetWidth(uint value)
	{
		width = value;
	}

	public uint GetHeight()
	{
		return height;
	}

	public void SetHeight(uint value)
	{
		height = value;
	}

	public uint GetLeft()
	{
		return left;
	}

	public void SetLeft(uint value)
	{
		left = value;
	}

	public uint GetTop()
	{
		return top;
	}

	public void SetTop(uint value)
	{
		top = value;
	}

	public uint GetRight()
	{
		return right;
	}

	public void SetRight(uint value)
	{
		right = value;
	}

	public uint GetBottom()
	{
		return bottom;
	}

	public void SetBottom(uint value)
	{
		bottom = value;
	}

	public uint GetAscent()
	{
		return ascent;
	}

	public void SetAscent(uint value)
	{
		ascent = value;
	}

	public uint GetDescent()
	{
		return descent;
	}

	public void SetDescent(uint value)
	{
		descent = value;
	}

	public uint GetLeading()
	{
		return leading;
	}

	public void SetLeading(uint value)
	{
		leading = value;
	}

	/// <summary>
	/// Reads twelve consecutive little-endian 16-bit values, 24 bytes in all, so the read order
	/// must match the stream layout exactly. The last nine are widened into uint fields, so values
	/// set by reading never exceed 65535, though the setters accept any uint. A short stream makes
	/// BinaryReader throw partway, leaving the earlier fields already set.
	/// </summary>
	public override void ReadFrom(BinaryReader reader)
	{
		SetFormat(reader.ReadUInt16());
		SetKind((Iq)reader.ReadUInt16());
		SetMode((sq)reader.ReadUInt16());
		SetWidth(reader.ReadUInt16());
		SetHeight(reader.ReadUInt16());
		SetLeft(reader.ReadUInt16());
		SetTop(reader.ReadUInt16());
		SetRight(reader.ReadUInt16());
		SetBottom(reader.ReadUInt16());
		SetAscent(reader.ReadUInt16());
		SetDescent(reader.ReadUInt16());
		SetLeading(reader.ReadUInt16());
	}
}
