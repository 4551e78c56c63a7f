/// <summary>
/// Decode-only stream filter reporting FilterType.Jbig2, whose decoder first receives the bytes of
/// an optional stream stored under Symbol.Rx and then the data itself. Encoding is not supported
/// and always throws.
/// </summary>
internal sealed class ObjectStream : FilterBase2
{
    public ObjectStream()
    {
    }
    public override FilterType Type
    {
        get
        {
            return FilterType.Jbig2;
        }
    }
    internal override Symbol Name
    {
        get
        {
            return Symbol.wx;
        }
    }
    public PdfStreamObject Resources()
    {
        // Resolves the Symbol.Rx entry through DictionaryChain.GetResolvedValue, asking only for a
        // stream value.
        return (PdfStreamObject)(object)DictionaryChain.GetResolvedValue(Z(false), Symbol.Rx, true, new ValueKind[1] { ValueKind.Stream });
    }
    public void SetResources(PdfStreamObject resources)
    {
        Z(true)[Symbol.Rx] = ((ClonableNode)resources).GetEmpty();
    }
    private protected override byte[] Decode(byte[] data)
    {
        bI decoder = new bI();
        PdfStreamObject globals = Resources();
        if (globals != null)
        {
            using System.IO.Stream stream = globals.OpenStream(default(StreamMode), default(StreamAccess));
            byte[] array = new byte[stream.Length];
            // The global data is read until the buffer is full or the stream ends, and is passed on
            // only when bytes were read.
            int total = 0;
            int read;
            while (total < array.Length && (read = stream.Read(array, total, array.Length - total)) > 0)
            {
                total += read;
            }
            if (total > 0)
            {
                decoder.Z(array);
            }
        }
        // The data goes to decoder.Z after any global bytes.
        decoder.Z(data);
        L5 result = decoder.mbz();
        // A null result from mbz() becomes an IOException; otherwise its y field is returned as
        // the decoded output.
        if (result == null)
        {
            throw new System.IO.IOException(EmbeddedStrings.GetString(-1351751240));
        }
        return result.y;
    }
    private protected override byte[] Encode(byte[] data)
    {
        throw new System.NotSupportedException(EmbeddedStrings.GetString(-1351751263));
    }
}
