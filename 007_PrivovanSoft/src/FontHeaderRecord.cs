/*
 * Reads a fixed 40-byte font header from a little-endian binary stream and exposes each field
 * through a getter and a same-named setter. ReadFrom fills the fields strictly in layout order:
 * two ushorts, a signed height, eight one-byte attributes, twelve reserved bytes and three ints.
 * The accessors do no range checking, and the reserved bytes are kept exactly as read. The
 * constructor reads nothing, so a fresh instance holds zeros until ReadFrom runs.
 */
using System;
using System.IO;

[Option(Priority = 4)]
internal sealed class FontHeaderRecord : RecordBase2
{
    /// <summary>
    /// Bytes 0–1 of the header; flags follows at bytes 2–3.
    /// </summary>
    private ushort weight;
    private ushort flags;
    /// <summary>
    /// Signed and read from bytes 4–7, so negative heights are kept as read.
    /// </summary>
    private int height;
    /// <summary>
    /// The eight one-byte attributes, italic through pitchAndFamily, occupy bytes 8–15 in
    /// declaration order.
    /// </summary>
    private byte italic;
    private byte underline;
    private byte strikeOut;
    private byte charset;
    private byte outputPrecision;
    private byte clipPrecision;
    private byte quality;
    private byte pitchAndFamily;
    /// <summary>
    /// reserved0 through reserved11 take bytes 16–27. They are stored, but nothing here interprets
    /// them.
    /// </summary>
    private byte reserved0;
    private byte reserved1;
    private byte reserved2;
    private byte reserved3;
    private byte reserved4;
    private byte reserved5;
    private byte reserved6;
    private byte reserved7;
    private byte reserved8;
    private byte reserved9;
    private byte reserved10;
    private byte reserved11;
    /// <summary>
    /// extent, offset and padding are signed ints at bytes 28–31, 32–35 and 36–39.
    /// </summary>
    private int extent;
    private int offset;
    private int padding;

    public FontHeaderRecord()
    {
    }

    public ushort Weight()
    {
        return weight;
    }

    public void Weight(ushort value)
    {
        weight = value;
    }

    public ushort Flags()
    {
        return flags;
    }

    public void Flags(ushort value)
    {
        flags = value;
    }

    public int Height()
    {
        return height;
    }

    public void Height(int value)
    {
        height = value;
    }

    public byte Italic()
    {
        return italic;
    }

    public void Italic(byte value)
    {
        italic = value;
    }

    public byte Underline()
    {
        return underline;
    }

    public void Underline(byte value)
    {
        underline = value;
    }

    public byte StrikeOut()
    {
        return strikeOut;
    }

    public void StrikeOut(byte value)
    {
        strikeOut = value;
    }

    public byte Charset()
    {
        return charset;
    }

    public void Charset(byte value)
    {
        charset = value;
    }

    public byte OutputPrecision()
    {
        return outputPrecision;
    }

    public void OutputPrecision(byte value)
    {
        outputPrecision = value;
    }

    public byte ClipPrecision()
    {
        return clipPrecision;
    }

    public void ClipPrecision(byte value)
    {
        clipPrecision = value;
    }

    public byte Quality()
    {
        return quality;
    }

    public void Quality(byte value)
    {
        quality = value;
    }

    public byte PitchAndFamily()
    {
        return pitchAndFamily;
    }

    public void PitchAndFamily(byte value)
    {
        pitchAndFamily = value;
    }

    public byte Reserved0()
    {
        return reserved0;
    }

    public void Reserved0(byte value)
    {
        reserved0 = value;
    }

    public byte Reserved1()
    {
        return reserved1;
    }

    public void Reserved1(byte value)
    {
        reserved1 = value;
    }

    public byte Reserved2()
    {
        return reserved2;
    }

    public void Reserved2(byte value)
    {
        reserved2 = value;
    }

    public byte Reserved3()
    {
        return reserved3;
    }

    public void Reserved3(byte value)
    {
        reserved3 = value;
    }

    public byte Reserved4()
    {
        return reserved4;
    }

    public void Reserved4(byte value)
    {
        reserved4 = value;
    }

    public byte Reserved5()
    {
        return reserved5;
    }

    public void Reserved5(byte value)
    {
        reserved5 = value;
    }

    public byte Reserved6()
    {
        return reserved6;
    }

    public void Reserved6(byte value)
    {
        reserved6 = value;
    }

    public byte Reserved7()
    {
        return reserved7;
    }

    public void Reserved7(byte value)
    {
        reserved7 = value;
    }

    public byte Reserved8()
    {
        return reserved8;
    }

    public void Reserved8(byte value)
    {
        reserved8 = value;
    }

    public byte Reserved9()
    {
        return this.reserved9;
    }

    public void Reserved9(byte value)
    {
        this.reserved9 = value;
    }

    public byte Reserved10()
    {
        return this.reserved10;
    }

    public void Reserved10(byte value)
    {
        this.reserved10 = value;
    }

    public byte Reserved11()
    {
        return this.reserved11;
    }

    public void Reserved11(byte value)
    {
        this.reserved11 = value;
    }

    public int Extent()
    {
        return this.extent;
    }

    public void Extent(int value)
    {
        this.extent = value;
    }

    public int Offset()
    {
        return this.offset;
    }

    public void Offset(int value)
    {
        this.offset = value;
    }

    public int Padding()
    {
        return this.padding;
    }

    public void Padding(int value)
    {
        this.padding = value;
    }

    /// <summary>
    /// Each call consumes exactly 40 bytes, and the read order is the layout itself, so moving a
    /// line shifts every later field. If the stream ends early, BinaryReader throws
    /// EndOfStreamException. Fields read before that point keep their new values, which leaves the
    /// record partly updated.
    /// </summary>
    public override void ReadFrom(BinaryReader reader)
    {
        this.Weight(reader.ReadUInt16());
        this.Flags(reader.ReadUInt16());
        // Four bytes FF FF FF FF here read as -1, because the value is signed.
        this.Height(reader.ReadInt32());
        this.Italic(reader.ReadByte());
        this.Underline(reader.ReadByte());
        this.StrikeOut(reader.ReadByte());
        this.Charset(reader.ReadByte());
        this.OutputPrecision(reader.ReadByte());
        this.ClipPrecision(reader.ReadByte());
        this.Quality(reader.ReadByte());
        this.PitchAndFamily(reader.ReadByte());
        this.Reserved0(reader.ReadByte());
        this.Reserved1(reader.ReadByte());
        this.Reserved2(reader.ReadByte());
        this.Reserved3(reader.ReadByte());
        this.Reserved4(reader.ReadByte());
        this.Reserved5(reader.ReadByte());
        this.Reserved6(reader.ReadByte());
        this.Reserved7(reader.ReadByte());
        this.Reserved8(reader.ReadByte());
        this.Reserved9(reader.ReadByte());
        this.Reserved10(reader.ReadByte());
        this.Reserved11(reader.ReadByte());
        this.Extent(reader.ReadInt32());
        this.Offset(reader.ReadInt32());
        this.Padding(reader.ReadInt32());
    }
}
