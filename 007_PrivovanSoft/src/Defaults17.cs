/// <summary>
/// Static defaults: a name, one alias, a resolver that sequences a grouped text rule before an
/// any-value matcher, a fallback node and the default display mode.
/// </summary>
internal static class Defaults17
{
	public static string defaultName = StringTable.ng;

	public static string[] aliases = new string[1] { StringTable.Kg };

	public static IResolver providers = RuleSets.Sequence(new IResolver[] { QueryExtensions.AsGroup(RuleSets.TextRuleB), RuleSets.AnyValueMatcher });

	public static INode fallback = PropertyDefaults.PropertyDefault058;

	public static DisplayMode2 mode = DisplayMode2.Default;
}
