/// <summary>
/// Row lookup: without a row map, index selects rows directly; after SetTables with a map, offset 2
/// and index 0 select rows[rowMap[2]].
/// </summary>
internal sealed class RowBuffer
{
  private byte[][] rows;
  private int[] rowMap;
  private int offset;

  [System.Runtime.CompilerServices.IndexerName("Item")]
  public byte[] this[int index]
  {
    get
    {
      if (this.rowMap == null)
        return this.rows[index];
      return this.rows[this.rowMap[index + this.offset]];
    }
  }

  public void SetTables(byte[][] rows, int[] rowMap, int offset)
  {
    this.rows = rows;
    this.rowMap = rowMap;
    this.offset = offset;
  }
}
