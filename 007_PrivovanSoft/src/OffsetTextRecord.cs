using System.IO;

/// <summary>WMF record that deletes a logical pen, brush, font, bitmap, region, or palette, freeing all system resources associated with the object (META_DELETEOBJECT).</summary>
[RecordAttribute2(RecordType = MetaRecordType.META_DELETEOBJECT, Options = 4U)]
internal sealed class OffsetTextRecord : BinaryRecord6
{
  private ushort objectIndex;

  public OffsetTextRecord()
  {
  }

  /// <summary>Gets a 16-bit unsigned integer that identifies the WMF object that is to be deleted.</summary>
  public ushort Type()
  {
    // Returns the 16-bit object index read from the record.
    return this.objectIndex;
  }

  public void SetType(ushort value)
  {
    this.objectIndex = value;
  }

  public override void ReadFields(BinaryReader reader)
  {
    // Reads only the object index; WriteFields writes it after the base fields, and the two orders
    // must match.
    this.SetType(reader.ReadUInt16());
  }

  public override void WriteFields(BinaryWriter writer)
  {
    base.WriteFields(writer);
    writer.Write(this.Type());
  }

  protected override void AppendDescription(System.Text.StringBuilder builder)
  {
    base.AppendDescription(builder);
    builder.AppendLine(EmbeddedStrings.GetString(-1351794238) + this.Type().ToString());
  }
}
