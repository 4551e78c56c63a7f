/*
 * Models a record carrying an object kind, an index, a mode, a ColorData payload, two sizes and a
 * table of 32-bit values, all read in that order by ReadFrom. The constructor creates the payload
 * so ReadFrom can fill it in place.
 */
using System.IO;

[OptionAttribute(Priority = 12)]
internal sealed class GraphicsRecord : RecordBase2
{
	private GO objectKind;
	private uint objectIndex;
	private Oq mode;
	private ColorData payload;
	private uint width;
	private uint height;
	private uint[] colorTable;

	public GraphicsRecord()
	{
		Payload(new ColorData());
	}

	public GO ObjectKind()
	{
		return objectKind;
	}

	public void ObjectKind(GO value)
	{
		objectKind = value;
	}

	public uint ObjectIndex()
	{
		return objectIndex;
	}

	public void ObjectIndex(uint value)
	{
		objectIndex = value;
	}

	public Oq Mode()
	{
		return mode;
	}

	public void Mode(Oq value)
	{
		mode = value;
	}

	public ColorData Payload()
	{
		return payload;
	}

	public void Payload(ColorData value)
	{
		payload = value;
	}

	public uint Width()
	{
		return width;
	}

	public void Width(uint value)
	{
		width = value;
	}

	public uint Height()
	{
		return height;
	}

	public void Height(uint value)
	{
		height = value;
	}

	public uint[] ColorTable()
	{
		return colorTable;
	}

	public void ColorTable(uint[] value)
	{
		colorTable = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		ObjectKind((GO)reader.ReadUInt32());
		ObjectIndex(reader.ReadUInt32());
		Mode((Oq)reader.ReadUInt32());
		Payload().iqFgZ(reader);
		Width(reader.ReadUInt32());
		Height(reader.ReadUInt32());
		// The table holds Height() entries; with Height 0 no table is read and ColorTable keeps
		// its previous value, null for a new record.
		if (Height() > 0u)
		{
			Stream stream = reader.BaseStream;
			// On a seekable stream the needed bytes are checked before allocating; the product is
			// taken as long so Height 0xFFFFFFFF gives 17179869180 without wrapping. Non-seekable
			// streams skip this check.
			if (stream.CanSeek && (long)Height() * sizeof(uint) > stream.Length - stream.Position)
			{
				throw new EndOfStreamException();
			}
			ColorTable(new uint[Height()]);
			for (int i = 0; i < Height(); i++)
			{
				ColorTable()[i] = reader.ReadUInt32();
			}
		}
	}
}
