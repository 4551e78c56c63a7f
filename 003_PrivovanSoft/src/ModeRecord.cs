/*
 * Handles the EMR_SETROP2 record, whose body is one unsigned 32-bit value that WordCount returns
 * as a RecordMode.
 */
using System.IO;

#nullable disable

[EmfRecord(y = EmfRecordType.EMR_SETROP2, U = 12u)]
internal sealed class ModeRecord : EmfRecordBase
{
  private RecordMode mode;

  public ModeRecord()
  {
  }

  public RecordMode WordCount() => this.mode;

  public void Mode(RecordMode value) => this.mode = value;

  public override void ReadFields(BinaryReader reader) => this.Mode((RecordMode) reader.ReadUInt32());
}
