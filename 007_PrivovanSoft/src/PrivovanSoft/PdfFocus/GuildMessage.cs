/*
 * A binary blob whose descriptor is looked up by name once, when the type initialises; one
 * constructor reads its content from a reader, and the other fills it from a value array.
 */
using System.IO;


internal sealed class GuildMessage : BinaryBlob
{
  public GuildMessage(int id, BinaryReader reader, BiffRecord record, Binding2 binding)
    : base(GuildMessage._descriptor, id, reader)
  {
  }

  public GuildMessage(object[] values)
    : base(GuildMessage._descriptor)
  {
    this.UpdateValues(values);
  }

  private static ErrorRecord _descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985202));

  /// <summary>
  /// Returns the first value as an int; the unboxing cast throws unless values[0] is a boxed
  /// ushort.
  /// </summary>
  protected override int MatchArguments(object[] values, object[] arguments, int index) => (int) (ushort) values[0];
}
