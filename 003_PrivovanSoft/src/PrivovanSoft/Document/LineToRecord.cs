/*
 * Reads an EMR_LINETO record by passing the BinaryReader to jWFgZ on a BlockRecord that is created
 * in the constructor and can be replaced through SetHeader.
 */
using System.IO;

#nullable disable
namespace PrivovanSoft.Document;

[EmfRecord(y = EmfRecordType.EMR_LINETO, b = true)]
internal sealed class LineToRecord : EmfRecordBase
{
  private BlockRecord header;

  public LineToRecord()
  {
    this.SetHeader(new BlockRecord());
  }

  public BlockRecord WordCount() => this.header;

  public void SetHeader(BlockRecord header) => this.header = header;

  public override void ReadFields(BinaryReader reader) => this.WordCount().jWFgZ(reader);
}
