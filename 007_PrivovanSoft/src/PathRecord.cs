/*
 * Reads the body of a record tagged EMR_EOF: a 32-bit count, a second 32-bit value, count
 * ColorRecord entries each read by ColorRecord.ReadFrom, and a final 32-bit value, all stored
 * through plain setters.
 */
using System.Collections.Generic;
using System.IO;

[Record(y = RecordType.EMR_EOF, b = true)]
internal sealed class PathRecord : RecordBase5
{
	private uint count;

	private uint total;

	private ColorRecord[] entries;

	private uint trailer;

	public uint GetCount()
	{
		return count;
	}

	public void SetCount(uint value)
	{
		count = value;
	}

	public uint GetTotal()
	{
		return total;
	}

	public void SetTotal(uint value)
	{
		total = value;
	}

	public ColorRecord[] GetEntries()
	{
		return entries;
	}

	public void SetEntries(ColorRecord[] value)
	{
		entries = value;
	}

	public uint GetTrailer()
	{
		return trailer;
	}

	public void SetTrailer(uint value)
	{
		trailer = value;
	}

	public override void ReadBody(BinaryReader reader)
	{
		SetCount(reader.ReadUInt32());
		SetTotal(reader.ReadUInt32());
		// With a count of zero no array is built, so GetEntries stays null rather than empty; the
		// trailing value is read in either case, after all entries.
		if (GetCount() > 0)
		{
			List<ColorRecord> list = new List<ColorRecord>();
			for (long i = 0; i < GetCount(); i++)
			{
				ColorRecord colorRecord = new ColorRecord();
				colorRecord.ReadFrom(reader);
				list.Add(colorRecord);
			}
			SetEntries(list.ToArray());
		}
		SetTrailer(reader.ReadUInt32());
	}
}
