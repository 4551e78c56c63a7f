/// <summary>
/// Reads an Id and a Length as integers at offset and offset + 4 of an eight-byte header in data.
/// </summary>
internal sealed class RecordHeader : to
{
  public int Id;
  public int Length;
  public int Checksum;

  protected internal RecordHeader(int kind, byte[] data, int offset, int size) : base(kind, data, offset, offset + 8)
  {
    this.Id = gv.kvg(data, offset);
    this.Length = gv.kvg(data, offset + 4);
    this.Checksum = gv.kvg(data, offset + 4);
  }
}
