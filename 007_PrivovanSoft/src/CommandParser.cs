/// <summary>
/// Parses one CSS transform function call from a TokenReader2. ParseCommand reads an identifier
/// that must be followed directly by '(' and looks up its handler by name. It then consumes the '('
/// and hands off to that handler. Each handler reads its arguments and the closing ')' and returns
/// a transform value or null. An unknown name, or one without '(', rewinds the reader to where it
/// started. A handler that fails is not rewound, so the reader stays wherever that handler stopped.
/// </summary>
internal static class CommandParser
{
    /// <summary>
    /// The dictionary uses the default string comparer, so function names match case-sensitively.
    /// </summary>
    static readonly Dictionary<string, Func<TokenReader2, IStyleConverter?>> parsers = new()
    {
        { CharSets.Skew, ParseSkew },
        { CharSets.SkewX, ParseSkewX },
        { CharSets.SkewY, ParseSkewY },
        { CharSets.Matrix, ParseMatrix },
        { CharSets.Matrix3d, ParseMatrix3d },
        { CharSets.Rotate, ParseRotate },
        { CharSets.Rotate3d, ParseRotate3d },
        { CharSets.RotateX, ParseRotateX },
        { CharSets.RotateY, ParseRotateY },
        { CharSets.RotateZ, ParseRotateZ },
        { CharSets.Scale, ParseScale },
        { CharSets.Scale3d, ParseScale3d },
        { CharSets.ScaleX, ParseScaleX },
        { CharSets.ScaleY, ParseScaleY },
        { CharSets.ScaleZ, ParseScaleZ },
        { CharSets.Translate, ParseTranslate },
        { CharSets.Translate3d, ParseTranslate3d },
        { CharSets.TranslateX, ParseTranslateX },
        { CharSets.TranslateY, ParseTranslateY },
        { CharSets.TranslateZ, ParseTranslateZ },
        { CharSets.Perspective, ParsePerspective },
    };

    public static IStyleConverter? ParseCommand(this TokenReader2 self)
    {
        // Saved so an unrecognised name leaves the reader where it started.
        var position = self.Position();
        var fName = CssValueParser.ReadIdentifier(self);
        if (fName is not null && self.Peek() == '(')
        {
            if (parsers.TryGetValue(fName, out var f))
            {
                CharReader.Advance(self);
                return f(self);
            }
        }

        CharReader.Seek(self, position);
        return null;
    }

    /// <summary>
    /// Needs exactly two values separated by a comma. For example, skew(10deg) returns null because
    /// the separator read is ')'.
    /// </summary>
    static SkewPair? ParseSkew(TokenReader2 ts)
    {
        var tx = ValueParser2.ReadTypedUnitOrKeyword(ts);
        var sep = CharReader.ReadChar(ts);
        var ty = ValueParser2.ReadTypedUnitOrKeyword(ts);
        var ttz = CharReader.ReadChar(ts);
        if (tx != null && ty != null && sep == ',' && ttz == ')')
        {
            return new SkewPair(tx, ty);
        }

        return null;
    }

    /// <summary>
    /// The single value goes to the x slot and y stays null. ParseSkewY mirrors this for y.
    /// </summary>
    static SkewPair? ParseSkewX(TokenReader2 ts)
    {
        var tx = ValueParser2.ReadTypedUnitOrKeyword(ts);
        var sep = CharReader.ReadChar(ts);
        if (tx != null && sep == ')')
        {
            return new SkewPair(tx, null);
        }

        return null;
    }

    static SkewPair? ParseSkewY(TokenReader2 ts)
    {
        var tx = ValueParser2.ReadTypedUnitOrKeyword(ts);
        var sep = CharReader.ReadChar(ts);
        if (tx != null && sep == ')')
        {
            return new SkewPair(null, tx);
        }

        return null;
    }

    static NumberList? ParseMatrix(TokenReader2 ts)
    {
        return ParseNumbers(ts, 6);
    }

    static NumberList? ParseMatrix3d(TokenReader2 ts)
    {
        return ParseNumbers(ts, 16);
    }

