/// <summary>
/// Classifies single UTF-16 chars and int code points with fixed numeric ranges, converts between
/// chars and hexadecimal digits, and compares a char against two, three or four candidates. Most
/// predicates reduce to IsInRange, an inclusive bounds test. The ASCII letter and digit tests are
/// combined into the XML-name and URI predicates. Every test is a literal comparison rather than a
/// lookup in the platform's Unicode category tables, and no method keeps state.
/// </summary>
internal static class CharClassifier
{
    /// <summary>
    /// Digits subtract 48, lowercase letters subtract 87 and everything else subtracts 55, so 'f'
    /// gives 102 - 87 = 15 and 'F' gives 70 - 55 = 15. There is no validation: 'g' gives 16 and 'G'
    /// gives 16, so callers should check IsHexDigit first.
    /// </summary>
    public static int ToHexValue(this char c)
    {
        if (c.IsAsciiDigit())
        {
            return c - 48;
        }
        return c - (c.IsAsciiLower() ? 87 : 55);
    }

    /// <summary>
    /// Always produces two uppercase digits, high nibble first, keeping a leading zero. For 175,
    /// the high nibble is 10, which becomes 10 + 55 = 'A', and the low nibble is 175 - 160 = 15,
    /// which becomes 'F', giving "AF". For 5 the result is "05".
    /// </summary>
    public static string ToHexString(this byte value)
    {
        char[] chars = new char[2];
        int digit;
        chars[0] = (char)((digit = value >> 4) + ((digit >= 10) ? 55 : 48));
        // The low nibble is recovered by subtracting 16 times the high nibble, which the digit
        // variable still holds from the previous line.
        chars[1] = (char)((digit = value - 16 * digit) + ((digit >= 10) ? 55 : 48));
        return new string(chars);
    }

    public static string ToCodeString(this char c)
    {
        int code = c;
        // The format string comes from EmbeddedStrings. No format provider is passed, so
        // formatting follows the current culture.
        return code.ToString(EmbeddedStrings.GetString(-1352088955));
    }

    /// <summary>
    /// Both bounds are inclusive, and a min greater than max always yields false.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsInRange(this char c, int min, int max)
    {
        return c >= min && c <= max;
    }

    /// <summary>
    /// Accepts printable ASCII from 33 to 126, which excludes space, except the five characters " `
    /// # &lt; &gt;.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsUriPathChar(this char c)
    {
        if (c.IsInRange(33, 126) && c != '"' && c != '`' && c != '#' && c != '<')
        {
            return c != '>';
        }
        return false;
    }

