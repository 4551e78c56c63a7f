/*
 * Holds the four unsigned 32-bit fields of a color-correct-palette record and fills them from a
 * binary stream through WqFgZ, which sets each field through its setter.
 */
using System.IO;

[Record(U = 24u, y = RecordType.EMR_COLORCORRECTPALETTE)]
internal sealed class ColorCorrectPaletteRecord : RecordBase5 {
    private uint paletteIndex;
    private uint firstEntry;
    private uint entryCount;
    private uint reserved;
    public uint PaletteIndex() {
        return paletteIndex;
    }
    public void SetPaletteIndex(uint value) {
        paletteIndex = value;
    }
    public uint FirstEntry() {
        return firstEntry;
    }
    public void SetFirstEntry(uint value) {
        firstEntry = value;
    }
    public uint EntryCount() {
        return entryCount;
    }
    public void SetEntryCount(uint value) {
        entryCount = value;
    }
    public uint Reserved() {
        return reserved;
    }
    public void SetReserved(uint value) {
        reserved = value;
    }
    /// <summary>
    /// Consumes 16 bytes in the fixed order palette index, first entry, entry count, reserved;
    /// nothing is validated and the reserved value is kept as read.
    /// </summary>
    public override void WqFgZ(BinaryReader reader) {
        SetPaletteIndex(reader.ReadUInt32());
        SetFirstEntry(reader.ReadUInt32());
        SetEntryCount(reader.ReadUInt32());
        SetReserved(reader.ReadUInt32());
    }
}
