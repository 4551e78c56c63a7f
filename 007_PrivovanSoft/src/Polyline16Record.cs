/*
 * Reads a 16-bit polyline metafile record: a bounds header, then a 32-bit point count, then that
 * many point entries in order.
 */
using System;

[Record(Type = RecordType.EMR_POLYLINE16, CanTest = true)]
internal sealed class Polyline16Record: RecordBase5
{
  private BoundsRecord2 pl;
  private uint count;
  private PointEntry[] aryPoints;

  public Polyline16Record()
  {
    Header = new BoundsRecord2();
  }
  public BoundsRecord2 Header
  {
    get { return pl; }
    set { pl = value; }
  }
  public uint RecordCount
  {
    get { return count; }
    set { count = value; }
  }
  public PointEntry[] Points
  {
    get { return aryPoints; }
    set { aryPoints = value; }
  }

  public override void ReadRecord(System.IO.BinaryReader reader)
  {
    Header.ReadFrom(reader);
    RecordCount = reader.ReadUInt32();
    System.IO.Stream stream = reader.BaseStream;
    // On a seekable stream, a count larger than the bytes left throws before the array is
    // allocated. For example, a count of 1000 with 200 bytes remaining throws; non-seekable
    // streams skip this check.
    if (stream.CanSeek && RecordCount > stream.Length - stream.Position)
    {
      throw new System.IO.EndOfStreamException();
    }
    Points = new PointEntry[RecordCount];
    for (int j = 0; j < RecordCount; j++)
    {
      aryPoints[j] = new PointEntry();
      aryPoints[j].ReadFrom(reader);
    }
  }
}
