/*
 * Record holding two 16-bit extents, read and written in the order extentX then extentY. Type()
 * returns extentX and Size() returns extentY.
 */
using System;
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_SETWINDOWEXT, Options = 5U)]
internal sealed class SetWindowExtRecord : BinaryRecord6 {
  private short extentX;
  private short extentY;
  public SetWindowExtRecord() {}
  public short Type() {
    return this.extentX;
  }
  
  public void SetExtentX(short value) {
    this.extentX = value;
  }
  
  public short Size() {
    return this.extentY;
  }
  
  public void SetExtentY(short value) {
    this.extentY = value;
  }
  public override void ReadFields(BinaryReader reader) {
    this.SetExtentX(reader.ReadInt16());
    this.SetExtentY(reader.ReadInt16());
  }
  /// <summary>
  /// Writes the base fields before the two values. AppendDescription likewise adds one line per
  /// value after the base description.
  /// </summary>
  public override void WriteFields(BinaryWriter writer) {
    base.WriteFields(writer);
    writer.Write(this.Type());
    writer.Write(this.Size());
  }
  
  protected override void AppendDescription(StringBuilder builder) {
    base.AppendDescription(builder);
    builder.AppendLine(EmbeddedStrings.GetString(-1351794205) + this.Type().ToString());
    builder.AppendLine(EmbeddedStrings.GetString(-1351794663) + this.Size().ToString());
  }
}
