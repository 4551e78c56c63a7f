/// <summary>
/// Holds a tag, a resolver, a node value and the table display mode as shared static settings.
/// </summary>
internal static class AlternateConfig2
{
	public static string AlternateTag = StringTable.yg;

	public static IResolver AlternateResolver = RuleSets.ScaleRule;

	public static INode AlternateValue = PropertyDefaults.PropertyDefault145;

	public static DisplayMode2 AlternateMode = DisplayMode2.Table;
}
