/*
 * Record with two 32-bit words after its base header. A static descriptor is looked up by name
 * once. Both constructors pass it with the same record kind and call SetHighBits(1).
 */
using System;
using System.IO;

internal sealed class KeyedRecord : FlaggedRecord {
	private static ErrorRecord descriptor;

	private uint firstWord;

	private uint secondWord;

	static KeyedRecord() {
		descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985581));
	}

	public KeyedRecord()
		: base(descriptor, (RecordKind)61448) {
		SetHighBits(1);
		Z((byte[])null);
	}

	public KeyedRecord(BinaryReader reader)
		: base(descriptor, reader, (RecordKind)61448) {
		SetHighBits(1);
	}

	internal void SetFirstWord(uint value) {
		firstWord = value;
	}

	public void SetSecondWord(uint value) {
		secondWord = value;
	}

	public override int ReadHeader(BinaryReader reader) {
		int result = base.ReadHeader(reader);
		firstWord = reader.ReadUInt32();
		secondWord = reader.ReadUInt32();
		return result;
	}

	/// <summary>
	/// The body is the two words in read order, the first at offset 0 and the second at offset 4,
	/// in the machine byte order that BitConverter produces.
	/// </summary>
	protected override byte[] BuildBody(ListGroup group) {
		byte[] array = new byte[8];
		BitConverter.GetBytes(firstWord).CopyTo(array, 0);
		BitConverter.GetBytes(secondWord).CopyTo(array, 4);
		return array;
	}
}
