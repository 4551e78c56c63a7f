/*
 * Reads a record using a descriptor looked up once by name, and copies extra data into a
 * BufferWriter. When the header flags equal 61726, four more 32-bit values are written at
 * successive 4-byte positions; BuildBody then returns the written bytes.
 */
using System.IO;

internal sealed class TableReader : FlaggedRecord
{
	static TableReader()
	{
		TableReader.descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351976092));
	}

	public TableReader(RecordKind kind, BinaryReader reader) : base(TableReader.descriptor, reader, kind)
	{
	}

	public override int ReadHeader(BinaryReader reader)
	{
		int result = base.ReadHeader(reader);
		if (base.flags == 61726)
		{
			for (int i = 0; i < 4; i++)
			{
				this.writer.WriteInt32(reader.ReadInt32(), this.position);
				this.position += 4;
			}
		}
		return result;
	}

	protected override byte[] BuildBody(ListGroup group)
	{
		return this.writer.ToByteArray();
	}

	private static ErrorRecord descriptor;

	private BufferWriter writer = new BufferWriter();

	private int position;
}
