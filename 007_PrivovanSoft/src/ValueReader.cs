using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
internal static class ValueReader
{
	/// <summary>
	/// Several keys share one parser, so aliased function names parse identically. ParseGray is
	/// reachable from one key only.
	/// </summary>
	private static readonly Dictionary<string, Func<TokenReader2, Color2?>> ColorFunctions = new Dictionary<string, Func<TokenReader2, Color2?>>
	{
		{
			CharSets.Text06,
			(TokenReader2 reader) => ParseRgb(reader)
		},
		{
			CharSets.Text05,
			(TokenReader2 reader) => ParseRgb(reader)
		},
		{
			CharSets.Text07,
			(TokenReader2 reader) => ParseHsl(reader)
		},
		{
			CharSets.Text08,
			(TokenReader2 reader) => ParseHsl(reader)
		},
		{
			CharSets.Text47,
			(TokenReader2 reader) => ParseGray(reader)
		},
		{
			CharSets.Text48,
			(TokenReader2 reader) => ParseHsv(reader)
		},
		{
			CharSets.Text49,
			(TokenReader2 reader) => ParseHsv(reader)
		}
	};

	public static Color2? ParseValue(this TokenReader2 reader)
	{
		// The position is saved so a failed parse leaves the reader where it started, letting the
		// caller try another value form.
		int position = reader.GetPosition();
		Color2? result = ParseColor(reader);
		if (!result.HasValue)
		{
			CharReader.RetreatTo(reader, position);
		}
		return result;
	}

	public static Color2? ParseValueOrNone(this TokenReader2 reader)
	{
		// A keyword match returns Color2.Sequence without trying to read a color.
		if (!CssValueParser.ReadKeywordMatch(reader, EasingNames.RB))
		{
			return ValueReader.ParseValue(reader);
		}
		return Color2.Sequence;
	}

	private static Color2? ParseColor(TokenReader2 reader)
	{
		if (reader.GetCurrent() != '#')
		{
			string text = CssValueParser.ReadIdentifier(reader);
			if (text != null)
			{
				// An identifier followed by '(' is a color function; a bare identifier is looked
				// up as a named color.
				if (reader.GetCurrent() == '(')
				{
					if (ColorFunctions.TryGetValue(text, out var parse))
					{
						// Moves past '(' so the parser starts at the first argument.
						CharReader.AdvanceSignificantChar(reader);
						return parse(reader);
					}
					// An unknown function name fails here, and ParseValue then rewinds.
					return null;
				}
				return Color2.ParseOrNull(text);
			}
			return null;
		}
		return ParseHexColor(reader);
	}

	private static Color2? ParseHexColor(TokenReader2 reader)
	{
		// Collects the run of hex digits after '#'. Which digit counts are valid is left to
		// TryParseHex.
		char ch = reader.Advance();
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		for (; CharClassifier.IsHexDigit(ch); ch = reader.Advance())
		{
			stringBuilder.Append(ch);
		}
		if (Color2.TryParseHex(BuilderPool.ReturnBuilder(stringBuilder), out var result))
		{
			return result;
		}
		return null;
	}

	private static Color2? ParseRgb(TokenReader2 reader)
	{
		byte? red = ReadChannel(reader);
		char firstSeparator = CharReader.ConsumeNextChar(reader);
		byte? green = ReadChannel(reader);
		char secondSeparator = CharReader.ConsumeNextChar(reader);
		byte? blue = ReadChannel(reader);
		char thirdSeparator = CharReader.ConsumeNextChar(reader);
		if (red.HasValue && green.HasValue && blue.HasValue)
		{
			// Three values, comma separators and a closing ')' form the opaque variant. Otherwise
			// an alpha argument and ')' must follow, with all three separators commas.
			if (ValueReader.IsCommaClosed(thirdSeparator, firstSeparator, secondSeparator, ','))
			{
				return Color2.FromRgb(red.Value, green.Value, blue.Value);
			}
			double? alpha = ReadAlpha(reader);
			char closing = CharReader.PeekSignificantChar(reader);
			CharReader.AdvanceSignificantChar(reader);
			if (alpha.HasValue && ValueReader.IsCommaClosed(closing, firstSeparator, secondSeparator, thirdSeparator))
			{
				return Color2.FromRgbWithAlpha(red.Value, green.Value, blue.Value, alpha.Value);
			}
		}
		return null;
	}

