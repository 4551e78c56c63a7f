/*
 * Reads and writes the JS entry of a JavaScript action dictionary, and that entry may hold either
 * a string or a stream. ReadText returns the string directly or decodes the whole stream.
 * WriteText reuses an existing stream, or replaces the entry with a new Flate-filtered stream,
 * before writing the encoded text. CreateDefault builds a dictionary with S set to JavaScript and
 * an empty JS string, then wraps it through CreateFromNode's GetOrCreate call.
 */
using System;
using System.IO;

internal sealed class StreamStringValue : TypedObjectBase
{
    private StreamStringValue(HashDictionary node) : base(node)
    {
    }

    public override ActionKind GetNodeKind()
    {
        return ActionKind.JavaScript;
    }

    public string ReadText()
    {
        VisitableNode v = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.JS, true, new[] { ValueKind.String, ValueKind.Stream });
        if (v is StringValue text)
            return text.ToString();

        // Reads the whole stream in one call into a buffer sized by its length.
        if (v is PdfStreamObject strm)
        {
            using (Stream s = strm.OpenStream(StreamMode.Read, StreamAccess.Default))
            {
                byte[] buffer = new byte[s.Length];
                s.Read(buffer, 0, buffer.Length);
                return StringValue.DecodeText(buffer);
            }
        }

        // Reached when the resolved value is neither a string nor a stream.
        return null;
    }

    public void WriteText(string value)
    {
        // Empty text is rejected just like null.
        if (string.IsNullOrEmpty(value))
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747935));

        PdfStreamObject pStrm = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.JS, true, new[] { ValueKind.String, ValueKind.Stream }) as PdfStreamObject;
        // If JS holds a plain string, as it does after CreateDefault, the cast gives null and a
        // new stream replaces that string.
        if (pStrm == null)
        {
            pStrm = PdfStreamObject.CreateEmpty();
            pStrm.GetFilters().Add(FilterType.FlateDecode);

            ElementExtensions2.AsYhElement(this)[Symbol.JS] = pStrm.WithReadOnly(true);
        }

        using (Stream s = pStrm.OpenStream(StreamMode.Write, StreamAccess.Default))
        {
            var buffer1 = EncodingExtensions.GetBytes(CMapType.GetDefaultEncoding(), value);
            s.Write(buffer1, 0, buffer1.Length);
        }
    }

    internal static StreamStringValue CreateFromNode(HashDictionary node)
    {
        return ElementExtensions2.GetOrCreate(node, () => new StreamStringValue(node));
    }

    internal static StreamStringValue CreateDefault()
    {
        var pDict = HashDictionary.CreateDefault();
        pDict[Symbol.S] = Symbol.JavaScript;
        pDict[Symbol.JS] = StringValue.Empty;
        return CreateFromNode(pDict);
    }
}
