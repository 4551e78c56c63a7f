/// <summary>
/// Extension methods that parse small function-style expressions from a TokenReader2: each TryParse
/// method expects a function start taken from a CharSets entry, a few arguments and a closing ')',
/// and returns null on any mismatch. ParseGroups scans the reader's text for repeated occurrences
/// of a prefix, parses each parenthesized group with ParseGroup and records where each group starts
/// and ends.
/// </summary>
internal static class ExpressionParsers
{
    public static NameSelector TryParseSimple(this TokenReader2 reader)
    {
        if (CssValueParser.ReadFunctionStart(reader, CharSets.e))
        {
            // The argument may be a string literal or, failing that, an identifier.
            string text = StringLiteralReader.Z(reader) ?? CssValueParser.ReadIdentifier(reader);
            char c = CharReader.mew(reader);
            if (text != null && c == ')')
            {
                return new NameSelector(text);
            }
        }
        return null;
    }
    public static CachedResult ParseGroups(this TokenReader2 reader)
    {
        var groups = (System.Collections.Generic.List<System.Tuple<iE, qR>>)null;
        int offset = reader.njz();
        int prefixLength = CharSets.O.Length;
        while (!reader.njy())
        {
            // The search ignores case and offset lands just past the match: a 4-character prefix
            // found at index 10 gives offset 14, while a miss gives -1 + 4 = 3.
            offset = reader.nka().IndexOf(CharSets.O, offset, System.StringComparison.OrdinalIgnoreCase) + prefixLength;
            // An offset below prefixLength can only come from a miss.
            if (offset < prefixLength)
            {
                break;
            }
            CharReader.u(reader, offset);
            if (CharReader.u(reader) != '(')
            {
                break;
            }
            CharReader.C(reader);
            SourcePosition start = new SourcePosition(0, 0, reader.njz());
            qR group = ParseGroup(reader);
            // One malformed group discards every group found so far, so the whole result becomes
            // null.
            if (group == null)
            {
                groups = null;
                break;
            }
            if (groups == null)
            {
                groups = new System.Collections.Generic.List<System.Tuple<iE, qR>>();
            }
            // Start and end positions come from njz() before and after ParseGroup, bracketing the
            // group's text.
            SourcePosition end = new SourcePosition(0, 0, reader.njz());
            groups.Add(System.Tuple.Create(new iE(start, end), group));
        }
        if (groups != null)
        {
            return new CachedResult(reader.nka(), groups);
        }
        // Also null when the prefix never appears.
        return null;
    }
    public static qR ParseGroup(this TokenReader2 reader)
    {
        string text = CssValueParser.ReadDashedIdentifier(reader);
        char c = CharReader.mew(reader);
        if (text != null)
        {
            // A ')' gives a group with no second value; a ',' reads one more value with
            // CharReader.Z and then calls CharReader.C; any other character gives null.
            switch (c)
            {
                case ')':
                    return new qR(text, null);
                case ',':
                    string text2 = CharReader.Z(reader);
                    CharReader.C(reader);
                    return new qR(text, text2);
            }
        }
        return null;
    }
    public static NamedDeclaration TryParseKeyword(this TokenReader2 reader)
    {
        if (CssValueParser.ReadFunctionStart(reader, CharSets.B))
        {
            string text = CssValueParser.ReadDashedIdentifier(reader);
            char c = CharReader.mew(reader);
            if (text != null && c == ')')
            {
                return new NamedDeclaration(text);
            }
        }
        return null;
    }
    public static NamedValue2 TryParseMarker(this TokenReader2 reader)
    {
        if (CssValueParser.ReadFunctionStart(reader, CharSets.l))
        {
            string text = CssValueParser.ReadDashedIdentifier(reader);
            char c = CharReader.mew(reader);
            if (text != null && c == ')')
            {
                return new NamedValue2(text);
            }
        }
        return null;
    }
    /// <summary>
    /// Accepts two forms: the CharSets.N form takes an identifier, and the CharSets.H form takes an
    /// identifier, a comma and a string literal; both may add a comma and a version before ')'.
    /// </summary>
    public static VersionedName? TryParseOptional(this TokenReader2 reader)
    {
        if (CssValueParser.ReadFunctionStart(reader, CharSets.N))
        {
            string name = CssValueParser.ReadIdentifier(reader);
            char next = CharReader.mew(reader);
            if (name != null)
            {
                return FinishOptional(reader, name, null, next);
            }
        }
        else if (CssValueParser.ReadFunctionStart(reader, CharSets.H))
        {
            string name2 = CssValueParser.ReadIdentifier(reader);
            char separator = CharReader.mew(reader);
            string text = StringLiteralReader.Z(reader);
            char next2 = CharReader.mew(reader);
            if (name2 != null && text != null && separator == ',')
            {
                return FinishOptional(reader, name2, text, next2);
            }
        }
        return null;
    }
    private static VersionedName? FinishOptional(TokenReader2 reader, string name, string qualifier, char next)
    {
        // Without a ',' the version defaults to EasingNames.eg; with one, the identifier read is
        // kept even when null.
        string version = EasingNames.eg;
        if (next == ',')
        {
            version = CssValueParser.ReadIdentifier(reader);
            next = CharReader.mew(reader);
        }
        if (next == ')')
        {
            return new VersionedName(name, version, qualifier);
        }
        return null;
    }
}
