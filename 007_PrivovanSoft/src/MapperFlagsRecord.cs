/*
 * Reads an EMR_SETMAPPERFLAGS metafile record body as one unsigned 32-bit flags value.
 */
using System.IO;
[Record(y = RecordType.EMR_SETMAPPERFLAGS, U = 12u)]
internal sealed class MapperFlagsRecord : RecordBase5 {
	private uint flags;
	public uint Flags() {
		return flags;
	}
	public void Flags(uint value) {
		flags = value;
	}
	public override void ReadFields(BinaryReader reader) {
		this.Flags(reader.ReadUInt32());
	}
}
