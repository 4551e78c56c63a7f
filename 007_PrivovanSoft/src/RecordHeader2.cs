/*
 * Six-byte record header: a 16-bit word holding a 14-bit kind in its low bits and the compressed
 * and encrypted flags in its top two bits, followed by a 32-bit offset. It can be read from a
 * stream or built through the setters, and ToBytes serializes it.
 */
using System;
using System.IO;

internal sealed class RecordHeader2
{
	private ushort kind;

	private bool compressed;

	private bool encrypted;

	private uint offset;

	public RecordHeader2()
	{
	}

	public RecordHeader2(BinaryReader reader)
	{
		ushort num = reader.ReadUInt16();
		// Word 32773 gives kind 5, compressed false and encrypted true.
		this.kind = (ushort)((int)num & 16383);
		this.compressed = ((int)num & 16384) == 16384;
		this.encrypted = ((int)num & 32768) == 32768;
		this.offset = reader.ReadUInt32();
	}

	public PropertyIds GetKind()
	{
		return (PropertyIds)this.kind;
	}

	public void SetKind(PropertyIds value)
	{
		this.kind = (ushort)value;
	}

	public bool GetCompressed()
	{
		return this.compressed;
	}

	public void SetCompressed(bool value)
	{
		this.compressed = value;
	}

	public bool GetEncrypted()
	{
		return this.encrypted;
	}

	public void SetEncrypted(bool value)
	{
		this.encrypted = value;
	}

	public uint GetOffset()
	{
		return this.offset;
	}

	public void SetOffset(uint value)
	{
		this.offset = value;
	}

	public byte[] ToBytes()
	{
		byte[] array = new byte[6];
		// A kind above 16383 loses its high bits instead of overwriting the flags.
		ushort num = (ushort)((ushort)this.GetKind() & 16383);
		if (this.GetCompressed())
		{
			num += 16384;
		}
		if (this.GetEncrypted())
		{
			num += 32768;
		}
		BitConverter.GetBytes(num).CopyTo(array, 0);
		BitConverter.GetBytes(this.GetOffset()).CopyTo(array, 2);
		return array;
	}
}
