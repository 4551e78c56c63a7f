using System.Diagnostics.CodeAnalysis;

/// <summary>
/// This class contains extension methods for working with XML,
/// especially characters and strings.
/// </summary>
internal static class CharacterClasses
{
	/// <summary>
	/// Checks whether the specified character is a valid public identifier character.
	/// </summary>
	/// <param name="c">The character to check.</param>
	/// <returns>'true' if the character is in the set, 'false' otherwise.</returns>
	public static bool IsPubidChar(this char c)
	{
		// Punctuation from the public-identifier set is tested directly; any other character falls
		// through to CharClassifier.p.
		if (!CharClassifier.U(c) && c != '-' && c != '\'' && c != '+' && c != ',' && c != '.' && c != '/' && c != ':' && c != '?' && c != '=' && c != '!' && c != '*' && c != '#' && c != '@' && c != '$' && c != '_' && c != '(' && c != ')' && c != ';' && c != '%')
		{
			return CharClassifier.p(c);
		}
		return true;
	}

	/// <summary>
	/// Checks whether the specified character is valid as the first character
	/// of an XML name, according to the XML specification.
	/// </summary>
	/// <param name="c">The character to check.</param>
	/// <returns>'true' if the character is valid as the first character of a
	/// name, 'false' otherwise.</returns>
	public static bool IsNameStartChar(this char c)
	{
		if (!CharClassifier.M(c) && c != ':' && c != '_')
		{
			// Ranges are inclusive code-point ranges, for example 192..214 and 216..246, which
			// leaves out 215. Ranges above 65535 cannot match a single char.
			if (!CharClassifier.Z(c, 192, 214) && !CharClassifier.Z(c, 216, 246) && !CharClassifier.Z(c, 248, 767) && !CharClassifier.Z(c, 880, 893) && !CharClassifier.Z(c, 895, 8191) && !CharClassifier.Z(c, 8204, 8205) && !CharClassifier.Z(c, 8304, 8591) && !CharClassifier.Z(c, 11264, 12271) && !CharClassifier.Z(c, 12289, 55295) && !CharClassifier.Z(c, 63744, 64975) && !CharClassifier.Z(c, 65008, 65533) && !CharClassifier.Z(c, 65536, 983039))
			{
				return false;
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Checks whether the specified character is valid as a subsequent
	/// character of an XML name, according to the XML specification.
	/// </summary>
	/// <param name="c">The character to check.</param>
	/// <returns>'true' if the character is valid as a subsequent character
	/// of an XML name, 'false' otherwise.</returns>
	public static bool IsNameChar(this char c)
	{
		if (!c.IsNameStartChar() && !CharClassifier.I(c) && c != '-' && c != '.' && c != '\u00b7')
		{
			if (!CharClassifier.Z(c, 768, 879))
			{
				return CharClassifier.Z(c, 8255, 8256);
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Checks whether the specified string is a valid as an XML name (no prefix).
	/// </summary>
	public static bool IsNCName(this string s)
	{
		// An empty string is not a name.
		if (s.Length > 0 && s[0].IsNameStartChar())
		{
			for (int i = 1; i < s.Length; i++)
			{
				if (!s[i].IsNameChar())
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks whether the specified string is a valid qualified name.
	/// </summary>
	public static bool IsQName(this string s)
	{
		// Only the first colon splits prefix from local part; a later colon makes the local part
		// fail.
		int num = s.IndexOf(':');
		if (num == -1)
		{
			return s.IsNCName();
		}
		// With an empty or invalid prefix, num is not moved past the colon, so the check below
		// runs on the colon itself and fails.
		if (num > 0 && s[0].IsNameStartChar())
		{
			for (int i = 1; i < num; i++)
			{
				if (!s[i].IsNameChar())
				{
					return false;
				}
			}
			num++;
		}
		// num now points just after the colon, so a trailing colon such as "a:" fails the length
		// test.
		if (s.Length > num && s[num++].IsNameStartChar())
		{
			for (int i = num; i < s.Length; i++)
			{
				if (s[i] == ':' || !s[i].IsNameChar())
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Defines whether the specied character is valid according to
	/// the XML 1.0 specification.
	/// </summary>
	/// <param name="c">The character to check.</param>
	/// <returns>'true' if the character is valid, 'false' otherwise.</returns>
	public static bool IsXmlChar(this char c)
	{
		// Tab, LF and CR are the only allowed characters below U+0020.
		if (c != '\t' && c != '\n' && c != '\r')
		{
			// Surrogate halves U+D800..U+DFFF are rejected here, so a pair split across chars
			// counts as invalid.
			if (c < ' ' || c > '\ud7ff')
			{
				// U+FFFE and U+FFFF are excluded.
				if (c >= '\ue000')
				{
					return c <= '\ufffd';
				}
				return false;
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Defines whether the specied character is valid according to
	/// the XML 1.0 specification.
	/// </summary>
	/// <param name="ch">The Unicode code point of the character to check.</param>
	/// <returns>'true' if the character is valid, 'false' otherwise.</returns>
	public static bool IsXmlCodePoint(this int ch)
	{
		if (ch != 9 && ch != 10 && ch != 13)
		{
			// Supplementary planes up to U+10FFFF are valid as whole code points, unlike in the
			// char overload.
			if (ch < 32 || ch > 55295)
			{
				if (ch < 57344 || ch > 65533)
				{
					if (ch >= 65536)
					{
						return ch <= 1114111;
					}
					return false;
				}
				return true;
			}
			return true;
		}
		return true;
	}
}
