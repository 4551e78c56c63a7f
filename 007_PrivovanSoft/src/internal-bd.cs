/*
 * Holds one fixed-layout binary record header, with a get/set pair per field, and fills it from a
 * stream; a separate exception type wraps a parse failure together with its cause. ReadFrom is the
 * only place the fields are read from data, and it does so through the setters.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

[Option(Priority = 40)]
internal sealed class RecordHeader3 : RecordBase2
{
    private uint id;

    private uint offset;

    private uint length;

    private ushort flags;

    private BitDepth kind;

    private EntryCategory category;

    private uint checksum;

    private int left;

    private int top;

    private uint width;

    private uint height;

    public RecordHeader3()
    {
    }

    public uint GetId()
    {
        return id;
    }

    public void SetId(uint value)
    {
        id = value;
    }

    public uint GetOffset()
    {
        return offset;
    }

    public void SetOffset(uint value)
    {
        offset = value;
    }

    public uint GetLength()
    {
        return length;
    }

    public void SetLength(uint value)
    {
        length = value;
    }

    public ushort GetFlags()
    {
        return flags;
    }

    public void SetFlags(ushort value)
    {
        flags = value;
    }

    public BitDepth GetKind()
    {
        return kind;
    }

    public void SetKind(BitDepth value)
    {
        kind = value;
    }

    public EntryCategory GetCategory()
    {
        return category;
    }

    public void SetCategory(EntryCategory value)
    {
        category = value;
    }

    public uint GetChecksum()
    {
        return checksum;
    }

    public void SetChecksum(uint value)
    {
        checksum = value;
    }

    public int GetLeft()
    {
        return left;
    }

    public void SetLeft(int value)
    {
        left = value;
    }

    public int GetTop()
    {
        return top;
    }

    public void SetTop(int value)
    {
        top = value;
    }

    public uint GetWidth()
    {
        return width;
    }

    public void SetWidth(uint value)
    {
        width = value;
    }

    public uint GetHeight()
    {
        return height;
    }

    public void SetHeight(uint value)
    {
        height = value;
    }

    /// <summary>
    /// Consumes exactly 40 bytes in little-endian order (four 4-byte fields, two 2-byte fields,
    /// then five 4-byte fields). The read order must match the stream layout, because any swap
    /// shifts every later field. A truncated stream makes BinaryReader throw EndOfStreamException
    /// partway through, leaving earlier fields already set.
    /// </summary>
    public override void ReadFrom(BinaryReader reader)
    {
        SetId(reader.ReadUInt32());
        SetOffset(reader.ReadUInt32());
        SetLength(reader.ReadUInt32());
        SetFlags(reader.ReadUInt16());
        // Kind takes only 16 bits in the stream and is cast without checking that the value is a
        // defined BitDepth member.
        SetKind((BitDepth)reader.ReadUInt16());
        SetCategory((EntryCategory)reader.ReadUInt32());
        SetChecksum(reader.ReadUInt32());
        // Left and top are signed, so a position may be negative, unlike width and height.
        SetLeft(reader.ReadInt32());
        SetTop(reader.ReadInt32());
        SetWidth(reader.ReadUInt32());
        SetHeight(reader.ReadUInt32());
    }
}
internal sealed class ParseException : AppException, ISerializable
{
	/// <summary>
	/// The caller's message is inserted into a format string looked up from EmbeddedStrings, and
	/// innerException is kept as the cause.
	/// </summary>
	internal ParseException(string message, Exception innerException)
		: base(string.Format(EmbeddedStrings.GetString(-1351749779), message), innerException)
	{
	}
}