    /// <summary>
    /// Space is excluded explicitly, so this accepts exactly what IsUriPathChar accepts minus '?'.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsUriChar(this char c)
    {
        if (c.IsInRange(32, 126) && c != '"' && c != '`' && c != '#' && c != '<' && c != '>' && c != ' ')
        {
            return c != '?';
        }
        return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsAsciiUpper(this char c)
    {
        return c.IsInRange(65, 90);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsAsciiLower(this char c)
    {
        return c.IsInRange(97, 122);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsAsciiAlphanumeric(this char c)
    {
        if (!c.IsAsciiDigit() && !c.IsAsciiUpper())
        {
            return c.IsAsciiLower();
        }
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsHexDigit(this char c)
    {
        if (!c.IsAsciiDigit() && (c < 'A' || c > 'F'))
        {
            return c >= 'a' && c <= 'f';
        }
        return true;
    }

    /// <summary>
    /// U+FFFF is rejected even though it is above 0x7F. Surrogate halves count as non-ASCII.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsNonAscii(this char c)
    {
        if (c != '\uffff')
        {
            return c >= '\u0080';
        }
        return false;
    }

    /// <summary>
    /// Counts 0–8, 14–31 and 127–159 as control characters. Tab, LF, VT, FF and CR (9–13) are
    /// deliberately left out.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsControl(this char c)
    {
        if ((c < '\0' || c > '\b') && (c < '\u000e' || c > '\u001f'))
        {
            if (c >= '\u007f')
            {
                return c <= '\u009f';
            }
            return false;
        }
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsAsciiLetter(this char c)
    {
        if (!c.IsAsciiUpper())
        {
            return c.IsAsciiLower();
        }
        return true;
    }

    /// <summary>
    /// Accepts non-ASCII chars, ASCII letters, digits, '_' and '-'. '.' and ':' are not accepted.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsXmlNameChar(this char c)
    {
        if (!c.IsNonAscii() && !c.IsAsciiLetter() && c != '_' && c != '-')
        {
            return c.IsAsciiDigit();
        }
        return true;
    }

    /// <summary>
    /// Like IsXmlNameChar but without digits and '-', so "1a" or "-a" cannot start a name.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsXmlNameStartChar(this char c)
    {
        if (!c.IsNonAscii() && !c.IsAsciiUpper() && !c.IsAsciiLower())
        {
            return c == '_';
        }
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsNewline(this char c)
    {
        if (c != '\n')
        {
            return c == '\r';
        }
        return true;
    }

    /// <summary>
    /// Vertical tab (11) is not included here, unlike IsUnicodeWhitespace.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsAsciiWhitespace(this char c)
    {
        if (c != ' ' && c != '\t' && c != '\n' && c != '\r')
        {
            return c == '\f';
        }
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsUnicodeWhitespace(this char c)
    {
        // 9–13 covers tab through CR including VT. 8192–8202 is U+2000 through U+200A.
        if (!c.IsInRange(9, 13) && c != ' ' && c != '\u0085' && c != '\u00a0' && c != '\u1680' && c != '\u180e' && !c.IsInRange(8192, 8202) && c != '\u2028' && c != '\u2029' && c != '\u202f' && c != '\u205f' && c != '\u3000')
        {
            return false;
        }
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsAsciiDigit(this char c)
    {
        return c.IsInRange(48, 57);
    }

    /// <summary>
    /// Accepts ASCII alphanumerics, the listed punctuation (which includes '/', '?', ':' and '@'),
    /// and chars in 160–55295, 57344–64975 and 65008–65533.
    /// </summary>
    public static bool IsUriUnreservedOrSubDelim(this char c)
    {
        if (!c.IsAsciiAlphanumeric())
        {
            if (c != '!' && c != '$' && c != '&' && c != '\'' && c != '(' && c != ')' && c != '*' && c != '+' && c != '-' && c != ',' && c != '.' && c != '/' && c != ':' && c != ';' && c != '=' && c != '?' && c != '@' && c != '_' && c != '~' && !c.IsInRange(160, 55295) && !c.IsInRange(57344, 64975) && !c.IsInRange(65008, 65533) && !c.IsInRange(65536, 131069) && !c.IsInRange(131072, 196605) && !c.IsInRange(196608, 262141) && !c.IsInRange(262144, 327677) && !c.IsInRange(327680, 393213) && !c.IsInRange(393216, 458749) && !c.IsInRange(458752, 524285) && !c.IsInRange(524288, 589821) && !c.IsInRange(589824, 655357) && !c.IsInRange(655360, 720893) && !c.IsInRange(720896, 786429) && !c.IsInRange(786432, 851965) && !c.IsInRange(851968, 917501) && !c.IsInRange(917504, 983037) && !c.IsInRange(983040, 1048573))
            {
                return c.IsInRange(1048576, 1114109);
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// True for 0, for values above 1114111 (0x10FFFF), and for the surrogate block 55296–57343.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsInvalidCodePoint(this int codePoint)
    {
        if (codePoint != 0 && codePoint <= 1114111)
        {
            if (codePoint >= 55296)
            {
                return codePoint <= 57343;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reference-free char equality. This method and the two that follow short-circuit on the first
    /// candidate that matches.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool EqualsEither(this char c, char first, char second)
    {
        if (first != c)
        {
            return second == c;
        }
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool EqualsAnyOfThree(this char c, char first, char second, char third)
    {
        if (c != first && c != second)
        {
            return c == third;
        }
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool EqualsAnyOfFour(this char c, char first, char second, char third, char fourth)
    {
        if (c != first && c != second && c != third)
        {
            return c == fourth;
        }
        return true;
    }
}
