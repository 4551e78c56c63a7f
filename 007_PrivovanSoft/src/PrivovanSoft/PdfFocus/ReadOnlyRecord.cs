/*
 * A binary record tied to a definition looked up once by name in PacketRegistry and shared by all
 * instances. It is built from a reader or from a value array. MatchArguments returns values[0]
 * unboxed as ushort, which throws unless that element is a boxed ushort.
 */
using System.IO;


internal sealed class ReadOnlyRecord : BinaryBlob
{
    private static ErrorRecord Definition = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985080));
    public ReadOnlyRecord(int id, BinaryReader reader, BiffRecord record, Binding2 binding)
        : base(ReadOnlyRecord.Definition, id, reader)
    {
    }
    public ReadOnlyRecord(object[] values)
        : base(ReadOnlyRecord.Definition)
    {
        this.SetValues(values);
    }
    protected override int MatchArguments(object[] values, object[] arguments, int index)
    {
        return (ushort)values[0];
    }
}
