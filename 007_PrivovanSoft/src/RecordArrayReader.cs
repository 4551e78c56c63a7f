/*
 * A BinaryBlob whose descriptor is looked up by name in PacketRegistry once for the type.
 */
using System.IO;

internal sealed class RecordArrayReader: BinaryBlob
{
    public RecordArrayReader(int size, BinaryReader reader, BiffRecord record, Binding2 binding): base(RecordArrayReader.descriptor, size, reader)
    {
    }

    private static ErrorRecord descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985531));

    /// <summary>
    /// Subtracts 6 and divides by 6 with integer truncation: length 30 gives 4 and length 10 gives
    /// 0.
    /// </summary>
    protected override int MatchArguments(object[] values, object[] arguments, int length)
    {
        return (length - 6) / 6;
    }
}
