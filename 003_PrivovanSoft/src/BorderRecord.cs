/*
 * A four-byte record that keeps a kind and three byte fields. It reads and writes them as single
 * bytes in a fixed order, and appends each one as a labelled line to a text description.
 */
using System.IO;
using System.Text;

[RecordAttribute(C = 4)]
internal sealed class BorderRecord : Describable
{
	private Qb kind;

	private byte flags;

	private byte style;

	private byte mode;

	public Qb GetKind()
	{
		return kind;
	}

	public void SetKind(Qb value)
	{
		kind = value;
	}

	public byte GetFlags()
	{
		return flags;
	}

	public void SetFlags(byte value)
	{
		flags = value;
	}

	public byte GetStyle()
	{
		return style;
	}

	public void SetStyle(byte value)
	{
		style = value;
	}

	public byte GetMode()
	{
		return mode;
	}

	public void SetMode(byte value)
	{
		mode = value;
	}

	/// <summary>
	/// Reads exactly four bytes, kind first; WriteTo must keep the same order so that a written
	/// record reads back unchanged.
	/// </summary>
	public override void ReadFrom(BinaryReader reader)
	{
		SetKind((Qb)reader.ReadByte());
		SetFlags(reader.ReadByte());
		SetStyle(reader.ReadByte());
		SetMode(reader.ReadByte());
	}

	public override void WriteTo(BinaryWriter writer)
	{
		writer.Write((byte)GetKind());
		writer.Write(GetFlags());
		writer.Write(GetStyle());
		writer.Write(GetMode());
	}

	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		// Each line pairs a string-table label with one field and follows the base description.
		builder.AppendLine(StringTable.Z(-1807013768) + GetKind().ToString());
		builder.AppendLine(StringTable.Z(-1807013729) + GetFlags());
		builder.AppendLine(StringTable.Z(-1807013714) + GetStyle());
		builder.AppendLine(StringTable.Z(-1807013701) + GetMode());
	}
}
