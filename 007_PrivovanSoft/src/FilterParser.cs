/*
 * Recursive-descent parser that turns text into an IMatchFilter tree. An expression is either the
 * EasingNames.gg keyword followed by a group, wrapped in k0, or a group optionally chained with
 * others by the Tg or Jg keyword into wT or AlternationNode. Each group wraps a nested expression
 * or a name:value condition in ScopedWriter. Branches that do not match rewind the reader to where
 * they began, so the next alternative sees the same input.
 */
#nullable disable

using System.Collections.Generic;

internal static class FilterParser
{
    public static IMatchFilter Parse(string text, Host host)
    {
        TokenReader2 scanner = new TokenReader2(text);
        CharReader.PeekSignificantChar(scanner);
        IMatchFilter result = ParseFrom(scanner, host);
        // Any text left after the expression makes the whole parse fail with null.
        if (!scanner.IsEnd())
        {
            return null;
        }
        return result;
    }

    public static IMatchFilter ParseFrom(this TokenReader2 reader, Host host)
    {
        return ParseExpression(reader, host);
    }

    private static IMatchFilter ParseExpression(this TokenReader2 reader, Host host)
    {
        // Negation is tried first; it rewinds on failure, so the combination branch rereads the
        // same identifier.
        return ParseNegation(reader, host) ?? ParseCombination(reader, host);
    }

    private static IMatchFilter ParseNegation(this TokenReader2 reader, Host host)
    {
        int num = reader.GetPosition();
        string text = CssValueParser.ReadIdentifier(reader);
        // The negation keyword is matched ignoring case, but the chain keywords use ordinal
        // comparison.
        if (text != null && StringUtil.EqualsIgnoreCase(text, EasingNames.gg))
        {
            CharReader.PeekSignificantChar(reader);
            IMatchFilter filter = ParseGroup(reader, host);
            if (filter != null)
            {
                return new k0(filter);
            }
        }
        CharReader.RetreatTo(reader, num);
        return null;
    }

    private static IMatchFilter ParseCombination(this TokenReader2 reader, Host host)
    {
        IMatchFilter filter = ParseGroup(reader, host);
        CharReader.PeekSignificantChar(reader);
        int position = reader.GetPosition();
        string text = CssValueParser.ReadIdentifier(reader);
        if (text != null)
        {
            bool flag = StringUtil.EqualsOrdinal(text, EasingNames.Tg);
            bool flag2 = StringUtil.EqualsOrdinal(text, EasingNames.Jg);
            if (flag || flag2)
            {
                IEnumerable<IMatchFilter> filters = ParseChain(reader, text, filter, host);
                if (flag)
                {
                    return new wT(filters);
                }
                if (flag2)
                {
                    return new AlternationNode(filters);
                }
            }
        }
        // An identifier that is not a chain keyword is put back, leaving the single group as the
        // result.
        CharReader.RetreatTo(reader, position);
        return filter;
    }

    private static IMatchFilter ParseGroup(this TokenReader2 reader, Host host)
    {
        if (reader.GetCurrent() == '(')
        {
            char c = CharReader.AdvanceSignificantChar(reader);
            IMatchFilter filter = null;
            // Empty parentheses skip the inner parse and produce a ScopedWriter around null.
            if (c != ')')
            {
                // A nested expression is tried before a plain condition.
                filter = ParseExpression(reader, host) ?? ParseCondition(reader, host);
                c = CharReader.PeekSignificantChar(reader);
                if (filter == null)
                {
                    return null;
                }
            }
            // Without a closing parenthesis the group fails with null, and the reader is not
            // rewound.
            if (c == ')')
            {
                CharReader.AdvanceSignificantChar(reader);
                return new ScopedWriter(filter);
            }
        }
        return null;
    }

    private static IMatchFilter ParseCondition(this TokenReader2 reader, Host host)
    {
        string text = CssValueParser.ReadIdentifier(reader);
        char c = CharReader.PeekSignificantChar(reader);
        CharReader.AdvanceSignificantChar(reader);
        string text2 = CharReader.ReadUntilClosingParen(reader);
        CharReader.PeekSignificantChar(reader);
        // A condition needs an identifier, a ':' and text up to the closing parenthesis; the name
        // and that text go to ResourceMatcher.
        if (text != null && text2 != null && c == ':')
        {
            return new ResourceMatcher(host, text, text2);
        }
        return null;
    }

    private static IEnumerable<IMatchFilter> ParseChain(this TokenReader2 reader, string keyword, IMatchFilter first, Host host)
    {
        List<IMatchFilter> list = new List<IMatchFilter>();
        string text = string.Empty;
        list.Add(first);
        // Collects groups while the same keyword repeats, so "A k B k C" gives three filters. A
        // missing group or a different word ends the chain.
        do
        {
            CharReader.PeekSignificantChar(reader);
            first = ParseGroup(reader, host);
            if (first == null)
            {
                break;
            }
            list.Add(first);
            CharReader.PeekSignificantChar(reader);
            text = CssValueParser.ReadIdentifier(reader);
        }
        while (text != null && StringUtil.EqualsOrdinal(text, keyword));
        return list;
    }
}
