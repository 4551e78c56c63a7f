/// <summary>
/// Static default values: a title, three alternative titles, a formatter rule, a default style node
/// and the listed display mode.
/// </summary>
internal static class StyleDefaults
{
	public static string DefaultTitle = StringTable.IA;

	public static string[] Titles = new string[]
	{
		StringTable.xA,
		StringTable.uA,
		StringTable.dA
	};

	public static IResolver Formatter = RuleSets.ElementValueRule;

	public static INode DefaultStyle = PropertyDefaults.PropertyDefault033;

	public static DisplayMode2 Alignment = DisplayMode2.Listed;
}
