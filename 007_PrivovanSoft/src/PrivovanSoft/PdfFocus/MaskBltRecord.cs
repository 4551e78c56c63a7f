/*
 * Reads an EMR_MASKBLT metafile record from a BinaryReader, field by field, in a fixed order into
 * plain getter and setter pairs, then optionally reads two embedded bitmaps. Because every field
 * is consumed in sequence, reordering any read shifts every later value. The record's start offset
 * is remembered so each bitmap can be read relative to it.
 */
using System.IO;


[Record(Type = RecordType.EMR_MASKBLT, Enabled = true)]
internal sealed class MaskBltRecord : RecordBase5
{
  /// <summary>
  /// Stream position of the start of this record, header included.
  /// </summary>
  private long _recordOffset;
  private BoundsRecord2 _bounds;
  private int _destX;
  private int _destY;
  private int _destWidth;
  private int _destHeight;
  private ushort _rasterOperation;
  private byte _reservedByte;
  private byte _usageSource;
  private int _sourceX;
  private int _sourceY;
  private Trailer _transform;
  private ColorData _backColor;
  private ColorUsageKind _colorUsage;
  private uint _maskX;
  private uint _maskY;
  private uint _maskWidth;
  private uint _maskHeight;
  private int _sourceStartX;
  private int _sourceStartY;
  private ColorUsageKind _colorSpaceUsage;
  private uint _previewX;
  private uint _previewY;
  private uint _previewWidth;
  private uint _previewHeight;
  private IconImage _maskBitmap;
  private IconImage _sourceBitmap;

  /// <summary>
  /// ReadRecord calls ReadFrom on the objects returned by Bounds, Transform and BackColor, so those
  /// objects are created here first.
  /// </summary>
  public MaskBltRecord()
  {
    this.SetBounds(new BoundsRecord2());
    this.SetTransform(new Trailer());
    this.SetBackColor(new ColorData());
  }

  public long RecordOffset() => this._recordOffset;

  public void SetRecordOffset(long value) => this._recordOffset = value;

  public BoundsRecord2 Bounds() => this._bounds;

  public void SetBounds(BoundsRecord2 value) => this._bounds = value;

  public int DestX() => this._destX;

  public void SetDestX(int value) => this._destX = value;

  public int DestY() => this._destY;

  public void SetDestY(int value) => this._destY = value;

  public int DestWidth() => this._destWidth;

  public void SetDestWidth(int value) => this._destWidth = value;

  public int DestHeight() => this._destHeight;

  public void SetDestHeight(int value) => this._destHeight = value;

  public ushort RasterOperation() => this._rasterOperation;

  public void SetRasterOperation(ushort value) => this._rasterOperation = value;

  public byte ReservedByte() => this._reservedByte;

  public void SetReservedByte(byte value) => this._reservedByte = value;

  public byte UsageSource() => this._usageSource;

  public void SetUsageSource(byte value) => this._usageSource = value;

  public int SourceX() => this._sourceX;

  public void SetSourceX(int value) => this._sourceX = value;

  public int SourceY() => this._sourceY;

  public void SetSourceY(int value) => this._sourceY = value;

  public Trailer Transform() => this._transform;

  public void SetTransform(Trailer value) => this._transform = value;

  public ColorData BackColor() => this._backColor;

  public void SetBackColor(ColorData value) => this._backColor = value;

  public ColorUsageKind ColorUsage() => this._colorUsage;

  public void SetColorUsage(ColorUsageKind value) => this._colorUsage = value;

  public uint MaskX() => this._maskX;

  public void SetMaskX(uint value) => this._maskX = value;

  public uint MaskY() => this._maskY;

  public void SetMaskY(uint value) => this._maskY = value;

  public uint MaskWidth() => this._maskWidth;

  public void SetMaskWidth(uint value) => this._maskWidth = value;

  public uint MaskHeight() => this._maskHeight;

  public void SetMaskHeight(uint value) => this._maskHeight = value;

  public int SourceStartX() => this._sourceStartX;

