/*
 * A fixed-size record whose payload holds three UInt16 values at bytes 0, 2 and 4 and a UInt32 at
 * byte 6. One constructor reads it through the base record, the other writes the values in; both
 * sides use BitConverter and so the machine's byte order.
 */
using System;
using System.IO;

internal sealed class VersionStamp : FixedSizeRecord
{
	public VersionStamp(int id, BinaryReader reader, BiffRecord record, Binding2 binding) : base(id, reader, record, binding)
	{
	}

	public VersionStamp(UShortTriple version, uint signature)
	{
		// offset is passed by ref so each value lands after the previous one, in the order Header
		// and Signature read them.
		int offset = 0;
		CopyBytesAt(BitConverter.GetBytes(version.Major), ref offset);
		CopyBytesAt(BitConverter.GetBytes(version.Minor), ref offset);
		CopyBytesAt(BitConverter.GetBytes(version.Revision), ref offset);
		CopyBytesAt(BitConverter.GetBytes(signature), ref offset);
	}

	/// <summary>
	/// Looked up once by name when the type is initialized; GetSpec returns it for every instance.
	/// </summary>
	protected static ErrorRecord format = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985319));

	protected override ErrorRecord GetSpec()
	{
		return format;
	}

	public UShortTriple Header()
	{
		return new UShortTriple(BitConverter.ToUInt16(payload, 0), BitConverter.ToUInt16(payload, 2), BitConverter.ToUInt16(payload, 4));
	}

	public uint Signature()
	{
		return BitConverter.ToUInt32(payload, 6);
	}

	public override string GetSize()
	{
		// Joins the header text, a separator string and the signature.
		return Header().ToString() + EmbeddedStrings.GetString(-1351985336) + Signature().ToString();
	}
}
