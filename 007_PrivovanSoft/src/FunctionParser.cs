/*
 * Parses four function-call forms from a TokenReader2. Two are a plain and a repeating composite,
 * built from an optional direction and a list of stops. The other two are a plain and a repeating
 * radial form, with optional shape, size, extent and position ahead of the stops. ParseFunction
 * reads an identifier, requires '(' after it, and dispatches through a table keyed by the four
 * CharSets names. Sub-parsers capture reader.njz() before optional parts, pass it to
 * CharReader.mev when those parts are absent, and return null on malformed input.
 */
using System;
using System.Collections.Generic;

static class FunctionParser
{
    /// <summary>
    /// Maps each accepted function name to its parser; each plain/repeating pair differs only in
    /// the bool it forwards.
    /// </summary>
    private static readonly Dictionary<string, Func<TokenReader2, INamed2>> parsers = new Dictionary<string, Func<TokenReader2, INamed2>>
    {
        {
            CharSets.I,
            ParsePlain
        },
        {
            CharSets.x,
            ParseRepeating
        },
        {
            CharSets.d,
            ParseRadialPlain
        },
        {
            CharSets.E,
            ParseRadialRepeating
        }
    };

    public static INamed2 ParseFunction(this TokenReader2 reader)
    {
        var num = reader.njz();
        var text = CssValueParser.ReadIdentifier(reader);
        // An identifier that is not followed by '(' or is not in the table counts as no match.
        if (text != null && reader.Z() == '(')
        {
            Func<TokenReader2, INamed2> func = null;
            if (FunctionParser.parsers.TryGetValue(text, out func))
            {
                CharReader.C(reader);
                return func.Invoke(reader);
            }
        }
        // On this failure path the value captured by njz at entry goes to mev before null is
        // returned, the same pairing used in the parsers below.
        CharReader.mev(reader, num);
        return null;
    }

    private static INamed2 ParsePlain(TokenReader2 reader)
    {
        return ParseComposite(reader, false);
    }

    private static INamed2 ParseRepeating(TokenReader2 reader)
    {
        return ParseComposite(reader, true);
    }

    /// <summary>
    /// The direction is optional, but when present it must be followed by ','. The closing ')' is
    /// required; an empty stop list is still accepted if ')' follows directly.
    /// </summary>
    private static INamed2 ParseComposite(TokenReader2 reader, bool repeating)
    {
        var num = reader.njz();
        var direction = ParseDirection(reader);
        if (direction != null)
        {
            if (CharReader.u(reader) != ',')
            {
                return null;
            }
            CharReader.C(reader);
        }
        else
        {
            // No direction: the captured value goes to mev before the stops are read, since
            // ParseDirection may already have read input.
            CharReader.mev(reader, num);
        }
        var array = ParseStops(reader);
        if (array != null && reader.Z() == ')')
        {
            CharReader.C(reader);
            return new CompositeSpecifier(direction, array, repeating);
        }
        return null;
    }

    private static INamed2 ParseRadialPlain(TokenReader2 reader)
    {
        return ParseRadial(reader, false);
    }

    private static INamed2 ParseRadialRepeating(TokenReader2 reader)
    {
        return ParseRadial(reader, true);
    }

    /// <summary>
    /// Works like ParseComposite, with shape options in place of the direction. When the options
    /// are absent, the result uses isCircle false, ColorPair.Plain, null sizes and the default
    /// extent.
    /// </summary>
    private static INamed2 ParseRadial(TokenReader2 reader, bool repeating)
    {
        var num = reader.njz();
        var nullable = ParseShapeOptions(reader);
        if (nullable.HasValue)
        {
            if (CharReader.u(reader) != ',') return null;
            CharReader.C(reader);
        }
        else
        {
            CharReader.mev(reader, num);
        }
        var array = ParseStops(reader);
        if (array == null || reader.Z() != ')') return null;

        var isCircle = nullable.HasValue && nullable.GetValueOrDefault().IsCircle;
        var position = !nullable.HasValue ? ColorPair.Plain : nullable.GetValueOrDefault().Position;
        var first = nullable.HasValue ? nullable.GetValueOrDefault().First : null;
        var second = nullable.HasValue ? nullable.GetValueOrDefault().Second : null;
        var extent = !nullable.HasValue ? default(UR.alx) : nullable.GetValueOrDefault().Extent;
        CharReader.C(reader);
        return new UR(isCircle, position, first, second, extent, array, repeating);
    }

