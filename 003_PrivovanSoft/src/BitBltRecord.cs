/*
 * Holds one bit-block-transfer metafile record: a raster operation, a source point, an extent, a
 * destination point and an optional embedded bitmap. ReadFields and WriteFields use the same field
 * order. When there is no bitmap, a reserved word sits before the extent. AppendFields turns the
 * values into labelled text lines.
 */
using System.IO;
using System.Text;

[RecordAttribute2(y = MetaRecordType.META_BITBLT, b = true)]
internal sealed class BitBltRecord : RecordBase
{
	private RasterOperation operation;

	private short sourceY;

	private short sourceX;

	private short height;

	private short width;

	private short destinationY;

	private short destinationX;

	private EmbeddedData bitmap;

	public RasterOperation Operation()
	{
		return operation;
	}

	public void Operation(RasterOperation value)
	{
		operation = value;
	}

	public short SourceY()
	{
		return sourceY;
	}

	public void SourceY(short value)
	{
		sourceY = value;
	}

	public short SourceX()
	{
		return sourceX;
	}

	public void SourceX(short value)
	{
		sourceX = value;
	}

	public short Height()
	{
		return height;
	}

	public void Height(short value)
	{
		height = value;
	}

	public short Width()
	{
		return width;
	}

	public void Width(short value)
	{
		width = value;
	}

	public short DestinationY()
	{
		return destinationY;
	}

	public void DestinationY(short value)
	{
		destinationY = value;
	}

	public short DestinationX()
	{
		return destinationX;
	}

	public void DestinationX(short value)
	{
		destinationX = value;
	}

	public EmbeddedData Bitmap()
	{
		return bitmap;
	}

	public void Bitmap(EmbeddedData value)
	{
		bitmap = value;
	}

	/// <summary>
	/// Picks the layout from the size value base.Z() returns. A value of 24 means the bitmap-less
	/// form, which is the size WriteFields stores when Bitmap is null. Any other value is read as
	/// the form that carries a bitmap.
	/// </summary>
	public override void ReadFields(BinaryReader reader)
	{
		bool withoutBitmap = base.Z() == 24;
		this.Operation((RasterOperation)reader.ReadUInt32());
		this.SourceY(reader.ReadInt16());
		this.SourceX(reader.ReadInt16());
		if (withoutBitmap)
		{
			// This reserved word appears only in the bitmap-less form; its value is read and
			// discarded.
			reader.ReadInt16();
		}
		this.Height(reader.ReadInt16());
		this.Width(reader.ReadInt16());
		this.DestinationY(reader.ReadInt16());
		this.DestinationX(reader.ReadInt16());
		if (!withoutBitmap)
		{
			// The bitmap is read last, so its bytes must follow the destination point.
			this.Bitmap(ReaderHelper.Z<EmbeddedData>(reader));
		}
	}

	public override void WriteFields(BinaryWriter writer)
	{
		// The size is 24 plus the bitmap's own size, or 24 alone with no bitmap. The 24 already
		// covers the reserved word written below.
		base.u((uint)(24 + ((Bitmap() == null) ? 0 : ((Describable)Bitmap()).GetVersion())));
		base.WriteFields(writer);
		writer.Write((uint)this.Operation());
		writer.Write(SourceY());
		writer.Write(SourceX());
		if (Bitmap() == null)
		{
			// A zero is written in the reserved word's place, which keeps the layout ReadFields
			// expects when the size is 24.
			writer.Write((short)0);
		}
		writer.Write(Height());
		writer.Write(Width());
		writer.Write(DestinationY());
		writer.Write(DestinationX());
		if (Bitmap() != null)
		{
			Bitmap().WriteTo(writer);
		}
	}

	protected override void AppendFields(StringBuilder builder)
	{
		base.AppendFields(builder);
		builder.AppendLine(StringTable.Z(-1807012358) + Operation().ToString());
		builder.AppendLine(StringTable.Z(-1807012382) + SourceY());
		builder.AppendLine(StringTable.Z(-1807012395) + SourceX());
		builder.AppendLine(StringTable.Z(-1807012408) + Height());
		builder.AppendLine(StringTable.Z(-1807012551) + Width());
		builder.AppendLine(StringTable.Z(-1807012565) + DestinationY());
		builder.AppendLine(StringTable.Z(-1807012579) + DestinationX());
		// With no bitmap, a fixed label line is appended instead, so the description always ends
		// with a bitmap entry.
		if (Bitmap() != null)
		{
			builder.AppendLine(StringTable.Z(-1807012593));
			Bitmap().AppendDescription(builder);
		}
		else
		{
			builder.AppendLine(StringTable.Z(-1807012608));
		}
	}
}
