using System.IO;

/// <summary>
/// META_STRETCHBLT Record. This record is identical to the META_BITBLT Record, except that it specifies the height and width of the source and destination rectangles. 
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_STRETCHBLT, IsAfter3_1 = true)]
internal sealed class StretchBltRecord : RecordBase
{
    /// <summary>
    /// A RasterOperationEnumeration value that defines how the color data for the source rectangle is to be combined with the color data for the destination rectangle to achieve the final color. One such enumeration is BLACKNESS which specifies that the retrieved bitmap should be filled in with black.
    /// </summary>
    public RasterOperation GetRasterOp()
	{
		return this.rasterOp;
	}
	/// <summary>
	/// A RasterOperationEnumeration value that defines how the color data for the source rectangle is to be combined with the color data for the destination rectangle to achieve the final color. One such enumeration is BLACKNESS which specifies that the retrieved bitmap should be filled in with black.
	/// </summary>
	public void SetRasterOp(RasterOperation value)
	{
		this.rasterOp = value;
	}

	public short GetDestHeight()
	{
		return this.destHeight;
	}
	public void SetDestHeight(short value)
	{
		this.destHeight = value;
	}
	public short GetDestWidth()
	{
		return this.destWidth;
	}
	public void SetDestWidth(short value)
	{
		this.destWidth = value;
	}
	public short GetDestY()
	{
		return this.destY;
	}
	public void SetDestY(short value)
	{
		this.destY = value;
	}
	public short GetDestX()
	{
		return this.destX;
	}
	public void SetDestX(short value)
	{
		this.destX = value;
	}
	public short GetSourceHeight()
	{
		return this.sourceHeight;
	}
	public void SetSourceHeight(short value)
	{
		this.sourceHeight = value;
	}
	public short GetSourceWidth()
	{
		return this.sourceWidth;
	}
	public void SetSourceWidth(short value)
	{
		this.sourceWidth = value;
	}
    public short GetSourceY()
	{
		return this.sourceY;
	}
	public void SetSourceY(short value)
	{
		this.sourceY = value;
	}
    public short GetSourceX()
	{
		return this.sourceX;
	}
	public void SetSourceX(short value)
	{
		this.sourceX = value;
	}

	/// <summary>
	/// A BitmapBuffer field that contains the bits for the destination rectangle as a device-independent bitmap (DIB).
    /// </summary>
    public EmbeddedData GetBitmap()
	{
		return this.bitmap;
	}
	/// <summary>
	/// A BitmapBuffer field that contains the bits for the destination rectangle as a device-independent bitmap (DIB).
	/// </summary>
	public void SetBitmap(EmbeddedData value)
	{
		this.bitmap = value;
	}

	public override void ReadBody(BinaryReader reader)
	{
		// A record of exactly 24 words carries no bitmap and is laid out with destination height
		// and width omitted and a reserved 16-bit word after the destination origin; any other
		// size has the full field set and a trailing bitmap.
		bool flag = base.WordCount() == 24U;
		this.SetRasterOp((RasterOperation)reader.ReadUInt32());
		if (!flag)
		{
			this.SetDestHeight(reader.ReadInt16());
			this.SetDestWidth(reader.ReadInt16());
		}
		this.SetDestY(reader.ReadInt16());
		this.SetDestX(reader.ReadInt16());
		if (flag)
		{
			// Reserved word, read only to keep the following fields aligned and discarded.
			reader.ReadInt16();
		}
		this.SetSourceHeight(reader.ReadInt16());
		this.SetSourceWidth(reader.ReadInt16());
		this.SetSourceY(reader.ReadInt16());
		this.SetSourceX(reader.ReadInt16());
		if (!flag)
		{
			this.SetBitmap(ReaderHelper.Read<EmbeddedData>(reader));
		}
	}

	public override void WriteBody(BinaryWriter writer)
	{
		// Size is 24 bytes of fixed fields plus either the 2-byte reserved word or the value
		// returned by the bitmap's GetVersion, so the header written by the base must be set
		// before it is called.
		base.ByteSize((uint)(24 + ((GetBitmap() == null) ? 2 : GetBitmap().GetVersion())));
		base.WriteBody(writer);
		writer.Write((uint)(int)this.GetRasterOp());
		// Presence of a bitmap decides the layout on write, mirroring the word-count test on read;
		// the two must stay in step or a round trip shifts every later field.
		if (GetBitmap() != null)
		{
			writer.Write(GetDestHeight());
			writer.Write(this.GetDestWidth());
		}
		writer.Write(this.GetDestY());
		writer.Write(this.GetDestX());
		if (GetBitmap() == null)
		{
			// Placeholder for the reserved word in the bitmap-less layout.
			writer.Write((short)0);
		}
		writer.Write(this.GetSourceHeight());
		writer.Write(this.GetSourceWidth());
		writer.Write(this.GetSourceY());
		writer.Write(this.GetSourceX());
		if (GetBitmap() != null)
		{
			BinaryWriterExtensions.WriteTo<EmbeddedData>(writer, GetBitmap());
		}
	}

	protected override void AppendDescription(System.Text.StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine("RasterOperation: " + this.GetRasterOp().ToString());
		if (GetBitmap() != null)
		{
			// Labels here do not match the values printed beside them; the output order follows
			// the field order, not the labels.
			builder.AppendLine("XSrc: " + GetDestHeight().ToString());
			builder.AppendLine("YSrc: " + this.GetDestWidth().ToString());
		}
		builder.AppendLine("Height: " + this.GetDestY().ToString());
		builder.AppendLine("Width: " + this.GetDestX().ToString());
		builder.AppendLine("YDest: " + this.GetSourceHeight().ToString());
		builder.AppendLine("XDest: " + this.GetSourceWidth().ToString());
		builder.AppendLine("ColorUsage: " + this.GetSourceY().ToString());
		builder.AppendLine("DestHeight: " + this.GetSourceX().ToString());
		if (GetBitmap() != null)
		{
			builder.AppendLine("BitmapBuffer");
			this.GetBitmap().AppendDescription(builder);
			return;
		}
		builder.AppendLine("EmptyBitmapBuffer");
	}

	private RasterOperation rasterOp;
	private short destHeight;
	private short destWidth;
	private short destY;
	private short destX;
	private short sourceHeight;
	private short sourceWidth;
	private short sourceY;
	private short sourceX;
	private EmbeddedData bitmap;
}