    /// <summary>
    /// Collects stops until reader.njy() is true, a separator other than ',' follows a stop, or a
    /// stop fails to parse. Whatever was collected is returned, so the result is never null but can
    /// be empty.
    /// </summary>
    private static CompositeName2[] ParseStops(TokenReader2 reader)
    {
        var list = new System.Collections.Generic.List<CompositeName2>();
        var arg = reader.Z();
        while (!reader.njy())
        {
            if (list.Count > 0)
            {
                // arg is checked only from the second stop onward; it holds the character
                // CharReader.u returned after the previous stop.
                if (arg != ',') break;
                CharReader.C(reader);
            }
            var stop = ParseStop(reader);
            if (stop == null) break;
            list.Add(stop);
            arg = CharReader.u(reader);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Both parts are read before the check, so a missing first value still consumes the optional
    /// second one. Only the first value is required; the second may be null.
    /// </summary>
    private static CompositeName2 ParseStop(TokenReader2 reader)
    {
        var nullable = ValueReader.Z(reader);
        CharReader.u(reader);
        var arg = ValueParser2.ReadStrictValueOrKeyword(reader);
        if (!nullable.HasValue) return null;
        return new CompositeName2(nullable.Value, arg);
    }

    /// <summary>
    /// With the EasingNames.F keyword, up to two identifiers are read and looked up in
    /// ColorTable.u, and unknown identifiers yield null. Without the keyword, a typed unit or
    /// keyword value is read instead.
    /// </summary>
    private static INode ParseDirection(TokenReader2 reader)
    {
        if (CssValueParser.ReadKeywordMatch(reader, EasingNames.F))
        {
            var angle = Angle.btw;
            CharReader.u(reader);
            var text = CssValueParser.ReadIdentifier(reader);
            CharReader.u(reader);
            var text2 = CssValueParser.ReadIdentifier(reader);
            string key = null;
            if (text != null && text2 != null)
            {
                // If the first identifier matches EasingNames.ah or zh, the two are swapped, so
                // either order gives the same key. Given X then Y with X matching, the key is Y +
                // separator + X.
                if (StringUtil.moi(text, EasingNames.ah, EasingNames.zh))
                {
                    var text3 = text2;
                    text2 = text;
                    text = text3;
                }
                key = text + EmbeddedStrings.GetString(-1352011435) + text2;
            }
            else if (text != null)
            {
                key = text;
            }
            if (key != null && ColorTable.u.TryGetValue(key, out angle))
            {
                return angle;
            }
            return null;
        }
        return ValueParser2.ReadTypedUnitOrKeyword(reader);
    }

    /// <summary>
    /// Accepts a tg or PB keyword with its sizes or extent, an extent identifier optionally
    /// followed by tg or PB, or one or two bare sizes. Any of these may be followed by an
    /// EasingNames.mB clause with a position pair. Returns null when PB gets exactly one size, when
    /// there is neither an identifier nor a size, or when a trailing identifier is not mB or its
    /// position fails to parse.
    /// </summary>
    private static System.Nullable<FunctionParser.ParsedOptions> ParseShapeOptions(TokenReader2 reader)
    {
        var text = CssValueParser.ReadIdentifier(reader);
        var isCircle = false;
        var readMore = false;
        INode first = null;
        INode second = null;
        var extent = default(UR.alx);
        var position = ColorPair.Plain;
        if (text != null)
        {
            // tg: a single size fills both First and Second. Without a size, ParseExtent is tried,
            // and a miss leaves the default extent.
            if (StringUtil.u(text, EasingNames.tg))
            {
                isCircle = true;
                CharReader.u(reader);
                var size = ValueParser2.ReadNonAutoValue(reader);
                if (size != null)
                {
                    first = (second = size);
                }
                else
                {
                    extent = ParseExtent(reader).GetValueOrDefault();
                }
                readMore = true;
            }
            else if (StringUtil.u(text, EasingNames.PB))
            {
                // PB takes two sizes or none. Exactly one makes the whole parse fail, and none
                // falls back to ParseExtent.
                isCircle = false;
                CharReader.u(reader);
                var sizeX = ValueParser2.ReadStrictValueOrKeyword(reader);
                CharReader.u(reader);
                var sizeY = ValueParser2.ReadStrictValueOrKeyword(reader);
                if (sizeX != null && sizeY != null)
                {
                    first = sizeX;
                    second = sizeY;
                }
                else
                {
                    if (sizeX != null || sizeY != null)
                    {
                        return null;
                    }
                    extent = ParseExtent(reader).GetValueOrDefault();
                }
                readMore = true;
            }
            else if (ColorTable.z.ContainsKey(text))
            {
                // The extent identifier comes first here and may be followed by tg or PB. Any
                // other identifier stays in text and must then be mB.
                extent = ColorTable.z[text];
                CharReader.u(reader);
                text = CssValueParser.ReadIdentifier(reader);
                if (text != null)
                {
                    if (StringUtil.u(text, EasingNames.tg))
                    {
                        isCircle = true;
                        readMore = true;
                    }
                    else if (StringUtil.u(text, EasingNames.PB))
                    {
                        isCircle = false;
                        readMore = true;
                    }
                }
            }
        }
        else
        {
            // No leading identifier: two sizes mean not a circle, and one means a circle with only
            // First set. None means failure.
            var sizeX = ValueParser2.ReadStrictValueOrKeyword(reader);
            CharReader.u(reader);
            var sizeY = ValueParser2.ReadStrictValueOrKeyword(reader);
            if (sizeX != null && sizeY != null)
            {
                isCircle = false;
                first = sizeX;
                second = sizeY;
            }
            else
            {
                if (sizeX == null)
                {
                    return null;
                }
                isCircle = true;
                first = sizeX;
            }
            readMore = true;
        }
        // readMore marks branches that consumed their own tokens, so the next identifier is read
        // fresh. Otherwise text still holds an unused identifier, such as one that matched no
        // branch, and it must be mB.
        if (readMore)
        {
            CharReader.u(reader);
            text = CssValueParser.ReadIdentifier(reader);
        }
        if (text != null)
        {
            if (!StringUtil.u(text, EasingNames.mB))
            {
                return null;
            }
            CharReader.u(reader);
            var parsed = ParserExtensions.TryParseOperandPair(reader);
            if (!parsed.HasValue)
            {
                return null;
            }
            position = parsed.Value;
        }
        return new FunctionParser.ParsedOptions
        {
            IsCircle = isCircle,
            Position = position,
            First = first,
            Second = second,
            Extent = extent
        };
    }

    /// <summary>
    /// Reads an identifier and maps it through ColorTable.z. On a miss, the captured njz value goes
    /// to mev and null is returned, which callers turn into the default extent.
    /// </summary>
    private static System.Nullable<UR.alx> ParseExtent(TokenReader2 reader)
    {
        var num = reader.njz();
        var text = CssValueParser.ReadIdentifier(reader);
        var value = default(UR.alx);
        if (text != null && ColorTable.z.TryGetValue(text, out value))
        {
            return value;
        }
        CharReader.mev(reader, num);
        return null;
    }

    /// <summary>
    /// Carries ParseShapeOptions' results to ParseRadial.
    /// </summary>
    internal struct ParsedOptions
    {
        public bool IsCircle;

        public ColorPair Position;

        public INode First;

        public INode Second;

        public UR.alx Extent;
    }
}
