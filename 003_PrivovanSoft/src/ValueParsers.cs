/*
 * Parses a single value at the cursor: either a name followed by "(", handled by a table of
 * function parsers, or a plain name looked up in GrammarTable.m. When nothing matches, the saved
 * start position is handed to CharReader.kcw so that parsing can continue from there.
 */
using System;
using System.Collections.Generic;

internal static class ValueParsers
{
	private static readonly Dictionary<string, Func<CharCursor, IParsedValue>> functionParsers = new Dictionary<string, Func<CharCursor, IParsedValue>>
	{
		{
			CommonStrings.V,
			ParseFlaggedValue
		},
		{
			CommonStrings.f,
			ParseQuadValue
		}
	};

	public static IParsedValue ParseValue(this CharCursor cursor)
	{
		int position = cursor.GetPosition();
		IParsedValue parsed = null;
		string name = ParseMatch.C(cursor);
		if (name != null)
		{
			if (cursor.CurrentChar() == '(')
			{
				Func<CharCursor, IParsedValue> parser = null;
				// A name followed by "(" that has no entry in the table yields null; it does not
				// fall back to the plain-name lookup.
				if (functionParsers.TryGetValue(name, out parser))
				{
					CharReader.C(cursor);
					parsed = parser(cursor);
				}
			}
			else
			{
				GrammarTable.m.TryGetValue(name, out parsed);
			}
		}
		if (parsed == null)
		{
			CharReader.kcw(cursor, position);
		}
		return parsed;
	}

	private static IParsedValue ParseFlaggedValue(CharCursor cursor)
	{
		int? number = NumberReader.U(cursor);
		char separator = CharReader.kcx(cursor);
		if (number.HasValue)
		{
			// Without a comma, the defaults differ, so "3)" yields a value of 3 with the flag
			// false. With a comma, exactly one of the two flag options must match; if both or
			// neither match, the result is null.
			bool firstFlag = false;
			bool secondFlag = true;
			if (separator == ',')
			{
				firstFlag = ParseMatch.u(cursor, FlagOptions.og);
				secondFlag = ParseMatch.u(cursor, FlagOptions.ZB);
				separator = CharReader.kcx(cursor);
			}
			if (firstFlag != secondFlag && separator == ')')
			{
				return new FlaggedIntValue(number.Value, firstFlag);
			}
		}
		return null;
	}

	private static IParsedValue ParseQuadValue(CharCursor cursor)
	{
		// All four numbers and separators are read even after one fails, and the result counts
		// only if every separator is "," and the last character is ")", as in "1,2,3,4)".
		double? first = NumberReader.Z(cursor);
		char separator1 = CharReader.kcx(cursor);
		double? second = NumberReader.Z(cursor);
		char separator2 = CharReader.kcx(cursor);
		double? third = NumberReader.Z(cursor);
		char separator3 = CharReader.kcx(cursor);
		double? fourth = NumberReader.Z(cursor);
		char closing = CharReader.kcx(cursor);
		if (first.HasValue && second.HasValue && third.HasValue && fourth.HasValue && separator1 == separator2 && separator1 == separator3 && separator1 == ',' && closing == ')')
		{
			return new QuadValue(first.Value, second.Value, third.Value, fourth.Value);
		}
		return null;
	}
}
