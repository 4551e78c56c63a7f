/*
 * A TokenReader over a stream or byte array that turns the next token into a node, after skipping
 * any balanced run of kind-6/kind-7 tokens. It also has helpers that reduce a string or symbol
 * node to a long.
 */
using System.IO;
using System.Linq;

sealed partial class ElementReader2 : TokenReader
{
    public ElementReader2(Stream stream) : base(stream)
    {
    }

    public ElementReader2(byte[] data) : this(new MemoryStream(data))
    {
    }

    /// <summary>
    /// Returns null at end of input or for an unhandled token kind. Kind 6 opens and kind 7 closes
    /// a skipped region; nesting is counted, so 6 6 7 7 is skipped as one region, and several
    /// regions in a row are all skipped.
    /// </summary>
    protected override VisitableNode ReadObject(Size2 context)
    {
        if (!this.ReadNext()) return null;
        while (base.CurrentKind() == (TokenReader.TokenKind)6)
        {
            int count = 1;
            while (count > 0)
            {
                if (!this.ReadNext()) return null;
                var te = base.CurrentKind();
                if (te == (TokenReader.TokenKind)6)
                {
                    count++;
                }
                else if (te == (TokenReader.TokenKind)7)
                {
                    count--;
                }
            }
            if (!this.ReadNext()) return null;
        }
        // Kind 4 reads a dictionary, 0 a number parsed with invariant culture, and 1 a string
        // whose format is 0 in hexMode and 1 otherwise. Kinds 2 and 11 build symbols from the
        // buffer bytes through different factories.
        switch (base.CurrentKind())
        {
            case (TokenReader.TokenKind)4:
                return this.ReadDictionary(context);
            case (TokenReader.TokenKind)0:
                return NumericValue.ParseInvariant(this.GetBufferText());
            case (TokenReader.TokenKind)1:
                return StringValue.Z(this.GetBufferBytes(), (StringFormat)(this.hexMode ? 0 : 1));
            case (TokenReader.TokenKind)2:
                return Symbol.CreateRaw(this.GetBufferBytes());
            case (TokenReader.TokenKind)11:
                return Symbol.FromBytes(this.GetBufferBytes());
            default:
                return null;
        }
    }

    /// <summary>
    /// Strings whose Z() is 0 are folded by SumBytes, symbols map through NameCodeTable, and every
    /// other case gives 0.
    /// </summary>
    private static long ExtractValue(VisitableNode node)
    {
        var text = node as StringValue;
        if (text != null)
        {
            if ((int)text.Z() == 0)
            {
                return ElementReader2.SumBytes(text);
            }
        }
        else
        {
            var symbol = node as Symbol;
            if (symbol != null)
            {
                return NameCodeTable.GetCode(symbol.GetEmpty());
            }
        }
        return 0L;
    }

    private static long SumBytes(StringValue text)
    {
        // Folds the elements big-endian: {0x01, 0x02} gives 0x0102 = 258. Past eight elements, the
        // earliest ones are shifted out of the long.
        return text.jlh().Aggregate(0L, (total, next) => (total << 8) + next);
    }
}
