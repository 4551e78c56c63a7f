/*
 * Parses an arithmetic expression that opens with a function start recognised by CssValueParser
 * against CharSets.q, building a tree of AddExpression, PairedKey, CompositeKey2 and CompositeKey
 * nodes over numeric leaves. Each level calls the next tighter level and returns null when an
 * operand is missing, and that null travels back up to ParseExpression. Leaves are numbers with an
 * optional unit, tried against several unit families in turn.
 */
using System.Globalization;

internal static class ExpressionParser3
{
    public static ParseResult ParseExpression(this TokenReader2 reader)
    {
        // The start position is kept so a failed parse can rewind the reader to it.
        int start = reader.njz();
        if (CssValueParser.ReadFunctionStart(reader, CharSets.q))
        {
            // The loop body exits on its first pass, either returning a result or breaking.
            while (true)
            {
                INode node = ParseParenthesized(reader);
                if (node != null)
                {
                    return new ParseResult(node);
                }

                break;
            }
        }

        CharReader.mev(reader, start);
        return null;
    }

    private static INode ParseParenthesized(this TokenReader2 reader)
	{
		// Precedence rises from sum to difference to product to quotient; sum and product recurse on
		// their right, while difference and quotient loop so they group to the left.
		INode result = ParseSum(reader);
        // A sub-expression succeeds only when a closing parenthesis follows, which is consumed;
        // for example (2 + 3 * 4) gives AddExpression(2, CompositeKey2(3, 4)).
        if (result != null && reader.Z() == ')')
		{
			CharReader.C(reader);
			return result;
		}

		return null;
	}

	private static INode ParseSum(this TokenReader2 reader)
	{
        INode left = ParseDifference(reader);
        if (reader.Z() == '+')
        {
            CharReader.C(reader);
            var right = ParseSum(reader);
            if (right == null)
			{
				return null;
            }
            left = new AddExpression(left, right);
        }

		return left;
    }

    private static INode ParseDifference(this TokenReader2 reader)
	{
        INode left = ParseProduct(reader);
        // Looping builds left-nested nodes: 10 - 4 - 3 becomes PairedKey(PairedKey(10, 4), 3).
        while (reader.Z() == '-')
		{
            CharReader.C(reader);
            var right = ParseProduct(reader);
            if (right == null)
			{
				return null;
            }
            left = new PairedKey(left, right);
        }

		return left;
    }

	private static INode ParseProduct(this TokenReader2 reader)
	{
        INode left = ParseQuotient(reader);
        if (reader.Z() == '*')
		{
			CharReader.C(reader);
            var right = ParseProduct(reader);
            if (right == null)
			{
				return null;
            }
            left = new CompositeKey2(left, right);
        }

		return left;
    }

	private static INode ParseQuotient(this TokenReader2 reader)
	{
        INode left = ParsePrimary(reader);
        while (reader.Z() == '/')
		{
			CharReader.C(reader);
            var right = ParsePrimary(reader);
            if (right == null)
			{
				return null;
            }
            left = new CompositeKey(left, right);
        }

		return left;
    }

	private static INode ParsePrimary(this TokenReader2 reader)
	{
        // An open parenthesis and a nested function start both lead to ParseParenthesized, which
        // needs its own closing parenthesis.
        if (reader.Z() == '(')
		{
			CharReader.C(reader);
			return ParseParenthesized(reader);
        }

		if (CssValueParser.ReadFunctionStart(reader, CharSets.q))
		{
			return ParseParenthesized(reader);
        }

		return ParseNumber(reader);
    }

	private static INode ParseNumber(this TokenReader2 reader)
	{
		NamePair2 token = ValueParser2.ReadToken(reader);
        double number;
        // NumberStyles.Any with the invariant culture accepts forms such as 1.5 or 1e3 whatever
        // the current locale.
        if (token != null && double.TryParse(token.First(), NumberStyles.Any, CultureInfo.InvariantCulture, out number))
        {
            // An empty unit yields a unitless Length2.
            if (string.IsNullOrEmpty(token.Second()))
            {
				CharReader.u(reader);
				return new Length2(number, Length2.MeasureUnit.None);
            }

            // Unit families are tried in a fixed order (length, time, angle, dimension, measure),
            // and the first that returns a non-default unit builds the node; a unit that none
            // recognise leaves the leaf null.
            var lengthUnit = Length2.ParseUnit(token.Second());
            if (lengthUnit != default)
			{
				CharReader.u(reader);
                return new Length2(number, lengthUnit);
            }

            var timeUnit = CssTime.ParseUnit(token.Second());
            if (timeUnit != default)
			{
				CharReader.u(reader);
                return new CssTime(number, timeUnit);
            }

            var angleUnit = Angle.Z(token.Second());
            if (angleUnit != default)
			{
				CharReader.u(reader);
                return new Angle(number, angleUnit);
            }

            var dimensionUnit = Dimension.ParseUnit(token.Second());
            if (dimensionUnit != default)
			{
				CharReader.u(reader);
                return new Dimension(number, dimensionUnit);
            }

            var measureUnit = Measure.ParseUnit(token.Second());
            if (measureUnit != default)
			{
				CharReader.u(reader);
                return new Measure(number, measureUnit);
            }
        }

		return null;
    }
}
