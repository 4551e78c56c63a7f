/*
 * Holds the fields of an EMR_FRAMERGN record and fills them from a reader in order: a bounds
 * header, two unsigned 32-bit values, two signed 32-bit origins, then a payload.
 */
using System.IO;

[EmfRecordAttribute(Type = EmfRecordType.EMR_FRAMERGN, Supported = true)]
internal sealed class RegionRecord : EmfRecordBase
{
	private RecordHeader bounds;
	private uint flags;
	private uint size;
	private int originX;
	private int originY;
	private RecordPayload payload;

	public RegionRecord()
	{
		// Bounds and payload start as new objects, so ReadFields can call Read on them directly.
		SetBounds(new RecordHeader());
		SetPayload(new RecordPayload());
	}

	public new RecordHeader WordCount()
	{
		return bounds;
	}

	public void SetBounds(RecordHeader value)
	{
		bounds = value;
	}

	public uint GetFlags()
	{
		return flags;
	}

	public new void WordCount(uint value)
	{
		flags = value;
	}

	public new uint ByteSize()
	{
		return size;
	}

	public new void ByteSize(uint value)
	{
		size = value;
	}

	public int GetOriginX()
	{
		return originX;
	}

	public void SetOriginX(int value)
	{
		originX = value;
	}

	public int GetOriginY()
	{
		return originY;
	}

	public void SetOriginY(int value)
	{
		originY = value;
	}

	public RecordPayload GetPayload()
	{
		return payload;
	}

	public void SetPayload(RecordPayload value)
	{
		payload = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		// The order must match the record layout: WordCount() returns the bounds, WordCount(uint)
		// stores flags and ByteSize(uint) stores size.
		WordCount().Read(reader);
		WordCount(reader.ReadUInt32());
		ByteSize(reader.ReadUInt32());
		SetOriginX(reader.ReadInt32());
		SetOriginY(reader.ReadInt32());
		GetPayload().Read(reader);
	}
}
