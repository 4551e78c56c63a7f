/*
 * A fixed-size record whose 16-byte payload holds four 16-bit words, four zero bytes, a
 * SessionInfo kind and a length word. The field constructor writes the payload in that order and
 * the getters read the same offsets, both using BitConverter's byte order.
 */
using System;
using System.IO;
internal sealed class ShortMessage : FixedSizeRecord
{
	/// <summary>
	/// Looked up once by name when the type initializes and returned by GetSpec.
	/// </summary>
	protected static ErrorRecord DefaultFormat = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985492));

	public ShortMessage(int id, BinaryReader reader, BiffRecord record, Binding2 binding)
		: base(id, reader, record, binding)
	{
	}

	public ShortMessage(ushort first, ushort second, ushort third, ushort fourth, SessionInfo kind, ushort length)
	{
		int offset = 0;
		CopyBytesAt(BitConverter.GetBytes(first), ref offset);
		CopyBytesAt(BitConverter.GetBytes(second), ref offset);
		CopyBytesAt(BitConverter.GetBytes(third), ref offset);
		CopyBytesAt(BitConverter.GetBytes(fourth), ref offset);
		// Bytes 8 to 11 are written as zeros and have no getter.
		CopyBytesAt(new byte[4], ref offset);
		CopyBytesAt(BitConverter.GetBytes((ushort)kind), ref offset);
		CopyBytesAt(BitConverter.GetBytes(length), ref offset);
	}

	protected override ErrorRecord GetSpec()
	{
		return DefaultFormat;
	}

	public ushort FirstWord()
	{
		return BitConverter.ToUInt16(payload, 0);
	}

	public ushort SecondWord()
	{
		return BitConverter.ToUInt16(payload, 2);
	}

	public ushort ThirdWord()
	{
		return BitConverter.ToUInt16(payload, 4);
	}

	public ushort FourthWord()
	{
		return BitConverter.ToUInt16(payload, 6);
	}

	public SessionInfo GetKind()
	{
		return (SessionInfo)BitConverter.ToUInt16(payload, 12);
	}

	public int GetPayloadLength()
	{
		// Only the low 12 bits count: a stored 0x1234 gives 0x234, which is 564.
		return BitConverter.ToUInt16(payload, 14) & 0xFFF;
	}

	public override string GetSize()
	{
		// Joins the six decoded values with embedded label strings.
		return EmbeddedStrings.GetString(-1351983866) + FirstWord() + EmbeddedStrings.GetString(-1351983818) + SecondWord() + EmbeddedStrings.GetString(-1351983838) + ThirdWord() + EmbeddedStrings.GetString(-1351983798) + FourthWord() + EmbeddedStrings.GetString(-1351983752) + GetKind() + EmbeddedStrings.GetString(-1351977523) + GetPayloadLength();
	}
}
