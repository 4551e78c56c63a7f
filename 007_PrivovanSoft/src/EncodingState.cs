/// <summary>
/// Plain mutable container for encoding state: flags, counters, eight StateNode tables, nine byte
/// buffers, palette and color-map data. The constructor sets nothing, so each field starts at its
/// default value except Deltas, which always starts as a four-element array.
/// </summary>
internal sealed class EncodingState
{
    public bool IsValid;
    public bool IsCompressed;
    public bool IsLocked;
    public StyleInfo Info;
    public bool HasHeader;
    public PaletteData Palette;
    public int Index;
    public int Offset;
    public int Level;
    public int Count;
    public StateNode Table1;
    public StateNode Table2;
    public StateNode Table3;
    public StateNode Table4;
    public StateNode Table5;
    public StateNode Table6;
    public StateNode Table7;
    public StateNode Table8;
    public byte[] Buffer1;
    public byte[] Buffer2;
    public byte[] Buffer3;
    public byte[] Buffer4;
    public ColorMapData Map;
    public byte[] Buffer5;
    public byte[] Buffer6;
    public byte[] Buffer7;
    public byte[] Buffer8;
    public byte[] Buffer9;
    public bool IsDirty;
    public sbyte[] Deltas = new sbyte[4];

    public EncodingState()
    {
    }
}
