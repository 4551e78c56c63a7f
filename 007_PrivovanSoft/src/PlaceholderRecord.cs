/*
 * Marks the fixed 8-byte EMR_FLATTENPATH record, which carries no payload, so ReadPayload reads
 * nothing.
 */
using System.IO;
#nullable disable

[Record(Type = RecordType.EMR_FLATTENPATH, Size = 8U)]
internal sealed class PlaceholderRecord : RecordBase5
{
  public PlaceholderRecord()
  {
  }

  public override void ReadPayload(BinaryReader reader)
  {
  }
}
