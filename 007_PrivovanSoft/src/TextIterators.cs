/*
 * Static helpers that classify single Unicode code points by fixed values or ranges, and convert
 * between supplementary code points and UTF-16 surrogate pairs. The classifiers take int code
 * points and are hinted for inlining. The pair conversions do no range checks. The enumerable
 * factories only load their inputs into nested enumerator objects and return them.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal static partial class TextIterators
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsNewLine(int codePoint)
	{
		// Carriage return (13) or line feed (10); CR and LF are tested separately, so a CRLF pair
		// matches twice.
		return codePoint == 13 || codePoint == 10;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsLineSeparator(int codePoint)
	{
		// U+2028 only; the paragraph separator U+2029 is matched only by IsWhiteSpace.
		return codePoint == 8232;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsSpace(int codePoint)
	{
		return codePoint == 32;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsEmSpace(int codePoint)
	{
		return codePoint == 8195;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsEmQuad(int codePoint)
	{
		return codePoint == 8193;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsEnSpace(int codePoint)
	{
		return codePoint == 8194;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsSeparatorSpace(int codePoint)
	{
		// The U+0020 space, U+00A0, U+1680, U+2000 through U+200A, U+202F, U+205F and U+3000: the
		// set Unicode lists as space separators (Zs).
		return codePoint == 32 || codePoint == 160 || codePoint == 5760 || codePoint == 8192 || codePoint == 8193 || codePoint == 8194 || codePoint == 8195 || codePoint == 8196 || codePoint == 8197 || codePoint == 8198 || codePoint == 8199 || codePoint == 8200 || codePoint == 8201 || codePoint == 8202 || codePoint == 8239 || codePoint == 8287 || codePoint == 12288;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsWhiteSpace(int codePoint)
	{
		// The same set as IsSeparatorSpace, plus U+2028, U+2029, tab (9), LF (10), vertical tab
		// (11), form feed (12), CR (13) and NEL (133).
		return codePoint == 32 || codePoint == 160 || codePoint == 5760 || codePoint == 8192 || codePoint == 8193 || codePoint == 8194 || codePoint == 8195 || codePoint == 8196 || codePoint == 8197 || codePoint == 8198 || codePoint == 8199 || codePoint == 8200 || codePoint == 8201 || codePoint == 8202 || codePoint == 8239 || codePoint == 8287 || codePoint == 12288 || codePoint == 8232 || codePoint == 8233 || codePoint == 9 || codePoint == 10 || codePoint == 11 || codePoint == 12 || codePoint == 13 || codePoint == 133;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsBullet(int codePoint)
	{
		// U+2022 and the two code points U+2BC0 and U+2BC1.
		return codePoint == 8226 || codePoint == 11200 || codePoint == 11201;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsFormatControl(int codePoint)
	{
		// Soft hyphen U+00AD, zero-width non-joiner U+200C, or zero-width joiner U+200D.
		return TextIterators.IsSoftHyphen(codePoint) || TextIterators.IsZeroWidthNonJoiner(codePoint) || TextIterators.IsZeroWidthJoiner(codePoint);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsNoBreakSpace(int codePoint)
	{
		return codePoint == 160;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsDash(int codePoint)
	{
		// ASCII hyphen-minus (45), en dash U+2013 or em dash U+2014; the non-breaking hyphen
		// U+2011 is checked separately.
		return codePoint == 45 || codePoint == 8211 || codePoint == 8212;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsSoftHyphen(int codePoint)
	{
		return codePoint == 173;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsNonBreakingHyphen(int codePoint)
	{
		return codePoint == 8209;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsZeroWidthNonJoiner(int codePoint)
	{
		return codePoint == 8204;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsZeroWidthJoiner(int codePoint)
	{
		return codePoint == 8205;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsGeneralPunctuation(int codePoint)
	{
		// The U+2000 to U+206F block, which contains every fixed space from U+2000 to U+200A.
		return codePoint >= 8192 && codePoint <= 8303;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsIdeographic(int codePoint)
	{
		// Inclusive ranges from U+2E80 up to U+2FA1F, with gaps; for example, 19968 (U+4E00) and
		// 44032 (U+AC00) match, while 65 does not. Fullwidth forms (U+FF00 to U+FFEF) and enclosed
		// symbols (U+1F100 to U+1F2FF) are included as well.
		return (codePoint >= 11904 && codePoint <= 12031) || (codePoint >= 12032 && codePoint <= 12255) || (codePoint >= 12272 && codePoint <= 12287) || (codePoint >= 12288 && codePoint <= 12351) || (codePoint >= 12352 && codePoint <= 12447) || (codePoint >= 12448 && codePoint <= 12543) || (codePoint >= 12544 && codePoint <= 12591) || (codePoint >= 12592 && codePoint <= 12687) || (codePoint >= 12688 && codePoint <= 12703) || (codePoint >= 12704 && codePoint <= 12735) || (codePoint >= 12736 && codePoint <= 12783) || (codePoint >= 12784 && codePoint <= 12799) || (codePoint >= 12800 && codePoint <= 13055) || (codePoint >= 13312 && codePoint <= 19903) || (codePoint >= 19904 && codePoint <= 19967) || (codePoint >= 19968 && codePoint <= 25343) || (codePoint >= 19968 && codePoint <= 40959) || (codePoint >= 25344 && codePoint <= 30719) || (codePoint >= 30720 && codePoint <= 36095) || (codePoint >= 36096 && codePoint <= 40959) || (codePoint >= 42192 && codePoint <= 42239) || (codePoint >= 42752 && codePoint <= 42783) || (codePoint >= 43360 && codePoint <= 43391) || (codePoint >= 44032 && codePoint <= 55203) || (codePoint >= 55216 && codePoint <= 55295) || (codePoint >= 63744 && codePoint <= 64255) || (codePoint >= 65040 && codePoint <= 65055) || (codePoint >= 65104 && codePoint <= 65135) || (codePoint >= 65280 && codePoint <= 65519) || (codePoint >= 93952 && codePoint <= 94111) || (codePoint >= 94176 && codePoint <= 94207) || (codePoint >= 94208 && codePoint <= 100351) || (codePoint >= 100352 && codePoint <= 101119) || (codePoint >= 110592 && codePoint <= 110847) || (codePoint >= 110848 && codePoint <= 110895) || (codePoint >= 110960 && codePoint <= 111359) || (codePoint >= 119552 && codePoint <= 119647) || (codePoint >= 119648 && codePoint <= 119679) || (codePoint >= 127232 && codePoint <= 127487) || (codePoint >= 127488 && codePoint <= 127743) || (codePoint >= 131072 && codePoint <= 173791) || (codePoint >= 173824 && codePoint <= 177983) || (codePoint >= 177984 && codePoint <= 178207) || (codePoint >= 178208 && codePoint <= 183983) || (codePoint >= 194560 && codePoint <= 195103);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsSupplementary(long codePoint)
	{
		// U+10000 through U+10FFFF, the code points that need two UTF-16 units.
		return codePoint >= 65536L && codePoint <= 1114111L;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static char[] ToSurrogatePair(long codePoint)
	{
		// Expects a supplementary code point. For example, 128512 minus 65536 gives 62976; its top
		// 10 bits (61) plus 0xD800 give 0xD83D, and its low 10 bits (512) plus 0xDC00 give 0xDE00.
		codePoint -= 65536L;
		return new char[]
		{
			(char)((codePoint >> 10 & 65535L) + 55296L),
			(char)((codePoint & 1023L) + 56320L)
		};
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int FromSurrogatePair(char high, char low)
	{
		// Inverse of ToSurrogatePair: (0xD83D - 0xD800) * 1024 + (0xDE00 - 0xDC00) + 65536 =
		// 128512.
		return (int)(high - '\ud800') * 1024 + (int)(low - '\udc00') + 65536;
	}

	public static IEnumerable<int> EnumerateCodePoints(char[] chars, int length)
	{
		// Stores the array and length on a new enumerator; neither is checked here.
		TextIterators.CodePointEnumerator enumerator = new TextIterators.CodePointEnumerator(-2);
		enumerator.U = chars;
		enumerator.D = length;
		return enumerator;
	}

	public static IEnumerable<char> EnumerateChars(int[] codePoints, int start, int count)
	{
		// Stores the array, start index and count on a new enumerator without checking the bounds.
		TextIterators.CharSequenceEnumerator enumerator = new TextIterators.CharSequenceEnumerator(-2);
		enumerator.U = codePoints;
		enumerator.D = start;
		enumerator.M = count;
		return enumerator;
	}

	public static IEnumerable<char> ToCharSequence(IEnumerable<int> codePoints)
	{
		TextIterators.ExpandedCharEnumerator enumerator = new TextIterators.ExpandedCharEnumerator(-2);
		enumerator.U = codePoints;
		return enumerator;
	}

	public static IEnumerable<char> CodePointToChars(long codePoint)
	{
		TextIterators.PackedCharEnumerator enumerator = new TextIterators.PackedCharEnumerator(-2);
		enumerator.U = codePoint;
		return enumerator;
	}
}
