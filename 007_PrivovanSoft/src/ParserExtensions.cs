/*
 * Parses position and size values from a token reader: single operands, coordinate pairs, a pair
 * followed by a further value, and a size pair with cover, contain and auto forms. Keyword
 * operands go through two predicates, one accepting left, right and center and one accepting top,
 * bottom and center, and KeywordToLength turns a matched keyword into a percentage. ReadOperand
 * and TryParseOperandPair record the reader position first and restore it when they give up, so a
 * failed attempt leaves the input where it began.
 */
using System;

internal static class ParserExtensions
{
    /// <summary>
    /// Accepts left, right or center as a keyword operand; the predicate delegate is created on the
    /// first call and kept in PredicateMatchers so later calls reuse it.
    /// </summary>
    public static INode ReadLeftOperand(this TokenReader2 reader)
    {
        return ParserExtensions.ReadOperand(reader, PredicateMatchers.LeftMatcher ?? (PredicateMatchers.LeftMatcher = new Predicate<string>(ParserExtensions.IsHorizontalKeyword)));
    }
    /// <summary>
    /// Same as ReadLeftOperand but with the top, bottom and center predicate.
    /// </summary>
    public static INode ReadRightOperand(this TokenReader2 reader)
    {
        return ParserExtensions.ReadOperand(reader, PredicateMatchers.RightMatcher ?? (PredicateMatchers.RightMatcher = new Predicate<string>(ParserExtensions.IsVerticalKeyword)));
    }
    private static INode ReadOperand(this TokenReader2 reader, Predicate<string> matches)
    {
        // Saved so that an identifier failing the predicate, or input with neither identifier nor
        // value, is given back to the caller unread.
        int position = reader.GetPosition();
        string text = CssValueParser.ReadIdentifier(reader);
        INode result;
        INode k;
        if (text == null)
        {
            // Only reached when no identifier was read; a value such as a length is returned as it
            // is.
            INode k2 = ValueParser2.ReadStrictValueOrKeyword(reader);
            if (k2 != null)
            {
                result = k2;
                return result;
            }
        }
        else if (matches(text))
        {
            // With the left predicate, right becomes 100 percent; center passes either predicate
            // and becomes 50 percent.
            result = ParserExtensions.KeywordToLength(text).Value;
            return result;
        }
        CharReader.SetPosition(reader, position);
        k = null;
        result = k;
        return result;
    }
    public static RangeReference ParseRangeReference(this TokenReader2 reader)
    {
        // The pair attempt rewinds on failure, but the whitespace skip and the trailing value read
        // happen either way, so a null result can still leave the reader past whitespace and a
        // value.
        ColorPair? structure = ParserExtensions.TryParseOperandPair(reader);
        CharReader.SkipWhitespace(reader);
        INode k = ValueParser2.ReadNonAutoValue(reader);
        RangeReference result;
        if (structure.HasValue)
        {
            result = new RangeReference(structure.Value.First(), structure.Value.Second(), k);
            return result;
        }
        result = null;
        return result;
    }
    public static ColorPair? TryParseOperandPair(this TokenReader2 reader)
    {
        int position = reader.GetPosition();
        // Both defaults are 50 percent and fill whichever coordinate the input leaves out.
        Length2 gR = new Length2(50.0, Length2.MeasureUnit.Percent);
        Length2 gR2 = new Length2(50.0, Length2.MeasureUnit.Percent);
        string text = CssValueParser.ReadIdentifier(reader);
        CharReader.SkipWhitespace(reader);
        string text2 = CssValueParser.ReadIdentifier(reader);
        if (text2 != null)
        {
            // Puts a vertical-then-horizontal pair into horizontal-then-vertical order: top left
            // becomes left top and gives 0 percent, 0 percent; two center keywords swap into the
            // same order and give 50 percent twice.
            if (ParserExtensions.IsHorizontalKeyword(text2) && ParserExtensions.IsVerticalKeyword(text))
            {
                string text3 = text;
                text = text2;
                text2 = text3;
            }
            // A pair such as left right fails this test and falls through to the rewind at the
            // end.
            if (ParserExtensions.IsHorizontalKeyword(text) && ParserExtensions.IsVerticalKeyword(text2))
            {
                Length2 value = ParserExtensions.KeywordToLength(text).Value;
                Length2 value2 = ParserExtensions.KeywordToLength(text2).Value;
                return new ColorPair?(new ColorPair(value, value2));
            }
        }
        else if (text != null)
        {
            // One keyword then an optional value: left 20px gives 0 percent, 20px. Center matches
            // the horizontal test first, so center 10px gives 50 percent, 10px; the vertical
            // branch handles only top and bottom, where top 10px gives 10px, 0 percent.
            INode k = ValueParser2.ReadStrictValueOrKeyword(reader);
            if (ParserExtensions.IsHorizontalKeyword(text))
            {
                Length2 value3 = ParserExtensions.KeywordToLength(text).Value;
                return new ColorPair?(new ColorPair(value3, k ?? gR2));
            }
            if (ParserExtensions.IsVerticalKeyword(text))
            {
                Length2 value4 = ParserExtensions.KeywordToLength(text).Value;
                return new ColorPair?(new ColorPair(k ?? gR, value4));
            }
        }
        else
        {
            // With no leading keyword, two values are taken in order as horizontal then vertical.
            INode k = ValueParser2.ReadStrictValueOrKeyword(reader);
            CharReader.SkipWhitespace(reader);
            INode k2 = ValueParser2.ReadStrictValueOrKeyword(reader);
            if (k2 != null)
            {
                return new ColorPair?(new ColorPair(k ?? gR, k2 ?? gR2));
            }
            if (k != null)
            {
                // One value followed by a keyword: 30% bottom gives 30%, 100%; center is checked
                // as vertical first and gives 30%, 50%; 30% left puts the keyword first and gives
                // 0%, 30%.
                position = reader.GetPosition();
                text = CssValueParser.ReadIdentifier(reader);
                if (text == null)
                {
                    return new ColorPair?(new ColorPair(k, gR2));
                }
                if (ParserExtensions.IsVerticalKeyword(text))
                {
                    Length2 value5 = ParserExtensions.KeywordToLength(text).Value;
                    return new ColorPair?(new ColorPair(k ?? gR, value5));
                }
                if (ParserExtensions.IsHorizontalKeyword(text))
                {
                    Length2 value6 = ParserExtensions.KeywordToLength(text).Value;
                    return new ColorPair?(new ColorPair(value6, k ?? gR2));
                }
                // Any other identifier is given back unread, and the single value keeps the 50
                // percent vertical default.
                CharReader.SetPosition(reader, position);
                return new ColorPair?(new ColorPair(k ?? gR, gR2));
            }
        }
        // Reached when no pair formed, for example two unrelated identifiers or no value at all.
        CharReader.SetPosition(reader, position);
        ColorPair? structure = null;
        return structure;
    }
    public static AreaReference ParseAreaReference(this TokenReader2 reader)
    {
        // Cover and contain return shared instances before any length is tried.
        if (CssValueParser.ReadKeywordMatch(reader, EasingNames.Cover))
        {
            return AreaReference.Cover;
        }
        if (CssValueParser.ReadKeywordMatch(reader, EasingNames.Contain))
        {
            return AreaReference.Contain;
        }
        // The first part is a value or the auto keyword; auto is consumed but leaves k null, which
        // becomes Length2.Auto below, and input matching neither gives null.
        INode k = ValueParser2.ReadStrictValueOrKeyword(reader);
        if (k == null && !CssValueParser.ReadKeywordMatch(reader, EasingNames.Auto))
        {
            return null;
        }
        CharReader.SkipWhitespace(reader);
        INode k2 = ValueParser2.ReadStrictValueOrKeyword(reader);
        if (k2 == null)
        {
            // The result is ignored: an auto keyword is only consumed, and a missing second part
            // also becomes Auto, so 10px gives 10px, auto.
            CssValueParser.ReadKeywordMatch(reader, EasingNames.Auto);
        }
        return new AreaReference(k ?? Length2.Auto, k2 ?? Length2.Auto);
    }
    private static bool IsHorizontalKeyword(string keyword)
    {
        return StringUtil.EqualsIgnoreCase(keyword, EasingNames.Left) || StringUtil.EqualsIgnoreCase(keyword, EasingNames.Right) || StringUtil.EqualsIgnoreCase(keyword, EasingNames.Center);
    }
    private static bool IsVerticalKeyword(string keyword)
    {
        return StringUtil.EqualsIgnoreCase(keyword, EasingNames.Top) || StringUtil.EqualsIgnoreCase(keyword, EasingNames.Bottom) || StringUtil.EqualsIgnoreCase(keyword, EasingNames.Center);
    }
    private static Length2? KeywordToLength(string keyword)
    {
        // Left and top map to 0 percent, right and bottom to 100, center to 50, anything else to
        // null; each call in this file follows a predicate check, so Value is taken only on a
        // mapped keyword.
        if (StringUtil.EqualsIgnoreCase(keyword, EasingNames.Left) || StringUtil.EqualsIgnoreCase(keyword, EasingNames.Top))
        {
            return new Length2?(new Length2(0.0, Length2.MeasureUnit.Percent));
        }
        if (StringUtil.EqualsIgnoreCase(keyword, EasingNames.Right) || StringUtil.EqualsIgnoreCase(keyword, EasingNames.Bottom))
        {
            return new Length2?(new Length2(100.0, Length2.MeasureUnit.Percent));
        }
        if (StringUtil.EqualsIgnoreCase(keyword, EasingNames.Center))
        {
            return new Length2?(new Length2(50.0, Length2.MeasureUnit.Percent));
        }
        return null;
    }
    /// <summary>
    /// Delegate caches for the two operand readers, filled on first use.
    /// </summary>
    private static class PredicateMatchers
    {
        public static Predicate<string> LeftMatcher;
        public static Predicate<string> RightMatcher;
    }
}
