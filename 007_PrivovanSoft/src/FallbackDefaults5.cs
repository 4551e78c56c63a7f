/// <summary>
/// Mutable static defaults: a title, one alias, a resolver, a filter node and the zero display
/// mode.
/// </summary>
internal static class FallbackDefaults5
{
	public static string Title = StringTable.Eg;

	public static string[] Aliases = new string[1] { StringTable.Ig };

	public static IResolver Provider = RuleSets.NodeRuleH;

	public static INode Filter = PropertyDefaults.PropertyDefault116;

	public static DisplayMode2 Level = default(DisplayMode2);
}
