/// <summary>
/// Writable static defaults initialized once from StringTable, RuleSets and PropertyDefaults and
/// shared by every caller.
/// </summary>
internal static class SecondaryDefaults7
{
	public static string Label = StringTable.g9;

	public static string[] Labels = new string[1] { StringTable.n9 };

	public static IResolver Catalog = RuleSets.ScaleRule;

	public static INode Profile = PropertyDefaults.PropertyDefault091;

	public static DisplayMode2 Level = DisplayMode2.b;
}
