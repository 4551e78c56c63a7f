/*
 * Reads a BinaryBlob whose definition is looked up once by an embedded name. MatchArguments
 * derives a count as (length - 6) / 2, so a length of 20 gives 7.
 */
using System.IO;

internal sealed class CountedRecordReader : BinaryBlob
{
    private static ErrorRecord Definition = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985518));

    public CountedRecordReader(int id, BinaryReader reader, BiffRecord record, Binding2 binding) : base(Definition, id, reader)
    {
    }

    protected override int MatchArguments(object[] values, object[] arguments, int length)
    {
        return (length - 6) / 2;
    }
}
