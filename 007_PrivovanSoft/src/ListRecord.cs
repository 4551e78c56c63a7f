/*
 * Packet record of kind ClientData whose definition is looked up by name once per type. Its own
 * body is empty. Serialization adds the collected extras and the group's level to the group's
 * collections after the base bytes are produced.
 */
using System.Collections;
using System.IO;

internal sealed class ListRecord: FlaggedRecord
{
  private static ErrorRecord _definition;

  static ListRecord()
  {
    // Runs once when the type is first used; both constructors pass this shared definition to the
    // base.
    _definition = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985662));
  }

  private ArrayList _extras = new ArrayList();

  public ListRecord(): base(_definition, RecordKind.ClientData)
  {
    base.SetData(null);
  }
  public ListRecord(BinaryReader reader): base(_definition, reader, RecordKind.ClientData)
  {
  }
  public void AddExtra(BinaryBlob extra)
  {
    _extras.Add(extra);
  }
  public override int ReadHeader(BinaryReader reader)
  {
    return base.ReadHeader(reader);
  }
  public override byte[] Serialize(ListGroup group)
  {
    // The base bytes are taken before the group's collections change, so the returned data does
    // not reflect the two additions below.
    byte[] data = base.Serialize(group);

    group.Items().Add(_extras);
    group.Extras().Add(group.Level());
    return data;
  }
  protected override byte[] BuildBody(ListGroup group)
  {
    return new byte[0];
  }
}
