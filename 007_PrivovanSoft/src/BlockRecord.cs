/// <summary>
/// Builds records on ContentEventArgs that pair a string with a RecordKind4 kind; each constructor
/// or factory picks the kind and fills different extra state.
/// </summary>
internal sealed class BlockRecord : ContentEventArgs
{
    private int length;
    internal BlockRecord(string str, bool needEscape, int index, int length, StreamHeader header) : base(str, needEscape ? RecordKind4.p : RecordKind4.o)
    {
        SetIndex(index);
        SetKind(header);
        this.length = length;
    }

    internal BlockRecord()
    {
    }

    internal BlockRecord(string str, RecordKind4 comparison)
        : base(str, comparison)
    {
    }

    internal static BlockRecord CreateSized
        (string str, StreamHeader header, long start, long end)
    {
        // The cast on the following call reaches the base instance SetName, which the static
        // SetName below hides.
        var record = new BlockRecord(str, RecordKind4.A);
        ((ContentEventArgs)record).SetName(str);
        record.SetKind(header);
        record.SetStartOffset(start);
        record.SetEndOffset(end);
        return record;
    }

    /// <summary>
    /// Creates a new kind-b record rather than renaming an existing one.
    /// </summary>
    internal static new BlockRecord SetName(string name)
    {
        return new BlockRecord(name, RecordKind4.b);
    }

    internal static BlockRecord CreateOpaque(string name)
    {
        return new BlockRecord(name, RecordKind4.c);
    }
}
