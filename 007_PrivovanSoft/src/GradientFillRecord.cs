/*
 * Reads a gradient-fill metafile record: a bounds header, a vertex count, a gradient count and a
 * gradient type, followed by the vertex array and then the gradient array. The element type of the
 * gradient array depends on the gradient type. Each count is checked against the remaining stream
 * before its array is allocated. The accessors named Length and ByteSize hold the header, the
 * vertex count and the gradient count.
 */
using System.IO;

[RecordAttribute(Owner = RecordType.EMR_GRADIENTFILL, Enabled = true)]
internal sealed class GradientFillRecord : RecordBase5
{
	private BoundsRecord2 header;

	private uint vertexCount;

	private uint gradientCount;

	private GradientType gradientType;

	private FileHeader[] vertices;

	private RecordBase2[] gradients;

	public GradientFillRecord()
	{
		this.Header(new BoundsRecord2());
	}

	/// <summary>
	/// Returns the bounds header field.
	/// </summary>
	public new BoundsRecord2 Length()
	{
		return this.header;
	}

	public void Header(BoundsRecord2 value)
	{
		this.header = value;
	}

	public uint VertexCount()
	{
		return this.vertexCount;
	}

	/// <summary>
	/// Sets the vertex count field.
	/// </summary>
	public new void Length(uint value)
	{
		this.vertexCount = value;
	}

	/// <summary>
	/// Gets the gradient count, which the setter below writes.
	/// </summary>
	public new uint ByteSize()
	{
		return this.gradientCount;
	}

	public new void ByteSize(uint value)
	{
		this.gradientCount = value;
	}

	public GradientType GradientType()
	{
		return this.gradientType;
	}

	public void GradientType(GradientType value)
	{
		this.gradientType = value;
	}

	public FileHeader[] Vertices()
	{
		return this.vertices;
	}

	public void Vertices(FileHeader[] value)
	{
		this.vertices = value;
	}

	public RecordBase2[] Gradients()
	{
		return this.gradients;
	}

	public void Gradients(RecordBase2[] value)
	{
		this.gradients = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		this.Length().ReadFrom(reader);
		this.Length(reader.ReadUInt32());
		this.ByteSize(reader.ReadUInt32());
		this.GradientType((GradientType)(int)reader.ReadUInt32());
		GradientFillRecord.EnsureAvailable(reader, this.VertexCount());
		this.Vertices(new FileHeader[(int)this.VertexCount()]);
		for (int i = 0; i < (long)this.VertexCount(); i++)
		{
			this.Vertices()[i] = new FileHeader();
			this.Vertices()[i].ReadFrom(reader);
		}
		RecordBase2[] array;
		GradientFillRecord.EnsureAvailable(reader, this.ByteSize());
		// Type 2 reads UInt32Triple entries. Every other type reads PointPairRecord entries and
		// then skips extra bytes.
		if (this.GradientType() != (GradientType)2)
		{
			array = new PointPairRecord[(int)this.ByteSize()];
			this.Gradients(array);
			for (int j = 0; j < (long)this.ByteSize(); j++)
			{
				this.Gradients()[j] = new PointPairRecord();
				this.Gradients()[j].ReadFrom(reader);
			}
			// Skips four bytes per gradient after the pairs; for example, 3 gradients skip 12
			// bytes.
			StreamSkipper.Skip(reader, (int)this.ByteSize() * 4);
		}
		else
		{
			array = new UInt32Triple[(int)this.ByteSize()];
			this.Gradients(array);
			for (int k = 0; k < (long)this.ByteSize(); k++)
			{
				this.Gradients()[k] = new UInt32Triple();
				this.Gradients()[k].ReadFrom(reader);
			}
		}
	}

	/// <summary>
	/// Throws EndOfStreamException when the count exceeds int.MaxValue or, on a seekable stream,
	/// exceeds the bytes remaining; for example, a count of 11 with 10 bytes left throws.
	/// Non-seekable streams get only the int.MaxValue check.
	/// </summary>
	private static void EnsureAvailable(BinaryReader reader, uint count)
	{
		Stream stream = reader.BaseStream;
		if (count > int.MaxValue || (stream.CanSeek && count > stream.Length - stream.Position))
		{
			throw new EndOfStreamException();
		}
	}
}
