/// <summary>
/// Holds alternate settings; Sources combines two style sources, and Kind keeps its enum default.
/// </summary>
internal static class FallbackOptions2
{
	public static string Title = StyleStrings.tB;

	public static StyleProvider Sources = StyleSource.Z(new StyleProvider[] { StyleSource.Ah, StyleSource.eof });

	public static IKey Provider = StyleFactory.I;

	public static StyleKind Kind;
}
