/*
 * Parses an easing value from a TokenReader2. ParseToken reads an identifier: if the character
 * after it is '(', the name is dispatched through Functions to ParseSteps or ParseCubicBezier;
 * otherwise the name is looked up in ColorTable.m. Any failure returns null and passes the
 * position captured from njz to CharReader.mev.
 */
using System;
using System.Collections.Generic;

internal static class ExpressionParser
{
    /// <summary>
    /// Maps a function name to the parser that reads its arguments after the opening parenthesis.
    /// </summary>
    private static readonly Dictionary<string, Func<TokenReader2, EasingBase>> Functions = new Dictionary<string, Func<TokenReader2, EasingBase>>
    {
        {
            CharSets.V,
            ParseSteps
        },
        {
            CharSets.f,
            ParseCubicBezier
        }
    };

    public static EasingBase ParseToken(this TokenReader2 reader)
    {
        int start = reader.njz();
        EasingBase value = null;
        string name = CssValueParser.ReadIdentifier(reader);
        if (name != null)
        {
            if (reader.Z() == '(')
            {
                if (Functions.TryGetValue(name, out var parse))
                {
                    CharReader.C(reader);
                    value = parse(reader);
                }
            }
            else
            {
                ColorTable.m.TryGetValue(name, out value);
            }
        }

        // Null covers four cases: no identifier, an unknown function name, failed argument
        // parsing, and a name missing from the table.
        if (value == null)
        {
            CharReader.mev(reader, start);
        }

        return value;
    }

    private static EasingBase ParseSteps(TokenReader2 reader)
    {
        int? count = NumberExtensions.ParseInt(reader);
        char c = CharReader.mew(reader);
        if (count.HasValue)
        {
            // The defaults (start false, end true) let a bare count with no comma succeed.
            bool start = false;
            bool end = true;
            if (c == ',')
            {
                // After a comma, exactly one of the two keywords must match. If both match or
                // neither does, start equals end and the result is null.
                start = CssValueParser.ReadKeywordMatch(reader, EasingNames.og);
                end = CssValueParser.ReadKeywordMatch(reader, EasingNames.ZB);
                c = CharReader.mew(reader);
            }

            // The count itself is not range-checked, so 0 or a negative count is passed to
            // RepeatingPattern as is.
            if (start != end && c == ')')
            {
                return new RepeatingPattern(count.Value, start);
            }
        }

        return null;
    }

    private static EasingBase ParseCubicBezier(TokenReader2 reader)
    {
        double? x1 = NumberExtensions.ParseDouble(reader);
        char c = CharReader.mew(reader);
        double? y1 = NumberExtensions.ParseDouble(reader);
        char c2 = CharReader.mew(reader);
        double? x2 = NumberExtensions.ParseDouble(reader);
        char c3 = CharReader.mew(reader);
        double? y2 = NumberExtensions.ParseDouble(reader);
        char c4 = CharReader.mew(reader);
        // All four numbers must parse, the three separators must all be commas, and the closing
        // character must be ')'.
        if (x1.HasValue && y1.HasValue && x2.HasValue && y2.HasValue && c == c2 && c == c3 && c == ',' &&
            c4 == ')')
        {
            return new CubicBezierEasing(x1.Value, y1.Value, x2.Value, y2.Value);
        }
        return null;
    }
}