    /// <summary>
    /// The first number is required, and each later one must be preceded by a comma. The loop stops
    /// at the first missing comma or number, so i equals count only when every slot was filled, and
    /// then ')' must follow. For example, count 6 with "1,2,3,4,5,6)" gives a list, while "1,2,3)"
    /// breaks at i = 3 and returns null.
    /// </summary>
    static NumberList? ParseNumbers(TokenReader2 ts, int count)
    {
        var items = new double[count];
        var v = NumberExtensions.ParseDouble(ts);
        if (v != null)
        {
            items[0] = v.Value;

            int i;
            for (i = 1; i < items.Length; i++)
            {
                var c = CharReader.ReadChar(ts);
                v = NumberExtensions.ParseDouble(ts);
                if (c != ',' || v == null)
                    break;

                items[i] = v.Value;
            }

            char close = CharReader.ReadChar(ts);
            if (i == count && close == ')')
            {
                return new NumberList(items);
            }
        }

        return null;
    }

    static RotationOperation? ParseRotate(TokenReader2 ts)
    {
        // NaN for all three axis components marks a plain rotate with no given axis.
        return ParseRotation(ts, double.NaN, double.NaN, double.NaN);
    }

    static RotationOperation? ParseRotate3d(TokenReader2 ts)
    {
        // Three axis numbers, each followed by a comma, come before the angle. The checks require
        // all three separators to be ','.
        var c0 = NumberExtensions.ParseDouble(ts);
        var a1 = CharReader.ReadChar(ts);
        var c1 = NumberExtensions.ParseDouble(ts);
        var a2 = CharReader.ReadChar(ts);
        var c2 = NumberExtensions.ParseDouble(ts);
        var a3 = CharReader.ReadChar(ts);
        if (c0 != null && c1 != null && c2 != null && a1 == a2 && a1 == a3 && a1 == ',')
        {
            return ParseRotation(ts, c0.Value, c1.Value, c2.Value);
        }

        return null;
    }

    static RotationOperation? ParseRotateX(TokenReader2 ts)
    {
        // rotateX, rotateY and rotateZ pass fixed unit axes.
        return ParseRotation(ts, 1, 0, 0);
    }

    static RotationOperation? ParseRotateY(TokenReader2 ts)
    {
        return ParseRotation(ts, 0, 1, 0);
    }

    static RotationOperation? ParseRotateZ(TokenReader2 ts)
    {
        return ParseRotation(ts, 0, 0, 1);
    }

    static RotationOperation? ParseRotation(TokenReader2 ts, double c1, double c2, double c3)
    {
        // The angle is read as a typed unit or keyword and must be followed by ')'.
        var tt = ValueParser2.ReadTypedUnitOrKeyword(ts);
        var ttz = CharReader.ReadChar(ts);
        if (tt != null && ttz == ')')
        {
            // Argument order here is c1, c2, c3, passed as it stands.
            return new RotationOperation(c1, c2, c3, tt);
        }

        return null;
    }

    /// <summary>
    /// Takes one or two numbers. y defaults to x and z is always 1, so scale(2) gives (2, 2, 1) and
    /// scale(2, 3) gives (2, 3, 1).
    /// </summary>
    static ScaleRatio? ParseScale(TokenReader2 ts)
    {
        var tx1 = NumberExtensions.ParseDouble(ts);
        var a1 = CharReader.ReadChar(ts);

        if (tx1 != null)
        {
            double? tx2 = null;
            if (a1 == ',')
            {
                tx2 = NumberExtensions.ParseDouble(ts);
                a1 = CharReader.ReadChar(ts);
            }

            if (a1 == ')')
            {
                var x = tx1.Value;
                double y = tx2 ?? tx1.Value;
                return new ScaleRatio(x, y, 1);
            }
        }

        return null;
    }

    /// <summary>
    /// A second number is required once a comma follows the first. A missing y or z defaults to x,
    /// so scale3d(2) gives (2, 2, 2), unlike scale(2), and scale3d(2, 3) gives (2, 3, 2).
    /// </summary>
    static ScaleRatio? ParseScale3d(TokenReader2 ts)
    {
        var tx1 = NumberExtensions.ParseDouble(ts);
        var a1 = CharReader.ReadChar(ts);
        if (tx1 != null)
        {
            double? ty = null;
            double? tz = null;
            if (a1 == ',')
            {
                ty = NumberExtensions.ParseDouble(ts);
                a1 = CharReader.ReadChar(ts);
                if (ty == null)
                    return null;
                if (a1 == ',')
                {
                    tz = NumberExtensions.ParseDouble(ts);
                    a1 = CharReader.ReadChar(ts);
                }
            }

            if (a1 == ')')
            {
                double x = tx1.Value;
                double y = ty ?? tx1.Value;
                double z = tz ?? tx1.Value;
                return new ScaleRatio(x, y, z);
            }
        }

        return null;
    }

