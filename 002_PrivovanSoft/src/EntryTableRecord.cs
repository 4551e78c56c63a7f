/*
 * Parses a table record from a binary stream: a 16-bit version, then a 16-bit entry count, then
 * that many RecordEntry items read in order.
 */
using System.IO;

[RecordSizeAttribute(C = 12)]
internal sealed class EntryTableRecord : ListRecordBase
{
	private ushort version;

	private ushort count;

	private RecordEntry[] items;

	public EntryTableRecord()
	{
	}

	public ushort Version()
	{
		return version;
	}

	public void Version(ushort value)
	{
		version = value;
	}

	public ushort Count()
	{
		return count;
	}

	public void Count(ushort value)
	{
		count = value;
	}

	public RecordEntry[] Items()
	{
		return this.items;
	}

	public void Items(RecordEntry[] value)
	{
		items = value;
	}

	public override void ReadContent(BinaryReader reader)
	{
		this.Version(reader.ReadUInt16());
		this.Count(reader.ReadUInt16());
		// The array is sized from the count just read; a count of zero gives an empty array and
		// reads nothing more.
		this.Items(new RecordEntry[(int)this.Count()]);
		for (int i = 0; i < this.Count(); i++)
		{
			this.Items()[i] = new RecordEntry();
			this.Items()[i].ReadContent(reader);
		}
	}
}
