/// <summary>
/// Process-wide mutable defaults: a name from StringTable.Sg, a resolver that starts as
/// RuleSets.EmptyMatcher, a null session, and the default DisplayMode2.
/// </summary>
internal static class GlobalSettings
{
	public static string Name = StringTable.Sg;

	public static IResolver Provider = RuleSets.EmptyMatcher;

	public static INode Session = null;

	public static DisplayMode2 Mode = default(DisplayMode2);
}
