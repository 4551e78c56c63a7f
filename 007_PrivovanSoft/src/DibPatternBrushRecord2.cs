/*
 * Reads a pattern-brush record body as six 32-bit values and builds its pattern image from them.
 * Fields are read in a fixed order: usage, byte size, header size, bits offset, bits size and
 * flags. An IconImage is built only when the bits offset is nonzero; otherwise PatternData stays
 * null.
 */
using System.IO;

/// <summary>EMR, record that specifies a pattern brush can be used as the current brush for all subsequent draw operations (EMR_CREATEDIBPATTERNBRUSHPT not specified in MS-EMF).</summary>
[RecordAttribute(Owner = RecordType.EMR_CREATEDIBPATTERNBRUSHPT, Enabled = true)]
internal sealed class DibPatternBrushRecord2 : RecordBase5
{
  private long recordOffset;
  private uint usage;
  private uint byteSize;
  private uint bmiSize;
  private uint bitsOffset;
  private uint bitsSize;
  private uint flags;
  private IconImage patternData;

  public DibPatternBrushRecord2()
  {
  }

  public long Length()
  {
    return this.recordOffset;
  }

  public void SetRecordOffset(long value)
  {
    this.recordOffset = value;
  }

  public uint Usage()
  {
    return this.usage;
  }

  public void Length(uint value)
  {
    this.usage = value;
  }

  public uint ByteSize()
  {
    return this.byteSize;
  }

  public void ByteSize(uint value)
  {
    this.byteSize = value;
  }

  public uint BmiSize()
  {
    return this.bmiSize;
  }

  public void SetBmiSize(uint value)
  {
    this.bmiSize = value;
  }

  public uint BitsOffset()
  {
    return this.bitsOffset;
  }

  public void SetBitsOffset(uint value)
  {
    this.bitsOffset = value;
  }

  public uint BitsSize()
  {
    return this.bitsSize;
  }

  public void SetBitsSize(uint value)
  {
    this.bitsSize = value;
  }

  public uint Flags()
  {
    return this.flags;
  }

  public void SetFlags(uint value)
  {
    this.flags = value;
  }

  public IconImage PatternData()
  {
    return this.patternData;
  }

  public void SetPatternData(IconImage value)
  {
    this.patternData = value;
  }

  public override void ReadFrom(BinaryReader reader)
  {
    // Stores the position 8 bytes before the current one, which is where the record starts if the
    // reader sits just past an 8-byte header.
    this.SetRecordOffset(reader.BaseStream.Position - 8L);
    // Length(uint) writes the usage field, which Usage() reads back.
    this.Length(reader.ReadUInt32());
    this.ByteSize(reader.ReadUInt32());
    this.SetBmiSize(reader.ReadUInt32());
    this.SetBitsOffset(reader.ReadUInt32());
    this.SetBitsSize(reader.ReadUInt32());
    this.SetFlags(reader.ReadUInt32());
    // A zero bits offset means there is no pattern data, so reading stops here.
    if (this.BitsOffset() == 0U)
      return;
    // The last argument, Length(), is the record offset stored above, not the value read into
    // usage.
    this.SetPatternData(new IconImage(this.BmiSize(), this.BitsOffset(), this.BitsSize(), this.Flags(), this.Length()));
  }
}
