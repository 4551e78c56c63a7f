/*
 * Reads a record holding a 32-bit count followed by that many UIntPairRecord entries, then skips 8
 * trailing bytes; the accessors expose the parsed values.
 */
using System.Collections.Generic;
using System.IO;

[RecordAttribute(y = RecordType.EMR_SETLINKEDUFIS, b = true)]
internal sealed class IndexedRecordList : RecordBase5
{
	private uint entryCount;

	private UIntPairRecord[] entries;

	public uint GetEntryCount()
	{
		return entryCount;
	}

	public void SetEntryCount(uint value)
	{
		entryCount = value;
	}

	public UIntPairRecord[] GetEntries()
	{
		return entries;
	}

	public void SetEntries(UIntPairRecord[] value)
	{
		entries = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		SetEntryCount(reader.ReadUInt32());
		List<UIntPairRecord> list = new List<UIntPairRecord>();
		for (uint i = 0; i < GetEntryCount(); i++)
		{
			Stream baseStream = reader.BaseStream;
			// On seekable streams, running out of data throws EndOfStreamException at once, so an
			// oversized count fails before reading past the end.
			if (baseStream.CanSeek && baseStream.Position >= baseStream.Length)
			{
				throw new EndOfStreamException();
			}
			UIntPairRecord record = new UIntPairRecord();
			record.ReadFrom(reader);
			list.Add(record);
		}
		SetEntries(list.ToArray());
		// With a count of 2, two pair records are read, then 8 more bytes are consumed and
		// discarded.
		reader.ReadBytes(8);
	}
}
