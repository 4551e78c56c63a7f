/*
 * A binary value whose size comes from its raw bytes when present. Otherwise the size comes from a
 * word array set through SetWords, which it expands into ShortRecord entries for UpdateValues.
 */
using System.IO;

internal sealed class ShortArrayValue : BinaryBlob
{
    private ushort[] words;

    public ShortArrayValue(int id, BinaryReader reader, BiffRecord parent, Binding2 binding)
        : base(descriptor, id, reader)
    {
    }

    public ShortArrayValue()
        : base(descriptor)
    {
        base.SetBytes(null);
    }

    private static ErrorRecord descriptor = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351982856));

    internal void SetWords(ushort[] values)
    {
        this.words = values;
    }

    protected override int Description()
    {
        if (Bytes() != null)
        {
            return Bytes().Length;
        }
        // With no bytes, the size is 6 per word plus 2, so three words give 20. The words must be
        // set first.
        return words.Length * 6 + 2;
    }

    protected override int MatchArguments(object[] values, object[] expected, int index)
    {
        return (ushort)values[0];
    }

    protected override void ThrowIfMissing()
    {
        var records = new ShortRecord[words.Length];
        for (int i = 0; i < words.Length; i++)
        {
            records[i] = new ShortRecord(words[i]);
        }
        // The count is cast to ushort, so lengths above 65535 wrap.
        UpdateValues(new object[] { (ushort)words.Length, records });
    }
}
