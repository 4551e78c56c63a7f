/*
 * Static settings for the basic style level: name, one tag, provider, key handler and
 * StyleKind.Basic.
 */
using SkiaSharp;

internal static class BasicStyleSettings
{
	public static string Name = StyleStrings.C9;

	public static string[] Tags = new string[]
	{
		StyleStrings.D9
	};

	public static StyleProvider Provider = StyleSource.Zh;

	public static IKey Handler = StyleFactory.jA;

	public static StyleKind Level = StyleKind.Basic;
}
