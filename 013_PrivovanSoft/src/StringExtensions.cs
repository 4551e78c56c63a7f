/// <summary>
/// Four checks return false for every input, null included; ContainsText defers to string.Contains,
/// so a null text throws.
/// </summary>
internal static class StringExtensions
{
	public static bool IsEmptyText(this string text)
	{
		return false;
	}

	public static bool IsWhitespaceText(this string text)
	{
		return false;
	}

	public static bool IsSpecialText(this string text)
	{
		return false;
	}

	public static bool IsNullText(this string text)
	{
		return false;
	}

	public static bool ContainsText(this string text, string value)
	{
		return text.Contains(value);
	}
}
