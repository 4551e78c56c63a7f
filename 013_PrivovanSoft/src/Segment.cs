/// <summary>
/// Holds a start, an end, a depth and a byte array; ToString lists them with the array's length, or
/// with fixed text when Data is null.
/// </summary>
internal class Segment
{
  public int End;
  public int Start;
  public int Depth;
  public byte[] Data;

  public Segment()
  {
  }

  public Segment(int start, int end, int depth, byte[] data)
  {
    this.Start = start;
    this.End = end;
    this.Depth = depth;
    this.Data = data;
  }

  public override string ToString()
  {
    return StringTable.Z(401805168) + this.Start.ToString() + StringTable.Z(401805177) + this.End.ToString() + StringTable.Z(401805060) + this.Depth.ToString() + StringTable.Z(401805082) + (this.Data != null ? this.Data.Length.ToString() : StringTable.Z(401805103));
  }
}
