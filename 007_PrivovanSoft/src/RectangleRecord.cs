using System.IO;
using System.Text;

/// <summary>
/// Four 16-bit coordinates of a bounding rectangle.
/// </summary>
[Processing(Priority = 8)]
internal sealed class RectangleRecord : VersionedRecord
{
    private short x1;

	private short y1;

	private short x2;

	private short y2;

    public RectangleRecord()
    {
    }

    public short GetX1()
	{
		return x1;
	}

    public void SetX1(short value)
    {
        x1 = value;
    }
 
    public short GetY1()
	{
		return y1;
	}

	/// <summary>
	/// Sets y-coordinate of upper-left corner of bounding rectangle.
	/// </summary>
	public void SetY1(short value)
	{
		y1 = value;
	}

	/// <summary>
	/// Gets x-coordinate of lower-right corner of bounding rectangle.
	/// </summary>
	public short GetX2()
	{
		return x2;
	}

	/// <summary>
	/// Sets x-coordinate of lower-right corner of bounding rectangle.
	/// </summary>
	public void SetX2(short value)
	{
		x2 = value;
	}

	/// <summary>
	/// Gets y-coordinate of lower-right corner of bounding rectangle.
	/// </summary>
	public short GetY2()
	{
		return y2;
	}

	/// <summary>
	/// Sets y-coordinate of lower-right corner of bounding rectangle.
	/// </summary>
	public void SetY2(short value)
	{
		y2 = value;
	}

    /// <summary>
    /// Reads data of this instance from stream.
    /// </summary>
    public override void Read(BinaryReader reader)
    {
        SetX1(reader.ReadInt16());
        SetY1(reader.ReadInt16());
        SetX2(reader.ReadInt16());
        SetY2(reader.ReadInt16());
    }

    /// <summary>
    /// Writes data of this instance to stream.
    /// </summary>
    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.GetX1());
        writer.Write(this.GetY1());
        writer.Write(this.GetX2());
        writer.Write(this.GetY2());
    }

    /// <summary>
    /// Writes properties of this instance to the string builder.
    /// </summary>
    /// <param name="builder">String builder where properties are hold.</param>
    public override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine("Placeable Header Left: " + GetX1());
        builder.AppendLine("Placeable Header Top: " + GetY1());
        builder.AppendLine("Placeable Header Right: " + GetX2());
        builder.AppendLine("Placeable Header Bottom: " + GetY2());
    }
}
