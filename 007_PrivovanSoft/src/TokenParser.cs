using System.Text;

internal static class TokenParser
{
    public static StringValueNode ParseToken(this TokenReader2 reader)
    {
        // Null means the function opening was not found at the reader.
        if (!CssValueParser.ReadFunctionStart(reader, CharSets.Text01))
            return null;

        switch (CharReader.PeekSignificantChar(reader))
        {
            case '"':
                return ReadDoubleQuoted(reader);

            case '\'':
                return ReadSingleQuoted(reader);

            case ')':
                reader.Advance();
                return new StringValueNode(string.Empty);

            case '\uFFFF':
                return new StringValueNode(string.Empty);
        }

        return ReadUnquoted(reader);
    }

    private static StringValueNode ReadDoubleQuoted(TokenReader2 reader)
    {
        var sb = BuilderPool.RentBuilder();
        char c;
        while (true)
        {
            c = reader.Advance();
            // An unescaped newline makes the string invalid and sends it to recovery with the text
            // so far.
            if (CharClassifier.IsNewline(c))
                return ReadInvalid(reader, sb);
            if (c == '\uFFFF')
                break;
            // After the closing quote only ')', as the next significant character, may follow;
            // anything else goes to recovery.
            if (c == '"')
                return FinishToken(reader, sb);
            if (c != '\\')
            {
                sb.Append(c);
            }
            else
            {
                c = reader.Advance();
                switch (c)
                {
                    case '\uFFFF':
                        reader.Retreat();
                        return new StringValueNode(BuilderPool.ReturnBuilder(sb));

                    // C# tries default only after every other case, whatever its position, so an
                    // escaped newline still reaches the pattern case below.
                    default:
                        reader.Retreat();
                        sb.Append(CssReaderExtensions.ReadUnicodeEscape(reader));
                        break;
                    
                    case var d when CharClassifier.IsNewline(d):
                        // An escaped newline is kept as Environment.NewLine.
                        sb.AppendLine();
                        break;
                }
            }
        }

        return new StringValueNode(BuilderPool.ReturnBuilder(sb));
    }

    /// <summary>
    /// Same rules as ReadDoubleQuoted, with the single quote as delimiter.
    /// </summary>
    private static StringValueNode ReadSingleQuoted(TokenReader2 reader)
    {
        var sb = BuilderPool.RentBuilder();
        char c;
        while(true)
        {
            c = reader.Advance();
            if (CharClassifier.IsNewline(c))
                return ReadInvalid(reader, sb);
            if (c == '\uFFFF')
                break;
            if (c == '\'')
                return FinishToken(reader, sb);
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }

            c = reader.Advance();
            switch (c)
            {
                case '\uFFFF':
                    reader.Retreat();
                    return new StringValueNode(BuilderPool.ReturnBuilder(sb));

                default:
                    reader.Retreat();
                    sb.Append(CssReaderExtensions.ReadUnicodeEscape(reader));
                    break;
                
                case var d when CharClassifier.IsNewline(d):
                    sb.AppendLine();
                    break;
            }
        }
        return new StringValueNode(BuilderPool.ReturnBuilder(sb));
    }

    private static StringValueNode ReadUnquoted(TokenReader2 reader)
    {
        var sb2 = BuilderPool.RentBuilder();
        // Starts from the current character without advancing first, unlike the quoted readers.
        var c   = reader.GetCurrent();
        while (true)
        {
            // Whitespace must be followed by ')' through FinishToken; quotes, '(' and control
            // characters make the value invalid.
            if (CharClassifier.IsAsciiWhitespace(c))
                return FinishToken(reader, sb2);

            if (CharClassifier.EqualsEither(c, ')', '\uFFFF'))
            {
                reader.Advance();

                return new StringValueNode(BuilderPool.ReturnBuilder(sb2));
            }

            if (CharClassifier.EqualsAnyOfThree(c, '"', '\'', '(')
             || CharClassifier.IsControl(c))
            {
                return ReadInvalid(reader, sb2);
            }

            // A backslash that does not start an escape sequence makes the value invalid.
            if (c != '\\')
            {
                sb2.Append(c);
            }
            else
            {
                // there is escape sequence

                if (!CssReaderExtensions.IsEscapeSequence(reader))
                    return ReadInvalid(reader, sb2);

                sb2.Append(CssReaderExtensions.ReadUnicodeEscape(reader));
            }

            c = reader.Advance();
        }
    }

    private static StringValueNode FinishToken(TokenReader2 reader, StringBuilder sb)
    {
        // Only a ')' as the next significant character is accepted and consumed.
        if (CharReader.AdvanceSignificantChar(reader) == ')')
        {
            reader.Advance();
            return new StringValueNode(BuilderPool.ReturnBuilder(sb));
        }

        return TokenParser.ReadInvalid(reader, sb);
    }

    /// <summary>
    /// Scans to the end of a bad value while keeping the text gathered: it stops before ';', before
    /// a '}' with no matching '{', or after the ')' closing the function, with parens starting at 1
    /// for its opening. For a(b)c) the '(' raises parens to 2 and the second ')' brings it to 0 and
    /// is consumed.
    /// </summary>
    private static StringValueNode ReadInvalid(TokenReader2 reader, StringBuilder sb)
    {
        var c         = reader.GetCurrent();
        var braces    = 0;
        var parens    = 1;
        while (c != '\uFFFF')
        {
            if (c == ';')
                return new StringValueNode(BuilderPool.ReturnBuilder(sb));

            if (c == '}')
            {
                if (--braces == -1)
                    return new StringValueNode(BuilderPool.ReturnBuilder(sb));
            }

            if (c == ')')
            {
                if (--parens == 0)
                {
                    reader.Advance();
                    return new StringValueNode(BuilderPool.ReturnBuilder(sb));
                }
            }

            // Escapes are appended decoded; other characters are appended as they are, with '('
            // and '{' counted for nesting.
            if (CssReaderExtensions.IsEscapeSequence(reader))
            {
                sb.Append(CssReaderExtensions.ReadUnicodeEscape(reader));
            }
            else
            {
                if (c == '(')
                {
                    parens++;
                }
                else if (c == '{')
                {
                    braces++;
                }

                sb.Append(c);
            }

            c = reader.Advance();
        }

        return new StringValueNode(BuilderPool.ReturnBuilder(sb));
    }
}
