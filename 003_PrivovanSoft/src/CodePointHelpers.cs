/*
 * Converts between int code points and UTF-16 chars, and splits a long into 16-bit chars; every
 * method is a lazy iterator, so input is read only as the result is enumerated.
 */
using System.Collections.Generic;

internal static partial class CodePointHelpers
{
    internal static IEnumerable<char> ToChars(IEnumerable<int> codePoints)
    {
        foreach (int codePoint in codePoints)
        {
            if (IsSupplementary(codePoint))
            {
                char[] pair = ToSurrogatePair(codePoint);
                yield return pair[0];
                yield return pair[1];
            }
            else
            {
                yield return (char)codePoint;
            }
        }
    }

    internal static IEnumerable<char> ToChars(int[] codePoints, int offset, int count)
    {
        while (count > 0)
        {
            // Reads exactly count items starting at offset; a count of zero or less yields
            // nothing, and an index past the array end throws only when enumeration reaches it.
            int codePoint = codePoints[offset++];
            if (IsSupplementary(codePoint))
            {
                char[] pair = ToSurrogatePair(codePoint);
                yield return pair[0];
                yield return pair[1];
            }
            else
            {
                yield return (char)codePoint;
            }
            count--;
        }
    }

    internal static IEnumerable<int> ToCodePoints(char[] chars)
    {
        int index = 0;
        while (index < chars.Length)
        {
            char c = chars[index++];
            // A high surrogate combines only when a low surrogate follows it; unpaired surrogates
            // come out as their own char values.
            if (char.IsHighSurrogate(c) && index < chars.Length && char.IsLowSurrogate(chars[index]))
            {
                yield return char.ConvertToUtf32(c, chars[index]);
                index++;
            }
            else
            {
                yield return c;
            }
        }
    }

    internal static IEnumerable<char> ToCharSequence(long value)
    {
        // Emits 16-bit chunks from the highest nonzero one down, keeping zero chunks below it:
        // 0x100000000 yields 0x1, 0x0, 0x0, and a negative value yields four chars.
        ulong bits = (ulong)value;
        if (bits > 0xFFFFFFFFFFFFUL)
            yield return (char)(bits >> 48);
        if (bits > 0xFFFFFFFFUL)
            yield return (char)(bits >> 32);
        if (bits > 0xFFFFUL)
            yield return (char)(bits >> 16);
        yield return (char)bits;
    }
}
