/*
 * A record of kind 61449 whose metadata comes from a registry entry looked up once at type load,
 * and whose built body is always 16 zero bytes. Both constructors set the low bits to 1. The
 * default constructor starts with no bytes.
 */
using System;
using System.IO;


internal sealed class PaddedBlock : FlaggedRecord
{
	private static ErrorRecord recordInfo;

	static PaddedBlock()
	{
		recordInfo = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985563));
	}

	public PaddedBlock()
		: base(recordInfo, (RecordKind)61449)
	{
		SetLowBits(1);
		base.SetBytes((byte[])null);
	}

	public PaddedBlock(BinaryReader reader)
		: base(recordInfo, reader, (RecordKind)61449)
	{
		SetLowBits(1);
	}

	public override int ReadHeader(BinaryReader reader)
	{
		int result = base.ReadHeader(reader);
		// The 16 bytes after the base header are read and discarded; the base header's result is
		// still returned.
		reader.ReadBytes(16);
		return result;
	}

	protected override byte[] BuildBody(ListGroup group)
	{
		byte[] array = new byte[16];
		int value = 0;
		BitConverter.GetBytes(value).CopyTo(array, 0);
		BitConverter.GetBytes(value).CopyTo(array, 4);
		BitConverter.GetBytes(value).CopyTo(array, 8);
		BitConverter.GetBytes(value).CopyTo(array, 12);
		return array;
	}
}