  public void SetSourceStartX(int value) => this._sourceStartX = value;

  public int SourceStartY() => this._sourceStartY;

  public void SetSourceStartY(int value) => this._sourceStartY = value;

  public ColorUsageKind ColorSpaceUsage() => this._colorSpaceUsage;

  public void SetColorSpaceUsage(ColorUsageKind value) => this._colorSpaceUsage = value;

  public uint PreviewX() => this._previewX;

  public void SetPreviewX(uint value) => this._previewX = value;

  public uint PreviewY() => this._previewY;

  public void SetPreviewY(uint value) => this._previewY = value;

  public uint PreviewWidth() => this._previewWidth;

  public void SetPreviewWidth(uint value) => this._previewWidth = value;

  public uint PreviewHeight() => this._previewHeight;

  public void SetPreviewHeight(uint value) => this._previewHeight = value;

  public IconImage MaskBitmap() => this._maskBitmap;

  public void SetMaskBitmap(IconImage value) => this._maskBitmap = value;

  public IconImage SourceBitmap() => this._sourceBitmap;

  public void SetSourceBitmap(IconImage value) => this._sourceBitmap = value;

  public override void ReadRecord(BinaryReader reader)
  {
    // The reader already sits past the 8-byte record header (a 4-byte type and a 4-byte size), so
    // subtracting 8 gives the record's start.
    this.SetRecordOffset(reader.BaseStream.Position - 8L);
    this.Bounds().ReadFrom(reader);
    this.SetDestX(reader.ReadInt32());
    this.SetDestY(reader.ReadInt32());
    this.SetDestWidth(reader.ReadInt32());
    this.SetDestHeight(reader.ReadInt32());
    // One 32-bit field is read as a 16-bit value followed by two single bytes, in little-endian
    // order.
    this.SetRasterOperation(reader.ReadUInt16());
    this.SetReservedByte(reader.ReadByte());
    this.SetUsageSource(reader.ReadByte());
    this.SetSourceX(reader.ReadInt32());
    this.SetSourceY(reader.ReadInt32());
    this.Transform().ReadFrom(reader);
    this.BackColor().ReadFrom(reader);
    // The colour usage values are stored as 32-bit integers and cast to ColorUsageKind without a
    // range check.
    this.SetColorUsage((ColorUsageKind) reader.ReadInt32());
    // These four unsigned values are later passed together, with the record offset, to the first
    // IconImage.
    this.SetMaskX(reader.ReadUInt32());
    this.SetMaskY(reader.ReadUInt32());
    this.SetMaskWidth(reader.ReadUInt32());
    this.SetMaskHeight(reader.ReadUInt32());
    this.SetSourceStartX(reader.ReadInt32());
    this.SetSourceStartY(reader.ReadInt32());
    this.SetColorSpaceUsage((ColorUsageKind) reader.ReadInt32());
    // These four unsigned values play the same role for the second IconImage.
    this.SetPreviewX(reader.ReadUInt32());
    this.SetPreviewY(reader.ReadUInt32());
    this.SetPreviewWidth(reader.ReadUInt32());
    this.SetPreviewHeight(reader.ReadUInt32());
    // The first bitmap is built and read only when the second of its four values is nonzero;
    // otherwise MaskBitmap stays null.
    if (this.MaskY() != 0U)
    {
      this.SetMaskBitmap(new IconImage(this.MaskX(), this.MaskY(), this.MaskWidth(), this.MaskHeight(), this.RecordOffset()));
      this.MaskBitmap().ReadFrom(reader);
    }
    // The same test on PreviewY decides whether SourceBitmap is read; when it is zero the method
    // returns and SourceBitmap stays null.
    if (this.PreviewY() == 0U)
      return;
    this.SetSourceBitmap(new IconImage(this.PreviewX(), this.PreviewY(), this.PreviewWidth(), this.PreviewHeight(), this.RecordOffset()));
    this.SourceBitmap().ReadFrom(reader);
  }
}
