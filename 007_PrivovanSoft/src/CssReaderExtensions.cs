/// <summary>
/// Helpers for a CSS-style tokenizer that work on a TokenReader2 through Next, Back and
/// ReadAndSkip, with char.MaxValue marking the end of input. They skip the body of a comment,
/// decode a backslash hex escape into a string, and test whether the reader is at a usable escape.
/// </summary>
internal static class CssReaderExtensions
{
    public static char SkipComment(this TokenReader2 reader)
    {
        char current = reader.Next();
        while (current != char.MaxValue)
        {
            if (current == '*')
            {
                current = reader.Next();
                if (current == '/')
                {
                    return reader.Next();
                }
            }
            else
            {
                current = reader.Next();
            }
        }
        return current;
    }

    /// <summary>
    /// Reads up to six hex digits; e.g. '4', '1' followed by a space gives code 0x41 and returns
    /// "A". A first character that is not hex is returned as a one-character string.
    /// </summary>
    public static string ReadUnicodeEscape(this TokenReader2 reader)
    {
        char current = reader.Next();
        if (CharClassifier.IsHex(current))
        {
            bool isHex = true;
            char[] digits = new char[6];
            int length = 0;
            while (isHex && length < digits.Length)
            {
                digits[length++] = current;
                current = reader.Next();
                isHex = CharClassifier.IsHex(current);
            }
            // A single whitespace character after the digits belongs to the escape and is
            // consumed; any other character is pushed back for the caller.
            if (!CharClassifier.IsSpaceCharacter(current))
            {
                reader.Back();
            }
            int code = 0;
            int weight = 1;
            // Weights the digits from right to left by powers of 16: "1F" gives 15*1 + 1*16 = 31.
            for (int i = length - 1; i >= 0; i--)
            {
                code += CharClassifier.HexValue(digits[i]) * weight;
                weight *= 16;
            }
            if (!CharClassifier.IsInvalidCodePoint(code))
            {
                return char.ConvertFromUtf32(code);
            }
            // Invalid code points are replaced with U+FFFD.
            current = '\uFFFD';
        }
        return current.ToString();
    }

    public static bool IsEscapeSequence(this TokenReader2 reader)
    {
        char current = reader.Current();
        if (current == '\\')
        {
            current = CharReaderExtensions.ReadAndSkip(reader);
            // True only when the current character is a backslash and the character that
            // ReadAndSkip returns is neither end of input nor a line break.
            return current != char.MaxValue && !CharClassifier.IsLineBreak(current);
        }
        return false;
    }
}
