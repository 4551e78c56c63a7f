/*
 * Parses an EMR_SETDIBITSTODEVICE metafile record. ReadPayload reads the fixed fields in order.
 * When bitmap info is present, it builds an IconImage from the four offset and size fields plus
 * the record start, and lets that object read the bitmap. The constructor installs an empty
 * BoundsRecord2 so ReadPayload has one to fill, and each field has a matching get and set method.
 */
using System;
using System.IO;
#nullable disable

[Record(Type = RecordType.EMR_SETDIBITSTODEVICE, HasBitmap = true)]
internal sealed class DeviceBitmapRecord : RecordBase5
{
  private long headerOffset;
  private BoundsRecord2 bounds;
  private int destX;
  private int destY;
  private int width;
  private int height;
  private int sourceX;
  private int sourceY;
  private uint bitmapInfoOffset;
  private uint bitmapInfoSize;
  private uint bitsOffset;
  private uint bitsSize;
  private ColorUsageKind usageSource;
  private uint startScan;
  private uint scanLines;
  private IconImage payload;

  public DeviceBitmapRecord() => this.Bounds(new BoundsRecord2());

  public long HeaderOffset() => this.headerOffset;

  public void HeaderOffset(long value) => this.headerOffset = value;

  public BoundsRecord2 Bounds() => this.bounds;

  public void Bounds(BoundsRecord2 value) => this.bounds = value;

  public int DestX() => this.destX;

  public void DestX(int value) => this.destX = value;

  public int DestY() => this.destY;

  public void DestY(int value) => this.destY = value;

  public int Width() => this.width;

  public void Width(int value) => this.width = value;

  public int Height() => this.height;

  public void Height(int value) => this.height = value;

  public int SourceX() => this.sourceX;

  public void SourceX(int value) => this.sourceX = value;

  public int SourceY() => this.sourceY;

  public void SourceY(int value) => this.sourceY = value;

  public uint BitmapInfoOffset() => this.bitmapInfoOffset;

  public void BitmapInfoOffset(uint value) => this.bitmapInfoOffset = value;

  public uint BitmapInfoSize() => this.bitmapInfoSize;

  public void BitmapInfoSize(uint value) => this.bitmapInfoSize = value;

  public uint BitsOffset() => this.bitsOffset;

  public void BitsOffset(uint value) => this.bitsOffset = value;

  public uint BitsSize() => this.bitsSize;

  public void BitsSize(uint value) => this.bitsSize = value;

  public ColorUsageKind UsageSource() => this.usageSource;

  public void UsageSource(ColorUsageKind value) => this.usageSource = value;

  public uint StartScan() => this.startScan;

  public void StartScan(uint value) => this.startScan = value;

  public uint ScanLines() => this.scanLines;

  public void ScanLines(uint value) => this.scanLines = value;

  public IconImage Payload() => this.payload;

  public void Payload(IconImage value) => this.payload = value;

  public override void ReadPayload(BinaryReader reader)
  {
    // EMF records start with a 4-byte type and a 4-byte size, which have already been read.
    // Position minus 8 is therefore the record start, and it goes to IconImage along with the
    // offsets.
    this.headerOffset = reader.BaseStream.Position - 8L;
    // The reads below must stay in this exact order, because each consumes the next bytes of the
    // record.
    this.Bounds().ReadFrom(reader);
    this.destX = reader.ReadInt32();
    this.destY = reader.ReadInt32();
    this.width = reader.ReadInt32();
    this.height = reader.ReadInt32();
    this.sourceX = reader.ReadInt32();
    this.sourceY = reader.ReadInt32();
    this.bitmapInfoOffset = reader.ReadUInt32();
    this.bitmapInfoSize = reader.ReadUInt32();
    this.bitsOffset = reader.ReadUInt32();
    this.bitsSize = reader.ReadUInt32();
    this.usageSource = (ColorUsageKind) reader.ReadInt32();
    this.startScan = reader.ReadUInt32();
    this.scanLines = reader.ReadUInt32();
    // With zero bitmap info size, no IconImage is created and Payload stays null.
    if (this.BitmapInfoSize() == 0U)
      return;
    this.payload = new IconImage(this.BitmapInfoOffset(), this.BitmapInfoSize(), this.BitsOffset(), this.BitsSize(), this.HeaderOffset());
    this.Payload().ReadFrom(reader);
  }
}
