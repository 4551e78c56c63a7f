internal partial class TokenReader
{
    /// <summary>
    /// Source stream for all reads; Seek2, Position and Length treat it as starting at baseOffset.
    /// </summary>
    private System.IO.Stream stream;
    /// <summary>
    /// One byte of lookahead: PushBack stores a byte here and the next read returns it before
    /// touching the stream. A second PushBack before a read replaces the first.
    /// </summary>
    private byte pushedBack;
    private bool hasPushedBack;
    /// <summary>
    /// Bytes of the current token, cleared at the start of each token and read back through the
    /// GetBuffer methods.
    /// </summary>
    private ByteBuffer2 buffer;
    /// <summary>
    /// Stream offset that counts as position 0 for Seek2, Position and Length.
    /// </summary>
    protected long baseOffset;
    /// <summary>
    /// Set to true by a '&lt;' hex string and false by a '(' literal string, so it tells which form
    /// the last string token used.
    /// </summary>
    protected bool hexMode;
    private TokenKind currentKind;
    /// <summary>
    /// These arrays are encoded once with the CMapType.C() codec that GetBufferText also uses, so a
    /// token can be matched by comparing GetBufferBytes() with them byte for byte; ReadHeader does
    /// this with HeaderMagic.
    /// </summary>
    protected static readonly byte[] HeaderMagic = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1351764681));
    protected static readonly byte[] SecondaryMarker = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1351764691));
    protected static readonly byte[] TertiaryMarker = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1351975200));
    protected static readonly byte[] PrimaryKeyword = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1351764642));
    protected static readonly byte[] KeywordU = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1351764651));
    protected static readonly byte[] KeywordB = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1351764667));
    protected static readonly byte[] KeywordD = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1351764618));
    protected static readonly byte[] KeywordT = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1351764634));
    protected static readonly byte[] KeywordM = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1352019634));
    protected static readonly byte[] KeywordE = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1351920001));
    protected static readonly byte[] KeywordSmall = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1352035380));
    protected static readonly byte[] KeywordK = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1352035337));
    protected static readonly byte[] KeywordP = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1352035389));
    /// <summary>
    /// Starts with an empty token buffer, no pushed-back byte and a baseOffset of 0.
    /// </summary>
    public TokenReader(System.IO.Stream source)
    {
        stream = source;
        buffer = new ByteBuffer2();
    }
    public TokenKind CurrentKind()
    {
        return currentKind;
    }
    protected void SetCurrentKind(TokenKind kind)
    {
        currentKind = kind;
    }
    /// <summary>
    /// Tab, LF, FF, CR and space are always whitespace; NUL counts only when nulIsWhitespace is
    /// true, and EOF (-1) never does.
    /// </summary>
    public static bool IsWhitespace(int c, bool nulIsWhitespace)
    {
        if (!nulIsWhitespace || c != 0)
        {
            if (c != 9 && c != 10 && c != 12 && c != 13)
            {
                return c == 32;
            }
        }
        return true;
    }
    /// <summary>
    /// The delimiters are ( ) &lt; &gt; [ ] { } / and %; whitespace is not a delimiter.
    /// </summary>
    public static bool IsDelimiter(int c)
    {
        if (c != 40 && c != 41 && c != 60 && c != 62 && c != 91 && c != 93 && c != 123 && c != 125 && c != 47)
        {
            return c == 37;
        }
        return true;
    }
    /// <summary>
    /// Returns 0 to 15 for 0-9, A-F and a-f, and -1 for anything else, EOF included; 'C' (67) gives
    /// 67 - 65 + 10 = 12.
    /// </summary>
    public static int HexDigitValue(int c)
    {
        if (c >= 48 && c <= 57)
        {
            return c - 48;
        }
        if (c >= 65 && c <= 70)
        {
            return c - 65 + 10;
        }
        if (c >= 97 && c <= 102)
        {
            return c - 97 + 10;
        }
        return -1;
    }
    /// <summary>
    /// The message includes Position(), which already accounts for a pushed-back byte.
    /// </summary>
    protected void ThrowError(string message)
    {
        throw new System.IO.IOException(string.Format(EmbeddedStrings.GetString(-1351764584), message, Position()));
    }
    protected void ResetBuffer(byte[] bytes)
    {
        buffer.Clear();
        buffer.AddRange(bytes);
    }
    /// <summary>
    /// Returns -1 at end of stream, as Stream.ReadByte does.
    /// </summary>
    protected int ReadRawByte()
    {
        if (hasPushedBack)
        {
            hasPushedBack = false;
            return pushedBack;
        }
        return stream.ReadByte();
    }
    /// <summary>
    /// A pushed-back byte fills the first slot and counts toward the result; the rest comes from
    /// one Stream.Read call, which may return fewer bytes than asked.
    /// </summary>
    protected int ReadBytes(byte[] target, int offset, int count)
    {
        int read = 0;
        if (hasPushedBack && count > 0)
        {
            hasPushedBack = false;
            target[offset++] = pushedBack;
            count--;
            read++;
        }
        if (count > 0)
        {
            read += stream.Read(target, offset, count);
        }
        return read;
    }
    /// <summary>
    /// Reads at most count bytes, stopping early at end of stream, and decodes them with the
    /// CMapType.u() codec rather than the one used for token text.
    /// </summary>
    protected string ReadRawText(int count)
    {
        ByteBuffer2 bytes = new ByteBuffer2();
        while (count-- > 0)
        {
            int c = ReadRawByte();
            if (c == -1)
            {
                break;
            }
            bytes.Add((byte)c);
        }
        return EncodingExtensions.GetString((ICodec)CMapType.u(), System.Linq.Enumerable.ToArray<byte>((System.Collections.Generic.IEnumerable<byte>)bytes));
    }
    /// <summary>
    /// End of stream (-1) is not stored, so pushing back after EOF leaves the next read at EOF.
    /// </summary>
    protected void PushBack(int c)
    {
        if (c != -1)
        {
            pushedBack = (byte)c;
            hasPushedBack = true;
        }
    }
    /// <summary>
    /// Reads key/value pairs until ReadObject returns null while the current token is
    /// DictionaryEnd; a null at any other token, a key that is not a non-root Symbol, or a missing
    /// value throws IOException.
    /// </summary>
    protected HashDictionary ReadArray(Size2 reference)
    {
        HashDictionary result = HashDictionary.CreateDefault();
        while (true)
        {
            VisitableNode node = ReadObject(reference);
            if (node == null)
            {
                if (CurrentKind() == TokenKind.DictionaryEnd)
                {
                    break;
                }
                throw new System.IO.IOException(EmbeddedStrings.GetString(-1351764546));
            }
            if (node is Symbol key && !key.IsRoot())
            {
                node = ReadObject(reference);
                if (node == null)
                {
                    throw new System.IO.IOException(EmbeddedStrings.GetString(-1351764529));
                }
                // Values equal to VisitableNode.GetEmpty() are dropped instead of being stored
                // under their key.
                if ((object)node != VisitableNode.GetEmpty())
                {
                    result[key] = node;
                }
                continue;
            }
            throw new System.IO.IOException(EmbeddedStrings.GetString(-1351764565));
        }
        return result;
    }
    /// <summary>
    /// Collects nodes in order until ReadObject returns null while the current token is ArrayEnd; a
    /// null at any other token throws.
    /// </summary>
    protected NodeList2 ReadDictionary(Size2 reference)
    {
        NodeList2 result = NodeList2.GetEmpty();
        while (true)
        {
            VisitableNode node = ReadObject(reference);
            if (node == null)
            {
                if (CurrentKind() == TokenKind.ArrayEnd)
                {
                    break;
                }
                throw new System.IO.IOException(EmbeddedStrings.GetString(-1351764487));
            }
            result.Add(node);
        }
        return result;
    }
    /// <summary>
    /// Returns null here, which the two collection readers treat as a terminator or an error
    /// depending on CurrentKind(); being virtual, an override can supply real nodes.
    /// </summary>
    protected virtual VisitableNode ReadObject(Size2 reference)
    {
        return null;
    }
    /// <summary>
    /// Reads one token into the buffer and sets CurrentKind(), returning false only at end of
    /// stream. The byte that ends a name, number or keyword is pushed back so the next call sees
    /// it.
    /// </summary>
    protected bool ReadToken()
    {
        int c;
        do
        {
            c = ReadRawByte();
        }
        while (c != -1 && IsWhitespace(c, true));
        if (c == -1)
        {
            SetCurrentKind(TokenKind.EndOfFile);
            return false;
        }
        buffer.Clear();
        switch (c)
        {
            case 91:
                SetCurrentKind(TokenKind.ArrayStart);
                break;
            case 93:
                SetCurrentKind(TokenKind.ArrayEnd);
                break;
            case 123:
                SetCurrentKind(TokenKind.BlockStart);
                break;
            case 125:
                SetCurrentKind(TokenKind.BlockEnd);
                break;
            // A name runs to the next delimiter, whitespace or EOF; '#' followed by two hex digits
            // stands for one byte, so "#41" adds 0x41.
            case 47:
                {
                    buffer.Clear();
                    SetCurrentKind(TokenKind.Name);
                    while (true)
                    {
                        c = ReadRawByte();
                        if (c == -1 || IsDelimiter(c) || IsWhitespace(c, true))
                        {
                            break;
                        }
                        if (c == 35)
                        {
                            // The two digits are read without further checks and combined as high
                            // * 16 + low.
                            c = (HexDigitValue(ReadRawByte()) << 4) + HexDigitValue(ReadRawByte());
                        }
                        buffer.Add((byte)c);
                    }
                    // The terminator is pushed back; at EOF PushBack stores nothing.
                    PushBack(c);
                    break;
                }
            // A lone '>' must be followed by a second '>' to end a dictionary; anything else
            // raises an error.
            case 62:
                c = ReadRawByte();
                if (c != 62)
                {
                    ThrowError(EmbeddedStrings.GetString(-1351764507));
                }
                SetCurrentKind(TokenKind.DictionaryEnd);
                break;
            // "<<" starts a dictionary; any other byte begins a hex string whose first digit is
            // that byte.
            case 60:
                {
                    int high = ReadRawByte();
                    if (high == 60)
                    {
                        SetCurrentKind(TokenKind.DictionaryStart);
                        break;
                    }
                    buffer.Clear();
                    SetCurrentKind(TokenKind.String);
                    // Marks the current string token as hex-encoded.
                    hexMode = true;
                    int low;
                    while (true)
                    {
                        // Whitespace between hex digits is ignored.
                        if (IsWhitespace(high, true))
                        {
                            high = ReadRawByte();
                            continue;
                        }
                        // A '>' or any non-hex byte ends the string and is consumed, not pushed
                        // back.
                        if (high == 62)
                        {
                            break;
                        }
                        high = HexDigitValue(high);
                        if (high < 0)
                        {
                            break;
                        }
                        low = ReadRawByte();
                        for (; IsWhitespace(low, true); low = ReadRawByte()) { }
                        // An odd digit count pads the last digit with 0, so "<4>" yields the byte
                        // 0x40.
                        if (low == 62)
                        {
                            c = high << 4;
                            buffer.Add((byte)c);
                            break;
                        }
                        low = HexDigitValue(low);
                        // A non-hex second digit counts as 0, so "4g" also yields 0x40.
                        if (low < 0)
                        {
                            low = 0;
                        }
                        c = (high << 4) + low;
                        buffer.Add((byte)c);
                        high = ReadRawByte();
                    }
                    break;
                }
            // A comment runs to CR, LF or EOF; the line end is consumed and the buffer stays
            // empty.
            case 37:
                {
                    SetCurrentKind(TokenKind.Comment);
                    while (true)
                    {
                        c = ReadRawByte();
                        switch (c)
                        {
                            default:
                                continue;
                            case -1:
                            case 13:
                            case 10:
                                break;
                        }
                        break;
                    }
                    break;
                }
            // Literal string: depth counts unescaped parentheses, so balanced pairs stay in the
            // text, and the ')' that takes depth to -1 ends the string without being added.
            case 40:
                {
                    buffer.Clear();
                    SetCurrentKind(TokenKind.String);
                    hexMode = false;
                    int depth = 0;
                    while (true)
                    {
                        c = ReadRawByte();
                        if (c == -1)
                        {
                            break;
                        }
                        if (c == 40)
                        {
                            depth++;
                        }
                        else if (c == 41)
                        {
                            depth--;
                        }
                        else if (c == 92)
                        {
                            // Escapes \n, \r, \t, \b and \f map to their control bytes; \(, \) and
                            // \\ keep the escaped character; a backslash before a line end drops
                            // both; any other character after a backslash is kept as itself.
                            bool lineContinuation = false;
                            c = ReadRawByte();
                            switch (c)
                            {
                                case 110:
                                    c = 10;
                                    break;
                                case 114:
                                    c = 13;
                                    break;
                                case 116:
                                    c = 9;
                                    break;
                                case 98:
                                    c = 8;
                                    break;
                                case 102:
                                    c = 12;
                                    break;
                                // CR LF after a backslash counts as one line end; when CR is
                                // followed by something else, that byte is pushed back.
                                case 13:
                                    lineContinuation = true;
                                    c = ReadRawByte();
                                    if (c != 10)
                                    {
                                        PushBack(c);
                                    }
                                    break;
                                case 10:
                                    lineContinuation = true;
                                    break;
                                case 40:
                                case 41:
                                    break;
                                case 92:
                                    break;
                                default:
                                    // Up to three octal digits form one byte: "\101" goes 1, 8,
                                    // then 65, giving 'A', and "\777" gives 511 & 0xFF = 255; a
                                    // shorter run such as "\7x" gives 7 and pushes 'x' back.
                                    if (c >= 48 && c <= 55)
                                    {
                                        int octal = c - 48;
                                        c = ReadRawByte();
                                        if (c < 48 || c > 55)
                                        {
                                            PushBack(c);
                                            c = octal;
                                        }
                                        else
                                        {
                                            octal = (octal << 3) + c - 48;
                                            c = ReadRawByte();
                                            if (c < 48 || c > 55)
                                            {
                                                PushBack(c);
                                                c = octal;
                                            }
                                            else
                                            {
                                                octal = (octal << 3) + c - 48;
                                                c = octal & 0xFF;
                                            }
                                        }
                                    }
                                    break;
                            }
                            // A line continuation adds nothing and skips the depth check below.
                            if (lineContinuation)
                            {
                                continue;
                            }
                            // EOF right after a backslash ends the loop, and the EOF check after
                            // the loop raises an error.
                            if (c < 0)
                            {
                                break;
                            }
                        }
                        else if (c == 13)
                        {
                            // A bare CR, or CR LF, inside the string is stored as a single LF.
                            c = ReadRawByte();
                            if (c < 0)
                            {
                                break;
                            }
                            if (c != 10)
                            {
                                PushBack(c);
                                c = 10;
                            }
                        }
                        // Escaped parentheses leave depth unchanged, since only unescaped ones
                        // update it.
                        if (depth == -1)
                        {
                            break;
                        }
                        buffer.Add((byte)c);
                    }
                    // Reaching EOF before the closing ')' raises an error.
                    if (c == -1)
                    {
                        ThrowError(EmbeddedStrings.GetString(-1351764984));
                    }
                    break;
                }
            default:
                buffer.Clear();
                // A token starting with '-', '+', '.' or a digit is a number; any other byte, even
                // a ')', starts a keyword.
                if (c == 45 || c == 43 || c == 46 || (c >= 48 && c <= 57))
                {
                    SetCurrentKind(TokenKind.Number);
                    bool hasDot = false;
                    int dashCount = 0;
                    // A run of leading '-' is collapsed to one: "--5" becomes "0" because more
                    // than one dash without a dot yields 0, while "--5.0" becomes "-5.0".
                    if (c == 45)
                    {
                        do
                        {
                            dashCount++;
                            c = ReadRawByte();
                        }
                        while (c == 45);
                        buffer.Add(45);
                    }
                    else
                    {
                        buffer.Add((byte)c);
                        c = ReadRawByte();
                    }
                    // Only digits and '.' continue a number, so "1e5" ends at 'e', which is pushed
                    // back and starts the next token.
                    while (c != -1 && ((c >= 48 && c <= 57) || c == 46))
                    {
                        if (c == 46)
                        {
                            hasDot = true;
                        }
                        buffer.Add((byte)c);
                        c = ReadRawByte();
                    }
                    if (dashCount > 1 && !hasDot)
                    {
                        buffer.Clear();
                        buffer.Add(48);
                    }
                }
                else
                {
                    // Keyword bytes run until a delimiter, whitespace or EOF; the first byte is
                    // taken even when it is itself a delimiter.
                    SetCurrentKind(TokenKind.Keyword);
                    do
                    {
                        buffer.Add((byte)c);
                        c = ReadRawByte();
                    }
                    while (c != -1 && !IsDelimiter(c) && !IsWhitespace(c, true));
                }
                // The byte that ended the number or keyword goes back to the input for the next
                // token.
                if (c != -1)
                {
                    PushBack(c);
                }
                break;
        }
        return true;
    }
    public System.IO.Stream GetStream()
    {
        return stream;
    }
    /// <summary>
    /// Clears any pushed-back byte, which belongs to the old position, and seeks to position +
    /// baseOffset.
    /// </summary>
    public void Seek2(long position)
    {
        hasPushedBack = false;
        stream.Seek(position + baseOffset, System.IO.SeekOrigin.Begin);
    }
    /// <summary>
    /// A pushed-back byte has left the stream but not been used by the tokenizer, so it is
    /// subtracted: with baseOffset 100, the stream at 150 and one pushed-back byte, the result is
    /// 49.
    /// </summary>
    public long Position()
    {
        return stream.Position - baseOffset - (hasPushedBack ? 1 : 0);
    }
    public long Length()
    {
        return stream.Length - baseOffset;
    }
    /// <summary>
    /// Copies the current token's bytes into a new array.
    /// </summary>
    public byte[] GetBufferBytes()
    {
        return System.Linq.Enumerable.ToArray<byte>((System.Collections.Generic.IEnumerable<byte>)buffer);
    }
    public string GetBufferText()
    {
        return EncodingExtensions.GetString((ICodec)CMapType.C(), System.Linq.Enumerable.ToArray<byte>((System.Collections.Generic.IEnumerable<byte>)buffer));
    }
    /// <summary>
    /// long.Parse and int.Parse use the current culture and throw FormatException on a token such
    /// as "1.5", while GetBufferDouble uses the invariant format so '.' is always the decimal
    /// separator.
    /// </summary>
    public long GetBufferLong()
    {
        return long.Parse(GetBufferText());
    }
    public int GetBufferInt()
    {
        return int.Parse(GetBufferText());
    }
    public double GetBufferDouble()
    {
        return double.Parse(GetBufferText(), System.Globalization.NumberFormatInfo.InvariantInfo);
    }
    /// <summary>
    /// Comment tokens are skipped; returns false at end of stream.
    /// </summary>
    public virtual bool ReadNext()
    {
        while (ReadToken())
        {
            if (CurrentKind() != TokenKind.Comment)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Reads a header of two number tokens followed by a token whose bytes equal HeaderMagic, and
    /// returns them as Size2(objectNumber, generation). Any mismatch, or any exception such as a
    /// non-integer number, gives Size2.Empty, and the tokens already read are not put back. Because
    /// ReadToken is called directly, a comment between the parts counts as a mismatch.
    /// </summary>
    public Size2 ReadHeader()
    {
        try
        {
            if (!ReadToken() || CurrentKind() != TokenKind.Number)
            {
                return Size2.Empty;
            }
            int objectNumber = GetBufferInt();
            if (!ReadToken() || CurrentKind() != TokenKind.Number)
            {
                return Size2.Empty;
            }
            int generation = GetBufferInt();
            if (!ReadToken() || !System.Linq.Enumerable.SequenceEqual<byte>((System.Collections.Generic.IEnumerable<byte>)GetBufferBytes(), (System.Collections.Generic.IEnumerable<byte>)HeaderMagic))
            {
                return Size2.Empty;
            }
            return new Size2(objectNumber, generation);
        }
        catch (System.Exception)
        {
            return Size2.Empty;
        }
    }
}