    /// <summary>
    /// The single-axis scale parsers set one axis and leave the other two at 1.
    /// </summary>
    static ScaleRatio? ParseScaleX(TokenReader2 ts)
    {
        var tx = NumberExtensions.ParseDouble(ts);
        var ty = CharReader.ReadChar(ts);
        if (tx != null && ty == ')')
        {
            return new ScaleRatio(tx.Value, 1, 1);
        }

        return null;
    }

    static ScaleRatio? ParseScaleY(TokenReader2 ts)
    {
        var tx = NumberExtensions.ParseDouble(ts);
        var ty = CharReader.ReadChar(ts);
        if (tx != null && ty == ')')
        {
            return new ScaleRatio(1, tx.Value, 1);
        }

        return null;
    }

    static ScaleRatio? ParseScaleZ(TokenReader2 ts)
    {
        var tx = NumberExtensions.ParseDouble(ts);
        var ty = CharReader.ReadChar(ts);
        if (tx != null && ty == ')')
        {
            return new ScaleRatio(1, 1, tx.Value);
        }

        return null;
    }

    /// <summary>
    /// Takes one or two values. A missing y stays null and z is always null.
    /// </summary>
    static AxisCombo? ParseTranslate(TokenReader2 ts)
    {
        var tx = ValueParser2.ReadStrictValueOrKeyword(ts);
        var ty = CharReader.ReadChar(ts);
        if (tx != null)
        {
            INode t = null;
            if (ty == ',')
            {
                t = ValueParser2.ReadStrictValueOrKeyword(ts);
                ty = CharReader.ReadChar(ts);
            }

            if (ty == ')')
            {
                return new AxisCombo(tx, t, null);
            }
        }

        return null;
    }

    /// <summary>
    /// A y value is required once a comma follows x. z stays null when absent.
    /// </summary>
    static AxisCombo? ParseTranslate3d(TokenReader2 ts)
    {
        var tx = ValueParser2.ReadStrictValueOrKeyword(ts);
        var ty = CharReader.ReadChar(ts);
        if (tx != null)
        {
            INode t = null, k = null;
            if (ty == ',')
            {
                t = ValueParser2.ReadStrictValueOrKeyword(ts);
                ty = CharReader.ReadChar(ts);
                if (t == null)
                    return null;
                if (ty == ',')
                {
                    k = ValueParser2.ReadStrictValueOrKeyword(ts);
                    ty = CharReader.ReadChar(ts);
                }
            }

            if (ty == ')')
            {
                return new AxisCombo(tx, t, k);
            }
        }

        return null;
    }

    /// <summary>
    /// The single-axis translate parsers fill one slot and leave the others null.
    /// </summary>
    static AxisCombo? ParseTranslateX(TokenReader2 ts)
    {
        var tx = ValueParser2.ReadStrictValueOrKeyword(ts);
        var ty = CharReader.ReadChar(ts);
        if (tx != null && ty == ')')
        {
            return new AxisCombo(tx, null, null);
        }

        return null;
    }

    static AxisCombo? ParseTranslateY(TokenReader2 ts)
    {
        var tx = ValueParser2.ReadStrictValueOrKeyword(ts);
        var ty = CharReader.ReadChar(ts);
        if (tx != null && ty == ')')
        {
            return new AxisCombo(null, tx, null);
        }

        return null;
    }

    static AxisCombo? ParseTranslateZ(TokenReader2 ts)
    {
        var tx = ValueParser2.ReadStrictValueOrKeyword(ts);
        var ty = CharReader.ReadChar(ts);
        if (tx != null && ty == ')')
        {
            return new AxisCombo(null, null, tx);
        }

        return null;
    }

    /// <summary>
    /// Accepts only a value that is not auto, wrapped as a WrappedNode.
    /// </summary>
    static IStyleConverter? ParsePerspective(TokenReader2 ts)
    {
        var tx = ValueParser2.ReadNonAutoValue(ts);
        var ty = CharReader.ReadChar(ts);
        if (tx != null && ty == ')')
        {
            return new WrappedNode(tx);
        }

        return null;
    }
}
