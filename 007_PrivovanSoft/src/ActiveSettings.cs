/// <summary>
/// Holds the current font name, font name list, style resolver, color node and display mode as
/// static fields that can be reassigned.
/// </summary>
internal static class ActiveSettings
{
	public static string ActiveFontName = StringTable.X;

	public static string[] ActiveFontNames = new string[1] { StringTable.A };

	public static IResolver ActiveStyle = QueryExtensions.AsGroup(RuleSets.NodeRuleD);

	public static INode ActiveColor = PropertyDefaults.PropertyDefault004;

	public static DisplayMode2 ActiveMode = default;
}
