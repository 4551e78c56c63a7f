using System.IO;

/// <summary>EMR, record that specifies a closed polygon, filled with the current polygon fill mode, by using the current pen (EMR_POLYGON16 not specified in MS-EMF).</summary>
[RecordAttribute(Owner = RecordType.EMR_POLYGON16, Enabled = true)]
internal sealed class PolygonRecord3 : RecordBase5
{
  private BoundsRecord2 bounds;
  private uint count;
  private PointEntry[] points;

  public PolygonRecord3()
  {
    this.SetBounds(new BoundsRecord2());
  }

  /// <summary>
  /// The overloads differ: Length() returns the bounds, while Length(uint) sets the point count.
  /// </summary>
  public BoundsRecord2 Length()
  {
    return this.bounds;
  }

  public void SetBounds(BoundsRecord2 value)
  {
    this.bounds = value;
  }

  /// <summary>Gets a 32-bit unsigned integer that specifies the number of points in the aPoints array.</summary>
  public uint Count()
  {
    return this.count;
  }

  public void Length(uint value)
  {
    this.count = value;
  }

  /// <summary>Gets an array of WMF 16-bit point objects</summary>
  public PointEntry[] Points()
  {
    return this.points;
  }

  public void SetPoints(PointEntry[] value)
  {
    this.points = value;
  }

  public override void ReadFrom(BinaryReader reader)
  {
    // The bounds come before the count; this order must match the record layout.
    this.Length().ReadFrom(reader);
    this.Length(reader.ReadUInt32());
    Stream stream = reader.BaseStream;
    long remaining = stream.Length - stream.Position;
    // Assumes 4 bytes per point, so a count larger than the remaining bytes throws before a large
    // array is allocated; needs a stream with Length.
    if ((long) this.Count() > remaining / 4L)
      throw new EndOfStreamException();
    this.SetPoints(new PointEntry[(int) this.Count()]);
    for (int index = 0; (long) index < (long) this.Count(); ++index)
    {
      this.Points()[index] = new PointEntry();
      this.Points()[index].ReadFrom(reader);
    }
  }
}
