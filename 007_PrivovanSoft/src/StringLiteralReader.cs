internal static class StringLiteralReader
{
    public static string ReadStringLiteral(this TokenReader2 value)
    {
        switch (value.Current())
        {
            case '"':
                return ReadDoubleQuoted(value);

            case '\'':
                return ReadSingleQuoted(value);

            default:
                return null;
        }
    }

    private static string ReadDoubleQuoted(TokenReader2 value)
    {
        // Every exit hands the rented builder back to the pool, the failure paths included.
        var buffer = BuilderPool.RentBuilder();

        while (true)
        {
            var ch = value.Next();

            switch (ch)
            {
                case '"':
                case '\uFFFF':
                    // Advances past the closing quote so the reader ends just after the literal.
                    value.Next();
                    return BuilderPool.ReturnBuilder(buffer);

                case '\n':
                case '\f':
                    // A bare newline or form feed makes the literal invalid; the builder is still
                    // returned.
                    BuilderPool.ReturnBuilder(buffer);
                    return null;

                case '\\':
                    ch = value.Next();
                    if (CharClassifier.IsLineBreak(ch))
                    {
                        // A backslash before a line break continues the string and adds
                        // Environment.NewLine.
                        buffer.AppendLine();
                        continue;
                    }

                    // A backslash at end of input ends the literal with the text read so far,
                    // without advancing further.
                    if (ch == '\uFFFF')
                        return BuilderPool.ReturnBuilder(buffer);

                    // Steps back so ReadUnicodeEscape starts at the escaped character itself.
                    value.Back();
                    buffer.Append(CssReaderExtensions.ReadUnicodeEscape(value));
                    break;

                default:
                    buffer.Append(ch);
                    break;
            }
        }
    }

    /// <summary>
    /// Same loop as ReadDoubleQuoted, with a single quote as the terminator.
    /// </summary>
    private static string ReadSingleQuoted(TokenReader2 value)
    {
        var buffer = BuilderPool.RentBuilder();

        while (true)
        {
            var ch = value.Next();

            switch (ch)
            {
                case '\'':
                case '\uFFFF':
                    value.Next();
                    return BuilderPool.ReturnBuilder(buffer);

                case '\n':
                case '\f':
                    BuilderPool.ReturnBuilder(buffer);
                    return null;

                case '\\':
                    ch = value.Next();
                    if (CharClassifier.IsLineBreak(ch))
                    {
                        buffer.AppendLine();
                        continue;
                    }

                    if (ch == '\uFFFF')
                        return BuilderPool.ReturnBuilder(buffer);

                    value.Back();
                    buffer.Append(CssReaderExtensions.ReadUnicodeEscape(value));
                    break;

                default:
                    buffer.Append(ch);
                    break;
            }
        }
    }
}
