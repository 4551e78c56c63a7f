/*
 * Message on BinaryBlob sharing one descriptor found by name, built either from a stream or from
 * given values.
 */
using System.IO;

internal sealed class ByteMessage : BinaryBlob
{
    public ByteMessage(int id, BinaryReader reader, BiffRecord record, Binding2 binding)
        : base(Descriptor, id, reader) {}

    public ByteMessage(object[] values)
        : base(Descriptor)
    {
        this.SetValues(values);
    }

    private static readonly ErrorRecord Descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351986562));

    /// <summary>
    /// Unboxing requires values[0] to be a boxed ushort; any other type there throws
    /// InvalidCastException, and arguments and count are not used.
    /// </summary>
    protected override int MatchArguments(object[] values, object[] arguments, int count) => (ushort)values[0];
}
