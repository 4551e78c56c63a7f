/// <summary>
/// Default style settings held in mutable static fields: name, resolver, policy node and display
/// mode.
/// </summary>
internal static class DefaultStyles
{
	public static string Name = StringTable.Media;

	public static IResolver Style = RuleSets.NodeRuleBD;

	public static INode Policy = PropertyDefaults.PropertyDefault017;

	public static DisplayMode2 Mode = DisplayMode2.Default;
}
