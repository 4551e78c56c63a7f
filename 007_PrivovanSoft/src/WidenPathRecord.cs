/*
 * EMR_WIDENPATH record with no payload; ReadRecord consumes nothing from the reader.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_WIDENPATH, U = 8)]
internal sealed class WidenPathRecord : RecordBase5
{
  public WidenPathRecord()
  {
  }

  public override void ReadRecord(BinaryReader reader)
  {
  }
}