	private static Color2? ParseHsl(TokenReader2 reader)
	{
		double? hue = ReadHue(reader);
		char firstSeparator = CharReader.ConsumeNextChar(reader);
		double? saturation = ValueParser2.ReadPercentage(reader);
		char secondSeparator = CharReader.ConsumeNextChar(reader);
		double? lightness = ValueParser2.ReadPercentage(reader);
		char thirdSeparator = CharReader.ConsumeNextChar(reader);
		if (hue.HasValue && saturation.HasValue && lightness.HasValue)
		{
			// Uses the same opaque-or-alpha rule as ParseRgb.
			if (ValueReader.IsCommaClosed(thirdSeparator, firstSeparator, secondSeparator, ','))
			{
				return Color2.FromHsl(hue.Value, saturation.Value, lightness.Value);
			}
			double? alpha = ReadAlpha(reader);
			char closing = CharReader.ConsumeNextChar(reader);
			if (alpha.HasValue && ValueReader.IsCommaClosed(closing, firstSeparator, secondSeparator, thirdSeparator))
			{
				return Color2.FromHslWithAlpha(hue.Value, saturation.Value, lightness.Value, alpha.Value);
			}
		}
		return null;
	}

	private static Color2? ParseGray(TokenReader2 reader)
	{
		byte? gray = ReadChannel(reader);
		char separator = CharReader.ConsumeNextChar(reader);
		if (gray.HasValue)
		{
			// A ')' right after the gray value means opaque (alpha 1.0). Otherwise a comma, an
			// alpha and ')' are required.
			if (separator == ')')
			{
				return Color2.FromGray(gray.Value, 1.0);
			}
			double? alpha = ReadAlpha(reader);
			char closing = CharReader.ConsumeNextChar(reader);
			if (alpha.HasValue && ValueReader.IsCommaClosed(closing, separator, ',', ','))
			{
				return Color2.FromGray(gray.Value, alpha.Value);
			}
		}
		return null;
	}

	private static Color2? ParseHsv(TokenReader2 reader)
	{
		double? hue = ReadHue(reader);
		char firstSeparator = CharReader.ConsumeNextChar(reader);
		double? saturation = ValueParser2.ReadPercentage(reader);
		char secondSeparator = CharReader.ConsumeNextChar(reader);
		double? value = ValueParser2.ReadPercentage(reader);
		char thirdSeparator = CharReader.ConsumeNextChar(reader);
		if (hue.HasValue && saturation.HasValue && value.HasValue)
		{
			if (ValueReader.IsCommaClosed(thirdSeparator, firstSeparator, secondSeparator, ','))
			{
				return Color2.FromHsv(hue.Value, saturation.Value, value.Value);
			}
			double? alpha = ReadAlpha(reader);
			char closing = CharReader.PeekSignificantChar(reader);
			CharReader.AdvanceSignificantChar(reader);
			if (alpha.HasValue && ValueReader.IsCommaClosed(closing, firstSeparator, secondSeparator, thirdSeparator))
			{
				return Color2.FromHsvWithAlpha(hue.Value, saturation.Value, value.Value, alpha.Value);
			}
		}
		return null;
	}

	private static byte? ReadChannel(TokenReader2 reader)
	{
		NamePair2 token = ValueParser2.ReadToken(reader);
		if (token != null && int.TryParse(token.First(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
		{
			// A unit matching the embedded string scales by 2.55. For example, 100 gives 255, and
			// 50 gives 127 after truncation.
			if (token.Second() == EmbeddedStrings.GetString(-1352019626))
			{
				return (byte)(2.55f * (float)result);
			}
			if (token.Second() == string.Empty)
			{
				// A plain integer is clamped to 0..255, so 300 gives 255 and -5 gives 0. Any other
				// unit fails.
				return (byte)Math.Max(Math.Min((float)result, 255f), 0f);
			}
		}
		return null;
	}

	private static double? ReadAlpha(TokenReader2 reader)
	{
		NamePair2 token = ValueParser2.ReadToken(reader);
		if (token != null && double.TryParse(token.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
		{
			if (token.Second() == EmbeddedStrings.GetString(-1352019626))
			{
				// With the embedded unit, 50 gives 0.5. A plain number is clamped to 0..1, so 1.5
				// gives 1.0.
				return result * 0.01;
			}
			if (token.Second() == string.Empty)
			{
				return Math.Max(Math.Min(result, 1.0), 0.0);
			}
		}
		return null;
	}

	private static double? ReadHue(TokenReader2 reader)
	{
		NamePair2 token = ValueParser2.ReadToken(reader);
		if (token != null && double.TryParse(token.First(), NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
		{
			Angle.AngleUnit unit = Angle.AngleUnit.Deg;
			// No unit means degrees. A unit that maps to AngleUnit.None fails.
			if (token.Second() == string.Empty || (unit = Angle.Z(token.Second())) != Angle.AngleUnit.None)
			{
				return new Angle(result, unit).C();
			}
		}
		return null;
	}

	private static bool IsCommaClosed(char closing, char first, char second, char third)
	{
		// True only for ')' after three commas, as in "r,g,b,a)". Callers pass ',' as the third
		// argument to test the three-value form.
		if (closing == ')' && first == ',' && second == ',')
		{
			return third == ',';
		}
		return false;
	}
}
