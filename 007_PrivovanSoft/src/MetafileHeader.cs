/*
 * Holds the fixed fields of a binary metafile header and moves them to and from a stream in one
 * fixed order. The constructor sets type, header size and version, while size and count fields
 * stay zero until they are set or read. ReadFields and WriteFields share the same 18-byte
 * little-endian layout. ReadTail reads only the last five fields, for callers that have already
 * consumed type and header size. Describe formats every field as text.
 */
using System;
using System.IO;
using System.Text;

internal sealed class MetafileHeader : BinaryRecord4
{
	private MetafileStorage type;

	private ushort headerSize;

	private ushort version;

	private uint size;

	private ushort numberOfObjects;

	private uint maxRecordSize;

	private ushort numberOfParameters;

	public MetafileHeader()
	{
		SetType(MetafileStorage.MEMORYMETAFILE);
		SetHeaderSize(9);
		SetVersion(768);
	}

	public MetafileStorage Type()
	{
		return type;
	}

	public void SetType(MetafileStorage value)
	{
		type = value;
	}

	public ushort HeaderSize()
	{
		return headerSize;
	}

	public void SetHeaderSize(ushort value)
	{
		headerSize = value;
	}

	public ushort Version()
	{
		return version;
	}

	public void SetVersion(ushort value)
	{
		version = value;
	}

	public uint Size()
	{
		return size;
	}

	public void SetSize(uint value)
	{
		size = value;
	}

	public ushort NumberOfObjects()
	{
		return numberOfObjects;
	}

	public void SetNumberOfObjects(ushort value)
	{
		numberOfObjects = value;
	}

	public uint MaxRecordSize()
	{
		return maxRecordSize;
	}

	public void SetMaxRecordSize(uint value)
	{
		maxRecordSize = value;
	}

	public ushort NumberOfParameters()
	{
		return numberOfParameters;
	}

	public void SetNumberOfParameters(ushort value)
	{
		numberOfParameters = value;
	}

	public override string ToString()
	{
		return Describe();
	}

	/// <summary>
	/// Field order and widths must match WriteFields exactly: three 16-bit values, a 32-bit size, a
	/// 16-bit count, a 32-bit maximum and a 16-bit count.
	/// </summary>
	public void ReadFields(BinaryReader reader)
	{
		SetType((MetafileStorage)reader.ReadUInt16());
		SetHeaderSize(reader.ReadUInt16());
		SetVersion(reader.ReadUInt16());
		SetSize(reader.ReadUInt32());
		SetNumberOfObjects(reader.ReadUInt16());
		SetMaxRecordSize(reader.ReadUInt32());
		SetNumberOfParameters(reader.ReadUInt16());
	}

	/// <summary>
	/// Leaves Type and HeaderSize unchanged, so the reader must already be positioned just past
	/// those two 16-bit fields.
	/// </summary>
	public void ReadTail(BinaryReader reader)
	{
		SetVersion(reader.ReadUInt16());
		SetSize(reader.ReadUInt32());
		SetNumberOfObjects(reader.ReadUInt16());
		SetMaxRecordSize(reader.ReadUInt32());
		SetNumberOfParameters(reader.ReadUInt16());
	}

	public void WriteFields(BinaryWriter writer)
	{
		writer.Write((ushort)Type());
		writer.Write(HeaderSize());
		writer.Write(Version());
		writer.Write(Size());
		writer.Write(NumberOfObjects());
		writer.Write(MaxRecordSize());
		writer.Write(NumberOfParameters());
	}

	/// <summary>
	/// Size and MaxRecordSize are each printed next to their doubled value, and the doubling is
	/// done in uint arithmetic.
	/// </summary>
	public string Describe()
	{
		StringBuilder builder = new StringBuilder(EmbeddedStrings.GetString(-1351793890));
		builder.AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351793912), (ushort)Type(), Type().ToString()).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351793888), HeaderSize()).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351793846), Version()).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351793806), Size(), Size() * 2).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351793780), NumberOfObjects()).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351793741), MaxRecordSize(), MaxRecordSize() * 2).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351793718), NumberOfParameters()).AppendLine();
		return builder.ToString();
	}
}
