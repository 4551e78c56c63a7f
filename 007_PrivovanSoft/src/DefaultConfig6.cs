/// <summary>
/// Holds a tag, a resolver, a node value and the inline display mode as shared static settings.
/// </summary>
internal static class DefaultConfig6
{
	public static string DefaultTag = StringTable.LA;

	public static IResolver DefaultResolver = RuleSets.NodeRuleS;

	public static INode DefaultValue = PropertyDefaults.PropertyDefault060;

	public static DisplayMode2 DefaultMode = DisplayMode2.Inline;
}
