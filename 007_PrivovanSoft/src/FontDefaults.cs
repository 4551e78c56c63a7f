/// <summary>
/// Public static, non-readonly defaults: a name, a one-entry name list, a resolver grouping a rule
/// set, a default node and flags of zero.
/// </summary>
internal static class FontDefaults
{
	public static string DefaultName = StringTable.x;

	public static string[] Names = new string[]
	{
		StringTable.G
	};

	public static IResolver DefaultResolver = QueryExtensions.AsGroup(RuleSets.NodeRuleE);

	public static INode DefaultFont = PropertyDefaults.PropertyDefault012;

	public static DisplayMode2 DefaultFlags = (DisplayMode2)0;
}
