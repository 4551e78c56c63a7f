/// <summary>
/// Holds assignable static values for the current title, tags, brush, color and mode, each
/// initialised from a shared table entry.
/// </summary>
internal static class CurrentSettings
{
	public static string CurrentTitle = StringTable.e;

	public static string[] CurrentTags = new string[1] { StringTable.b };

	public static IResolver CurrentBrush = QueryExtensions.AsGroup(RuleSets.NodeRuleG);

	public static INode CurrentColor = PropertyDefaults.PropertyDefault054;

	public static DisplayMode2 CurrentMode = default(DisplayMode2);
}
