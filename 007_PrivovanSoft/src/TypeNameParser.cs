/*
 * Parses an optional flag keyword, an optional prefix identifier, and then parenthesised requests
 * joined by the EasingNames.Tg identifier. The resolver can bind a matcher to each request. Any
 * malformed parenthesised part makes the whole parse return null. ParseTypeName also returns null
 * unless reader.njy() holds once parsing ends.
 */
using System.Collections.Generic;

internal static class TypeNameParser
{
    public static SelectorGroup ParseTypeName(string text, ITypeResolver resolver)
    {
        var reader = new TokenReader2(text);

        var group = TypeNameParser.ParseTypeSequence(reader, resolver);

        if (!reader.njy())
        {
            return null;
        }

        return group;
    }

    public static SelectorGroup ParseTypeSequence(this TokenReader2 reader, ITypeResolver resolver)
    {
        CharReader.u(reader);

        string ident = CssValueParser.ReadIdentifier(reader);
        bool firstFlag = false;
        bool secondFlag = false;
        string prefix = string.Empty;

        // At most one of gg or ng is taken, and it is consumed before the prefix is read, so
        // firstFlag and secondFlag are never both true.
        if (ident != null)
        {
            if (StringUtil.u(ident, EasingNames.gg))
            {
                firstFlag = true;
                CharReader.u(reader);
                ident = CssValueParser.ReadIdentifier(reader);
            }
            else if (StringUtil.u(ident, EasingNames.ng))
            {
                secondFlag = true;
                CharReader.u(reader);
                ident = CssValueParser.ReadIdentifier(reader);
            }
        }

        if (ident != null)
        {
            prefix = ident;
            CharReader.u(reader);

            // Saves the position so that a non-Tg identifier can be pushed back with
            // CharReader.mev. The group then holds just the prefix and flags, with no requests.
            int position = reader.njz();
            ident = CssValueParser.ReadIdentifier(reader);

            if (ident == null || !StringUtil.u(ident, EasingNames.Tg))
            {
                CharReader.mev(reader, position);
                return new SelectorGroup(prefix, firstFlag, secondFlag);
            }

            CharReader.u(reader);
        }

        var requests = new List<AccessRequest>();

        do
        {
            char open = reader.Z();
            CharReader.C(reader);
            AccessRequest request = ReadRequest(reader);
            char close = reader.Z();

            // A missing '(' or ')', or a request without a name, fails the whole parse, not just
            // this item.
            if (request == null || open != '(' || close != ')')
            {
                return null;
            }

            // With no resolver, the request still goes to Matcher.Z, with a null matcher.
            BaseMatcher matcher = resolver != null ? resolver.XTFgZ(request.axFgZ()) : null;
            Matcher.Z(request, matcher);
            requests.Add(request);

            CharReader.C(reader);

            int position = reader.njz();
            ident = CssValueParser.ReadIdentifier(reader);

            if (ident == null || !StringUtil.u(ident, EasingNames.Tg))
            {
                CharReader.mev(reader, position);
                break;
            }

            CharReader.u(reader);
        }
        while (!reader.njy());

        return new SelectorGroup(prefix, firstFlag, secondFlag, requests);
    }

    /// <summary>
    /// Reads a name and, after a ':', an option through CharReader.Z. Without a name it returns
    /// null.
    /// </summary>
    private static AccessRequest ReadRequest(TokenReader2 reader)
    {
        string name = CssValueParser.ReadIdentifier(reader);
        string option = null;

        if (name != null)
        {
            if (reader.Z() == ':')
            {
                CharReader.C(reader);
                option = CharReader.Z(reader);
            }

            return new OptionToken(name, option);
        }

        return null;
    }
}
