/*
 * Palette record read and written as version, a region type word that must be 6, entry count,
 * start index, color count, a reserved word, a RectangleRecord header, and then one
 * ByteBlockRecord per color. Read and Write keep the same field order, and AppendDescription lists
 * the same fields for display. When writing, the entry array rather than ColorCount decides how
 * many entries go out.
 */
using System.IO;
using System.Text;

[ProcessingAttribute(Enabled = true)]
internal sealed class PaletteTable : VersionedRecord
{
	private short version;
	private int entryCount;
	private short startIndex;
	private short colorCount;
	private short reserved;
	private RectangleRecord header;
	private ByteBlockRecord[] entries;

	public PaletteTable()
	{
	}
	public short Version()
	{
		return version;
	}
	protected void Version(short version)
	{
		this.version = version;
	}
	/// <summary>
	/// Fixed at 6 and never stored. Read only compares the incoming word with it, and Write emits
	/// it.
	/// </summary>
	public short RegionType()
	{
		return 6;
	}
	public int EntryCount()
	{
		return entryCount;
	}
	protected void EntryCount(int count)
	{
		entryCount = count;
	}
	public short StartIndex()
	{
		return startIndex;
	}
	public void StartIndex(short index)
	{
		startIndex = index;
	}
	public short ColorCount()
	{
		return colorCount;
	}
	public void ColorCount(short count)
	{
		colorCount = count;
	}
	public short Reserved()
	{
		return reserved;
	}
	public void Reserved(short value)
	{
		reserved = value;
	}
	public RectangleRecord Header()
	{
		return this.header;
	}
	public void Header(RectangleRecord header)
	{
		this.header = header;
	}
	public ByteBlockRecord[] Entries()
	{
		return this.entries;
	}
	public void Entries(ByteBlockRecord[] entries)
	{
		this.entries = entries;
	}
	/// <summary>
	/// 22 fixed bytes plus 12 per entry; for example, 4 entries give 22 + 48 = 70, and no entries
	/// give 22.
	/// </summary>
	public override int GetRecordSize()
	{
		return 22 + ((Entries() != null) ? (Entries().Length * 12) : 0);
	}
	public override void Read(BinaryReader reader)
	{
		this.Version(reader.ReadInt16());
		// A mismatch throws RenderException before any field after the version is read.
		if (reader.ReadInt16() != this.RegionType())
		{
			throw new RenderException(EmbeddedStrings.GetString(-1351787897));
		}
		this.EntryCount(reader.ReadInt32());
		this.StartIndex(reader.ReadInt16());
		this.ColorCount(reader.ReadInt16());
		this.Reserved(reader.ReadInt16());
		this.Header(BinaryReaderExtensions.ReadValue<RectangleRecord>(reader));
		// ColorCount sizes the array, so zero gives an empty array and a negative count makes the
		// array creation throw OverflowException.
		this.Entries(new ByteBlockRecord[this.ColorCount()]);
		for (int i = 0; i < this.ColorCount(); i++)
		{
			Entries()[i] = BinaryReaderExtensions.ReadValue<ByteBlockRecord>(reader);
		}
	}
	public override void Write(BinaryWriter writer)
	{
		writer.Write(this.Version());
		writer.Write(this.RegionType());
		// EntryCount is written as last read or set; it is not recomputed from the entries.
		writer.Write(EntryCount());
		writer.Write(this.StartIndex());
		// The array length is written as the color count, so the written count
		// matches the entries written below.
		writer.Write((short)((Entries() != null) ? Entries().Length : 0));
		writer.Write(this.Reserved());
		BinaryWriterExtensions.WriteValue<RectangleRecord>(writer, Header());
		// A null entry array writes no entries, which matches the zero count written above.
		if (Entries() != null)
		{
			ByteBlockRecord[] items = Entries();
			foreach (ByteBlockRecord entry in items)
			{
				BinaryWriterExtensions.WriteValue<ByteBlockRecord>(writer, entry);
			}
		}
	}
	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351787825) + this.Version().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351787784) + this.RegionType().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351787804) + EntryCount().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793391) + this.StartIndex().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793347) + this.ColorCount().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793368) + this.Reserved().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793319)).Append(((VersionedRecord)Header()).GetRecordSize());
		// Reports the entry array length, or zero when there is none; each entry then describes
		// itself.
		builder.AppendLine(EmbeddedStrings.GetString(-1351793284) + ((Entries() != null) ? Entries().Length : 0) + EmbeddedStrings.GetString(-1351793298));
		if (Entries() != null)
		{
			ByteBlockRecord[] items = Entries();
			foreach (ByteBlockRecord entry in items)
			{
				entry.AppendDescription(builder);
			}
		}
	}
}
