/*
 * Validates and decodes fixed-length base-36 identifier codes. Each code is a prefix character, a
 * body and a trailing check character. ExtractBody upper-cases the code, checks its length, prefix
 * and check character, and returns the body. ParseChecked runs that check with length 16 and hands
 * the 14-character body to Parse. Parse seeds a SubtractiveRandom from the body's first character,
 * unshifts each later character by the next draw, and slices the decoded text into a kind, a
 * number and two short strings.
 */
using System;
using System.Globalization;
internal sealed partial class Base36CheckCode
{
	private Base36CheckCode()
	{
	}

	public static string ExtractBody(string code, char prefix, int length)
	{
		// Upper-casing happens before the prefix test, so a letter prefix only ever matches when
		// it is passed in upper case.
		code = code.ToUpper(CultureInfo.InvariantCulture);
		if (code.Length != length)
		{
			throw new Exception("Invalid pdf/ua compliance identifier value: length of identifier string should be " + length + ", but it is " + code.Length + " (" + code + ").");
		}
		if (code[0] != prefix)
		{
			throw new ArgumentException("Invalid pdf/ua compliance identifier value: identifier should start with " + prefix + ".");
		}
		// The check character covers every character before it, prefix included: for "A1" the sum
		// is 10 + 2 = 12, so the code must end in 'C'.
		if (ComputeCheckDigit(code.Substring(0, code.Length - 1)) != code[code.Length - 1])
		{
			throw new Exception("Invalid pdf/ua compliance identifier value: control character is not matched.");
		}
		// Drops the prefix and the check character, so a 16-character code yields 14 characters.
		return code.Substring(1, code.Length - 2);
	}

	public static void ParseChecked(string code, out bbc kind, out int number, out string first, out string second, char prefix)
	{
		Parse(ExtractBody(code, prefix, 16), out kind, out number, out first, out second);
	}

	public static void Parse(string code, out bbc kind, out int number, out string first, out string second)
	{
		SubtractiveRandom random = new SubtractiveRandom(ToDigitValue(code[0]) * 27961);
		char[] chars = new char[code.Length - 1];
		for (int i = 0; i < chars.Length; i++)
		{
			int digit = ToDigitValue(code[i + 1]);
			int shift = random.Next(0, 36);
			// Adding 36 keeps the difference non-negative for shifts below 36: digit 3 with shift
			// 10 gives 29, written 'T'.
			chars[i] = ToDigitChar((36 + digit - shift) % 36);
		}
		// Only the first eight decoded characters are used: one for kind, two for number (0 to
		// 1295), three for first and two for second. Parse therefore needs at least nine input
		// characters.
		string kindText = new string(chars, 0, 1);
		kind = (bbc)ParseBase36(kindText);
		string numberText = new string(chars, 1, 2);
		number = ParseBase36(numberText);
		first = new string(chars, 3, 3);
		second = new string(chars, 6, 2);
	}

	/// <summary>
	/// Odd positions are doubled and the result's base-36 digits are summed, as in a Luhn check:
	/// 'Z' (35) at an odd position adds 70 / 36 + 70 % 36 = 1 + 34 = 35.
	/// </summary>
	public static char ComputeCheckDigit(string code)
	{
		int sum = 0;
		for (int i = 0; i < code.Length; i++)
		{
			int digit = ToDigitValue(code[i]);
			if (i % 2 == 1)
			{
				int doubled = digit * 2;
				sum += doubled / 36 + doubled % 36;
			}
			else
			{
				sum += digit;
			}
		}
		return ToDigitChar(sum % 36);
	}

	/// <summary>
	/// Reads the text as a big-endian base-36 number: "1Z" gives 1 * 36 + 35 = 71.
	/// </summary>
	private static int ParseBase36(string text)
	{
		int value = 0;
		for (int i = 0; i < text.Length; i++)
		{
			value *= 36;
			value += ToDigitValue(text[i]);
		}
		return value;
	}

	private static char ToDigitChar(int value)
	{
		if (value > 9)
		{
			return (char)(65 + value - 10);
		}
		return (char)(48 + value);
	}

	/// <summary>
	/// Accepts digits and upper-case letters only; Parse does not upper-case, so lowercase input
	/// passed to it throws here.
	/// </summary>
	private static int ToDigitValue(char c)
	{
		if (!char.IsDigit(c) && (c < 'A' || c > 'Z'))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1352007292), EmbeddedStrings.GetString(-1352007252));
		}
		if (char.IsDigit(c))
		{
			return c - 48;
		}
		return c - 65 + 10;
	}
}
