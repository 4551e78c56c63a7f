/*
 * Exposes the CSS escape and supports functions to script as static members. Escape walks the
 * input once and builds the result in a pooled builder. Each supports overload builds a matcher
 * from the window's host, using either a property/value pair or a condition string, and evaluates
 * it.
 */
using System.Text;

#nullable disable

[DomName("CSS")]
[N("Window")]
internal static class CssUtilities
{
	[DomName("escape")]
	public static string Escape(string value)
	{
		// A string made of exactly one hyphen skips the loop and returns a fixed embedded string.
		if (value.Length != 1 || value[0] != '-')
		{
			StringBuilder stringBuilder = BuilderPool.RentBuilder();
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (c == '\0')
				{
					c = '\uFFFD';
				}
				else
				{
					if (c == '\u007f' || CharClassifier.Z(c, 1, 31) || (CharClassifier.I(c) && (i == 0 || (i == 1 && value[0] == '-'))))
					{
						stringBuilder.Append('\\');
						stringBuilder.Append(CharClassifier.kji(c));
						stringBuilder.Append(' ');
						continue;
					}
					// Other characters below U+0080 that fail both the Z test and U get a
					// backslash prefix; characters at or above U+0080 are copied unchanged.
					if (c < '\u0080' && !CharClassifier.Z(c, '-', '_') && !CharClassifier.U(c))
					{
						stringBuilder.Append('\\');
					}
				}
				stringBuilder.Append(c);
			}
			return BuilderPool.ReturnBuilder(stringBuilder);
		}
		return EmbeddedStrings.GetString(-1352013674);
	}

	[DomName("supports")]
	public static bool Supports(this IWindow window, string property, string value)
	{
		ResourceMatcher matcher = new ResourceMatcher(window.Z?.DSFgZ(), property, value);
		return matcher.Matches(null);
	}

	[DomName("supports")]
	public static bool Supports(this IWindow window, string condition)
	{
		Host host = window.Z?.DSFgZ();
		ResourceMatcher matcher = V2.Z(condition, host);
		return matcher.Matches(null);
	}
}
