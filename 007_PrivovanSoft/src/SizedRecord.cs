/*
 * Sub-record holding two integers and a RecordChain taken from the descriptor's decoded values.
 * The reading constructor unboxes the first two values as uint and stores the third as Data.
 */
using System.IO;

internal sealed class SizedRecord : SubRecord
{
    private static ErrorRecord Descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351983768));

    public int Width;

    public int Height;

    public SizedRecord(int size, BinaryReader reader, BiffRecord record, Binding2 binding) : base(SizedRecord.Descriptor, size, reader)
    {
        object[] array = this.Values();
        // Unboxing requires these entries to be boxed uint values; any other type throws
        // InvalidCastException.
        this.Width = (int)((uint)array[0]);
        this.Height = (int)((uint)array[1]);
        base.Data = (RecordChain)array[2];
    }

    public SizedRecord(object[] values) : base(SizedRecord.Descriptor)
    {
        this.UpdateValues(values);
    }

    protected override int MatchArguments(object[] values, object[] arguments, int count)
    {
        // Matching reports eight fewer than the given count and leaves both arrays untouched.
        return count - 8;
    }

    public override string Description()
    {
        return string.Concat(new string[]
        {
            EmbeddedStrings.GetString(-1351983714),
            this.Width.ToString(),
            EmbeddedStrings.GetString(-1351983738),
            this.Height.ToString(),
            base.Data.ToString()
        });
    }
}
