using System.IO;

/// <summary>
/// Metafile palette resize record.
/// </summary>
[Record(
    id = RecordType.EMR_RESIZEPALETTE,
    Size = 16u
)]
internal sealed class ResizePaletteRecord : RecordBase5 {
    /// <summary>
    /// The palette index.
    /// </summary>
    private uint paletteIndex;

    /// <summary>
    /// The new number of palette entries.
    /// </summary>
    private uint newEntryCount;

    /// <summary>
    /// Initializes a new instance of ResizePaletteRecord.
    /// </summary>
    public ResizePaletteRecord() {
    }

    /// <summary>
    /// Getter and setter share one name and differ by their parameters.
    /// </summary>
    public uint PaletteIndex() => paletteIndex;

    public void PaletteIndex(uint value) => paletteIndex = value;

    public uint NewEntryCount() => newEntryCount;

    public void NewEntryCount(uint value) => newEntryCount = value;

    /// <summary>
    /// Reads the record fields.
    /// </summary>
    /// <param name="u">The reader.</param>
    public override void ReadFields(BinaryReader u) {
        // The fields are read in a fixed order, index then entry count, each as a 4-byte unsigned
        // integer; the order must match the record layout.
        this.PaletteIndex(u.ReadUInt32());
        this.NewEntryCount(u.ReadUInt32());
    }
}
