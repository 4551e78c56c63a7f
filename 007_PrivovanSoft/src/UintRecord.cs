/*
 * Record bound to the delete-object record type. It reads one unsigned 32-bit value into its
 * length field.
 */
using System;
using System.IO;

[RecordAttribute(Owner = RecordType.EMR_DELETEOBJECT, Version = 12u)]
internal sealed class UintRecord : RecordBase5 {
	uint length;

	public UintRecord () {}

	public uint Length () {
		return length;
	}

	public void Length (uint value) {
		length = value;
	}

	public override void ReadFrom (BinaryReader reader) {
		Length(reader.ReadUInt32());
	}
}
