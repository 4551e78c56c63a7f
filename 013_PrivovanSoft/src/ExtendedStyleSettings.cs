/// <summary>
/// Static settings for the extended style level: a name, one tag, a provider obtained through
/// StyleSource.u, a null key handler, StyleKind.Extended and four variant strings.
/// </summary>
internal static class ExtendedStyleSettings
{
	public static string Name = StyleStrings.J;

	public static string[] Tags = new string[]
	{
		StyleStrings.xA
	};

	public static StyleProvider Provider = StyleSource.u(StyleSource.mh);

	public static IKey Handler = null;

	public static StyleKind Level = StyleKind.Extended;

	public static string[] Variants = new string[]
	{
		StyleStrings.yA,
		StyleStrings.bA,
		StyleStrings.DA,
		StyleStrings.UA
	};
}
