/*
 * Record for EMR_LINETO that holds one pair of 32-bit integers, filled in place from a binary
 * reader.
 */
using System.IO;

[Record(y = RecordType.EMR_LINETO, b = true)]
internal sealed class LineToRecord : RecordBase5
{
  // Fields
  private Int32PairRecord point;

  // Constructors
  public LineToRecord()
  {
    // The point is created here, so WqFgZ can read into it without a null check.
    this.SetPoint(new Int32PairRecord());
  }

  // Methods
  public Int32PairRecord GetPoint()
  {
    return this.point;
  }

  public void SetPoint(Int32PairRecord point)
  {
    this.point = point;
  }

  public override void WqFgZ(BinaryReader reader)
  {
    // Reads into the existing point instead of replacing it.
    this.GetPoint().ReadFrom(reader);
  }
}
