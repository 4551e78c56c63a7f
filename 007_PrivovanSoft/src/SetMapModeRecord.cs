/*
 * Represents the META_SETMAPMODE record. It reads and writes the mapping mode as a 16-bit value
 * and describes it by both number and name.
 */
using System.IO; using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_SETMAPMODE, Options = 4)]
internal sealed class SetMapModeRecord : BinaryRecord6
{
  private MappingMode mapMode;

  /// <summary>
  /// MM_ANISOTROPIC stays in effect until ReadFields or MapMode replaces it.
  /// </summary>
  public SetMapModeRecord() => this.MapMode(MappingMode.MM_ANISOTROPIC);

  public MappingMode Type() => mapMode;

  public void MapMode(MappingMode value)
  => mapMode = value;

  /// <summary>
  /// Reads one 16-bit value. Numbers outside the enum are kept as they are.
  /// </summary>
  public override void ReadFields(BinaryReader reader) => this.MapMode((MappingMode) reader.ReadUInt16());

  public override void WriteFields(BinaryWriter writer)
  {
    // The base fields are written before the map mode.
    base.WriteFields(writer);
    writer.Write((ushort) this.Type());
  }

  protected override void AppendDescription(StringBuilder builder)
  {
    base.AppendDescription(builder);
    // Writes the raw number and the enum name, which is just the number again for undefined
    // values.
    builder.AppendFormat(EmbeddedStrings.GetString(-1351791173), (object) (ushort) this.Type(), (object) this.Type().ToString()).AppendLine();
  }
}
