/// <summary>
/// Mutable static defaults: a label, a resolver, a node and display mode 9.
/// </summary>
internal static class DefaultOptions7
{
	public static string Label = StringTable.Oh;

	public static IResolver Source = RuleSets.NodeRuleBG;

	public static INode Resolver = PropertyDefaults.PropertyDefault195;

	public static DisplayMode2 Mode = (DisplayMode2)9;
}
